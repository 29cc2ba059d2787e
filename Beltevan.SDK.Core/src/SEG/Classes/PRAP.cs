using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEG.Queries;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
	/// <summary>
	///Rappresenta l'Entity, appartenente al Modulo <i>Dati Personali</i> (<b>SEG</b>), finalizzata a gestire le informazioni di una Pratica
	///</summary>
	[TableBinding("MDL_SEG_PRAP")]
	[ModelNumber("MSTMDL-PRJ-ERP-SEG-PRAP")]
	public class PRAP : BoundEntity
	{
		/// <summary>
		///Indica il Contatto Affidatario
		///</summary>
		[FieldBinding("AFFCONID_UID", null, true, true, "Id Contatto Affidatario")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("VN3356XD")]
		public string AFFCONID_UID;
		
		/// <summary>
		///Indica il nome del Contatto Affidatario
		///</summary>
		[FieldBinding("NOMECOMP_TXC", null, false, true, "Nome Completo")]
		[FieldRuleString("TXC", 0, 50, null, true, null)]
		[PartNumber("PN0366AD")]
		public string NOMECOMP_TXC;
		
		/// <summary>
		///Talvolta può accadere che il Contatto Affidatario sia anche un Utente di accesso alla suite, la quale riscontra i topic di Sicurezza nell'accesso alle computazioni anche in riferimento ai Gruppi di Security cui lo stesso appartiene.
		///Per tale motivazione il rapporto di interesse nell'ambito del contesto Pratica è il Security Group.
		///</summary>
		[FieldBinding("GRUPID___UID", null, true, true, "Id Gruppo Security")]
		[FieldRuleString("UID", false)]
		[PartNumber("RN5366MD")]
		public string GRUPID_UID;
		
		/// <summary>
		///Indica se il Referente è disabilitato
		///</summary>
		[FieldBinding("DISABILI_SNG", null, true, true, "Disabilitato")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("PN1366AD")]
		public bool DISABILI_SNG;
		
		/// <summary>
		///Identificativo dell'utenza
		///</summary>
		[FieldBinding("USERID___UID", null, true, true, "Id User Security")]
		[FieldRuleString("UID", false)]
		[PartNumber("JN4366AD")]
		public string USERID_UID;
		
		/// <summary>
		///Fornisce un SOT basato sull'oggetto stesso, che è in grado di inquadrare sinteticamente le informazioni peculiari dell'Entity come stringa
		///</summary>
		/// <param name='theSqlTransaction'>Informazioni sulla transazione SQL</param>
		/// <param name='theSummaryText'>Sintesi come stringa delle informazioni peculiari</param>
		/// <param name='theErrorMessage'>Informazioni sull'errore eventualmente scaturito</param>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = NOMECOMP_TXC;

				theErrorMessage = null;
				return true;
			}
			catch (Exception xException)
			{
				theErrorMessage = new ErrorMessage(theException: xException);
				theSummaryText = null;
				return false;
			}
		}


		/// <summary>
		///Fornisce la lista di contatti (persone)
		///</summary>
		/// <param name='theCustomData'>Dati accessori/personalizzati, iniziali o di contesto utili per il corretto funzionamento</param>
		/// <param name='theParentKeys'>Chiavi di riferimento verso genitori</param>
		/// <param name='theListaContatti'>Lista di contatti (persone)</param>
		/// <param name='theDefaultValue'>Valore da considerarsi di default</param>
		/// <param name='theErrorMessage'>Informazioni sull'errore eventualmente scaturito</param>
		public bool UIGetListaContatti(object theCustomData, SortedList theParentKeys, out System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>> theListaContatti, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The default value is always null, so the list never preselects a contact.
				theErrorMessage = null;
				theDefaultValue = null;

				theListaContatti = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>>();
				DataTable xContattiPersone = new DataTable();
				// The query runs with no transaction, so it reads committed data and ignores any
				// open save.
				if (!SqlServerDriver.ReadCustomTable(theSqlQuery: new LISTCONTATTIPERSONEORDBYCNOME(), theDataTable: out xContattiPersone, theErrorMessage: out theErrorMessage)) throw new ErrorMessageException(theErrorMessage: theErrorMessage);
				foreach (DataRow xDataRow in xContattiPersone.Rows)
				{
					CONT xCONT = new CONT();
					xCONT.LoadFromDataRow(theDataRow: xDataRow);
					// The display text is surname, a space, then first name, for example "Rossi
					// Mario"; a null part simply becomes an empty string in the joined text.
					theListaContatti.Add(item: new System.Collections.Generic.KeyValuePair<object, string>(key: xCONT.ID_RGD, value: xCONT.PERSCOGN_COG + " " + xCONT.PERSNOME_NOM));
				}

				return true;
			}
			catch (Exception xException)
			{
				theErrorMessage = new ErrorMessage(theException: xException);
				theListaContatti = null;
				theDefaultValue = null;
				return false;
			}
		}



		/// <summary>
		///Fornisce la lista di utenze (accesso sistema)
		///</summary>
		/// <param name='theCustomData'>Dati accessori/personalizzati, iniziali o di contesto utili per il corretto funzionamento</param>
		/// <param name='theParentKeys'>Chiavi di riferimento verso genitori</param>
		/// <param name='theListaUtenti'>Lista di utenze disponibili</param>
		/// <param name='theDefaultValue'>Valore da considerarsi di default</param>
		/// <param name='theErrorMessage'>Informazioni sull'errore eventualmente scaturito</param>
		public bool UIGetListaUtenti(object theCustomData, SortedList theParentKeys, out System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>> theListaUtenti, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;

				theListaUtenti = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>>();
				DataTable xUsers = new DataTable();
				if (!SqlServerDriver.ReadCustomTable(theSqlQuery: new LISTUTENTIORDERBYFULLNAME(), theDataTable: out xUsers, theErrorMessage: out theErrorMessage)) throw new ErrorMessageException(theErrorMessage: theErrorMessage);

				// The flag records whether the user already stored on this record is among the
				// users the query returns.
				bool xAlreadyExist = false;
				foreach (DataRow xDataRow in xUsers.Rows)
				{
					USER xUSER = new USER();
					xUSER.LoadFromDataRow(theDataRow: xDataRow);
					theListaUtenti.Add(item: new System.Collections.Generic.KeyValuePair<object, string>(key: xUSER.ID_RGD, value: xUSER.FULLNAME_TXG));


					// IDs are compared without regard to case, and a null stored user never sets
					// the flag.
					if (this.USERID_UID != null && this.USERID_UID.ToLower() == xUSER.ID_RGD.ToLower()) xAlreadyExist = true;
				}

				// If the stored user is not in the query result, it is read and added at the end,
				// so a record that points to such a user can still show its current value in the
				// list.
				if (this.USERID_UID != null && xAlreadyExist == false)
				{
					USER xUSER = new USER();
					xUSER.ID_RGD = this.USERID_UID;
					// If that read fails, the whole method fails and no list is returned.
					if (!xUSER.Read(theErrorMessage: out theErrorMessage)) throw new ErrorMessageException(theErrorMessage: theErrorMessage);
					theListaUtenti.Add(item: new System.Collections.Generic.KeyValuePair<object, string>(key: xUSER.ID_RGD, value: xUSER.FULLNAME_TXG));
				}

				return true;
			}
			catch (Exception xException)
			{
				theErrorMessage = new ErrorMessage(theException: xException);
				theListaUtenti = null;
				theDefaultValue = null;
				return false;
			}
		}
	}
}
