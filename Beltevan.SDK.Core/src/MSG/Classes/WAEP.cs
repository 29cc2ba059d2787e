/*
 * Maps one WhatsApp endpoint row of table ERP_MSG_WAEP onto a BoundEntity, with each public field
 * bound to a column and checked by the field rule in its attributes. Two boolean flags, both
 * defaulting to false, mark the endpoint as predefined and active. The string fields hold its
 * name, number and account identifiers, the template namespace, the phone number and an
 * authentication token of up to 300 characters. WAME and WANO rows point to it through their
 * IDWAEP_UID parent binding, and GetSummary is its only behaviour.
 */
using System;

using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.MSG;
using Beltevan.SDK.Core.Modules.MSG.Queries;
using Beltevan.SDK.Core.Modules.MSG.Classes;
using Beltevan.SDK.Core.Modules.DMS;
using Beltevan.SDK.Core.Modules.DMS.Queries;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEC;
using Beltevan.SDK.Core.Modules.SEC.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;


namespace Beltevan.SDK.Core.Modules.MSG.Classes
{
  // TABELLA ERP_MSG_WAEP - Endpoint WhatsApp
  [TableBinding("ERP_MSG_WAEP", false, true, false)]
  [ModelNumber("TELNEREX-PRJ-ERP-MSG-WAEP")]
  public class WAEP : BoundEntity
  {
    // NOME INTERNO ERP_MSG_WAEP.PREDEF.SNG (NAME COLUMN PREDEF_SNG)
    [FieldBinding("PREDEF___SNG", null, true, true, "Predefinito")]
    [FieldRuleBoolean("SNG", false)]
    [PartNumber("FN2396QD")]
    public bool PREDEF_SNG;

    // NOME INTERNO ERP_MSG_WAEP.ATTIVO.SNG (NAME COLUMN ATTIVO_SNG)
    [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
    [FieldRuleBoolean("SNG", false)]
    [PartNumber("FN3396QD")]
    public bool ATTIVO_SNG;

    // NOME INTERNO ERP_MSG_WAEP.NOME.TXG (NAME COLUMN NOME_TXG)
    [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("FN4396QD")]
    public string NOME_TXG;

    // NOME INTERNO ERP_MSG_WAEP.IDNUMBER.TXG (NAME COLUMN IDNUMBER_TXG)
    [FieldBinding("IDNUMBER_TXG", null, true, true, "Identificativo Numero")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("FN5396QD")]
    public string IDNUMBER_TXG;

    // NOME INTERNO ERP_MSG_WAEP.IDACCOUN.TXG (NAME COLUMN IDACCOUN_TXG)
    [FieldBinding("IDACCOUN_TXG", null, true, true, "Identificativo Account")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("FN6396QD")]
    public string IDACCOUN_TXG;

    // NOME INTERNO ERP_MSG_WAEP.NAMESPC.TXG (NAME COLUMN NAMESPC_TXG)
    [FieldBinding("NAMESPC__TXG", null, true, true, "Spazio dei nomi per i template")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("FN7396QD")]
    public string NAMESPC_TXG;

    // NOME INTERNO ERP_MSG_WAEP.NUMERO.TXG (NAME COLUMN NUMERO_TXG)
    [FieldBinding("NUMERO___TXG", null, true, true, "Numero")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("IN1396QD")]
    public string NUMERO_TXG;

    // NOME INTERNO ERP_MSG_WAEP.TOKEN.TXE (NAME COLUMN TOKEN_TXE)
    [FieldBinding("TOKEN____TXE", null, true, true, "Token di autenticazione")]
    [FieldRuleString("TXE", 0, 300, null, true, null)]
    [PartNumber("KN4396QD")]
    public string TOKEN_TXE;

    /// <summary>
    /// Builds the display text without touching the database, so the transaction is unused; success
    /// gives true with a null error, and failure gives false with a null text.
    /// </summary>
    public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
    {
      try
      {
        // Null parts become empty strings in concatenation, so NOME_TXG "Main" with a null
        // NUMERO_TXG gives "Main ()" rather than an exception.
        theSummaryText = this.NOME_TXG + " (" + this.NUMERO_TXG + ")";
        theErrorMessage = null;
        return true;
      }
      catch (Exception ex)
      {
        // Any exception is wrapped here, and both out values are still assigned, so callers check
        // only the returned flag.
        theErrorMessage = new ErrorMessage(ex);
        theSummaryText = null;
        return false;
      }
    }

  }
}
