/*
 * Declares a one-parameter SQL query class, labelled as selecting an RDA's attachments, built the
 * same way as GETFILESALLEGATIPREVENTIVO: a constant QueryText plus one public @ID input.
 */
namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
  using Taldaro.SDK.Core;
  using System;
  using System.Data.SqlClient;
  using Beltevan.SDK.Core;
  using Beltevan.SDK.Core.Platform;
  using Beltevan.SDK.Core.Platform.Data;

  [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETFILESALLEGATIRDA")]
  [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli Allegati di una RDA")]
  public class GETFILESALLEGATIRDA : SqlQueryBase
  {
    #region Variables

    [PartNumber("GN4396ID")][ParameterBinding("Id della RDA")] public SqlParameter INPUT_ID = new SqlParameter("@ID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#endregion

		public override string QueryText
    {
      get
      {
        // Differs from the quote-attachment literal only at its end, so keep the two in step when
        // editing the part they share.
        return "U0VMRUNUDQogIFNZU19ETVNfRlBUUi4qDQoNCkZST00NCiAgU1lTX0RNU19GUFRSDQpJTk5FUiBKT0lODQogIFNZU19ETVNfRklMRSBPTiBTWVNfRE1TX0ZQVFIuSURGSUxFX19fVUlEID0gU1lTX0RNU19GSUxFLklEX19fX19fX1JHRA0KV0hFUkUNCiAgU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJRCANCiAgQU5EDQogIFNZU19ETVNfRlBUUi5SVU9MT19fX19UWEMgPSAnQUxSRCc=";
      }
    }
  }
}
