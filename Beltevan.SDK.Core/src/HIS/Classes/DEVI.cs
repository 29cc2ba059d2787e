/*
 * Declares a device entity bound to table ERP_HIS_DEVI, with a name, an active flag, DICOM
 * identifiers, a storage commitment flag and a worklist search strategy code. GetSummary builds
 * display text from the name and the active flag only. UIGetListaStrategieRicercaWorklist supplies
 * the fixed set of choices for the strategy code. Neither method reads from the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    [TableBinding("ERP_HIS_DEVI", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-HIS-DEVI")]
    public class DEVI : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("AN6396FD")]
        public string NOME_TXG = null;

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG",false)]
        [PartNumber("AN7396FD")]
        public bool ATTIVO_SNG;

        [FieldBinding("DCMAET___TXC", null, true, true, "Dicom AET")]
        [FieldRuleString(0, 16, null, false, null)]
        [PartNumber("AN8396FD")]
        public string DCMAET_TXC = null;

        [FieldBinding("DCMSNAME_TXC", null, true, true, "Dicom Station Name")]
        [FieldRuleString(0, 16, null, false, null)]
        [PartNumber("BN0396FD")]
        public string DCMSNAME_TXC = null;

        [FieldBinding("STORCOMT_SNG", null, true, true, "Storage Commitment")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("DN8396GD")]
        public bool STORCOMT_SNG;

        /// <summary>
        /// Stored as a long, the same type as the boxed keys 0L to 3L that
        /// UIGetListaStrategieRicercaWorklist offers.
        /// </summary>
        [FieldBinding("MWLSTRAT_ING", null, true, true, "Strategia di ricerca della Worklist")]
        [FieldRuleNumeric("ING", 0.0)]
        [PartNumber("EN7396GD")]
        public long MWLSTRAT_ING;

        /// <summary>
        /// Appends a suffix chosen by ATTIVO_SNG to NOME_TXG, so NOME_TXG "X" with ATTIVO_SNG false
        /// gives "X (Non Attivo)". The transaction is not used, and a null name adds nothing, which
        /// leaves only the suffix.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                theSummaryText = theSummaryText + NOME_TXG;

                if (ATTIVO_SNG)
                {
                    theSummaryText = theSummaryText + " (Attivo)";
                }
                else
                {
                    theSummaryText = theSummaryText + " (Non Attivo)";
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }


        /// <summary>
        /// Recupera la lista delle strategie di ricerca associate ai devices 
        /// </summary>
        public bool UIGetListaStrategieRicercaWorklist(
            object theCustomData,
            SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaStrategieRicercaWorklist,
            out object theDefaultValue,
            out ErrorMessage theErrorMessage)
        {

            // Builds the same four options on every call, whatever theCustomData, theParentKeys
            // and the stored fields hold. theDefaultValue stays null, so this method preselects no
            // option.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaStrategieRicercaWorklist = new List<KeyValuePair<object, string>>();
                // Keys are written as long literals so each boxed value is an Int64, matching
                // MWLSTRAT_ING rather than a boxed int.
                theListaStrategieRicercaWorklist.Add(new KeyValuePair<object, string>(0L, "Nessuna strategia"));
                theListaStrategieRicercaWorklist.Add(new KeyValuePair<object, string>(1L, "Prestazioni associate al device"));
                theListaStrategieRicercaWorklist.Add(new KeyValuePair<object, string>(2L, "Prestazioni associate alle modalità del device"));
                theListaStrategieRicercaWorklist.Add(new KeyValuePair<object, string>(3L, "Prestazioni associate alle branche del device"));
                return true;
            }
            catch (Exception theException)
            {
                // On failure every out value is reset, so a false return never comes with a partly
                // filled list.
                theErrorMessage = new ErrorMessage(theException);
                theListaStrategieRicercaWorklist = null;
                theDefaultValue = null;
                return false;
            }

        }


    }
}
