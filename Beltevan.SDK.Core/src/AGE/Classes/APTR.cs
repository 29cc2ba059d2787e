/*
 * Maps table MDL_AGE_APTR to a tariff row owned by APLS. It holds a price and the four numbers
 * GIORNI, DURATA, QTAINIZ and QTAFINE that APLS.GetPreventivo uses to decide whether the row
 * applies. The create and update hooks check the quantity pair before the base hooks run.
 * GetTariffa turns the same numbers into readable Italian text, using an event start date supplied
 * by the caller.
 */
namespace Beltevan.SDK.Core.Modules.AGE.Classes
{
	#region REGION: MSTMDL-PRJ-ERP-AGE-APTR

	using System;
	using System.Data.SqlClient;
	using Platform;
	using Platform.Data;


    [TableBinding("MDL_AGE_APTR")]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-APTR")]
    public class APTR : BoundEntity
    {

        [FieldBinding("IDAPLS___UID", null, false, false, "Id Listino dell'Appuntamento")]
        [FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(APLS))]

		[PartNumber("RN5376ED")]
		public string IDAPLS_UID;

        [FieldBinding("PREZZO___IMP", null, true, true, "Prezzo")]
        [FieldRuleNumeric("IMP", 0d)]

		[PartNumber("RN8376ED")]
		public decimal PREZZO_IMP;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", false, null)]

		[PartNumber("RN7376ED")]
		public string DESCRIZ_TXX;

        [FieldBinding("DURATA___ING", null, true, true, "Durata")]
        [FieldRuleNumeric("ING", 0d)]

		[PartNumber("ZN3376FD")]
		public long DURATA_ING;

        [FieldBinding("CODICE___TXG", null, true, true, "Codice")]
        [FieldRuleString("TXG", false, null)]

		[PartNumber("RN6376ED")]
		public string CODICE_TXG;

        [FieldBinding("QTAFINE__ING", null, true, true, "Quantità Fine")]
        [FieldRuleNumeric("ING", 0d)]

		[PartNumber("RN9376ED")]
		public long QTAFINE_ING;

        [FieldBinding("QTAINIZ__ING", null, true, true, "Quantità Inizio")]
        [FieldRuleNumeric("ING", 0d)]

		[PartNumber("SN0376ED")]
		public long QTAINIZ_ING;

        [FieldBinding("GIORNI___ING", null, true, true, "Giorni")]
        [FieldRuleNumeric("ING", 0d)]

		[PartNumber("ZN4376FD")]
		public long GIORNI_ING;

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The start and end quantities must both be zero or both be positive, with the
                // start not above the end; QTAINIZ 5 with QTAFINE 3 is refused. A refused row
                // never reaches the base hook. A row with only one quantity set would never be
                // matched by GetPreventivo.
                if (this.QTAINIZ_ING > 0 && this.QTAFINE_ING == 0)
                {
                    theErrorMessage = new("Se la Quantità di Inizio impostata per la Tariffa è superiore a zero, la Quantità di Fine non può essere uguale a zero.");
                    return false;
                }
                if (this.QTAFINE_ING > 0 && this.QTAINIZ_ING == 0)
                {
                    theErrorMessage = new("Se la Quantità di Inizio impostata per la Tariffa è uguale a zero, la Quantità di Fine non può essere superiore a zero.");
                    return false;
                }
                if (this.QTAINIZ_ING > 0 && this.QTAFINE_ING > 0 && this.QTAINIZ_ING > this.QTAFINE_ING)
                {
                    theErrorMessage = new("La Quantità di Inizio non può essere superiore alla Quantità di Fine.");
                    return false;
                }
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new(ex);
                return false;
            }
        }
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // These are the same checks as on create, so a row cannot be edited into a pair
                // that the create hook would refuse; the two copies must be changed together.
                if (this.QTAINIZ_ING > 0 && this.QTAFINE_ING == 0)
                {
                    theErrorMessage = new("Se la Quantità di Inizio impostata per la Tariffa è superiore a zero, la Quantità di Fine non può essere uguale a zero.");
                    return false;
                }
                if (this.QTAFINE_ING > 0 && this.QTAINIZ_ING == 0)
                {
                    theErrorMessage = new("Se la Quantità di Inizio impostata per la Tariffa è uguale a zero, la Quantità di Fine non può essere superiore a zero.");
                    return false;
                }
                if (this.QTAINIZ_ING > 0 && this.QTAFINE_ING > 0 && this.QTAINIZ_ING > this.QTAFINE_ING)
                {
                    theErrorMessage = new("La Quantità di Inizio non può essere superiore alla Quantità di Fine.");
                    return false;
                }
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new(ex);
                return false;
            }
        }


        /// <summary>
        /// Builds the rule text in two parts. A participant part is added when QTAINIZ is positive,
        /// and a date part when DURATA or GIORNI is positive. With QTAINIZ 1 and QTAFINE 10, the
        /// first part reads "Dal 1° iscritto al 10° iscritto". The #,### pattern prints the current
        /// culture's group separator. A row with all four values zero gives an empty string.
        /// </summary>
        public string GetTariffa(DateTime? theDataInizioEvento)
        {
            string theRegola = "";
            if (this.QTAINIZ_ING > 0)
            {
                theRegola += "Dal " + (this.QTAINIZ_ING.ToString("#,###")) + "° iscritto";

                if (this.QTAFINE_ING == 0)
                {
                    theRegola += " in poi";
                }
                else
                {
                    theRegola += " al " + (this.QTAFINE_ING.ToString("#,###")) + "° iscritto";
                }
            }
            // The date part opens with "Iscrizioni" when no participant part was written;
            // otherwise it is joined with " per iscrizioni".
            if ((this.DURATA_ING > 0 || this.GIORNI_ING > 0))
            {
                if (theRegola == "")
                {
                    theRegola += "Iscrizioni";
                }
                else
                {
                    theRegola += " per iscrizioni";
                }
                if (this.DURATA_ING > 0)
                {
                    // The "dal" date is GIORNI plus DURATA days before the event start, and the
                    // "entro il" date is GIORNI days before it. With GIORNI 10 and DURATA 5, these
                    // are D-15 and D-10, the same bounds GetPreventivo tests. The "/" in the
                    // pattern prints the current culture's date separator.
                    theRegola += " dal " + (theDataInizioEvento.Value.Subtract(new TimeSpan((int)(this.GIORNI_ING + this.DURATA_ING), 0, 0, 0))).ToString("dd/MM/yyyy");
                }
                if (this.DURATA_ING > 0 && this.GIORNI_ING > 0)
                {
                    theRegola += " ed";
                }
                if (this.GIORNI_ING > 0)
                {
                    theRegola += " entro il " + (theDataInizioEvento.Value.Subtract(new TimeSpan((int)this.GIORNI_ING, 0, 0, 0))).ToString("dd/MM/yyyy");
                }
            }
            return theRegola;
        }
    }

	#endregion REGION: MSTMDL-PRJ-ERP-AGE-APTR
}
