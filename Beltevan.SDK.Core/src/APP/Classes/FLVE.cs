/*
 * Holds a versioning rule keyed by model number and field name, and applies it inside a
 * transaction the caller supplies. TELNEREXApplicaRegola looks the rule up and loads the single
 * matching row into this instance. When the rule keeps a positive number of previous versions, it
 * deletes the file pointers that a second query returns for the given entity and field. Every
 * query and delete runs on the passed transaction, so commit or rollback stays with the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.APP.Queries;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.APP.Classes
{
    /// <summary>
    /// Classe utilizzata per registrare le regole da applicare al versioning di schede aliene
    /// </summary>
    [TableBinding("SYS_APP_FLVE", false, true, false),
    ModelNumber("MSTSYS-PRJ-ERP-APP-FLVE")]
    public class FLVE : BoundEntity
    {
        /// <summary>
        /// Codice Univoco
        /// </summary>        
        [FieldBinding("MODELMUN_TXC", null, true, true, "Model Number"),
        FieldRuleString(0, 50, null, true, null),
        PartNumber("KN2396OD")]
        public string MODELMUN_TXC;

        /// <summary>
        /// Nome del campo della scheda
        /// </summary> 
        [FieldBinding("NOMECMPO_TXC", null, true, true, "Nome del Campo della Scheda"),
        FieldRuleString(1, 12, null, false, null),
        PartNumber("KN3396OD")]
        public string NOMECMPO_TXC;

        /// <summary>
        /// Numero versioni precedenti
        /// </summary> 
        [FieldBinding("NMVERPRE_ING", null, true, true, "Numero versioni precedenti"),
        FieldRuleNumeric("ING", 0.0),
        PartNumber("KN5396OD")]
        public long NMVERPRE_ING;

        /// <summary>
        /// Applica regola di versioning
        /// </summary>
        /// <param name="theSqlTransaction">Transazione sql</param>
        /// <param name="theModelNumber">Model Number</param>
        /// <param name="theFieldName">Nome del campo</param>
        /// <param name="theBoundEntityId">Identificazione dell'entità da versionare</param>
        /// <param name="theVersioningIsActive">Attivazione del versioning</param>
        /// <param name="theErrorMessage">Messaggio di errore eventuale</param>
        /// <returns>True se l'operazione ha avuto successo</returns>
        public bool TELNEREXApplicaRegola(SqlTransaction theSqlTransaction, string theModelNumber, string theFieldName, string theBoundEntityId, out bool theVersioningIsActive, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage myErrorMessage = null;

                FINDREGOLAVERSIONING myQueryRegola = new FINDREGOLAVERSIONING();
                myQueryRegola.INPUT_MODELNUMBER.Value = theModelNumber;
                myQueryRegola.INPUT_CAMPO.Value = theFieldName;

                // Trova la regola di versioning
                DataTable myTable = new DataTable();
                // ReadCustomTable replaces myTable through its out parameter, so the empty table
                // created above is not the one that gets read.
                if (!SqlServerDriver.ReadCustomTable(myQueryRegola, theSqlTransaction, out myTable, out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);

                // Finding no rule for this model number and field is not an error: the call
                // succeeds and reports versioning as inactive.
                if (myTable.Rows.Count == 0)
                {
                    theErrorMessage = null;
                    theVersioningIsActive = false;
                    return true;
                }
                
                // Two or more matching rules are rejected as a logical violation instead of
                // picking one of them.
                if (myTable.Rows.Count > 1)
                    throw new ErrorMessageException(new ErrorMessage("Sono presenti più regole di versioning per la tabella " + theModelNumber + " ed il campo " + theFieldName, ErrorMessage.ErrorMessageTypes.LogicalViolation));

                // Loading the row overwrites this instance's fields, so NMVERPRE_ING below is the
                // rule's value, not whatever the object held before.
                LoadFromDataRow(myTable.Rows[0]);
                theVersioningIsActive = true;
                // A rule with zero previous versions still counts as active but deletes nothing.
                if (NMVERPRE_ING > 0)
                {
                    // Trova i file da eliminare
                    GETFPTRTOGARBAGE myQueryFileGarbage = new GETFPTRTOGARBAGE();
                    myQueryFileGarbage.INPUT_IDENTITY.Value = theBoundEntityId;
                    myQueryFileGarbage.INPUT_NOMECAMPO.Value = theFieldName;
                    // The query receives one more than the kept count; for NMVERPRE_ING = 3 it is
                    // passed 4.
                    myQueryFileGarbage.INPUT_NUMVERSION.Value = (NMVERPRE_ING + 1);
                    if (!SqlServerDriver.ReadCustomTable(myQueryFileGarbage, theSqlTransaction, out myTable, out myErrorMessage))
                        throw new ErrorMessageException(myErrorMessage);

                    // Each returned row is loaded into an FPTR and deleted on the same
                    // transaction; the first failed delete ends the loop and makes the whole call
                    // fail.
                    foreach (DataRow myRow in myTable.Rows)
                    {
                        FPTR myFPTR = new FPTR();
                        myFPTR.LoadFromDataRow(myRow);
                        if (!myFPTR.Delete(theSqlTransaction, null, out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                // Any failure, including one after the rule was found and loaded, reports
                // versioning as inactive together with the error.
                theVersioningIsActive = false;
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
    }
}
