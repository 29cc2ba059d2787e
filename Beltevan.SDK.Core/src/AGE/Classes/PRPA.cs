/*
 * Maps one row of MDL_AGE_PRPA, a part of a programme, and walks up its parent chain for display
 * needs. GetSummary reads the parent PROG through the caller's transaction to build a readable
 * label. UIGetListaTipiParte follows the chain PROG, APPU, CALE without a transaction to list the
 * part types of the owning calendar. Both methods return false with an ErrorMessage instead of
 * throwing, because every failure is caught and turned into one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.Data.SqlClient;
using System.Data;

using Taldaro.SDK.Core;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;


namespace Beltevan.SDK.Core.Modules.AGE.Classes
{
    /// <summary>
    /// A part of a programme, with its own times, place, speakers and a part type (TPPP).
    /// </summary>
    [TableBinding("MDL_AGE_PRPA")]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-PRPA")]
    public class PRPA : BoundEntity
    {

#region Attributi

        [FieldBinding("IDTIPPAR_UID", null, true, true, "Id Tipo di Parte del Programma")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(TPPP))]
        [PartNumber("RN0366YD")]
        public string IDTIPPAR_UID;

        /// <summary>
        /// The column name IDPROGR__UID, with two underscores, is the one PROG passes to
        /// ParentReference when it reads or deletes its parts. Renaming the column here would break
        /// those reads.
        /// </summary>
        [FieldBinding("IDPROGR__UID", null, false, false, "Id Programma")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PROG))]
        [PartNumber("QN6366YD")]
        public string IDPROGR_UID;

        [FieldBinding("MAXADES__ING", null, true, true, "Numero Massimo Adesioni")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("QN5366YD")]
        public long MAXADES_ING;

        [FieldBinding("ABSTRACT_TXX", null, true, true, "Abstract")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("QN3366YD")]
        public string ABSTRACT_TXX;

        /// <summary>
        /// Nullable, so a part can be stored without a start time. GetListaParti in PROG sorts on
        /// this column.
        /// </summary>
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio")]
        [FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
        [PartNumber("PN9366YD")]
        public DateTime? DATAINIZ_DTC;

        [FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine")]
        [FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
        [PartNumber("QN0366YD")]
        public DateTime? DATAFINE_DTC;

        [FieldBinding("LUOGO____TXG", null, true, true, "Luogo")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("QN2366YD")]
        public string LUOGO_TXG;

        [FieldBinding("RELATORI_TXG", null, true, true, "Relatori")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("QN4366YD")]
        public string RELATORI_TXG;

        [FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("QN1366YD")]
        public string TITOLO_TXG;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 20, null, false, null)]
        [PartNumber("CN7366ZD")]
        public string CODICE_TXC;
        
        [FieldBinding("LINKURL__TXG", null, true, true, "Link URL")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("RN1366YD")]
        public string LINKURL_TXG;

        [FieldBinding("LINKTEXT_TXG", null, true, true, "Link Testo")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("SN9366YD")]
        public string LINKTEXT_TXG;
#endregion
#region Metodi

        /// <summary>
        /// Summary is the part title followed by its programme's title. This fails if the parent
        /// programme cannot be read in the given transaction.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Only the id is set before Read. Read then loads the rest of the programme by
                // that id.
                PROG aPROG = new PROG();
                aPROG.ID_RGD = this.IDPROGR_UID;
                // The read goes through the caller's transaction, so it runs on the same
                // connection as the caller's other work in that transaction.
                if (!aPROG.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Example: a part titled "Apertura" in a programme titled "Congresso" gives
                // "Apertura (Programma: Congresso)". A null title is concatenated as empty text.
                theSummaryText = this.TITOLO_TXG + " (Programma: " + aPROG.TITOLO_TXG + ")";
                theErrorMessage = null;
                return true;
            }
            catch (Exception aEx)
            {
                theErrorMessage = new ErrorMessage(aEx);
                // On failure the summary is null, never a partial string.
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Offers part types for a dropdown by walking part, then programme, then appointment, then
        /// calendar, and listing the TPPP rows of that calendar. No default is ever chosen.
        /// IDPROGR_UID must already be set on this part.
        /// </summary>
        public bool UIGetListaTipiParte(object theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiParte, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Both out values are assigned first, so they are set on every path before any
                // read can fail.
                theErrorMessage = null;
                theDefaultValue = null;

                // The list is created before the reads, so a calendar without part types gives an
                // empty list rather than null.
                theListaTipiParte = new List<KeyValuePair<object, string>>();
                PROG aPROG = new PROG();
                aPROG.ID_RGD = this.IDPROGR_UID;
                // Unlike GetSummary, this chain of reads uses no transaction.
                if (!aPROG.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                APPU aAPPU = new APPU();
                // The appointment id comes from the programme just read, and the calendar id on
                // the next step comes from the appointment.
                aAPPU.ID_RGD = aPROG.IDAPPUNT_UID;
                if (!aAPPU.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                CALE aCALE = new CALE();
                aCALE.ID_RGD = aAPPU.IDCALEND_UID;
                if (!aCALE.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DataTable theTPPPTable = new DataTable();
                TPPP aTPPP = new TPPP();
                // The TPPP rows are filtered by their IDCALEND_UID column against the calendar
                // found above.
                if (!aTPPP.Read(new BoundEntity.ParentReference(aCALE, "IDCALEND_UID"), theTPPPTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                foreach (DataRow aTPPPRow in theTPPPTable.Rows)
                {
                    // A fresh TPPP is made for each row, so each entry reads its own id and name.
                    aTPPP = new TPPP();
                    aTPPP.LoadFromDataRow(aTPPPRow);
                    // Key is the type id and text is its name, which is the shape a UI list needs.
                    theListaTipiParte.Add(new KeyValuePair<object, string>(aTPPP.ID_RGD, aTPPP.NOME_TXG));
                }
                return true;
            }
            catch (Exception aEx)
            {
                // On failure the list is null, not the partly filled one.
                theErrorMessage = new ErrorMessage(aEx);
                theListaTipiParte = null;
                theDefaultValue = null;
                return false;
            }
        }
#endregion
    }
}
