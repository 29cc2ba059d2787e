/*
 * Maps HTML/CSS style records onto SYS_APP_STIL. Deleting a style first removes its SCMP rows
 * inside the same SqlTransaction, and only then runs the base delete. GetStiliCampo runs the
 * FINDSTILI query for a card name and field name. It turns each returned row into an STIL through
 * LoadFromDataRow and reports failure as false plus an ErrorMessage instead of throwing.
 */
using Beltevan.SDK.Core.Modules.APP.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Classes
{
    [TableBinding("SYS_APP_STIL")]
    [ModelNumber("MSTSYS-PRJ-ERP-APP-STIL")]
    public class STIL : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("TN2376HD")]
        public string NOME_TXG;

        [FieldBinding("TAG______TXG", null, true, true, "Tag")]
        [FieldRuleString("TXG", false)]
        [PartNumber("UN9376HD")]
        public string TAG_TXG;

        [FieldBinding("TESTOCSS_TXX", null, true, true, "Testo CSS")]
        [FieldRuleString("TXX", false)]
        [PartNumber("TN4376HD")]
        public string TESTOCSS_TXX;
        
        [FieldBinding("CLASSE___TXG", null, true, true, "Classe")]
        [FieldRuleString("TXG", false)]
        [PartNumber("TN3376HD")]
        public string CLASSE_TXG;

        [FieldBinding("STILE____TXG", null, true, true, "Stile")]
        [FieldRuleString("TXG", false)]
        [PartNumber("VN0376HD")]
        public string STILE_TXG;
        /// <summary>
        /// Children go first so the base delete never runs while SCMP rows still reference this
        /// style; if removing them fails, the base delete is skipped and false is returned.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {                
                SCMP aSCMP = new SCMP();
                // A ParentReference on the IDSTIL___UID column deletes every SCMP row whose style
                // id matches this instance, within the caller's transaction.
                if (!aSCMP.Delete(theSqlTransaction, new ParentReference(this, "IDSTIL___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception anEx)
            {
                theErrorMessage = new ErrorMessage(anEx);
                return false;
            }
        }

        /// <summary>
        /// On success theStili is a new list; an empty result gives an empty list, not null. On any
        /// failure theStili is null and false is returned.
        /// </summary>
        public static bool GetStiliCampo(string theSchedaNome, string theCampoNome, out List<STIL> theStili, out ErrorMessage theErrorMessage)
        {
            DataTable aDataTable = null;
            
            try
            {
                // The two names are bound as parameter values; a null name is assigned as is to
                // Value.
                if (!SqlServerDriver.ReadCustomTable(new FINDSTILI
                {
                    INPUT_SCHEDA = { Value = theSchedaNome },
                    INPUT_CAMPO = { Value = theCampoNome }
                }, out aDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The list is built only after the read succeeds, so a partial list is never
                // returned.
                theStili = new List<STIL>();

                foreach (DataRow aDataRow in aDataTable.Rows)
                {
                    // Each row is loaded into its own instance, so the returned objects share no
                    // state.
                    STIL value = new STIL();
                    value.LoadFromDataRow(aDataRow);
                    theStili.Add(value);
                }

                return true;
            }
            catch (Exception anEx)
            {
                // ErrorMessageException from a failed read lands here too and is wrapped again as
                // a new ErrorMessage.
                theErrorMessage = new ErrorMessage(anEx);
                theStili = null;
                return false;
            }
        }
    }
}
