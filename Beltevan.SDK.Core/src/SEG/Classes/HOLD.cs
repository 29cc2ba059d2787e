using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEG.Queries;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
	/// <summary>
	///Rappresenta l'Entity, appartenente al Modulo <i>Dati Personali</i> (<b>SEG</b>), che incapsula il legame tra un'Azienda Capogruppo e un'altra Azienda
	///</summary>
	[TableBinding("MDL_SEG_HOLD")]
	[ModelNumber("MSTMDL-PRJ-ERP-SEG-HOLD")]
	public class HOLD : BoundEntity
	{
		/// <summary>
		///Identificativo del contatto dell'Azienda Capogruppo
		///</summary>
		[FieldBinding("IDAZHOLD_UID", null, true, true, "Id Azienda Holding o Capogruppo")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("IN1376ND")]
		public string IDAZHOLD_UID;
		
		/// <summary>
		///Identificativo del contatto dell'Azienda Partecipata
		///</summary>
		[FieldBinding("IDAZPART_UID", null, true, true, "Id Azienda Partecipata o Controllata")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("IN2376ND")]
		public string IDAZPART_UID;
		
		/// <summary>
		///Quota di partecipazione dell'Azienda Capogruppo nell'Azienda Partecipata
		///</summary>
		[FieldBinding("QUOTA____ALI", null, true, true, "Quota di partecipazione")]
		[FieldRuleNumeric("ALI", 0d)]
		[PartNumber("IN3376ND")]
		public decimal QUOTA_ALI = 0.000000m;
		
		/// <summary>
		///Indicazione se il controllo dell'Azienda Partecipata è predominante o meno da parte dell'Azienda Capogruppo
		///</summary>
		[FieldBinding("CONTROL__SNG", null, true, true, "Controllo predominante dell'Azienda Capogruppo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("IN4376ND")]
		public bool CONTROL_SNG;
		
		/// <summary>
		///Note aggiuntive alla correlazione tra un'Azienda Capogruppo e l'Azienda Partecipata riportata in formato libero e di lunghezza non predeterminata
		///</summary>
		[FieldBinding("NOTE_____TXX", null, true, true, "Note")]
		[FieldRuleString("TXX", false)]
		[PartNumber("IN5376ND")]
		public string NOTE_TXX;
		
		/// <summary>
		///Validazione Post-Assegnamento di Campi dell'Entity
		///</summary>
		/// <param name='theSqlTransaction'>Eventuale transazione SQL in uso</param>
		/// <param name='theErrorMessage'>Dettagli aggiuntivi relativi all'errore</param>
		protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Both contacts are read inside the same transaction so validation sees rows that
				// the current save has not yet committed.
				CONT xAziendaHolding = new CONT();
				xAziendaHolding.ID_RGD = IDAZHOLD_UID;
				if (!xAziendaHolding.Read(theSqlTransaction: theSqlTransaction, theErrorMessage: out theErrorMessage)) throw new ErrorMessageException(theErrorMessage: theErrorMessage);

				CONT xAziendaPartecipa = new CONT();
				xAziendaPartecipa.ID_RGD = IDAZPART_UID;
				if (!xAziendaPartecipa.Read(theSqlTransaction: theSqlTransaction, theErrorMessage: out theErrorMessage)) throw new ErrorMessageException(theErrorMessage: theErrorMessage);

				// A contact of type "P" is rejected on either side, so only companies can take
				// part in a holding link.
				if (xAziendaHolding.TIPO_TXC == "P")
				{
					theErrorMessage = new ErrorMessage(theMessage: "Attenzione! E' stata indicata una Persona e non un'Azienda come 'Holding'.");
					return false;
				}

				if (xAziendaPartecipa.TIPO_TXC == "P")
				{
					theErrorMessage = new ErrorMessage(theMessage: "Attenzione! E' stata indicata una Persona e non un'Azienda come 'Partecipata'.");
					return false;
				}

				// IDs are compared without regard to case, so the same company written in a
				// different case still counts as the same company on both sides.
				if (xAziendaHolding.ID_RGD.ToLower() == xAziendaPartecipa.ID_RGD.ToLower())
				{
					theErrorMessage = new ErrorMessage(theMessage: "Attenzione! E' stata indicata la stessa Azienda sia come 'Holding' che come 'Partecipata'.");
					return false;
				}

				return true;
			}
			catch (Exception xException)
			{
				theErrorMessage = new ErrorMessage(theException: xException);
				return false;
			}
		}


		/// <summary>
		///Evento verificatosi in seguito alla creazione dell'Entity su DB
		///</summary>
		/// <param name='theSqlTransaction'>Informazioni sulla transazione SQL</param>
		/// <param name='theErrorMessage'>Informazioni sull'errore eventualmente scaturito</param>
		/// <param name='theNeedReload'>Necessita di ricaricare l'Entity o no?</param>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage xErrorMessage;

				// The control types are recalculated after the row is written, so the counting
				// queries already include the new link.
				if (!VerificaTipiControllo(theSqlTransaction: theSqlTransaction, theErrorMessage: out xErrorMessage)) throw new ErrorMessageException(theErrorMessage: xErrorMessage);

				return base.OnAfterCreate(theSqlTransaction: theSqlTransaction, theNeedReload: ref theNeedReload, theErrorMessage: out theErrorMessage);
			}
			catch (Exception xException)
			{
				theErrorMessage = new ErrorMessage(theException: xException);
				return false;
			}
		}


		private HOLD myHoldPrecedente;

		/// <summary>
		///Legge la riga salvata prima dell'aggiornamento, per ricalcolare dopo i tipi delle Aziende che essa collegava
		///</summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			myHoldPrecedente = new HOLD();
			myHoldPrecedente.ID_RGD = this.ID_RGD;
			if (!myHoldPrecedente.Read(theSqlTransaction: theSqlTransaction, theErrorMessage: out theErrorMessage)) return false;

			return base.OnBeforeUpdate(theSqlTransaction: theSqlTransaction, theErrorMessage: out theErrorMessage);
		}


		/// <summary>
		///Evento verificatosi in seguito all'aggiornamento dell'Entity su DB
		///</summary>
		/// <param name='theSqlTransaction'>Informazioni sulla transazione SQL</param>
		/// <param name='theErrorMessage'>Informazioni sull'errore eventualmente scaturito</param>
		/// <param name='theNeedReload'>Necessita di ricaricare l'Entity o no?</param>
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage xErrorMessage;

				// The types are recalculated for the companies now set on the row and for those it
				// had before, read in OnBeforeUpdate, so a replaced company loses a stale type.
				if (!VerificaTipiControllo(theSqlTransaction: theSqlTransaction, theErrorMessage: out xErrorMessage)) throw new ErrorMessageException(theErrorMessage: xErrorMessage);
				if (!myHoldPrecedente.VerificaTipiControllo(theSqlTransaction: theSqlTransaction, theErrorMessage: out xErrorMessage)) throw new ErrorMessageException(theErrorMessage: xErrorMessage);

				return base.OnAfterUpdate(theSqlTransaction: theSqlTransaction, theNeedReload: ref theNeedReload, theErrorMessage: out theErrorMessage);
			}
			catch (Exception xException)
			{
				theErrorMessage = new ErrorMessage(theException: xException);
				return false;
			}
		}


		/// <summary>
		///Evento verificatosi in seguito alla cancellazione dell'Entity su DB
		///</summary>
		/// <param name='theSqlTransaction'>Informazioni sulla transazione SQL</param>
		/// <param name='theErrorMessage'>Informazioni sull'errore eventualmente scaturito</param>
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage xErrorMessage;

				// After a delete the remaining links are counted again, so a company left with no
				// links gets the type its new count gives.
				if (!VerificaTipiControllo(theSqlTransaction: theSqlTransaction, theErrorMessage: out xErrorMessage)) throw new ErrorMessageException(theErrorMessage: xErrorMessage);

				return base.OnAfterDelete(theSqlTransaction: theSqlTransaction, theErrorMessage: out theErrorMessage);
			}
			catch (Exception xException)
			{
				theErrorMessage = new ErrorMessage(theException: xException);
				return false;
			}
		}


		/// <summary>
		///Verifica il Tipo di Holding e il Tipo di Partecipata dell'entità
		///</summary>
		/// <param name='theSqlTransaction'>Informazioni sulla transazione SQL</param>
		/// <param name='theErrorMessage'>Informazioni sull'errore eventualmente scaturito</param>
		private bool VerificaTipiControllo(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				CONT xAziendaHolding = new CONT();
				xAziendaHolding.ID_RGD = this.IDAZHOLD_UID;
				if (!xAziendaHolding.Read(theSqlTransaction: theSqlTransaction, theErrorMessage: out theErrorMessage)) throw new ErrorMessageException(theErrorMessage: theErrorMessage);

				CONT xAziendaPartecipa = new CONT();
				xAziendaPartecipa.ID_RGD = this.IDAZPART_UID;
				if (!xAziendaPartecipa.Read(theSqlTransaction: theSqlTransaction, theErrorMessage: out theErrorMessage)) throw new ErrorMessageException(theErrorMessage: theErrorMessage);


				// The holding query is expected to return one row with a count in its first
				// column. A count of 0 gives "H", a count above 0 gives "G", and a null count
				// clears the type. For example, a count of 2 gives "G".
				DataTable xHoldDataTable = new DataTable();
				if (!SqlServerDriver.ReadCustomTable(theSqlQuery: new GETTIPOCONTROLLOHOLDINGBYID { INPUT_ID_AZIENDA_HOLDING = { Value = xAziendaHolding.ID_RGD } }, theTransaction: theSqlTransaction, theDataTable: out xHoldDataTable, theErrorMessage: out theErrorMessage)) throw new ErrorMessageException(theErrorMessage: theErrorMessage);

				// If the query returns no row, or more than one, the holding's type is left as it
				// is.
				if (xHoldDataTable.Rows.Count == 1)
				{
					int? xConteggio = (xHoldDataTable.Rows[index: 0][columnIndex: 0] != DBNull.Value ? (int?)Convert.ToInt32(value: xHoldDataTable.Rows[index: 0][columnIndex: 0]) : null);
					string xCalcolatoTIPOHOLD_TXC = null;

					if (xConteggio != null && xConteggio == 0) xCalcolatoTIPOHOLD_TXC = "H";
					if (xConteggio != null && xConteggio > 0) xCalcolatoTIPOHOLD_TXC = "G";

					// The contact is only written when the computed type differs from the stored
					// one, which avoids a needless update of the company.
					if (xAziendaHolding.TIPOHOLD_TXC != xCalcolatoTIPOHOLD_TXC)
					{
						xAziendaHolding.TIPOHOLD_TXC = xCalcolatoTIPOHOLD_TXC;
						if (xAziendaHolding.Update(theSqlTransaction: theSqlTransaction, theErrorMessage: out theErrorMessage) != UpdateResult.Success) throw new ErrorMessageException(theErrorMessage: theErrorMessage);
					}
				}


				// Same rule on the subsidiary side: a count of 0 gives "P", a count above 0 gives
				// "C", and a null count clears the type.
				DataTable xDataTable = new DataTable();
				if (!SqlServerDriver.ReadCustomTable(theSqlQuery: new GETTIPOCONTROLLOPARTECIPATBYID { INPUT_ID_AZIENDA_PARTECIPA = { Value = xAziendaPartecipa.ID_RGD } }, theTransaction: theSqlTransaction, theDataTable: out xDataTable, theErrorMessage: out theErrorMessage)) throw new ErrorMessageException(theErrorMessage: theErrorMessage);

				if (xDataTable.Rows.Count == 1)
				{
					int? xConteggio = (xDataTable.Rows[index: 0][columnIndex: 0] != DBNull.Value ? (int?)Convert.ToInt32(value: xDataTable.Rows[index: 0][columnIndex: 0]) : null);
					string xCalcolatoTIPOPART_TXC = null;

					if (xConteggio != null && xConteggio == 0) xCalcolatoTIPOPART_TXC = "P";
					if (xConteggio != null && xConteggio > 0) xCalcolatoTIPOPART_TXC = "C";

					if (xAziendaPartecipa.TIPOPART_TXC != xCalcolatoTIPOPART_TXC)
					{
						xAziendaPartecipa.TIPOPART_TXC = xCalcolatoTIPOPART_TXC;
						if (xAziendaPartecipa.Update(theSqlTransaction: theSqlTransaction, theErrorMessage: out theErrorMessage) != UpdateResult.Success) throw new ErrorMessageException(theErrorMessage: theErrorMessage);
					}
				}


				return true;
			}
			catch (Exception xException)
			{
				theErrorMessage = new ErrorMessage(theException: xException);
				return false;
			}
		}
	}
}
