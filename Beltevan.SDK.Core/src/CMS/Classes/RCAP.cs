/*
 * Defines the stored link between a privilege type (TAPR), an application content (CAPP) and a CMS
 * role (RUOL), bound to table MDL_CMS_RCAP. Before a new link is created, a query run inside the
 * caller's transaction rejects any row that repeats the same three keys. The base creation hook
 * runs only after that check passes. For the user interface, the class builds the list of
 * privileges offered for the current content. It follows the content to its application type and
 * lists the privileges that query returns for that type.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Classes {
	using Beltevan.SDK.Core.Platform;
	using System.Windows.Forms;
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Collections;
	using System.Collections.Generic;
	using Taldaro.SDK.Core;	
	using Beltevan.SDK.Core.Platform.Data;
	using Beltevan.SDK.Core.Modules.CMS.Queries;
	using Beltevan.SDK.Core.Modules.PRI.Classes;

	[TableBinding("MDL_CMS_RCAP")]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-RCAP")]
	public class RCAP : BoundEntity {

		/// <summary>
		/// Key of the parent TAPR row, and one of the three keys compared by the duplicate check
		/// before creation.
		/// </summary>
		[FieldBinding("IDTAPR___UID", null, true, true, "Id Privilegio Tipo Applicazione")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(TAPR))]
		[PartNumber("VN8366YD")]
		public string IDTAPR_UID;

		/// <summary>
		/// Key of the parent CAPP row; the privilege list for the UI is derived from it.
		/// </summary>
		[FieldBinding("IDCAPP___UID", null, false, false, "Id Contenuto Applicazione")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(CAPP))]
		[PartNumber("VN6366YD")]
		public string IDCAPP_UID;

		/// <summary>
		/// Key of the parent RUOL role, the third key in the duplicate check.
		/// </summary>
		[FieldBinding("IDRUOCMS_UID", null, true, true, "Id Ruolo CMS")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(RUOL))]
		[PartNumber("VN7366YD")]
		public string IDRUOCMS_UID;

		/// <summary>
		/// Sovrascrivere questa procedura per poter gestire la logica d'inserimento di dati nel database.
		///	
		/// Se non diversamente gestita nelle specifiche estensioni, l'entità corrente non verrà creata ma sarà semplicemente assegnata.
		/// </summary>
		/// <param name="theSqlTransaction">L'attuale transazione SQL</param>
		/// <param name="theErrorMessage"></param>
		///	<returns>Vero se tutto è andato a buon fine. Falso altrimenti</returns>	 
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
			// The duplicate query receives theSqlTransaction, so it runs inside the same
			// transaction as the pending insert.
			try {

				DataTable lTabella = null;

				if (!SqlServerDriver.ReadCustomTable(theSqlQuery: new GETRUOLOCONTAPPDUPLICATO() {
					INPUT_ID_CONTENUTO_APP = { Value = IDCAPP_UID },
					INPUT_ID_RUOLO_CMS = { Value = IDRUOCMS_UID },
					INPUT_ID_PRIV_TIP_CONT_APP = { Value = IDTAPR_UID }
				}, theTransaction: theSqlTransaction, theDataTable: out lTabella, theErrorMessage: out theErrorMessage)) {
					// The failure is thrown rather than returned, so the caller gets the message
					// that the catch block builds from this exception.
					throw new ErrorMessageException(theErrorMessage);
				}

				// One or more rows means another link already has the same content, role and
				// privilege, so creation is refused and the base hook is never reached.
				if (lTabella.Rows.Count > 0) {
					theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare il nuovo Privilegio in quanto ne esiste già uno con le medesime caratteristiche");
					return false;
				}

				// The base hook runs last, so its own checks apply only to links that are not
				// duplicates.
				if (!base.OnBeforeCreate(theSqlTransaction, out theErrorMessage)) {
					return false;
				}

				return true;
			} catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		#region Interazioni con l'interfaccia utente

		/// <summary>
		/// Fills the UI list with (privilege ID_RGD, NOME_TXG) pairs; theDefaultValue is always
		/// null and the custom data and parent keys are not used.
		/// </summary>
		public bool UIGetListaPrivilegiTipoApplicazione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaPrivilegiTipoApplicazione, out object theDefaultValue, out ErrorMessage theErrorMessage) {
			try {
				theErrorMessage = null;
				theDefaultValue = null;
				theListaPrivilegiTipoApplicazione = new List<KeyValuePair<object, string>>();

				TAPP lIDTipoApplicazione = null;

				// With no content key, no lookups run and the method returns true with an empty
				// list.
				if (IDCAPP_UID != null) {
					var lIDContenutoAppl = new CAPP {
						ID_RGD = IDCAPP_UID
					};

					if (!lIDContenutoAppl.Read(out theErrorMessage)) {
						throw new ErrorMessageException(theErrorMessage);
					}

					// Two reads in a row: the content record gives IDTAPP_UID, which identifies
					// the application type to load.
					lIDTipoApplicazione = new TAPP {
						ID_RGD = lIDContenutoAppl.IDTAPP_UID
					};

					if (!lIDTipoApplicazione.Read(out theErrorMessage)) {
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				if (lIDTipoApplicazione != null) {
					var lTabella = new DataTable();
					// Unlike the duplicate check, this query is given no transaction.
					if (!SqlServerDriver.ReadCustomTable(theSqlQuery: new LISTRUOLICONTENUTOAPPLICAZIONE() {
						INPUT_ID_TIPO_APPLICAZIONE = { Value = lIDTipoApplicazione.ID_RGD }
					}, theDataTable: out lTabella, theErrorMessage: out theErrorMessage)) {
						throw new ErrorMessageException(theErrorMessage);
					}

					// Each row is loaded into a TAPR so its ID_RGD and NOME_TXG can be read; the
					// pairs keep the order in which the query returns the rows.
					foreach (DataRow lRigaTabella in lTabella.Rows) {
						var lTipoApplicazionePrivilegio = new TAPR();
						lTipoApplicazionePrivilegio.LoadFromDataRow(theDataRow: lRigaTabella);
						theListaPrivilegiTipoApplicazione.Add(new KeyValuePair<object, string>(lTipoApplicazionePrivilegio.ID_RGD, lTipoApplicazionePrivilegio.NOME_TXG));
					}
				}

				return true;
			} catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				// On failure the list is set to null rather than left empty, so callers must check
				// the returned flag before using it.
				theListaPrivilegiTipoApplicazione = null;
				theDefaultValue = null;
				return false;
			}
		}
		#endregion

	}
}
