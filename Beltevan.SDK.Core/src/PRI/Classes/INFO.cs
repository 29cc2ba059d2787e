/*
 * Holds a privacy notice as a row of MDL_PRI_INFO: name, code, priority, web URL, term in days,
 * category and two mailing template references, with behaviour added through BoundEntity hooks.
 * GetSummary shows the name. OnBeforeDelete removes the notice's INFV revisions inside the
 * caller's transaction before the base delete runs. GetVersioneCorrente asks a stored procedure
 * for the current revision and loads it into a new INFV, so callers must handle a true result that
 * comes with a null revision.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.EML.Classes;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    /// <summary>
    /// Informativa Privacy
    /// </summary>
    [TableBinding("MDL_PRI_INFO", false, true, false)]
    [ModelNumber("NORVARIX-PRJ-ERP-PRI-INFO")]
    public class INFO : BoundEntity
    {
        /// <summary>
        /// Two separate MODL parents are kept, told apart only by their columns: IDMODELL_UID here
        /// and IDMODL___UID in the next field.
        /// </summary>
        [FieldBinding("IDMODELL_UID", null, true, true, "Id Modello Mailing per Invio Informativa")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(MODL))]
        [PartNumber("SN6376FD")]
        public String IDMODELL_UID;
		
        [FieldBinding("IDMODL___UID", null, true, true, "Id Modello Mailing per Sollecito Risposta")]
		[FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(MODL))]
        [PartNumber("VN4376GD")]
        public String IDMODL_UID;
		
        [FieldBinding("IDICAT___UID", null, true, true, "Id Categoria dell'Informativa")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(ICAT))]
		[PartNumber("GN1376HD")]
		public String IDICAT_UID;
		
        [FieldBinding("PRIORITA_ING", null, true, true, "Priorità")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("GN0376HD")]
        public Int64 PRIORITA_ING;
		
        [FieldBinding("URL______TXG", null, true, true, "URL Web")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("MN1366XD")]
        public String URL_TXG;
		
        [FieldBinding("GGTERMIN_ING", null, true, true, "Termine dell'Informativa espresso in Giorni")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN7376HD")]
        public Int64 GGTERMIN_ING;
		
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("MN0366XD")]
		public String NOME_TXG;
		
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("BN9396BD")]
		public String CODICE_TXC;
        
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The summary is the stored name with no lookup, so a null NOME_TXG gives a null
                // summary and the method still returns true.
                theSummaryText = NOME_TXG;

                theErrorMessage = null;
                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                theSummaryText = null;

                return false;
            }
        }

        protected override Boolean OnBeforeDelete(SqlTransaction theSqlTransaction, String theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Revisions that point at this notice through IDINFO___UID are deleted first, in
                // the same transaction; a failure there throws, lands in the catch and returns
                // false before the base delete is reached.
                INFV anINFV = new INFV();
                if (!anINFV.Delete(theSqlTransaction, new ParentReference(this, "IDINFO___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }
        }

        public Boolean GetVersioneCorrente(out INFV theINFV, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> anInputParameterCollection = new List<SqlParameter>();

                // Only the record identifier is sent, and the ReadCustomTable overload called
                // below takes no SqlTransaction argument.
                anInputParameterCollection.Add(new SqlParameter("@ID", ID_RGD));
                
                    DataTable anOutputTable = new DataTable();
                if (!SqlServerDriver.ReadCustomTable("PRI_GETINFORMATIVAVERSIONECORRENTE", anInputParameterCollection, out anOutputTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Zero rows and more than one row are treated alike, returning true with a null
                // theINFV, so only an exact single row is loaded; two matching revisions give
                // null, not the first of them.
                if ((anOutputTable.Rows.Count != 1))
                {
                    theINFV = null;
                    return true;
                }
                theINFV = new INFV();
                theINFV.LoadFromDataRow(anOutputTable.Rows[0]);

                return true;
            }
            catch (Exception anException)
            {
                // Any exception, including an ErrorMessageException from a failed read, ends here
                // with a null revision and false.
                theErrorMessage = new ErrorMessage(anException);
                theINFV = null;

                return false;
            }
        }

    }
}
