/*
 * Represents a user notification in SYS_APP_NOTI, linked to a USER and a RECO record, whose life
 * is expressed through dated status fields. Creation binds INVIA, delivery moves INVIA to RECAP,
 * and from RECAP the record can move to VISTA, ACCET or RIFIU. TELNEREX_ReadLastNotification loads
 * the active session's latest notification and marks it delivered within one transaction. The
 * nested enums, TELNEREX_NotificationInfo and TELNEREX_INotificationManager describe how a
 * notification is shown and answered, leaving lookup and reaction to implementers.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.APP.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.SDK.Core.Modules.APP.Classes
{
    [ModelNumber("MSTSYS-PRJ-ERP-APP-NOTI")]
    [TableBinding("SYS_APP_NOTI", false, true)]
	public class NOTI : BoundEntity
	{
		[FieldBinding("USERID___UID", null, false, false, "ID User")]
		[FieldRuleString("UID", true)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEC.Classes.USER))]
        [PartNumber("AN9396DD")]
        public string USERID_UID;

		[FieldBinding("RECOID___UID", null, false, false, "ID Record")]
		[FieldRuleString("UID", true)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEC.Classes.RECO))]
        [PartNumber("BN0396DD")]
        public string RECOID_UID;

		[FieldBinding("TIPO_____TXG", null, false, false, "Tipo")]
		[FieldRuleString("TXG", false)]
        [PartNumber("BN1396DD")]
        public string TIPO_TXG;

		[FieldBinding("DATI_____TXX", null, false, false, "Dati")]
		[FieldRuleString("TXX", false)]
        [PartNumber("BN2396DD")]
        public string DATI_TXX;

		/// <summary>
		/// Its default is the SQL expression GETDATE(), and its transition names no source status,
		/// so it is the entry point that binds INVIA.
		/// </summary>
		[FieldBinding("DTCREAZ__DTR", "GETDATE()", false, false, "Data creazione")]
		[FieldRuleDate("DTR", true, 0)]
        [FieldStatusTransition(null, 10, "Crea come inviata")]
        [FieldStatusBinding("Inviata", "INVIA")]
        [PartNumber("BN3396DD")]
        public DateTime? DTCREAZ_DTR;

        /// <summary>
        /// Refusal, viewing (DTVISTA_DTC) and acceptance (DTACCET_DTC) all start from RECAP, so a
        /// notification must be delivered before it can be answered.
        /// </summary>
        [FieldBinding("DTRIFIU__DTC", null, true, true, "Data rifiuto")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
		[FieldStatusTransition("RECAP", 30, "Rifiuta")]
        [FieldStatusBinding("Rifiutata", "RIFIU")]
        [PartNumber("BN9396DD")]
        public DateTime? DTRIFIU_DTC;

        /// <summary>
        /// This is the only transition out of INVIA; TELNEREX_ReadLastNotification drives it by
        /// setting RECAP.
        /// </summary>
        [FieldBinding("DTRECAP__DTC", null, true, false, "Data recapito")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
		[FieldStatusTransition("INVIA", 10, "Recapita")]
		[FieldStatusBinding("Recapitata", "RECAP")]
        [PartNumber("CN0396DD")]
        public DateTime? DTRECAP_DTC;

        [FieldBinding("DTVISTA__DTC", null, true, true, "Data vista")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
		[FieldStatusTransition("RECAP", 20, "Prendi visione")]
        [FieldStatusBinding("Vista", "VISTA")]
        [PartNumber("CN1396DD")]
        public DateTime? DTVISTA_DTC;

        [FieldBinding("DTACCET__DTC", null, true, true, "Data accettazione")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
		[FieldStatusTransition("RECAP", 10, "Accetta")]
        [FieldStatusBinding("Accettata", "ACCET")]
        [PartNumber("CN2396DD")]
        public DateTime? DTACCET_DTC;

		/// <summary>
		/// Reads the latest notification for the active session's user and session creation date,
		/// then sets it to RECAP; both steps share one transaction, so the status change commits
		/// only together with the read. The transaction is also committed when zero rows or more
		/// than one row come back; the object is then left untouched and true is returned.
		/// SESS.ActiveSession must be set, otherwise the access throws and false is returned.
		/// </summary>
		public bool TELNEREX_ReadLastNotification(out ErrorMessage theErrorMessage)
		{
			try
			{
				SqlTransaction aSqlTransaction = SqlServerDriver.GetTransaction();
				try
				{
					//--> carica ultimo record notifica utente
					DataTable aDataTable = null;
                    if (!SqlServerDriver.ReadCustomTable(new GETLASTUSERNOTIFICATION()
					{
						INPUT_USERID = { Value = SESS.ActiveSession.IDUSER_UID },
						INPUT_DATASESSIONE = { Value = SESS.ActiveSession.DATACREA_DTR }
					}, aSqlTransaction, out aDataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

					//--> carica nell'oggetto il record con l'ultima notifica
					if (aDataTable.Rows.Count == 1)
                    {
                        // LoadFromDataRow has to run first, because SetNativeStatus is then called
                        // on this same object.
                        LoadFromDataRow(aDataTable.Rows[0]);

						//--> imposta l'ultima notifica dell'utente come recapitata
						if (SetNativeStatus("RECAP", aSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
							throw new ErrorMessageException(theErrorMessage);
					}

					//--> esegue il commit delle due operazioni sul database
					SqlServerDriver.CommitTransaction(aSqlTransaction);

					return true;
				}
				catch (Exception aEx)
				{
					// Any failure after the transaction opens, including a status result other
					// than Success, rolls back both steps before the exception reaches the outer
					// catch.
					SqlServerDriver.RollbackTransaction(aSqlTransaction);
					throw aEx;
				}
			}
			catch (Exception aEx)
			{
				theErrorMessage = new ErrorMessage(aEx);
				return false;
			}
		}

		/// <summary>
		/// The explicit values fix each member's integer independently of declaration order, here
		/// and in the enums below.
		/// </summary>
		public enum TELNEREX_NotificationLevels
		{
			Low = 0,
			Normal = 1,
			High = 2
		}

		public enum TELNEREX_ReactionTypes
		{
			Ok = 0,
			AcceptRefuse = 1
		}

		public enum TELNEREX_Reactions
		{
			Ok = 0,
			Accept = 1,
			Refuse = 2
		}

		public enum TELNEREX_NoteRequirements
		{
			NotAllowed = 0,
			Optional = 1,
			Required = 2
		}

		/// <summary>
		/// Describes how a notification is shown and answered: a level, icon and texts, and the
		/// reaction type. Accept, refuse and ok each get a note requirement and a verb, and a
		/// caption is given for the note field.
		/// </summary>
		public class TELNEREX_NotificationInfo
		{
			public TELNEREX_NotificationLevels TELNEREX_NotificationLevel { get; set; }
			public string TELNEREX_Icon { get; set; }
			public string TELNEREX_Title { get; set; }
			public string TELNEREX_Subject { get; set; }
			public string TELNEREX_Description { get; set; }
			public TELNEREX_ReactionTypes TELNEREX_ReactionType { get; set; }
			public TELNEREX_NoteRequirements TELNEREX_AcceptanceNoteRequirement { get; set; }
			public TELNEREX_NoteRequirements TELNEREX_RefusingNoteRequirement { get; set; }
			public TELNEREX_NoteRequirements TELNEREX_OkNoteRequirement { get; set; }
			public string TELNEREX_AcceptVerb { get; set; }
			public string TELNEREX_RefuseVerb { get; set; }
			public string TELNEREX_OkVerb { get; set; }
			public string TELNEREX_NoteCaption { get; set; }
		}

		/// <summary>
		/// Implementers turn a notification's type and data strings into display information and
		/// carry out the chosen reaction with an optional note; both methods return bool alongside
		/// an out ErrorMessage, as the other methods here do.
		/// </summary>
		public interface TELNEREX_INotificationManager
		{
			bool TELNEREX_GetUserNotificationInfo(string theType, string theData, out TELNEREX_NotificationInfo theNotificationInfo, out ErrorMessage theErrorMessage);
			bool TELNEREX_PerformNotificationReaction(string theType, string theData, TELNEREX_Reactions theReaction, string theNote, out ErrorMessage theErrorMessage);
		}
	}
}
