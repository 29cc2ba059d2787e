/*
 * Declares a SQL query as a SqlQueryBase subclass. Its only input is a document class id, held in
 * a public SqlParameter field next to a fixed QueryText.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-QRY-GETCAMPICLASSESTUDIODICOM")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce la lista (Id, codice) dei campi della classe documentale impiegata per archiviare gli studi Dicom")]
	public class GETCAMPICLASSESTUDIODICOM : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
				// Returned unchanged on every read; @IDCLDC is the only parameter this class
				// declares alongside it.
				return "U0VMRUNUDQpTWVNfRE1TX0NNUE8uSURfX19fX19fUkdELA0KU1lTX0RNU19DTVBPLkNPRElDRV9fX1RYRw0KRlJPTQ0KU1lTX0RNU19DTERDDQpJTk5FUiBKT0lODQpTWVNfRE1TX0NNUE8gT04gU1lTX0RNU19DTERDLklEX19fX19fX1JHRCA9IFNZU19ETVNfQ01QTy5JRENMQURPQ19VSUQNCklOTkVSIEpPSU4NClNZU19ETVNfVENNUCBPTiBTWVNfRE1TX0NNUE8uSURUSVBDQU1fVUlEID0gU1lTX0RNU19UQ01QLklEX19fX19fX1JHRA0KV0hFUkUNClNZU19ETVNfQ0xEQy5JRF9fX19fX19SR0QgPSBASURDTERDDQpBTkQNClNZU19ETVNfQ0xEQy5BVFRJVkFfX19TTkcgPSAxDQpBTkQNCkRBVEFMRU5HVEgoU1lTX0RNU19DTVBPLkNPRElDRV9fX1RYRykgPSA5DQpBTkQNClNZU19ETVNfQ01QTy5DT0RJQ0VfX19UWEcgTElLRSAnJSwlJw0KQU5EDQpTWVNfRE1TX1RDTVAuQ09ESUNFX19fSU5HIElOICgxLCA2KQ==";
			}
		}

		[PartNumber("UN8396MD")]
		[ParameterBinding("Id classe documentale")]
		public SqlParameter INPUT_IDCLDC = new SqlParameter("@IDCLDC", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
	}
}
