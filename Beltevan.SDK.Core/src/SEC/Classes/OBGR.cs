/*
 * Binds one row of SYS_SEC_OBGR, which grants a group (GRUP) a class privilege (CLPR) on an object
 * (OBJC). OnBeforeCreate guards inserts in two stages inside the caller's transaction. First
 * GETVINCOLOCLASSE loads the class link settings as a CLVI; when that is flagged group-exclusive,
 * CONTAOGGETTICONPRIVILEGIO is run and any row it returns blocks creation. Then
 * SEC_GETOBGRFORCREATE looks for a row with the same group, object and class privilege. Each
 * refusal reads related rows only to put their names and codes in the message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Queries;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
  #region Oggetti Gruppi RGD

  /// <summary>
  /// Classe "Oggetti Gruppi RGD"
  /// </summary>
  [ModelNumber("MSTSYS-PRJ-ERP-SEC-OBGR")]
  [TableBinding("SYS_SEC_OBGR")]
  public class OBGR : BoundEntity
  {

    #region Accessor

    /// <summary>
    /// Creation date; its binding carries the SQL expression GETDATE().
    /// </summary>
    [PartNumber("NN4356YD")]
    [FieldBinding("DATACREA_DTR", "GETDATE()", false, false, "Data creazione")]
    [FieldRuleDate("DTR", true, 0)]
    public DateTime? DATACREA_DTR;
    /// <summary>
    /// Stored flag only; OnBeforeCreate does not read it.
    /// </summary>
    [PartNumber("NN5356YD")]
    [FieldBinding("SISTEMA__SNG", null, true, true, "Gruppo con privilegio oggetto di sistema")]
    [FieldRuleBoolean("SNG", false)]
    public bool SISTEMA_SNG;

    #endregion

    #region Dichiarazioni di chiavi esterne (foreign keys)

    /// <summary>
    /// Object id, used as input to all three lookups in OnBeforeCreate.
    /// </summary>
    [PartNumber("NN6356YD")]
    [FieldBinding("IDOBJC___UID", null, false, true, "Id oggetto")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(OBJC))]
    public string IDOBJC_UID;
    /// <summary>
    /// Group id; only the duplicate check uses it, since exclusivity looks at object and privilege
    /// alone.
    /// </summary>
    [PartNumber("NN7356YD")]
    [FieldBinding("IDGRUP___UID", null, false, true, "Id gruppo")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(GRUP))]
    public string IDGRUP_UID;
    /// <summary>
    /// Holds a CLPR id, not a PRIV id; to print a privilege code the code reads the CLPR first and
    /// then its IDPRIVI_UID.
    /// </summary>
    [PartNumber("NN8356YD")]
    [FieldBinding("IDPRIV___UID", null, false, true, "Id privilegio di classe oggetto")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(CLPR))]
    public string IDPRIV_UID;

    #endregion

    /// <summary>
    /// Blocks creation when the privilege is group-exclusive for the object and already assigned,
    /// or when the same group, object and privilege link already exists.
    /// </summary>
    protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      try
      {

        DataTable lData = null;
        // The query receives the object id and the CLPR id of the row about to be created.
        if (!SqlServerDriver.ReadCustomTable(new GETVINCOLOCLASSE()
        {
          INPUT_IDOBJC = { Value = this.IDOBJC_UID },
          INPUT_IDCLPR = { Value = this.IDPRIV_UID }
        },
          theSqlTransaction, out lData, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }

        // Only the duplicate check further down uses this list.
        List<SqlParameter> lParamsForQuery = null;

        // Exclusivity applies only when the link query returns exactly one row; no rows or several
        // rows skip this check.
        if (lData.Rows.Count == 1)
        {

          // The single row becomes a CLVI whose GRUPESCL_SNG flag decides exclusivity and whose
          // ids name the privilege and object in the message.
          CLVI lCap = new CLVI();
          lCap.LoadFromDataRow(lData.Rows[0]);
          if (lCap.GRUPESCL_SNG)
          {
            lData = null;
            if (!SqlServerDriver.ReadCustomTable(new CONTAOGGETTICONPRIVILEGIO()
            {
              INPUT_IDOBJC = { Value = IDOBJC_UID },
              INPUT_IDCLPR = { Value = IDPRIV_UID }
            }, theSqlTransaction, out lData, out theErrorMessage))
            {
              throw new ErrorMessageException(theErrorMessage);
            }

            // Any existing row means another group already holds this exclusive privilege, so
            // creation is refused. The referenced privilege and object are read only to name them
            // in the message.
            if (lData.Rows.Count > 0)
            {
              // CLVI carries the CLPR id; the PRIV code is one more read away, through the CLPR's
              // IDPRIVI_UID.
              CLPR lClpr = new CLPR();
              lClpr.ID_RGD = lCap.IDCLPR_UID;
              if (!lClpr.Read(theSqlTransaction, out theErrorMessage))
              {
                throw new ErrorMessageException(theErrorMessage);
              }

              PRIV lPriv = new PRIV();
              lPriv.ID_RGD = lClpr.IDPRIVI_UID;
              if (!lPriv.Read(theSqlTransaction, out theErrorMessage))
              {
                throw new ErrorMessageException(theErrorMessage);
              }

              OBJC lObjc = new OBJC();
              lObjc.ID_RGD = lCap.IDOBJC_UID;
              if (!lObjc.Read(theSqlTransaction, out theErrorMessage))
              {
                throw new ErrorMessageException(theErrorMessage);
              }

              // Caught below like any read error and rebuilt as an ErrorMessage from the
              // exception, so the caller gets false.
              throw new ErrorMessageException(new ErrorMessage(
                      "Il privilegio \"" + lPriv.CODICE_TXG + "\" per l'oggetto \"" + lObjc.CODICE_TXG +
                      "\" può essere attribuito ad un solo gruppo ed attualmente risulta già attribuito", ErrorMessage.ErrorMessageTypes.LogicalViolation));

            }
          }

        }

        // Replaced by the table that ReadCustomTable hands back through its out parameter.
        lData = new DataTable();
        lParamsForQuery = new List<SqlParameter>() {
          new SqlParameter { ParameterName = "@ID_GRUP", Value = IDGRUP_UID },
          new SqlParameter { ParameterName = "@ID_OBJC", Value = IDOBJC_UID},
          new SqlParameter { ParameterName = "@ID_CLPR", Value = IDPRIV_UID }
        };
        // Duplicate check on group, object and class privilege together.
        if (!SqlServerDriver.ReadCustomTable("SEC_GETOBGRFORCREATE", lParamsForQuery, theSqlTransaction, out lData, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }

        // Only the first match is used; it names the existing row's group, object and privilege,
        // whose ids equal this row's.
        if (lData.Rows.Count > 0)
        {

          OBGR lObgr = new OBGR();
          lObgr.LoadFromDataRow(lData.Rows[0]);

          GRUP lGru = new GRUP();
          lGru.ID_RGD = lObgr.IDGRUP_UID;
          if (!lGru.Read(theSqlTransaction, out theErrorMessage))
          {
            throw new ErrorMessageException(theErrorMessage);
          }

          OBJC lObj = new OBJC();
          lObj.ID_RGD = lObgr.IDOBJC_UID;
          if (!lObj.Read(theSqlTransaction, out theErrorMessage))
          {
            throw new ErrorMessageException(theErrorMessage);
          }

          CLPR lClp = new CLPR();
          lClp.ID_RGD = lObgr.IDPRIV_UID;
          if (!lClp.Read(theSqlTransaction, out theErrorMessage))
          {
            throw new ErrorMessageException(theErrorMessage);
          }

          PRIV lPri = new PRIV();
          lPri.ID_RGD = lClp.IDPRIVI_UID;
          if (!lPri.Read(theSqlTransaction, out theErrorMessage))
          {
            throw new ErrorMessageException(theErrorMessage);
          }

          // Example: group "Vendite", object "ORDINI" and privilege "WRITE" give four lines: the
          // warning, then "Gruppo: Vendite", "Oggetto: ORDINI", "Privilegio: WRITE".
          string lMessage = "Attenzione! Esiste già un Oggetto identico per il Gruppo:" + Environment.NewLine;
          lMessage += "Gruppo: " + lGru.NOME_TXG + Environment.NewLine;
          lMessage += "Oggetto: " + lObj.CODICE_TXG + Environment.NewLine;
          lMessage += "Privilegio: " + lPri.CODICE_TXG;

          // This path returns false directly, without going through the catch.
          theErrorMessage = new ErrorMessage(lMessage);
          return false;

        }

        // Reached when neither the exclusivity check nor the duplicate check finds a conflicting
        // row.
        return true;
      }
      catch (Exception theException)
      {
        // Covers read failures and the exclusivity refusal; both come back as false with the
        // exception wrapped as the error.
        theErrorMessage = new ErrorMessage(theException);
        return false;
      }
    }

  }

  #endregion

}
