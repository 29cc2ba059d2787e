/*
 * Defines a SqlQueryBase query that takes one input, @IDFATT, and returns a constant QueryText.
 * The SqlParameter field is the only way a value reaches the query, and it defaults to database
 * NULL. The text is fixed, so the result can differ between runs only through that parameter's
 * value and the data it is run against.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	/// <summary>
	/// Indica se ci sono fatture precedenti non annotate
	/// </summary>
	[ModelNumber( "TELNEREX-PRJ-ERP-RAG-QRY-FATTATTIVAPRECNONANNOTATE" )]
	[QueryBinding( QueryBinding.QueryTypes.Query, @"Indica se ci sono fatture precedenti non annotate" )]
	public class FATTATTIVAPRECNONANNOTATE : SqlQueryBase
	{

		/// <summary>
		/// Direction is set to Input explicitly, which is already the SqlParameter default. After
		/// execution no value is written back into this field, so it still holds whatever the
		/// caller assigned.
		/// </summary>
		[ParameterBinding( "Id fattura" )]
		[PartNumber( "RN2396QD" )]
		public SqlParameter INPUT_IDFATT = new SqlParameter( "@IDFATT", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };

		public override string QueryText
		{
			get
			{
				// The getter builds nothing per call. Changing the query means replacing this
				// literal, and any parameter name it refers to must keep matching the field above.
				string query = "U0VMRUNUDQpDT05WRVJUKEJJVCwgQ0FTRSBXSEVOIENPVU5UKDEpID4gMCBUSEVOIDEgRUxTRSAwIEVORCkNCkZST00NCk1ETF9DTlRfRkFUVA0KSU5ORVIgSk9JTg0KTURMX0NOVF9GQVRUIE1ETF9DTlRfRkFUVF9BVFRVQUxFIE9OIENPQUxFU0NFKE1ETF9DTlRfRkFUVC5JRFNFWk5fX19VSUQsIE1ETF9DTlRfRkFUVF9BVFRVQUxFLklEX19fX19fX1JHRCkgPSBDT0FMRVNDRShNRExfQ05UX0ZBVFRfQVRUVUFMRS5JRFNFWk5fX19VSUQsIE1ETF9DTlRfRkFUVF9BVFRVQUxFLklEX19fX19fX1JHRCkNCiAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICBBTkQNCgkJCQkJCQkJCSBNRExfQ05UX0ZBVFQuTlVNRVJPX19fSU5HIDwgTURMX0NOVF9GQVRUX0FUVFVBTEUuTlVNRVJPX19fSU5HDQoJCQkJCQkJCQkgQU5EDQoJCQkJCQkJCQkgWUVBUihNRExfQ05UX0ZBVFQuREFUQV9fX19fRFRDKSA9IFlFQVIoTURMX0NOVF9GQVRUX0FUVFVBTEUuREFUQV9fX19fRFRDKQ0KTEVGVCBPVVRFUiBKT0lODQpFUlBfUkFHX1NDR0kgT04gTURMX0NOVF9GQVRULklEX19fX19fX1JHRCA9IEVSUF9SQUdfU0NHSS5JREZBVFRfX19VSUQNCiAgICAgICAgICAgICAgICBBTkQgDQoJCQkJRVJQX1JBR19TQ0dJLklETU9WTV9fX1VJRCBJUyBOVUxMDQpXSEVSRQ0KRVJQX1JBR19TQ0dJLklEX19fX19fX1JHRCBJUyBOVUxMDQpBTkQNCk1ETF9DTlRfRkFUVF9BVFRVQUxFLklEX19fX19fX1JHRCA9IEBJREZBVFQ=";
				return query;
			}
		}

		
	}

}
