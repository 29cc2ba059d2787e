/*
 * Binds one row of SYS_SEC_CLPR, which ties an object class (OBCL) to a privilege (PRIV) and
 * carries a creation date and a system flag. Its only logic, GetSummary, reads both parents by id
 * within the caller's transaction and builds one readable line from the class name, the flag and
 * the privilege code. OBGR stores the id of this entity and reads it to reach the privilege code
 * for its refusal messages.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Queries;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
  #region Classi Proprietà Privilegi

  /// <summary>
  /// Classe "Classi Proprietà Privilegi" dell"RGD
  /// </summary>
  [ModelNumber("MSTSYS-PRJ-ERP-SEC-CLPR")]
  [TableBinding("SYS_SEC_CLPR")]
  public class CLPR : BoundEntity
  {
    #region Dichiarazioni di chiavi esterne (foreign keys)

    /// <summary>
    /// Parent class id; GetSummary reads that OBCL for its name, so an id with no matching row
    /// makes the summary fail.
    /// </summary>
    [PartNumber("NN0356YD")]
    [FieldBinding("IDCLASOB_UID", null, false, false, "Id classe oggetto")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(OBCL))]
    public string IDCLASOB_UID;
    /// <summary>
    /// Parent privilege id; both GetSummary and OBGR follow it to PRIV to print the privilege code.
    /// </summary>
    [PartNumber("MN9356YD")]
    [FieldBinding("IDPRIVI__UID", null, false, true, "Id privilegio")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(PRIV))]
    public string IDPRIVI_UID;

    #endregion

    #region Accessor

    /// <summary>
    /// Creation date; its binding carries the SQL expression GETDATE().
    /// </summary>
    [PartNumber("MN8356YD")]
    [FieldBinding("DATACREA_DTR", "GETDATE()", false, false, "Data creazione")]
    [FieldRuleDate("DTR", true, 0)]
    public DateTime? DATACREA_DTR;
    /// <summary>
    /// Picks between " (di Sistema)" and " (non di Sistema)" in the summary text.
    /// </summary>
    [PartNumber("NN1356YD")]
    [FieldBinding("SISTEMA__SNG", null, true, true, "Privilegio di classe oggetto di sistema")]
    [FieldRuleBoolean("SNG", false)]
    public bool SISTEMA_SNG;
    #endregion

    #region Metodi Pubblici

    /// <summary>
    /// Summary text has the form "classe: &lt;name&gt; (di Sistema) - privilegio: &lt;code&gt;".
    /// Any failed read returns false with a null summary.
    /// </summary>
    public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
    {
      // Either read throwing lands in the catch, which gives false, a null summary and the error
      // built from the exception.
      try
      {
        OBCL lObc = new OBCL();
        lObc.ID_RGD = this.IDCLASOB_UID;
        if (!lObc.Read(theSqlTransaction, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }

        PRIV lPri = new PRIV();
        lPri.ID_RGD = this.IDPRIVI_UID;
        // This read is made inside theSqlTransaction.
        if (!lPri.Read(theSqlTransaction, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }

        // Example: class "Clienti", flag set and privilege code "READ" give "classe: Clienti (di
        // Sistema) - privilegio: READ".
        theSummaryText = "classe: " + lObc.NOME_TXG;
        if (SISTEMA_SNG)
        {
          theSummaryText += " (di Sistema)";
        }
        else
        {
          theSummaryText += " (non di Sistema)";
        }
        theSummaryText += " - privilegio: " + lPri.CODICE_TXG;
        theErrorMessage = null;
        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theSummaryText = null;
        return false;
      }
    }

    #endregion
  }

  #endregion

}
