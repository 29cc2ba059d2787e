/*
 * Divides a DDPR among RVOC entries. Each row links one DDPR to one RVOC with an amount and a
 * percentage. Both save hooks load the parent DDPR, read the rows stored under it in the caller's
 * transaction and sum their percentages. They call the base hook only when the total is at most
 * 100. DDRI rows divide a single DDVR in the same way and under the same 100 limit.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [TableBinding("MDL_CNT_DDVR")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-DDVR")]
    public class DDVR : BoundEntity
    {
        #region Override
        /// <summary>
        /// Rejects creation when this percentage alone exceeds 100, or when it plus all rows
        /// already stored under the same DDPR exceeds 100. For example, stored rows of 60 and 25
        /// plus a new row of 20 total 105, so the save fails with an excess of 5.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (PERCENT_ALI > 100)
                {
                    theErrorMessage = new ErrorMessage("Il campo 'Percentuale' non può essere maggiore di 100.");
                    return false;
                }

                DDPR DDPR           = new DDPR();
                DDPR.ID_RGD         = IDDDPR_UID;
                // A DDPR that cannot be read makes this method throw and return false before any
                // total is computed.
                if (!DDPR.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DataTable theTable  = new DataTable();

                DDVR theDDVR        = new DDVR();
                // Loads every DDVR bound to the parent through IDDDPR___UID. The new row is not
                // among them yet, so the sum starts from its own value.
                if (!theDDVR.Read(new ParentReference(DDPR, "IDDDPR___UID"), theTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                decimal TotalePercentualiRegole = PERCENT_ALI;
                foreach (DataRow theRow in theTable.Rows)
                {
                    theDDVR      = new DDVR();
                    theDDVR.LoadFromDataRow(theRow);
                    TotalePercentualiRegole += theDDVR.PERCENT_ALI;
                }

                if (TotalePercentualiRegole > 100)
                {
                    string strAdd = (TotalePercentualiRegole - 100).ToString();
                    theErrorMessage = new ErrorMessage("Il campo 'Percentuale' eccede di " + strAdd + " il valore Totale previsto.");
                    return false;
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Works as on create, but leaves the stored copy of this row out of the sum so that its
        /// new percentage replaces the old one. For example, siblings of 50 and 30 with this row
        /// moved from 10 to 25 total 105, so the save fails by 5.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (PERCENT_ALI > 100)
                {
                    theErrorMessage = new ErrorMessage("Il campo 'Percentuale' non può essere maggiore di 100.");
                    return false;
                }

                DDPR DDPR           = new DDPR();
                DDPR.ID_RGD         = IDDDPR_UID;
                if (!DDPR.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DataTable theTable  = new DataTable();

                DDVR theDDVR        = new DDVR();
                if (!theDDVR.Read(new ParentReference(DDPR, "IDDDPR___UID"), theTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                decimal TotalePercentualiRegole = PERCENT_ALI;
                foreach (DataRow theRow in theTable.Rows)
                {
                    theDDVR                     = new DDVR();
                    theDDVR.LoadFromDataRow(theRow);
                    // A case-insensitive match on Id identifies this row's stored copy, which is
                    // then skipped.
                    if (theDDVR.ID_RGD.ToLower() != ID_RGD.ToLower())
                    {
                        TotalePercentualiRegole += theDDVR.PERCENT_ALI;
                    }
                }

                if (TotalePercentualiRegole > 100)
                {
                    string strAdd = (TotalePercentualiRegole - 100).ToString();
                    theErrorMessage = new ErrorMessage("Il campo 'Percentuale' eccede di " + strAdd + " il valore Totale previsto.");
                    return false;
                }

                // Reached only when both checks pass.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
        #endregion

        #region Binding

        [FieldBinding("IDDDPR___UID", null, false, false, "Id Rapporto Altri Proventi")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(DDPR))]
        [PartNumber("TN9376LD")]
        public string IDDDPR_UID;

        /// <summary>
        /// Amount carried by the rule. Neither hook validates it or compares it with the
        /// percentage.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("TN7376LD")]
        public decimal IMPORTO_IMP = 0.000000M;

        [FieldBinding("IDRVOC___UID", null, true, true, "Id Voce di Ricavo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RVOC))]
        [PartNumber("UN0376LD")]
        public string IDRVOC_UID;

        /// <summary>
        /// Share of the parent DDPR assigned to this rule, starting at 0. Its own value and the sum
        /// over rows with the same IDDDPR_UID are both limited to 100.
        /// </summary>
        [FieldBinding("PERCENT__ALI", null, true, true, "Percentuale")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("TN8376LD")]
        public decimal PERCENT_ALI = 0.000000M;

        #endregion
    }
}
