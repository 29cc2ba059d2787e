/*
 * Stores a name pair for each culture of a KCOR correlation in MDL_PSW_CTXT, and its
 * post-validation hook keeps at most one row per culture under each correlation. The hook loads
 * the parent correlation, reads every sibling row bound to it, and rejects the save when a sibling
 * with another ID_RGD has the same culture id.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using Beltevan.SDK.Core.Modules.CMS.Classes;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_CTXT")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-CTXT")] 

    public class CTXT : BoundEntity
        {
        [FieldBinding("IDKCOR___UID", null, false, false, "Id Correlazione tra Knoledge Base")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(KCOR))]
        [PartNumber("QN4376BD")]
        public string IDKCOR_UID;

        [FieldBinding("IDCMSCUL_UID", null, false, true, "Id Culture CMS")]
        [FieldRuleString("UID", true)]
        [PartNumber("QN1376BD")]
        [ParentBinding(typeof(CULT))]
        public string IDCMSCUL_UID;

        [FieldBinding("NOME2____TXG", null, true, true, "Nome 2")]
        [FieldRuleString("TXG", true)] 
        [PartNumber("VN6376BD")]
        public string NOME2_TXG;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome 1")]
        [FieldRuleString("TXG", true)] 
        [PartNumber("PN9376BD")]
        public string NOME_TXG;

        /// <summary>
        /// Runs inside the caller's transaction. A failed read throws ErrorMessageException, and
        /// the catch below turns it into an ErrorMessage built from the exception, so every failure
        /// path returns false.
        /// </summary>
        protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Loads the parent correlation by IDKCOR_UID so that its reference can scope the
                // sibling query below.
                KCOR get_Correlazione = new KCOR();
                get_Correlazione.ID_RGD = this.IDKCOR_UID;
                if (!get_Correlazione.Read(theSqlTransaction, out theErrorMessage))
                { 
                    throw new ErrorMessageException(theErrorMessage);
                }

                CTXT Get_Contesti = new CTXT();
                DataTable availableTexts = new DataTable();
                if (!Get_Contesti.Read(new ParentReference(get_Correlazione, "IDKCOR___UID"), availableTexts, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow row in availableTexts.Rows)
                {
                    CTXT text = new CTXT();
                    text.LoadFromDataRow(row);
                    // Both ids are compared case-insensitively, so culture ids "IT" and "it"
                    // clash. Excluding this row's own ID_RGD lets an update that keeps its culture
                    // pass.
                    if (text.IDCMSCUL_UID.ToLower() == this.IDCMSCUL_UID.ToLower()
                        && !string.Equals(text.ID_RGD, this.ID_RGD, StringComparison.OrdinalIgnoreCase))
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare/aggiornare un nuovo Nome per la Correlazione perché ne esiste già uno nella stessa lingua.");
                        return false;
                    }
                }

                // The base validation decides the result only when no sibling clashes.
                return base.OnAfterValidate(theSqlTransaction, out theErrorMessage);
            }

            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

    }
}
