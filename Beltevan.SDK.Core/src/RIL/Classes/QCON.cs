/*
 * Holds one delivery of e-mails for a QUES: subject, text template, sender, reply-to, an attach
 * flag and a send date, in table MDL_RIL_QCON. Invia reads the QUES and every QCOD row linked to
 * this record, and for each row without a message calls InviaADestinatarioConsegna. That method
 * reads the RILE, gets the filled text from QCOD.GetTestoInvito, and hands off to
 * PreparaMessaggio. PreparaMessaggio creates a MESS in state "READY", may add an FPTR attachment,
 * and stores the message id in the QCOD. Only when the loop ends does Invia take the server date
 * into DTINVIO_DTC and update this record, which then blocks further sends and QCOD create or
 * delete.
 */
using System;
using System.Data;
using Beltevan.SDK.Core.Modules.RIL.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    [TableBinding("MDL_RIL_QCON")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-QCON")]
    public class QCON : BoundEntity
	{
		[FieldBinding("IDQUEST__UID", null, false, false, "Id Questionario")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(QUES))]
        [PartNumber("KN0376FD")]
		public string IDQUEST_UID;

		/// <summary>
		/// When true and the recipient's RILE has IDELABOR_UID, PreparaMessaggio links that file to
		/// the message.
		/// </summary>
		[FieldBinding("ALLELAB__SNG", null, true, true, "Allega Elaborazione")]
		[FieldRuleBoolean("SNG", false)]
        [PartNumber("KN6376FD")]
		public bool ALLELAB_SNG;

		/// <summary>
		/// Null means not yet sent; Invia sets it only after every recipient is processed, and both
		/// send methods refuse to run once it is set.
		/// </summary>
		[FieldBinding("DTINVIO__DTC", null, true, false, "Data di Invio")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("JN4376FD")]
		public DateTime? DTINVIO_DTC;

		[FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
		[FieldRuleString("TXG", true, null)]
        [PartNumber("JN7376FD")]
		public string OGGETTO_TXG;

		/// <summary>
		/// Template text; QCOD.GetTestoInvito copies it per recipient and fills [PERSONA],
		/// [AZIENDA] and [ID_RILEVAZIONE].
		/// </summary>
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", true, null)]
        [PartNumber("JN9376FD")]
		public string TESTO_TXX;

		[FieldBinding("MITTENTE_TXG", null, true, true, "Mittente")]
		[FieldRuleString("TXG", true, null)]
        [PartNumber("JN6376FD")]
		public string MITTENTE_TXG;

		[FieldBinding("REPLYTO__TXG", null, true, true, "Reply To")]
		[FieldRuleString("TXG", false, null)]
        [PartNumber("JN8376FD")]
		public string REPLYTO_TXG;

        public bool Invia(IProgressManager theProgressManager, out ErrorMessage theErrorMessage)
        {
            try
            {
                // A second call after a completed send fails here before any read or message is
                // made.
                if (DTINVIO_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Consegna dell'Elaborazione già eseguita");
                    return false;
                }

                // Prende il Questionario collegato
                QUES theQUES = new QUES();
                theQUES.ID_RGD = IDQUEST_UID;
                if (!theQUES.Read(out theErrorMessage))
                    return false;

                // Prende tutti i Destinatari collegati
                QCOD theQCOD = new QCOD();
                DataTable theDataTable = new DataTable();
                // Loads all QCOD rows tied to this record through column IDQCON___UID into
                // theDataTable.
                if (!theQCOD.Read(new BoundEntity.ParentReference(this, "IDQCON___UID"), theDataTable, out theErrorMessage))
                    return false;

                // Se non ci sono Destinatari restituisce come riuscita l'operazione
                if (theDataTable.Rows.Count == 0)
                    return true;

                // The progress total equals the number of recipient rows, one step per row.
                theProgressManager.StartProgress("Preparazione messaggi", theDataTable.Rows.Count);
                try
                {
                    foreach (DataRow dataRow in theDataTable.Rows)
                    {
                        theQCOD = new QCOD();
                        theQCOD.LoadFromDataRow(dataRow);

                        // Messages are created one at a time without a shared transaction; a
                        // failure midway leaves earlier messages in place and no send date set.
                        // Recipients that already hold a message were processed by an earlier,
                        // interrupted send and are skipped.
                        if (theQCOD.IDMESSAG_UID == null && !InviaADestinatarioConsegna(null, theQUES, theQCOD, out theErrorMessage))
                            return false;

                        // When ProgressAndContinue returns false the method returns true without a
                        // send date; rows done so far keep IDMESSAG_UID and are skipped by the
                        // next Invia.
                        if (!theProgressManager.ProgressAndContinue())
                            return true;
                    }
                }
                catch (Exception theException)
                {
                    // Rethrown exceptions reach the outer catch and come back as an ErrorMessage
                    // with false.
                    throw theException;
                }
                finally
                {
                    // Runs on every way out of the loop, including the early returns on failure
                    // and on stop.
                    theProgressManager.EndProgress();
                }

                // Imposta la Data di Consegna
                DateTime? theDateTime;
                // The send date comes from the database server, not the local clock.
                if (!SqlServerDriver.GetServerDate(out theDateTime, out theErrorMessage))
                    return false;
                // Set in memory before Update; if Update fails this instance still holds the date
                // and refuses further sends, though the stored row has none.
                DTINVIO_DTC = theDateTime;

                // Aggiorna la Consegna
                if (Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    return false;

                theErrorMessage = null;
                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// With theEmailDestinatario null the message goes to the RILE's own address; a non-null
        /// value sends the same text to that address instead. Refused once the delivery has a send
        /// date.
        /// </summary>
        public bool InviaADestinatarioConsegna(string theEmailDestinatario, QUES theQUES, QCOD theQCOD, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (DTINVIO_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Consegna dell'Elaborazione già eseguita");
                    return false;
                }

                RILE theRILE = new RILE();
                // The RILE is read here for its address and file id; GetTestoInvito reads it again
                // on its own for the placeholders.
                theRILE.ID_RGD = theQCOD.IDRILEV_UID;
                if (!theRILE.Read(out theErrorMessage))
                    return false;

                string theEmailTesto = null;
                if (!theQCOD.GetTestoInvito(out theEmailTesto, out theErrorMessage))
                    return false;

                // Prepara la Mail alla Rilevazione
                if (!PreparaMessaggio(theEmailDestinatario, theQCOD, theRILE, theEmailTesto, out theErrorMessage))
                    return false;

                theErrorMessage = null;
                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// The MESS is created first because its new ID_RGD is needed both by the FPTR's
        /// IDENTITY_UID and by the QCOD's IDMESSAG_UID. No transaction is passed, so each Create
        /// and Update stands alone.
        /// </summary>
        private bool PreparaMessaggio(string theEmailDestinatario, QCOD theQCOD, RILE theRILE, string theEmailTesto, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Crea il Messaggio
                MESS theMESS = new MESS();
                // Example: an explicit address gives IDENTITY_UID = this QCON's id and priority 5;
                // a null address gives the QCOD's id, the RILE's EMAIL_EML and priority 3.
                if (theEmailDestinatario != null)
                {
                    theMESS.IDENTITY_UID = ID_RGD;
                    theMESS.MAILDEST_EML = theEmailDestinatario;
                    theMESS.PRIORITA_NMC = 5;
                }
                else
                {
                    theMESS.IDENTITY_UID = theQCOD.ID_RGD;
                    theMESS.MAILDEST_EML = theRILE.EMAIL_EML;
                    theMESS.PRIORITA_NMC = 3;
                }
                // Subject, sender, reply-to and HTML flag come from this QCON, so all recipients
                // share them and only the text differs.
                theMESS.STATO_TXC = "READY";
                theMESS.MAILMITT_EML = MITTENTE_TXG;
                theMESS.MAILREPL_EML = REPLYTO_TXG;
                theMESS.HTML_SNG = true;
                theMESS.OGGETTO_TXG = OGGETTO_TXG;
                theMESS.TESTO_TXX = theEmailTesto;
                if (theMESS.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    return false;

                // Il Documento dell'Elaborazione
                if (ALLELAB_SNG && theRILE.IDELABOR_UID != null)
                {
                    // Legge le informazioni dell'Elaborazione
                    DMS.Classes.FPTR theFPTR = new DMS.Classes.FPTR();
                    theFPTR.ID_RGD = theRILE.IDELABOR_UID;
                    if (!theFPTR.Read(out theErrorMessage))
                        return false;

                    // Crea il riferimento al Documento
                    DMS.Classes.FPTR theFPTRNew = new DMS.Classes.FPTR
                    {
                        ID_RGD = null,
                        IDFILE_UID = theFPTR.IDFILE_UID,
                        RUOLO_TXC = "ALMS",
                        NOTE_TXG = null,
                        INDEX_ING = 0,
                        CMPONOME_TXC = null,
                        IDENTITY_UID = theMESS.ID_RGD
                    };
                    // The new FPTR points to the same IDFILE_UID as the RILE's record, with role
                    // "ALMS" and owner the new message; the read record itself is left unchanged.
                    if (theFPTRNew.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                        return false;
                }

                // Aggiorna il Destinatario della Consegna
                theQCOD.IDMESSAG_UID = theMESS.ID_RGD;
                if (theQCOD.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    return false;

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }
    }
}
