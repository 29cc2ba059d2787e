/*
 * Stores a link between a RILE record and a QCON record in table MDL_RIL_QCOD, plus the id of the
 * MESS record made for it. The create and delete hooks read the linked QCON and refuse the change
 * once its DTINVIO_DTC holds a send date. GetTestoInvito builds the text for this link by reading
 * both parents and filling the placeholders in the QCON's TESTO_TXX. QCON.Invia loads these rows,
 * skips any that already have IDMESSAG_UID, and PreparaMessaggio writes that field after creating
 * the message.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    [TableBinding("MDL_RIL_QCOD", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-QCOD")]
    public class QCOD : BoundEntity
	{
		/// <summary>
		/// Read by GetTestoInvito and QCON.InviaADestinatarioConsegna to load the RILE record; its
		/// raw value also replaces [ID_RILEVAZIONE] in the text.
		/// </summary>
		[FieldBinding("IDRILEV__UID", null, false, false, "Id Rilevazione del Questionario")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RILE))]
        [PartNumber("KN7376FD")]
		public string IDRILEV_UID;

		[FieldBinding("IDQCON___UID", null, false, false, "Id Consegna dell'Elaborazione del Questionario")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(QCON))]
        [PartNumber("KN5376FD")]
		public string IDQCON_UID;

		/// <summary>
		/// Stays null until QCON.PreparaMessaggio stores the new MESS id here; QCON.Invia treats a
		/// non-null value as already processed and skips the row.
		/// </summary>
		[FieldBinding("IDMESSAG_UID", null, true, false, "Id Messaggio")]
		[FieldRuleString("UID", false, null)]
		[PartNumber("KN3376FD")]
		public string IDMESSAG_UID;

        /// <summary>
        /// Reads the parent QCON by IDQCON_UID; a failed read returns its error, and a set
        /// DTINVIO_DTC blocks the create before the base hook runs.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Prende la Consegna associata
                QCON theQCON = new QCON();
                theQCON.ID_RGD = IDQCON_UID;
                // This read does not take theSqlTransaction, so it runs apart from the transaction
                // of the create.
                if (!theQCON.Read(out theErrorMessage))
                    return false;

                // Controlla l'avvenuta consegna dell'elaborazione
                if (theQCON.DTINVIO_DTC.HasValue)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile aggiungere il Destinatario perché la Consegna dell'Elaborazione è già stata spedita.");
                    return false;
                }

                // Reached only when the QCON has no send date, so base checks run after this one.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Same rule as OnBeforeCreate: a QCON with a send date blocks removal; theCausal is passed
        /// on to the base hook unchanged.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Prende la Consegna associata
                QCON theQCON = new QCON();
                theQCON.ID_RGD = IDQCON_UID;
                if (!theQCON.Read(out theErrorMessage))
                    return false;

                // Controlla l'avvenuta consegna dell'elaborazione
                if (theQCON.DTINVIO_DTC.HasValue)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile eliminare il Destinatario perché la Consegna dell'Elaborazione è già stata spedita.");
                    return false;
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Reads the QCON and the RILE in turn; either failed read sets the text to null and
        /// returns false with that read's error.
        /// </summary>
        public bool GetTestoInvito(out string theTestoInvio, out ErrorMessage theErrorMessage)
        {
            try
            {
                QCON theQCON = new QCON();
                theQCON.ID_RGD = IDQCON_UID;
                if (!theQCON.Read(out theErrorMessage))
                {
                    theTestoInvio = null;
                    return false;
                }

                RILE theRILE = new RILE();
                theRILE.ID_RGD = IDRILEV_UID;
                if (!theRILE.Read(out theErrorMessage))
                {
                    theTestoInvio = null;
                    return false;
                }

                // A null TESTO_TXX makes the first Replace throw, which the catch turns into an
                // ErrorMessage and a false result.
                theTestoInvio = theQCON.TESTO_TXX;
                // Each Replace changes every occurrence. Only COGNOME_COG is tested for null: with
                // COGNOME_COG "C" and NOME_NOM "N" the result is "C N", and with NOME_NOM null it
                // is "C " because null joins as empty.
                theTestoInvio = theTestoInvio.Replace("[PERSONA]", (theRILE.COGNOME_COG != null ? theRILE.COGNOME_COG + " " + theRILE.NOME_NOM : ""));
                theTestoInvio = theTestoInvio.Replace("[AZIENDA]", (theRILE.AZIENDA_DNM != null ? theRILE.AZIENDA_DNM : ""));
                // Uses this record's IDRILEV_UID, the same id used to read the RILE above.
                theTestoInvio = theTestoInvio.Replace("[ID_RILEVAZIONE]", (IDRILEV_UID != null ? IDRILEV_UID : ""));

                return true;
            }
            catch (Exception exception)
            {
                // On any exception the text output is null, so callers never get half-filled text
                // with a false result.
                theErrorMessage = new ErrorMessage(exception);
                theTestoInvio = null;
                return false;
            }
        }
    }
}
