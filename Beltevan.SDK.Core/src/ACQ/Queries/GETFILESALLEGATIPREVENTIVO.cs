/*
 * Declares a one-parameter SQL query class, labelled as selecting a quote's attachments. Its
 * QueryText is a fixed literal, and its single input is the generic @ID parameter.
 */
namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
  using Taldaro.SDK.Core;
  using System;
  using System.Data.SqlClient;
  using Beltevan.SDK.Core;
  using Beltevan.SDK.Core.Platform;
  using Beltevan.SDK.Core.Platform.Data;

  [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETFILESALLEGATIPREVENTIVO")]
  [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli Allegati di un Preventivo")]
  public class GETFILESALLEGATIPREVENTIVO : SqlQueryBase
  {
    #region Variables

    [PartNumber("GN2396ID")][ParameterBinding("Id del Preventivo")] public SqlParameter INPUT_ID = new SqlParameter("@ID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#endregion

		public override string QueryText
    {
      get
      {
        // This literal matches the one in GETFILESALLEGATIRDA except in its last few characters,
        // so a change meant for both queries has to be made in both places.
        return "U0VMRUNUDQogIFNZU19ETVNfRlBUUi4qDQoNCkZST00NCiAgU1lTX0RNU19GUFRSDQpJTk5FUiBKT0lODQogIFNZU19ETVNfRklMRSBPTiBTWVNfRE1TX0ZQVFIuSURGSUxFX19fVUlEID0gU1lTX0RNU19GSUxFLklEX19fX19fX1JHRA0KV0hFUkUNCiAgU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJRCANCiAgQU5EDQogIFNZU19ETVNfRlBUUi5SVU9MT19fX19UWEMgPSAnQUxQUic=";
      }
    }
  }
}
