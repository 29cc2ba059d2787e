/*
 * Divides a DDVR rule among CNRI rows, reached through the CentriDiCosto alias. Each row links one
 * DDVR to one CNRI with a percentage. Both save hooks load the parent DDVR and read every row
 * stored under it in the caller's transaction. They add up the percentages and call the base hook
 * only when the total is at most 100, so a rejected save never reaches the base hook.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using CentriDiCosto = Beltevan.SDK.Core.Modules.GES.Classes.CNRI;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// UN2376LD covers both IDCNRI_UID and IDDDVR_UID, so the same CNRI row can appear only once
    /// under a given DDVR.
    /// </summary>
    [TableBinding("MDL_CNT_DDRI")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-DDRI")]
    [UniqueConstraint("UN2376LD", Caption = "Voce di Ricavo - Centro di Ricavo")]
    public class DDRI : BoundEntity
    {
        #region Override
        /// <summary>
        /// Rejects a new row when its own percentage exceeds 100, or when it plus every row already
        /// stored under the same DDVR exceeds 100. For example, stored rows of 40 and 50 plus a new
        /// row of 20 total 110, so the save fails with an excess of 10. A new row of 10 totals
        /// exactly 100 and passes.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Only the upper bound is checked here. The total below uses the same
                // greater-than-100 test, so exactly 100 is allowed.
                if (PERCENT_ALI > 100)
                {
                    theErrorMessage = new ErrorMessage("Il campo 'Percentuale' non può essere maggiore di 100.");
                    return false;
                }

                DDVR theDDVR                    = new DDVR();
                theDDVR.ID_RGD                  = IDDDVR_UID;
                // The parent is needed as the key for loading the sibling rows. A failed read
                // throws, and the save returns false.
                if (!theDDVR.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DataTable theTable              = new DataTable();

                DDRI DDRI                       = new DDRI();
                // Loads into theTable the rows bound to this parent through the IDDDVR___UID
                // column.
                if (!DDRI.Read(new ParentReference(theDDVR, "IDDDVR___UID"), theTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The total starts from this row's value because a row that is being created is
                // not yet stored.
                decimal TotalePercentualiRegole = PERCENT_ALI;
                foreach (DataRow theRow in theTable.Rows)
                {
                    DDRI            = new DDRI();
                    DDRI.LoadFromDataRow(theRow);
                    TotalePercentualiRegole += DDRI.PERCENT_ALI;
                }

                if (TotalePercentualiRegole > 100)
                {
                    string strAdd                    = (TotalePercentualiRegole - 100).ToString();
                    theErrorMessage                  = new ErrorMessage("Il campo 'Percentuale' eccede di " + strAdd + " il valore Totale previsto.");
                    return false;
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage                      = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Applies the same rule as on create, but skips the stored copy of this row so that its
        /// old percentage is replaced by the new one. For example, siblings of 30 and 40 with this
        /// row changed from 20 to 35 give 30 + 40 + 35 = 105. The save fails by 5, and the old 20
        /// is not counted.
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

                DDVR theDDVR                    = new DDVR();
                theDDVR.ID_RGD                  = IDDDVR_UID;
                if (!theDDVR.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DataTable theTable              = new DataTable();

                DDRI DDRI                       = new DDRI();
                if (!DDRI.Read(new ParentReference(theDDVR, "IDDDVR___UID"), theTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                decimal TotalePercentualiRegole = PERCENT_ALI;
                foreach (DataRow theRow in theTable.Rows)
                {
                    DDRI                  = new DDRI();
                    DDRI.LoadFromDataRow(theRow);
                    // Ids are compared after lower-casing, so a stored Id that differs only in
                    // letter case is still treated as this row.
                    if (DDRI.ID_RGD.ToLower() != ID_RGD.ToLower())
                    {
                        TotalePercentualiRegole += DDRI.PERCENT_ALI;
                    }
                }

                if (TotalePercentualiRegole > 100)
                {
                    string strAdd                    = (TotalePercentualiRegole - 100).ToString();
                    theErrorMessage                  = new ErrorMessage("Il campo 'Percentuale' eccede di " + strAdd + " il valore Totale previsto.");
                    return false;
                }

                // Reached only when both the single-value check and the total check pass.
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

        [FieldBinding("IDCNRI___UID", null, true, true, "Id Centro di Ricavo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CentriDiCosto))]
        [FieldUniqueConstraint("UN2376LD")]
        [PartNumber("GN8376LD")]
        public string IDCNRI_UID;

        [FieldBinding("IDDDVR___UID", null, false, false, "Id Regola attribuzione Rapporto Altro Provento a Voce di Ricavo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(DDVR))]
        [FieldUniqueConstraint("UN2376LD")]
        [PartNumber("UN1376LD")]
        public string IDDDVR_UID;

        /// <summary>
        /// Share of the parent DDVR assigned to this row. It starts at 0 and is checked against 100
        /// both on its own and added to its siblings.
        /// </summary>
        [FieldBinding("PERCENT__ALI", null, true, true, "Percentuale")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("GN5376LD")]
        public decimal PERCENT_ALI = 0.000000M;

        #endregion
    }
}
