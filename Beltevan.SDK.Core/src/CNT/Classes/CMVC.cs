/*
 * Represents an entry bound to MDL_CNT_CMVC that belongs to a CGRU group through IDCGRU_UID.
 * GetSummary combines the entry's name and code with the parent group's name and code. It loads
 * the group inside the caller's transaction.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [TableBinding("MDL_CNT_CMVC")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-CMVC")]
    public class CMVC : BoundEntity
    {
        #region Binding


        /// <summary>
        /// Id of the parent CGRU. GetSummary reads the group through this Id each time it runs.
        /// </summary>
        [FieldBinding("IDCGRU___UID", null, false, false, "Id Gruppo di Costo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CGRU))]
        [PartNumber("VN2386XD")]
        public string IDCGRU_UID;

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("VN3386XD")]
        public bool ATTIVO_SNG;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString("TXC", 0, 50, null, false, null)]
        [PartNumber("VN4386XD")]
        public string CODICE_TXC;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("VN5386XD")]
        public string NOME_TXG;

        #endregion

        #region Interfaccia Pubblica

        /// <summary>
        /// Writes the name, then the code if present, then the group part. For example, name
        /// "Affitti", code "AF" and group "Sede" with code "S1" give "Affitti [AF] (Gruppo: Sede
        /// [S1])". If the group's code is null, the result ends in "(Gruppo: Sede)".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = NOME_TXG;

                CGRU Gruppo    = new CGRU();
                Gruppo.ID_RGD  = IDCGRU_UID;
                // The group is read with the caller's transaction. A failed read throws to the
                // catch, so the method returns false with a null summary.
                if (!Gruppo.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (CODICE_TXC != null)
                {
                    theSummaryText += " [" + CODICE_TXC + "]";
                }

                if (Gruppo.CODICE_TXC != null)
                {
                    theSummaryText += " (Gruppo: " + Gruppo.NOME_TXG + " [" + Gruppo.CODICE_TXC + "])";
                }
                else
                {
                    theSummaryText += " (Gruppo: " + Gruppo.NOME_TXG + ")";
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }
        #endregion
    }
}
