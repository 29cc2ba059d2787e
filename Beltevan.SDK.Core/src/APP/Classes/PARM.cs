/*
 * Stores named parameters in SYS_APP_PARM with the value kept in one of two columns chosen by
 * CIFRATO_SNG: VALORE_TXE when the flag is set, VALORE_TXX otherwise. StaticGetValore looks a name
 * up through FINDPARM, filtered by the active workstation and user when they exist, and returns
 * the column that matches the flag. The instance GetValore overloads only forward to it, and one
 * overload opens its own transaction when none is passed. EvaluateSystemRecordUpdate stops changes
 * to the name, encryption flag and creation date of system records while still letting their
 * values change.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.APP.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;
namespace Beltevan.SDK.Core.Modules.APP.Classes
{
    /// <summary>
    /// Questa classe è utilizzabile per salvare dei value arbitrari.
    /// appartiene all'applicazione
    /// </summary>
    [ModelNumber("MSTSYS-PRJ-ERP-APP-PARM")]
    [TableBinding("SYS_APP_PARM", false, true)]
    public class PARM : BoundEntity
    {
        [FieldBinding("CIFRATO__SNG", null, false, true, "Cifrato")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("RN9366LD")]
        public bool CIFRATO_SNG;


        /// <summary>
        /// Its default is GETDATE(), and EvaluateSystemRecordUpdate compares it against the stored
        /// copy for system records.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true)]
        [PartNumber("RN5366LD")]
        public DateTime? REGDATA_DTR;


        [FieldBinding("NOME_____TXG", null, false, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("RN6366LD")]
        public string NOME_TXG;


        [FieldBinding("VALORE___TXE", null, true, true, "Valore")]
        [FieldRuleString("TXE", 0, 255, null, false, null)]
        [PartNumber("RN7366LD")]
        public string VALORE_TXE;


        [FieldBinding("VALORE___TXX", null, true, true, "Valore")]
        [FieldRuleString("TXX", false)]
        [PartNumber("NN8366ND")]
        public string VALORE_TXX;


        /// <summary>
        /// Passes straight to the base hook; no checks are added on create, and the update override
        /// below does the same.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
        }


        /// <summary>
        /// Reads the stored copy of this PARM and the RECO record sharing its ID_RGD, then compares
        /// the stored copy with this instance. theCanUpdate is false only when RECO.SISTEMA_SNG is
        /// set and NOME_TXG, REGDATA_DTR or CIFRATO_SNG differ; for example, a system parameter
        /// where only VALORE_TXX changed may be updated. True is returned whenever the comparison
        /// ran, whatever its outcome, and false only when a read failed. The RECO read does not use
        /// theSqlTransaction.
        /// </summary>
        public override bool EvaluateSystemRecordUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out bool theCanUpdate, out string theCannotUpdateMessage, out ErrorMessage theErrorMessage)
        {
            try
            {
                PARM aOldPARM = new PARM(); aOldPARM.ID_RGD = ID_RGD;
                if (!aOldPARM.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                RECO aRECO = new RECO() { ID_RGD = ID_RGD };
                if (!aRECO.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // REGDATA_DTR is nullable and compared with the lifted != operator, so two null
                // dates count as equal and two different dates count as a change.
                if (aRECO.SISTEMA_SNG && (!Utility.NullableStringEquals(aOldPARM.NOME_TXG, this.NOME_TXG) || aOldPARM.REGDATA_DTR != this.REGDATA_DTR || aOldPARM.CIFRATO_SNG != this.CIFRATO_SNG))
                {
                    theCanUpdate = false;
                    theCannotUpdateMessage = "Non è possibile modificare i campi Nome, Cifratura e Data di creazione";
                }
                else
                {
                    theCanUpdate = true;
                    theCannotUpdateMessage = "";
                }

                return true;
            }
            catch (Exception aEx)
            {
                theErrorMessage = new ErrorMessage(aEx);
                theCanUpdate = false;
                theCannotUpdateMessage = null;
                return false;
            }
            
        }

        /// <summary>
        /// recupera il valore relativo ad un parametro nel db
        /// </summary>
        /// <param name="theNome">nome del parametro</param>
        /// <param name="theValore">valore ritornato</param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool GetValore(string theNome, out string theValore, out ErrorMessage theErrorMessage)
        {
            // Uses none of this instance's fields; the result depends only on theNome and the
            // active workstation and session.
            return StaticGetValore(theNome, out theValore, out theErrorMessage);
        }
        /// <summary>
        /// recupera il valore relativo ad un parametro nel db
        /// </summary>
        /// <param name="theNome">nome del parametro</param>
        /// <param name="theValore">valore ritornato</param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public static bool StaticGetValore(string theNome, out string theValore, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable aDataTable = null;

                // The workstation and user filters become DBNull when there is no active
                // workstation or session, so the lookup still runs; how FINDPARM applies those
                // filters is up to the query.
                FINDPARM aQuery = new FINDPARM() 
                { 
                    INPUT_NOME_____TXG = { Value = theNome }, 
                    INPUT_IDWORKST_UID = { Value = WKST.ActiveWKST == null ? DBNull.Value : (object)WKST.ActiveWKST.ID_RGD }, 
                    INPUT_IDUSER___UID = { Value = SESS.ActiveSession == null ? DBNull.Value : (object)SESS.ActiveSession.IDUSER_UID } 
                };
                if (!SqlServerDriver.ReadCustomTable(aQuery, out aDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                // More than one match is an error with a null value. Zero matches return true with
                // a null value, so a true result with null means either that no row matched or
                // that the chosen column is null, and callers must allow for both. With exactly
                // one row, the flag loaded from that row picks the column.
                if (aDataTable.Rows.Count > 1) { theErrorMessage = new ErrorMessage("There are many parameters with name " + theNome + "."); theValore = null; return false; }
                if (aDataTable.Rows.Count == 0) { theValore = null; return true; }
                else
                {
                    PARM aCurrentRecord = new PARM();
                    aCurrentRecord.LoadFromDataRow(aDataTable.Rows[0]);
                    if (aCurrentRecord.CIFRATO_SNG)   theValore = aCurrentRecord.VALORE_TXE;
                    else                    theValore = aCurrentRecord.VALORE_TXX;
                    return true;
                }
            }
            catch (Exception aEx)
            {
                theErrorMessage = new ErrorMessage(aEx);
                theValore = null;
                return false;
            }
        }
        /// <summary>
        /// recupera il valore relativo ad un parametro nel db
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theNome">nome del parametro</param>
        /// <param name="theValore">valore ritornato</param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool GetValore(SqlTransaction theSqlTransaction, string theNome, out string theValore, out ErrorMessage theErrorMessage)
        {
            return StaticGetValore(theSqlTransaction, theNome, out theValore, out theErrorMessage);
        }
        /// <summary>
        /// recupera il valore relativo ad un parametro nel db
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theNome">nome del parametro</param>
        /// <param name="theValore">valore ritornato</param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public static bool StaticGetValore(SqlTransaction theSqlTransaction, string theNome, out string theValore, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // When theSqlTransaction is null this method opens, commits or rolls back its own
                // transaction. A transaction passed by the caller is used but is never committed
                // or rolled back here; that is left to the caller.
                SqlTransaction aSqlTransaction = theSqlTransaction;
                //--> ottiene una transazione se non ne viene passata una già esistente
                if (theSqlTransaction == null)
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    DataTable aDataTable = null;
                    FINDPARM aQuery = new FINDPARM()
                    { 
                        INPUT_NOME_____TXG = { Value = theNome }, 
                        INPUT_IDWORKST_UID = { Value = WKST.ActiveWKST == null ? DBNull.Value : (object)WKST.ActiveWKST.ID_RGD }, 
                        INPUT_IDUSER___UID = { Value = SESS.ActiveSession == null ? DBNull.Value : (object)SESS.ActiveSession.IDUSER_UID } 
                    };
                    if (!SqlServerDriver.ReadCustomTable(aQuery, aSqlTransaction, out aDataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The duplicate case rolls back only a transaction this method opened, before
                    // returning false; a transaction passed by the caller stays open.
                    if (aDataTable.Rows.Count > 1) { theErrorMessage = new ErrorMessage("There are many parameters with name " + theNome + "."); theValore = null; if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(aSqlTransaction); return false; }
                    if (aDataTable.Rows.Count == 0) { theValore = null; }
                    else
                    {
                        PARM aCurrentRecord = new PARM();
                        aCurrentRecord.LoadFromDataRow(aDataTable.Rows[0]);
                        if (aCurrentRecord.CIFRATO_SNG) theValore = aCurrentRecord.VALORE_TXE;
                        else theValore = aCurrentRecord.VALORE_TXX;
                    }

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                }
                catch (Exception)
                {
                    // The bare throw passes the original exception to the outer catch, which turns
                    // it into a false result with theValore null.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);

                    throw;
                }
                return true;
            }
            catch (Exception aEx)
            {
                theErrorMessage = new ErrorMessage(aEx);
                theValore = null;
                return false;
            }
        }
    }
}
