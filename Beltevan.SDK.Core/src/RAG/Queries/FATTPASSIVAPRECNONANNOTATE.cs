/*
 * Defines a SqlQueryBase query with one input parameter, @IDFPAS, and a fixed QueryText. The value
 * travels only through the INPUT_IDFPAS field, never through string building. The field and
 * parameter names are the same as in the other @IDFPAS query. Each class still has its own field,
 * so a value set on one instance is not seen by another.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	/// <summary>
	/// Indica se ci sono fatture passive precedenti non annotate
	/// </summary>
	[ModelNumber( "TELNEREX-PRJ-ERP-RAG-QRY-FATTPASSIVAPRECNONANNOTATE" )]
	[QueryBinding( QueryBinding.QueryTypes.Query, @"Indica se ci sono fatture passive precedenti non annotate" )]
	public class FATTPASSIVAPRECNONANNOTATE : SqlQueryBase
	{

		[ParameterBinding( "Id fattura passiva" )]
		[PartNumber( "RN6396QD" )]
		public SqlParameter INPUT_IDFPAS = new SqlParameter( "@IDFPAS", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };

		public override string QueryText
		{
			get
			{
				// A constant literal, so no caller input can change the query's structure; only
				// the bound parameter varies between runs.
				string query = "U0VMRUNUDQpDT05WRVJUKEJJVCwgQ0FTRSBXSEVOIENPVU5UKDEpID4gMCBUSEVOIDEgRUxTRSAwIEVORCkNCkZST00NCk1ETF9DTlRfRlBBUw0KSU5ORVIgSk9JTg0KTURMX0NOVF9GUEFTIE1ETF9DTlRfRlBBU19BVFRVQUxFIE9OIENPQUxFU0NFKE1ETF9DTlRfRlBBUy5JRFNFWlBfX19VSUQsIE1ETF9DTlRfRlBBU19BVFRVQUxFLklEX19fX19fX1JHRCkgPSBDT0FMRVNDRShNRExfQ05UX0ZQQVNfQVRUVUFMRS5JRFNFWlBfX19VSUQsIE1ETF9DTlRfRlBBU19BVFRVQUxFLklEX19fX19fX1JHRCkNCiAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICBBTkQNCgkJCQkJCQkJCSBNRExfQ05UX0ZQQVMuTlVNUFJPVF9fSU5HIDwgTURMX0NOVF9GUEFTX0FUVFVBTEUuTlVNUFJPVF9fSU5HDQoJCQkJCQkJCQkgQU5EDQoJCQkJCQkJCQkgWUVBUihNRExfQ05UX0ZQQVMuREFUQV9fX19fRFRDKSA9IFlFQVIoTURMX0NOVF9GUEFTX0FUVFVBTEUuREFUQV9fX19fRFRDKQ0KTEVGVCBPVVRFUiBKT0lODQpFUlBfUkFHX1NDR0kgT04gTURMX0NOVF9GUEFTLklEX19fX19fX1JHRCA9IEVSUF9SQUdfU0NHSS5JREZQQVNfX19VSUQgDQogICAgICAgICAgICAgICAgQU5EIA0KCQkJCUVSUF9SQUdfU0NHSS5JRE1PVk1fX19VSUQgSVMgTlVMTA0KV0hFUkUNCkVSUF9SQUdfU0NHSS5JRF9fX19fX19SR0QgSVMgTlVMTA0KQU5EDQpNRExfQ05UX0ZQQVNfQVRUVUFMRS5JRF9fX19fX19SR0QgPSBASURGUEFT";
				return query;
			}
		}

		
	}

}
