/*
 * Declares a SQL query as a SqlQueryBase subclass, with a fixed QueryText and one input, a
 * document id, held in a public SqlParameter field.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-QRY-GETCAMPODICOMDIRSTUDIODICOM")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce l'Id del campo deputato ad ospitare il file dicomdir")]
	public class GETCAMPODICOMDIRSTUDIODICOM : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
				// A constant literal returned on every read, independent of the parameter value.
				return "U0VMRUNUDQpTWVNfRE1TX0NNUE8uSURfX19fX19fUkdEDQpGUk9NDQpTWVNfRE1TX0dTREMNCklOTkVSIEpPSU4NClNZU19ETVNfQ0xEQyBPTiBTWVNfRE1TX0dTREMuSURDTEFET0NfVUlEID0gU1lTX0RNU19DTERDLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KU1lTX0RNU19DTVBPIE9OIFNZU19ETVNfQ0xEQy5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0NNUE8uSURDTEFET0NfVUlEDQpJTk5FUiBKT0lODQpTWVNfRE1TX1RDTVAgT04gU1lTX0RNU19DTVBPLklEVElQQ0FNX1VJRCA9IFNZU19ETVNfVENNUC5JRF9fX19fX19SR0QNCldIRVJFDQpTWVNfRE1TX0dTREMuSURfX19fX19fUkdEID0gQElER1NEQw0KQU5EDQpTWVNfRE1TX0NMREMuQVRUSVZBX19fU05HID0gMQ0KQU5EDQpTWVNfRE1TX0NNUE8uQ09ESUNFX19fVFhHID0gJ0RJQ09NRElSJw0KQU5EDQpTWVNfRE1TX1RDTVAuQ09ESUNFX19fSU5HID0gOQ==";
			}
		}

		[PartNumber("VN5396MD")]
		[ParameterBinding("Id del documento")]
		public SqlParameter INPUT_IDGSDC = new SqlParameter("@IDGSDC", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
	}
}
