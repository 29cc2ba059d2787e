/*
 * Maps one document-model record of table MDL_COM_OFMO: a name, a file id and two flags, active
 * and default. Before a record is inserted, OnBeforeCreate stops a new model that is both active
 * and default when the GETMODELLOATTIVODEFAULT query already returns a row. In every other case it
 * passes straight to the base create hook.
 */
using Beltevan.SDK.Core.Modules.COM.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_OFMO")]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-OFMO")]
    public class OFMO : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("UN5366QD")]
        public string NOME_TXG = null;

        [FieldBinding("DEFAULT__SNG", null, true, true, "Default")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("UN6366QD")]
        public bool DEFAULT_SNG = false;

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("UN7366QD")]
        public bool ATTIVO_SNG = false;

        [FieldBinding("IDFILE___FLG", null, true, true, "Id File Documento")]
        [FieldRuleString("FLG", true)]
        [PartNumber("UN8366QD")]
        public string IDFILE_FLG = null;

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Only a record with both flags set needs the check. Records that are active but
                // not default, or default but not active, skip the query.
                if (ATTIVO_SNG && DEFAULT_SNG)
                {
                    DataTable theResultTable = null;
                    // The query takes no parameters, so the check covers every OFMO record rather
                    // than a subset.
                    if (!SqlServerDriver.ReadCustomTable(new GETMODELLOATTIVODEFAULT(), theSqlTransaction, out theResultTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Any returned row counts as an existing active default. The create is refused
                    // with a plain message, and the base hook does not run.
                    if (theResultTable.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Esiste già un Modello di default ed attivo.");
                        return false;
                    }
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
