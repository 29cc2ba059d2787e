/*
 * Declares a SQL query as a SqlQueryBase subclass whose single input is a DICOM endpoint id. The
 * query text is a fixed literal, and the input is a public SqlParameter field whose Value callers
 * assign.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-QRY-GETDOCUMENTISTUDIODACHIUDERE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce tutti i documenti, tutti gli endpoint Dicom attivi, che possono essere chiusi in base al tempo di timeout impostato per il relativo endpoint Dicom")]
	public class GETDOCUMENTISTUDIODACHIUDERE : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
				// Nothing is computed in C# here: the literal is returned as written on every
				// read, so all of the query's conditions live in this string.
				return "U0VMRUNUDQogIFNZU19ETVNfR1NEQy5JRF9fX19fX19SR0QNCkZST00NCiAgU1lTX0RNU19HU0RDDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBPTiBTWVNfU0VDX1JFQ08uSURfX19fX19fUkdEID0gU1lTX0RNU19HU0RDLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBTWVNfRE1TX0NMREMgT04gU1lTX0RNU19HU0RDLklEQ0xBRE9DX1VJRCA9IFNZU19ETVNfQ0xEQy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgRVJQX0hJU19ERU5EIE9OIFNZU19ETVNfQ0xEQy5JRF9fX19fX19SR0QgPSBFUlBfSElTX0RFTkQuSURDTERDX19fVUlEDQpXSEVSRQ0KICBFUlBfSElTX0RFTkQuSURfX19fX19fUkdEID0gQElEREVORA0KICBBTkQNCiAgU1lTX0RNU19DTERDLkFUVElWQV9fX1NORyA9IDENCiAgQU5EDQogIEVSUF9ISVNfREVORC5BVFRJVk9fX19TTkcgPSAxDQogIEFORA0KICBFUlBfSElTX0RFTkQuQVJDSERNU19fU05HID0gMQ0KICBBTkQNCiAgU1lTX1NFQ19SRUNPLlNUTkFUSVZPX1RYQyA9ICdCT1paQScNCiAgQU5EDQogIERBVEVESUZGKE1JTlVURSwgU1lTX1NFQ19SRUNPLkRUU1ROQVRWX0RUQywgR0VUREFURSgpKSA+IEVSUF9ISVNfREVORC5ETVNUSU1FQ19JTkcNCk9SREVSIEJZDQogIFNZU19TRUNfUkVDTy5EVFNUTkFUVl9EVEMgQVND";
			}
		}

		[PartNumber("VN6396MD")]
		[ParameterBinding("Id Endpoint Dicom")]
		public SqlParameter INPUT_IDDEND = new SqlParameter("@IDDEND", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
	}
}
