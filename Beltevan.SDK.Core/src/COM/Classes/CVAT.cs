/*
 * Maps one record of table MDL_COM_CVAT, the child of a CVAR record through IDCVAR_UID, holding
 * quantities, amounts and a code. GetSummary reads the parent CVAR in the caller's transaction to
 * append its name to the code. OnBeforeDelete removes three kinds of dependent rows, CVER, CVLI
 * and CVES, each keyed on IDCVAT___UID, and then defers to the base hook. A failure at any step
 * stops the chain and comes back as false with an ErrorMessage.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_CVAT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-CVAT")]
    public class CVAT : BoundEntity
    {
        [FieldBinding("IDCVAR___UID", null, false, false, "Id Costo Variabile del Piano Tariffario")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CVAR))]
        [PartNumber("RN8376AD")]
        public string IDCVAR_UID = null;

        [FieldBinding("QTASCATT_ING", null, true, true, "Quantità per lo scatto")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("RN5376AD")]
        public long QTASCATT_ING = 0;

        [FieldBinding("QTAMINIM_ING", null, true, true, "Quantità Minima")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("VN1376AD")]
        public long QTAMINIM_ING = 0;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("RN3376AD")]
        public string CODICE_TXC = null;
        /// <summary>
        /// Builds "&lt;code&gt; (&lt;parent name&gt;)". For example, code "A1" under a CVAR named
        /// "Base" gives "A1 (Base)". A null code leaves " (Base)".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = CODICE_TXC;
                CVAR oCVAR = new CVAR();
                // Sets the parent's ID from IDCVAR_UID so that Read loads that single CVAR row
                // inside the same transaction.
                oCVAR.ID_RGD = IDCVAR_UID;
                if (!oCVAR.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The suffix is appended only after a successful read. If the read fails, the
                // exception path discards the partial text and returns a null summary.
                theSummaryText += " (" + oCVAR.NOME_TXG + ")";
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// The amounts are bounded to plus or minus 999999999999 by their FieldRuleNumeric
        /// attributes.
        /// </summary>
        [FieldBinding("IMPORARI_IMP", null, true, true, "Importo Orario")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
        [PartNumber("UN1376AD")]
        public decimal IMPORARI_IMP = 0.000000m;

        [FieldBinding("IMPBASE__IMP", null, true, true, "Importo Base")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
        [PartNumber("RN7376AD")]
        public decimal IMPBASE_IMP = 0.000000m;

        /// <summary>
        /// Dependents are deleted in a fixed order: CVER, then CVLI, then CVES. The first failure
        /// throws, so the later kinds are not attempted and the method returns false.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                CVER oCVERs = new CVER();

                if (!oCVERs.Delete(theSqlTransaction, new ParentReference(this, "IDCVAT___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                CVLI oCVLIs = new CVLI();

                if (!oCVLIs.Delete(theSqlTransaction, new ParentReference(this, "IDCVAT___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                CVES oCVESs = new CVES();

                if (!oCVESs.Delete(theSqlTransaction, new ParentReference(this, "IDCVAT___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                                
                // The base hook runs only after all three child deletes succeed, and its result
                // becomes the result of this method.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
