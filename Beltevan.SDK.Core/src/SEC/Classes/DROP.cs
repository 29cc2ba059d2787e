/*
 * Saves a copy of a record in SYS_SEC_DROP through its single method, TELNEREX_CreateByDataRow.
 * That method reads the RECO row for the given id to get its schema name and id, records the
 * reason, the session user and the account from TELNEREXAccountId, copies up to ten column values
 * of the data row as text, and inserts the row in the caller's transaction. Any failed read,
 * missing input or failed insert comes back as false with the error instead of an exception.
 */
using Org.BouncyCastle.Bcpg.Sig;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Policy;
using System.Web;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
  /// <summary>
  /// Copy of a deleted record: the record's schema name and id, a reason, the user and account, and
  /// up to ten column values as text.
  /// </summary>
  [ModelNumber("MSTSYS-PRJ-ERP-SEC-DROP")]
  [TableBinding("SYS_SEC_DROP", false, true, true)]
  public class DROP : BoundEntity
  {

    #region Immutable
    #endregion

    #region Accessor
    /// <summary>
    /// Copied from the RECO row's SCHDNOME_TXG; its rule takes 12 as both of its numeric bounds.
    /// </summary>
    [PartNumber("NN1396ED")]
    [FieldBinding("SCHDNOME_TXC", null, false, false, "Nome scheda")]
    [FieldRuleString(12, 12, null, true, null)]
    public string SCHDNOME_TXC;
    /// <summary>
    /// DATA01 to DATA10 get the row's columns 0 to 9; a field whose column index is beyond the
    /// row's column count stays null.
    /// </summary>
    [PartNumber("NN2396ED")]
    [FieldBinding("DATA01___TXX", null, false, false, "Campo data 1")]
    [FieldRuleString("TXX", false, null)]
    public string DATA01_TXX;
    [PartNumber("NN3396ED")]
    [FieldBinding("DATA02___TXX", null, false, false, "Campo data 2")]
    [FieldRuleString("TXX", false, null)]
    public string DATA02_TXX;
    [PartNumber("NN4396ED")]
    [FieldBinding("DATA03___TXX", null, false, false, "Campo data 3")]
    [FieldRuleString("TXX", false, null)]
    public string DATA03_TXX;
    [PartNumber("NN5396ED")]
    [FieldBinding("DATA04___TXX", null, false, false, "Campo data 4")]
    [FieldRuleString("TXX", false, null)]
    public string DATA04_TXX;
    [PartNumber("NN6396ED")]
    [FieldBinding("DATA05___TXX", null, false, false, "Campo data 5")]
    [FieldRuleString("TXX", false, null)]
    public string DATA05_TXX;
    [PartNumber("NN7396ED")]
    [FieldBinding("DATA06___TXX", null, false, false, "Campo data 6")]
    [FieldRuleString("TXX", false, null)]
    public string DATA06_TXX;
    [PartNumber("NN8396ED")]
    [FieldBinding("DATA07___TXX", null, false, false, "Campo data 7")]
    [FieldRuleString("TXX", false, null)]
    public string DATA07_TXX;
    /// <summary>
    /// Declared before DATA08, but the method fills every DATA field by explicit index, so
    /// declaration order has no effect on which column lands here.
    /// </summary>
    [PartNumber("ON0396ED")]
    [FieldBinding("DATA09___TXX", null, false, false, "Campo data 9")]
    [FieldRuleString("TXX", false, null)]
    public string DATA09_TXX;
    [PartNumber("ON1396ED")]
    [FieldBinding("DATA08___TXX", null, false, false, "Campo data 8")]
    [FieldRuleString("TXX", false, null)]
    public string DATA08_TXX;
    [PartNumber("ON2396ED")]
    [FieldBinding("DATA10___TXX", null, false, false, "Campo data 10")]
    [FieldRuleString("TXX", false, null)]
    public string DATA10_TXX;
    /// <summary>
    /// Set from the RECO that was read, so it is only filled after that read succeeds.
    /// </summary>
    [PartNumber("ON3396ED")]
    [FieldBinding("RECOID___UID", null, false, false, "Id Record")]
    [FieldRuleString("UID", true, null)]
    public string RECOID_UID;
    /// <summary>
    /// Stores theCausal exactly as passed; nothing here checks or trims it.
    /// </summary>
    [PartNumber("ON4396ED")]
    [FieldBinding("CAUSALE__TXG", null, false, false, "Causale")]
    [FieldRuleString("TXG", false, null)]
    public string CAUSALE_TXG;
    /// <summary>
    /// Filled from TELNEREXAccountId, not from a parameter of the method.
    /// </summary>
    [PartNumber("ON5396ED")]
    [FieldBinding("IDACCN___UID", null, false, false, "Id Account")]
    [FieldRuleString("UID", false, null)]
    [ParentBinding(typeof(ACCN))]
    public string IDACCN_UID;
    /// <summary>
    /// Required by its rule, so a session without a user id makes the insert's validation the point
    /// of failure.
    /// </summary>
    [PartNumber("ON6396ED")]
    [FieldBinding("IDUSER___UID", null, false, false, "Id User")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(USER))]
    public string IDUSER_UID;
    #endregion

    /// <summary>
    /// Fills this DROP from the record theEntityId and from theDataRow, then inserts it within
    /// theSqlTransaction. Returns false with the error if the record cannot be read or the insert
    /// fails.
    /// </summary>
    public bool TELNEREX_CreateByDataRow(SqlTransaction theSqlTransaction, string theEntityId, string theCausal, DataRow theDataRow, out ErrorMessage theErrorMessage)
    {
      // Any exception, including one from a null theDataRow, ends in the catch, which wraps it as
      // the error and returns false.
      try
      {

        // Read within theSqlTransaction, so it sees rows written earlier in the same transaction.
        RECO lReco = new RECO();
        lReco.ID_RGD = theEntityId;
        if (!lReco.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

        SCHDNOME_TXC = lReco.SCHDNOME_TXG;
        RECOID_UID = lReco.ID_RGD;
        CAUSALE_TXG = theCausal;
        // Needs an active session; the user is always the session user, not a parameter.
        IDUSER_UID = SESS.ActiveSession.IDUSER_UID;
        IDACCN_UID = TELNEREXAccountId;
        // Only the first ten columns are kept, by position; further columns are dropped. A DBNull
        // value is stored as its ToString result, not as null.
        if (theDataRow.Table.Columns.Count >= 1) { DATA01_TXX = theDataRow[0].ToString(); }
        if (theDataRow.Table.Columns.Count >= 2) { DATA02_TXX = theDataRow[1].ToString(); }
        if (theDataRow.Table.Columns.Count >= 3) { DATA03_TXX = theDataRow[2].ToString(); }
        if (theDataRow.Table.Columns.Count >= 4) { DATA04_TXX = theDataRow[3].ToString(); }
        if (theDataRow.Table.Columns.Count >= 5) { DATA05_TXX = theDataRow[4].ToString(); }
        if (theDataRow.Table.Columns.Count >= 6) { DATA06_TXX = theDataRow[5].ToString(); }
        if (theDataRow.Table.Columns.Count >= 7) { DATA07_TXX = theDataRow[6].ToString(); }
        if (theDataRow.Table.Columns.Count >= 8) { DATA08_TXX = theDataRow[7].ToString(); }
        if (theDataRow.Table.Columns.Count >= 9) { DATA09_TXX = theDataRow[8].ToString(); }
        // Example: a row from a three-column table fills DATA01 to DATA03 and leaves DATA04 to
        // DATA10 null.
        if (theDataRow.Table.Columns.Count >= 10) { DATA10_TXX = theDataRow[9].ToString(); }

        // The insert uses the same transaction, so a rollback by the caller discards this copy
        // too.
        if (Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) { throw new ErrorMessageException(theErrorMessage); }

        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        return false;
      }
    }

  }
}
