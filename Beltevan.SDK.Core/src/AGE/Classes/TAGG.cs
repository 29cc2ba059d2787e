/*
 * Maps one row of MDL_AGE_TAGG, a tag owned by a calendar through IDCALEND_UID. It stores separate
 * text and background colours as red, green and blue components, each held as a long. GetColore
 * and GetSfondo turn those components into hex colour strings. GetListaTag loads tags from the
 * table into a list of new TAGG objects.
 */
using System;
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
    /// Coloured tag of a calendar. Text and background colours are kept as separate 0..255
    /// components.
    /// </summary>
    [TableBinding("MDL_AGE_TAGG")]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-TAGG")]
    public class TAGG : BoundEntity
    {

#region Attributi

        [FieldBinding("IDCALEND_UID", null, false, false, "Id Calendario")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CALE))]
        [PartNumber("YN9366UD")]
        public string IDCALEND_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("YN6366UD")]
        public string NOME_TXG;

        /// <summary>
        /// A new tag starts active unless the flag is cleared.
        /// </summary>
        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [FieldRuleBoolean("SNG", true)]
        [PartNumber("CN5376CD")]
        public bool ATTIVA_SNG = true;

        [FieldBinding("EMAILMIT_EML", null, true, true, "Email mittente per notifiche avvisi")]
        [FieldRuleString("EML", false, null)]
        [PartNumber("DN4366ZD")]
        public string EMAILMIT_EML;

        /// <summary>
        /// The components are declared in mixed order. GetColore and GetSfondo still build each
        /// string as red, green, blue.
        /// </summary>
        [FieldBinding("CLCRROSS_ING", null, true, true, "Colore Carattere Rosso")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("IN6366VD")]
        public long CLCRROSS_ING;

        [FieldBinding("CLSFVERD_ING", null, true, true, "Colore Sfonfo Verde")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("IN7366VD")]
        public long CLSFVERD_ING;

        [FieldBinding("CLSFBLUE_ING", null, true, true, "Colore Sfonfo Blue")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("IN8366VD")]
        public long CLSFBLUE_ING;

        [FieldBinding("CLSFROSS_ING", null, true, true, "Colore Sfonfo Rosso")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("IN9366VD")]
        public long CLSFROSS_ING;

        [FieldBinding("CLCRVERD_ING", null, true, true, "Colore Carattere Verde")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("JN0366VD")]
        public long CLCRVERD_ING;

        [FieldBinding("CLCRBLUE_ING", null, true, true, "Colore Carattere Blue")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("JN1366VD")]
        public long CLCRBLUE_ING;
#endregion
#region Metodi

        /// <summary>
        /// Returns "#rrggbb" in lowercase hex. Example: 255, 128, 0 gives "#ff8000". A component
        /// outside 0..255 is skipped, so the result can be shorter than 7 characters. It is empty
        /// only when all three are out of range.
        /// </summary>
        public string GetColore()
        {
            // Each component in range adds two hex digits. Example: 10 gives "a", which PadLeft
            // turns into "0a".
            string aCalendColore = "";
            if (this.CLCRROSS_ING >= 0 && this.CLCRROSS_ING <= 255)
                aCalendColore += this.CLCRROSS_ING.ToString("x").PadLeft(2, '0');
            if (this.CLCRVERD_ING >= 0 && this.CLCRVERD_ING <= 255)
                aCalendColore += this.CLCRVERD_ING.ToString("x").PadLeft(2, '0');
            if (this.CLCRBLUE_ING >= 0 && this.CLCRBLUE_ING <= 255)
                aCalendColore += this.CLCRBLUE_ING.ToString("x").PadLeft(2, '0');
            // The "#" is added only if at least one component was appended. Example: red 300,
            // green 0 and blue 255 give "#00ff", because red is skipped.
            if (aCalendColore != "")
                aCalendColore = "#" + aCalendColore;
            return aCalendColore;

        }

        /// <summary>
        /// Same rules as GetColore, applied to the background components.
        /// </summary>
        public string GetSfondo()
        {
            string aCalendSfondo = "";

            // This uses the same range check and padding as GetColore, applied to the three
            // background fields.
            if (this.CLSFROSS_ING >= 0 && this.CLSFROSS_ING <= 255)
                aCalendSfondo += this.CLSFROSS_ING.ToString("x").PadLeft(2, '0');
            if (this.CLSFVERD_ING >= 0 && this.CLSFVERD_ING <= 255)
                aCalendSfondo += this.CLSFVERD_ING.ToString("x").PadLeft(2, '0');
            if (this.CLSFBLUE_ING >= 0 && this.CLSFBLUE_ING <= 255)
                aCalendSfondo += this.CLSFBLUE_ING.ToString("x").PadLeft(2, '0');
            if (aCalendSfondo != "")
                aCalendSfondo = "#" + aCalendSfondo;
            return aCalendSfondo;

        }

        /// <summary>
        /// Returns the tags as new TAGG objects. The fields of the instance it is called on play no
        /// part in the result.
        /// </summary>
        public bool GetListaTag(out List<TAGG> theTAGGList, out ErrorMessage theErrorMessage)
        {
            try
            {
                // This instance is only the reader for the table. Its own fields are not used.
                TAGG aTAGG = new TAGG();
                DataTable aTAGGDataTable = new DataTable();
                // The parent reference has no parent and no column, so the read goes unfiltered by
                // parent, unlike the calendar-scoped reads elsewhere.
                if (!aTAGG.Read(new BoundEntity.ParentReference(null, null), aTAGGDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The list is created only after the read succeeds, so a failed read leaves it
                // null through the catch.
                theTAGGList = new List<TAGG>();
                foreach (DataRow aTAGGRow in aTAGGDataTable.Rows)
                {
                    // A fresh TAGG is made for each row, so each list entry is a distinct object.
                    aTAGG = new TAGG();
                    aTAGG.LoadFromDataRow(aTAGGRow);
                    theTAGGList.Add(aTAGG);
                }
                return true;
            }
            catch (Exception ex)
            {
                // On failure the list is null and the caught exception becomes the error.
                theErrorMessage = new ErrorMessage(ex);
                theTAGGList = null;
                return false;
            }
        }
#endregion
    }
}
