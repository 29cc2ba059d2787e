/*
 * Holds one row of the MDL_ACQ_ORRG table, which belongs to an ORDN parent and may also point to a
 * PRRG row, and keeps the stored amounts on both sides in step through lifecycle hooks. Before
 * create or update, it checks the parent order's UPDATE right, rejects a zero unit amount or
 * quantity, and recomputes the VAT and total. After create, update or delete, it recalculates the
 * parent order's amounts. When the row's current state code is "APPRV" and a PRRG link is set, it
 * also follows PRRG to PREV and calls CalcolaImportoOrdinato. Deletion carries the approval flag
 * from OnBeforeDelete to OnAfterDelete through an instance field, so both hooks must run on the
 * same instance and in that order.
 */
using System;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
	[TableBinding("MDL_ACQ_ORRG", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-ACQ-ORRG")]
	public class ORRG : BoundEntity
	{
		#region Constructor

		public ORRG()
		{
		}

		#endregion

		#region Bound Fields

		/// <summary>
		/// Parent key: every hook and GetSummary loads the ORDN with this ID before doing anything
		/// else.
		/// </summary>
		[FieldBinding("IDORDN___UID", null, false, false,
			"Id Ordine di Acquisto")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(ORDN))]
		[PartNumber("DN4376KD")]
		public string IDORDN_UID;

		/// <summary>
		/// Optional link; every use is guarded by a null check, so a row without it only affects
		/// its parent order's amounts.
		/// </summary>
		[FieldBinding("IDPRRG___UID", null, true, true,
			"Id Riga Preventivo")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(PRRG))]
		[PartNumber("GN6386YD")]
		public string IDPRRG_UID;

		[FieldBinding("DESCRIZ__TXX", null, true, true,
			"Descrizione")]
		[FieldRuleString("TXX", true)]
		[PartNumber("DN9376KD")]
		public string DESCRIZ_TXX;

		[FieldBinding("CODICE___TXC", null, true, true,
			"Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("HN3386YD")]
		public string CODICE_TXC;

		/// <summary>
		/// Starts at zero, and the before-create and before-update hooks reject an exact zero, so a
		/// caller must set it before saving.
		/// </summary>
		[FieldBinding("IMPUNIT__IMP", null, true, true,
			"Importo Unitario")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 5, 0)]
		[PartNumber("DN6376KD")]
		public decimal IMPUNIT_IMP = 0.000000M;

		[FieldBinding("QUANTITA_NMC", null, true, true,
			"Quantità")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		[PartNumber("DN7376KD")]
		public decimal QUANTITA_NMC = 0.000000M;

		/// <summary>
		/// Derived: CalcolaImportoTotale overwrites it on every create and update, so any value a
		/// caller assigns is replaced before storage.
		/// </summary>
		[FieldBinding("IMPTOTAL_IMP", null, true, false,
			"Importo Totale")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("DN8376KD")]
		public decimal IMPTOTAL_IMP = 0.000000M;

		[FieldBinding("CODICIVA_TXG", null, true, true,
			"Codice IVA")]
		[FieldRuleString("TXG", false)]
		[PartNumber("HN5386ZD")]
		public string CODICIVA_TXG;

		[FieldBinding("DESCRIVA_TXG", null, true, false,
			"Descrizione IVA")]
		[FieldRuleString("TXG", false)]
		[PartNumber("HN6386ZD")]
		public string DESCRIVA_TXG;

		[FieldBinding("IVATOTAL_IMP", null, true, false,
			"Totale IVA")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("HN7386ZD")]
		public decimal IVATOTAL_IMP = 0.000000M;

		/// <summary>
		/// Percentage rate: CalcolaImportoTotale divides it by 100, so 22 means 22%; at zero,
		/// IVATOTAL_IMP becomes zero and the total equals the net amount.
		/// </summary>
		[FieldBinding("RATEOIVA_ALI", null, true, false,
			"Rateo IVA")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("HN8386ZD")]
		public decimal RATEOIVA_ALI = 0.000000M;

		#endregion

		/// <summary>
		/// Builds the summary by following ORDN, then its FORN, then that FORN's CONT; a failed
		/// read at any step is thrown and turned into a false result.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = "";

				ORDN lORDN = new ORDN();

				lORDN.ID_RGD = IDORDN_UID;

				if (!lORDN.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				FORN lFORN = new FORN();

				lFORN.ID_RGD = lORDN.IDFORN_UID;

				if (!lFORN.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				CONT lCONT = new CONT();

				lCONT.ID_RGD = lFORN.IDCONTAT_UID;

				if (!lCONT.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				string lNomeFornitore = "";

				// A non-null company name wins; otherwise the surname and name are joined by one
				// space, e.g. "Rossi" and "Anna" give "Rossi Anna".
				if (lCONT.AZNDNOME_DNM != null)
					lNomeFornitore = lCONT.AZNDNOME_DNM;
				else
					lNomeFornitore = lCONT.PERSCOGN_COG + " " + lCONT.PERSNOME_NOM;

				long lNumeroOrdine = lORDN.NUMERO_ING;
				decimal lImportoOrdine = lORDN.IMPORTO_IMP;
                decimal lImportoTotaleRiga = IMPTOTAL_IMP;
                string lDescrizioneRiga = null;

                // Caps the description at its first 50 characters and wraps it as " (text)", which
                // is appended after the row amount.
                if (DESCRIZ_TXX.Length > 50)
                    lDescrizioneRiga = " (" + DESCRIZ_TXX.Substring(0, 50) + ")";
                else
                	lDescrizioneRiga = " (" + DESCRIZ_TXX + ")";

                // The "000000" custom format pads to six digits (42 gives "000042"); longer
                // numbers print in full.
                theSummaryText += "Ordine N. " + lNumeroOrdine.ToString("000000") + " Importo: " + lImportoOrdine.ToString() +
					" (Fornitore: " + lNomeFornitore + ")";

                theSummaryText += " - Importo Riga: " + lImportoTotaleRiga.ToString() + lDescrizioneRiga;


                theErrorMessage = null;

				return (true);
			}
			catch (Exception Ex)
			{
				// Any failure, including a failed read, yields a false result with a null summary
				// rather than a partial one.
				theErrorMessage = new ErrorMessage(Ex);

				theSummaryText = null;

				return (false);
			}
		}

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				ORDN lORDN = new ORDN();
				lORDN.ID_RGD = IDORDN_UID;

				if (!lORDN.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// The right is checked on the parent order with "UPDATE", so adding a row counts
				// as changing the order.
				lORDN.ValidateRight(theSqlTransaction, "UPDATE");

				// Only an exact zero in either factor is rejected here; the numeric limits
				// themselves come from the FieldRuleNumeric attributes.
				if (IMPUNIT_IMP == 0 || QUANTITA_NMC == 0)
				{
					theErrorMessage = new ErrorMessage("ATTENZIONE! Per creare la Riga di Ordine sono necessari un Importo Unitario ed una Quantità maggiori di zero.");
					return false;
				}

				// The totals are computed before base.OnBeforeCreate, so the stored row already
				// carries the derived VAT and total.
				CalcolaImportoTotale();

				return (base.OnBeforeCreate(theSqlTransaction, out theErrorMessage));
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Runs once the row is stored, so the order amounts it recalculates include this row.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				ORDN lORDN = new ORDN();
				lORDN.ID_RGD = IDORDN_UID;

				if (!lORDN.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Leggo il Recordset della Riga...

				Modules.SEC.Classes.RECO lRECO = new Modules.SEC.Classes.RECO();
				// The RECO record shares this row's ID_RGD and holds its workflow state
				// references.
				lRECO.ID_RGD = ID_RGD;

				if (!lRECO.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Leggo la Laststate unificata della Riga...

				string lLaststateId = lRECO.IDSTTOUL_UID != null ? lRECO.IDSTTOUL_UID : lRECO.IDSTTARB_UID;

				// The state comes from IDSTTOUL_UID, falling back to IDSTTARB_UID; when both are
				// null no STTO is read and the PREV step below is skipped.
				STTO lSTTO_current = null;

				if (lLaststateId != null)
				{
					lSTTO_current = new STTO();
					lSTTO_current.ID_RGD = lLaststateId;

					if (!lSTTO_current.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				// The order amounts are recalculated whatever the row's state is.
				if (!lORDN.AggiornaImportiOrdine(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

                // PREV's ordered amount is only touched for an approved row that is linked to a
                // PRRG, reached through PRRG.IDPREV_UID.
                if (IDPRRG_UID != null && lSTTO_current != null && lSTTO_current.CODICE_TXC == "APPRV")
                {
					PRRG lPRRG = new PRRG();
					lPRRG.ID_RGD = IDPRRG_UID;

					if (!lPRRG.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					PREV lPREV = new PREV();
					lPREV.ID_RGD = lPRRG.IDPREV_UID;

					if (!lPREV.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					if (!lPREV.CalcolaImportoOrdinato(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				return (base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage));
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);

				return (false);
			}
		}

		/// <summary>
		/// Applies the same rules as OnBeforeCreate, including the right check and the
		/// recomputation of the totals, on every update.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				ORDN lORDN = new ORDN();
				lORDN.ID_RGD = IDORDN_UID;

				if (!lORDN.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				lORDN.ValidateRight(theSqlTransaction, "UPDATE");

				if (IMPUNIT_IMP == 0 || QUANTITA_NMC == 0)
				{
					theErrorMessage = new ErrorMessage("ATTENZIONE! Per creare la Riga di Ordine sono necessari un Importo Unitario ed una Quantità maggiori di zero.");
					return false;
				}

				CalcolaImportoTotale();

				return (base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage));
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);

				return (false);
			}
		}

		/// <summary>
		/// Mirrors OnAfterCreate: it recalculates the order, then recalculates PREV for an approved
		/// row that is linked to a PRRG.
		/// </summary>
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				ORDN lORDN = new ORDN();
				lORDN.ID_RGD = IDORDN_UID;

				if (!lORDN.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Leggo il Recordset della Riga...

				Modules.SEC.Classes.RECO lRECO = new Modules.SEC.Classes.RECO();
				lRECO.ID_RGD = ID_RGD;

				if (!lRECO.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Leggo la Laststate unificata della Riga...

				string lLaststateId = lRECO.IDSTTOUL_UID != null ? lRECO.IDSTTOUL_UID : lRECO.IDSTTARB_UID;

				STTO lSTTO_current = null;

				if (lLaststateId != null)
				{
					lSTTO_current = new STTO();
					lSTTO_current.ID_RGD = lLaststateId;

					if (!lSTTO_current.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				if (!lORDN.AggiornaImportiOrdine(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				if (IDPRRG_UID != null && lSTTO_current != null && lSTTO_current.CODICE_TXC == "APPRV")
				{
					PRRG lPRRG = new PRRG();
					lPRRG.ID_RGD = IDPRRG_UID;

					if (!lPRRG.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					PREV lPREV = new PREV();
					lPREV.ID_RGD = lPRRG.IDPREV_UID;

					if (!lPREV.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					if (!lPREV.CalcolaImportoOrdinato(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				return (base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage));
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);

				return (false);
			}
		}

		/// <summary>
		/// Set in OnBeforeDelete while the row's state can still be read, then consumed and cleared
		/// in OnAfterDelete once the row is gone.
		/// </summary>
		private bool ourDeleteRigaApprovata = false;

		/// <summary>
		/// Reads the row's current state before deletion and removes its FPIO children first, so
		/// the base delete runs only after they are gone.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				ORDN lORDN = new ORDN();
				lORDN.ID_RGD = IDORDN_UID;

				if (!lORDN.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				lORDN.ValidateRight(theSqlTransaction, "UPDATE");

				// Leggo il Recordset della Riga...

				Modules.SEC.Classes.RECO lRECO = new Modules.SEC.Classes.RECO();
				lRECO.ID_RGD = ID_RGD;

				if (!lRECO.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Leggo la Laststate unificata della Riga...

				string lLaststateId = lRECO.IDSTTOUL_UID != null ? lRECO.IDSTTOUL_UID : lRECO.IDSTTARB_UID;

				STTO lSTTO_current = null;

				if (lLaststateId != null)
				{
					lSTTO_current = new STTO();

					lSTTO_current.ID_RGD = lLaststateId;

					if (!lSTTO_current.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

                if (lSTTO_current != null && lSTTO_current.CODICE_TXC == "APPRV")
                    ourDeleteRigaApprovata = true;

                FPIO lFPIO = new FPIO();

                // Deletes the FPIO rows whose IDORRGAC_UID references this row; on failure it
                // returns false with that error and the base delete is not reached.
                if (!lFPIO.Delete(theSqlTransaction, new ParentReference(this, "IDORRGAC_UID"), out theErrorMessage))
				{
					return false;
				}

				return (base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage));
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				ORDN lORDN = new ORDN();
				lORDN.ID_RGD = IDORDN_UID;

				if (!lORDN.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				if (!lORDN.AggiornaImportiOrdine(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Uses the flag captured before the delete, because the row's state cannot be
				// resolved here.
				if (ourDeleteRigaApprovata && IDPRRG_UID != null)
				{
					PRRG lPRRG = new PRRG();
					lPRRG.ID_RGD = IDPRRG_UID;

					if (!lPRRG.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					PREV lPREV = new PREV();
					lPREV.ID_RGD = lPRRG.IDPREV_UID;

					if (!lPREV.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					if (!lPREV.CalcolaImportoOrdinato(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				// Clears the flag so a later delete on the same instance does not inherit it.
				if (ourDeleteRigaApprovata)
					ourDeleteRigaApprovata = false;

				return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Uses the state ID passed in rather than re-reading RECO; PRRG and PREV are read whenever
		/// a link exists, but recalculated only when the new state's code is "APPRV".
		/// </summary>
		protected override bool OnAfterStateChanged(SqlTransaction theSqlTransaction, string theStateId, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (IDPRRG_UID != null)
				{
					PRRG lPRRG = new PRRG();
					lPRRG.ID_RGD = IDPRRG_UID;

					if (!lPRRG.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					PREV lPREV = new PREV();
					lPREV.ID_RGD = lPRRG.IDPREV_UID;

					if (!lPREV.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					STTO lSTTO_current = null;

					if (theStateId != null)
					{
						lSTTO_current = new STTO();
						lSTTO_current.ID_RGD = theStateId;

						if (!lSTTO_current.Read(theSqlTransaction, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
					}

					if (lSTTO_current != null && lSTTO_current.CODICE_TXC == "APPRV")
						if (!lPREV.CalcolaImportoOrdinato(theSqlTransaction, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
				}

				return (base.OnAfterStateChanged(theSqlTransaction, theStateId, out theErrorMessage));
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// With a unit amount of 10.00, a quantity of 3 and a rate of 22, the VAT is round(30 ×
		/// 0.22, 2) = 6.60 and the total is 30.00 + 6.60 = 36.60.
		/// </summary>
		private void CalcolaImportoTotale()
		{
			// Math.Round on decimal defaults to banker's rounding, so midpoints go to the even
			// cent: 0.125 becomes 0.12.
			IVATOTAL_IMP = Math.Round(IMPUNIT_IMP * QUANTITA_NMC * (RATEOIVA_ALI / 100), 2);
			// The net amount and the VAT are each rounded before they are added, so the total is
			// always their exact sum in cents.
			IMPTOTAL_IMP = Math.Round(IMPUNIT_IMP * QUANTITA_NMC, 2) + IVATOTAL_IMP;
		}
	}
}
