/*
 * Maps one row of table MDL_CNT_FARG, which belongs to a FATT record through FATTIVID_UID, and
 * keeps its derived amounts and its line numbering consistent through the BoundEntity lifecycle
 * hooks. Before a create or an update, the hooks require that exactly one of ESIGIVA_TXC and
 * NATURALN_TXC is filled in, and that the two reference dates are set together or not at all.
 * CalcolaTotaliRiga then derives IMPONTOT_IMP, NONIMTOT_IMP and IVATOTAL_IMP, and IMDAIMPU_IMP is
 * set to their sum minus whatever FAIM rows already record. After every create, update or delete,
 * the parent FATT re-derives its own amounts. A delete also removes the child FAIM and FAST rows
 * beforehand and closes the gap in NUMLINEA_ING afterwards, while ourUpdateImputazione carries a
 * decision from OnBeforeUpdate to OnAfterUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
	[TableBinding("MDL_CNT_FARG", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-FARG")]
	public class FARG : BoundEntity
	{
		#region ----- Fields -----

		/// <summary>
		/// Percentage rate used by CalcolaTotaliRiga: the VAT total is round(base × rate / 100, 2),
		/// where base is the taxable or the non-taxable amount.
		/// </summary>
		[FieldBinding("RATEOIVA_ALI", null, true, false, "Rateo IVA")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("TN5356YD")]
		public decimal RATEOIVA_ALI = 0.000000m;

		[FieldBinding("MAGGIOR3_ALI", null, true, true, "Maggiorazione 3")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("ZN0366AD")]
		public decimal MAGGIOR3_ALI = 0.000000m;

		/// <summary>
		/// Not meant for entry: create sets it to the full line total, and CalcolaValoreImputato
		/// and AggiornaImportiDerivati then lower it by each FAIM amount recorded for the row.
		/// </summary>
		[FieldBinding("IMDAIMPU_IMP", null, true, false, "Importo da Imputare")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("BN1376CD")]
		public decimal IMDAIMPU_IMP = 0.000000m;

		[FieldBinding("MAGGIOR1_ALI", null, true, true, "Maggiorazione 1")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("YN8366AD")]
		public decimal MAGGIOR1_ALI = 0.000000m;

		/// <summary>
		/// Filled by CalcolaTotaliRiga only when NATURALN_TXC is set; otherwise it is forced to 0.
		/// </summary>
		[FieldBinding("NONIMTOT_IMP", null, true, false, "Non Imponibile Totale")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("XN8366AD")]
		public decimal NONIMTOT_IMP = 0.000000m;

		[FieldBinding("SCONTO2__ALI", null, true, true, "Sconto 2")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("YN6366AD")]
		public decimal SCONTO2_ALI = 0.000000m;

		/// <summary>
		/// Filled by CalcolaTotaliRiga only when NATURALN_TXC is empty; otherwise it is forced to
		/// 0.
		/// </summary>
		[FieldBinding("IMPONTOT_IMP", null, true, false, "Imponibile Totale")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("TN8356YD")]
		public decimal IMPONTOT_IMP = 0.000000m;

		[FieldBinding("IVATOTAL_IMP", null, true, false, "Totale IVA")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("TN7356YD")]
		public decimal IVATOTAL_IMP = 0.000000m;

		/// <summary>
		/// Per-unit price that the discounts and surcharges are computed from; its rule bounds it
		/// to ±999999999999.
		/// </summary>
		[FieldBinding("IMPORUNI_IMP", null, true, true, "Importo Unitario")]
		[FieldRuleNumeric(-999999999999, 999999999999, 5, 0)]
		[PartNumber("TN2356YD")]
		public decimal IMPORUNI_IMP = 0.000000m;

		[FieldBinding("MAGGIOR2_ALI", null, true, true, "Maggiorazione 2")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("YN9366AD")]
		public decimal MAGGIOR2_ALI = 0.000000m;

		[FieldBinding("SCONTO1__ALI", null, true, true, "Sconto 1")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("YN5366AD")]
		public decimal SCONTO1_ALI = 0.000000m;

		[FieldBinding("SCONTO3__ALI", null, true, true, "Sconto 3")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("YN7366AD")]
		public decimal SCONTO3_ALI = 0.000000m;

		/// <summary>
		/// Key of the parent FATT; every parent read in this class, including the sibling lookups
		/// for line numbering, starts from this value.
		/// </summary>
		[FieldBinding("FATTIVID_UID", null, false, false, "Id Fattura Attiva")]
		[ParentBinding(typeof(FATT))]
		[FieldRuleString("UID", true)]
		[PartNumber("SN7356YD")]
		public string FATTIVID_UID;

		/// <summary>
		/// One character. The UI offers "", "I", "D" or "S", and an empty value is the choice
		/// labelled 'Non Imponibile'.
		/// </summary>
		[FieldBinding("ESIGIVA__TXC", null, true, true, "Esigibilità IVA")]
		[FieldRuleString(1, 1)]
		[PartNumber("XN6366AD")]
		public string ESIGIVA_TXC;

		/// <summary>
		/// Unit of measure text, 1 to 10 characters by its rule; no calculation in this class reads
		/// it.
		/// </summary>
		[FieldBinding("UNMISURA_TXC", null, true, true, "Unità di Misura")]
		[FieldRuleString(1, 10)]
		[PartNumber("WN3366AD")]
		public string UNMISURA_TXC;

		/// <summary>
		/// Must be set together with DATAFNRF_DTC or left null together with it; both hooks reject
		/// a mixed pair.
		/// </summary>
		[FieldBinding("DATAINRF_DTC", null, true, true, "Data Inizio Riferimento")]
		[FieldRuleDate]
		[PartNumber("TN9356YD")]
		public DateTime? DATAINRF_DTC;

		[FieldBinding("DESCRIVA_TXG", null, true, false, "Descrizione IVA")]
		[FieldRuleString("TXG")]
		[PartNumber("TN6356YD")]
		public string DESCRIVA_TXG;

		[FieldBinding("CODICIVA_TXG", null, true, true, "Codice IVA")]
		[FieldRuleString("TXG")]
		[PartNumber("TN4356YD")]
		public string CODICIVA_TXG;

		[FieldBinding("DATAFNRF_DTC", null, true, true, "Data Fine Riferimento")]
		[FieldRuleDate]
		[PartNumber("UN0356YD")]
		public DateTime? DATAFNRF_DTC;

		[FieldBinding("POSGRUPP_ING", null, true, true, "Posizione Gruppo")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("TN0356YD")]
		public long POSGRUPP_ING;

		[FieldBinding("RITACCON_SNG", null, true, true, "Ritenuta di Acconto")]
		[FieldRuleBoolean("SNG")]
		[PartNumber("WN4366AD")]
		public bool RITACCON_SNG;

		[FieldBinding("CAUSGRUP_TXG", null, true, true, "Causale Gruppo")]
		[FieldRuleString("TXG")]
		[PartNumber("SN9356YD")]
		public string CAUSGRUP_TXG;

		/// <summary>
		/// An empty value means the line is taxable, labelled 'Imponibile' in the UI list. Any
		/// value switches CalcolaTotaliRiga to the non-taxable branch.
		/// </summary>
		[FieldBinding("NATURALN_TXC", null, true, true, "Natura dei Beni")]
		[FieldRuleString(2, 4)]
		[PartNumber("WN5366AD")]
		public string NATURALN_TXC;

		[FieldBinding("CAUSALE__TXG", null, true, true, "Causale")]
		[FieldRuleString("TXG", true)]
		[PartNumber("SN8356YD")]
		public string CAUSALE_TXG;

		[FieldBinding("RIFAMMIN_TXC", null, true, true, "Riferimento Amministrazione")]
		[FieldRuleString(0, 20)]
		[PartNumber("FN4376FD")]
		public string RIFAMMIN_TXC;

		[FieldBinding("RIFNORMA_TXC", null, true, true, "Riferimento Normativo")]
		[FieldRuleString(0, 100)]
		[PartNumber("XN7366AD")]
		public string RIFNORMA_TXC;

		[FieldBinding("POSINGRU_ING", null, true, true, "Posizione in Gruppo")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("TN1356YD")]
		public long POSINGRU_ING;

		/// <summary>
		/// Stored as a long, so quantities are whole numbers; it multiplies both the gross amount
		/// and each per-unit discount or surcharge.
		/// </summary>
		[FieldBinding("QUANTITA_ING", null, true, true, "Quantità")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("TN3356YD")]
		public long QUANTITA_ING;

		/// <summary>
		/// 1-based position among the rows of the same FATT. It is assigned as count + 1 on create
		/// and shifted down for later rows on delete, so the numbers stay contiguous.
		/// </summary>
		[FieldBinding("NUMLINEA_ING", null, true, false, "Numero della Riga")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("WN2366AD")]
		public long NUMLINEA_ING;


		/// <summary>
		/// Indica se è necessario aggiornare l'imputazione della riga dopo la modifica dei suoi totali.
		/// </summary>
		private bool ourUpdateImputazione = false;
		#endregion

		#region ----- Methods -----

		/// <summary>
		/// Builds a one-line text by reading three records in a chain: the parent FATT, then CUST
		/// through CLIENTID_UID, then CONT through IDCONTAT_UID. Any failed read is thrown and
		/// caught below, so the method returns false with a null summary.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = "";

				FATT theFATT = new FATT();
				theFATT.ID_RGD = this.FATTIVID_UID;
				if (!theFATT.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				CUST theCUST = new CUST();
				theCUST.ID_RGD = theFATT.CLIENTID_UID;
				if (!theCUST.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				Beltevan.SDK.Core.Modules.SEG.Classes.CONT theCONT = new Beltevan.SDK.Core.Modules.SEG.Classes.CONT();
				theCONT.ID_RGD = theCUST.IDCONTAT_UID;
				if (!theCONT.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				String thecliente = "";

				// The company name is preferred; a person's surname and first name are used only
				// when it is null. An empty but non-null company name still wins.
				if (theCONT.AZNDNOME_DNM != null)
				{
					thecliente = theCONT.AZNDNOME_DNM;
				}
				else { thecliente = theCONT.PERSCOGN_COG + " " + theCONT.PERSNOME_NOM; }

				// The number is printed with ToString("0000"), so 7 becomes "0007", while 12345
				// keeps all its digits.
				Int64 nrFattura = theFATT.NUMERO_ING;
				DateTime? dataFattura = theFATT.DATA_DTC;
				String tipoDoc = Taldaro.SDK.Core.Fattura_PA.Documento.InfoTipoDocumento(theFATT.TIPODOCM_TXC);

				// The "del <date>" part is left out when the FATT has no date. Both branches
				// otherwise print the same text, using the row's unit price, quantity and VAT
				// rate.
				if (theFATT.DATA_DTC.HasValue == true)
				{
					theSummaryText += "Cliente: " + thecliente + " - " + tipoDoc + " N. " + nrFattura.ToString("0000") + " del " + dataFattura.Value.ToShortDateString() + " - Imp. unit. Riga: " + this.IMPORUNI_IMP + " - Quant.: " + this.QUANTITA_ING + " - Aliq. IVA: " + this.RATEOIVA_ALI;
				}
				else { theSummaryText += "Cliente: " + thecliente + " - " + tipoDoc + " N. " + nrFattura.ToString("0000") + " - Imp. unit. Riga: " + this.IMPORUNI_IMP + " - Quant.: " + this.QUANTITA_ING + " - Aliq. IVA: " + this.RATEOIVA_ALI; }

				theErrorMessage = null;
				return true;
			}
			catch (Exception e)
			{
				// Any failure in the chain ends here: the exception is wrapped and the summary is
				// null, never partially built.
				theErrorMessage = new ErrorMessage(e);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Validates the row before it is inserted, numbers it, and computes its totals. Validation
		/// failures return false with a message and do not throw, so the insert stops before any
		/// database work.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				#region Controllo che il campo E-20 della Riga Fattura Attiva ND ESIGIVA_TXC e il campo E-21 Natura non siano in contraddizione

				// Both fields empty is rejected: a line must be either taxable (Natura empty,
				// Esigibilità set) or non-taxable (Natura set, Esigibilità empty).
				if ((this.ESIGIVA_TXC == "" || this.ESIGIVA_TXC == null) && (this.NATURALN_TXC == "" || this.NATURALN_TXC == null))
				{
					string txtMessaggioATermine = "Valorizzare in modo coerente il campo 'Natura' ed il campo 'Esigibilità IVA'." + Environment.NewLine;
					txtMessaggioATermine = txtMessaggioATermine + "Si ricorda che se il campo 'Natura' viene impostato con il valore 'Imponibile' il campo 'Esigibilità IVA' non può essere impostato con il valore 'Non Imponibile' e viceversa.";

					theErrorMessage = new ErrorMessage(txtMessaggioATermine);

					return false;
				}

				// Both fields set is rejected too, so together with the previous check exactly one
				// of the two must hold a value.
				if ((this.ESIGIVA_TXC != "" && this.ESIGIVA_TXC != null) && (this.NATURALN_TXC != "" && this.NATURALN_TXC != null))
				{
					string txtMessaggioATermine = "Valorizzare in modo coerente il campo 'Natura' ed il campo 'Esigibilità IVA'." + Environment.NewLine;
					txtMessaggioATermine = txtMessaggioATermine + "Si ricorda che se il campo 'Natura' viene impostato con un valore diverso da 'Imponibile' il campo 'Esigibilità IVA' non può anch'esso essere impostato con un valore diverso da 'Non Imponibile' e viceversa.";

					theErrorMessage = new ErrorMessage(txtMessaggioATermine);

					return false;
				}

				if (this.ESIGIVA_TXC == "S" && this.NATURALN_TXC == "N6")
				{
					theErrorMessage = new ErrorMessage("Se il campo 'Esigibilità IVA' è valorizzato con 'S', il campo Natura non può valere 'N6', ovvero 'Inversione contabile (reverse charge)'");

					return false;
				}

				#endregion

				#region Se tra le date di riferimento della riga anche solo una è valorizzata, anche l'altra va valorizzata

				// Rejects a single reference date; two dates or none pass, and the order of the
				// two dates is not checked here.
				if ((this.DATAINRF_DTC.HasValue == false && this.DATAFNRF_DTC.HasValue == true)
					|| (this.DATAINRF_DTC.HasValue == true && this.DATAFNRF_DTC.HasValue == false))
				{
					theErrorMessage = new ErrorMessage("Attenzione! Le Date di Riferimento della Riga vanno valorizzate entrambre oppure nessuna delle due.");

					return false;
				}

				#endregion

				// Assegna numero linea fattura alla riga
				if (!AssegnaNumeroLinea(theSqlTransaction, out theErrorMessage))
				{
					// AssegnaNumeroLinea counts the siblings already stored, so it must run while
					// this row is not yet saved, or the row would count itself.
					throw new ErrorMessageException(theErrorMessage);
				}

				// Calcola i totali della riga
				CalcolaTotaliRiga();

				// Calcola il valore iniziale dell'importo imputato (il valore iniziale deve essere sempre uguale a imponibile + non imponibile + IVA)
				IMDAIMPU_IMP = this.IMPONTOT_IMP + this.NONIMTOT_IMP + this.IVATOTAL_IMP;
				// CalcolaTotaliRiga must run before the sum that sets IMDAIMPU_IMP because the sum
				// reads its outputs; e.g. a taxable 256.50 at 22% gives 56.43 VAT and 312.93 to be
				// assigned.
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Repeats the create checks, recomputes the totals and recalculates the remaining amount
		/// against the existing FAIM rows. Unlike create, the coherence checks throw here and are
		/// returned as a wrapped exception, while the date check returns false directly.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				#region Controllo che il campo E-20 della Riga Fattura Attiva ND ESIGIVA_TXC e il campo E-21 Natura non siano in contraddizione

				if ((this.ESIGIVA_TXC == "" || this.ESIGIVA_TXC == null) && (this.NATURALN_TXC == "" || this.NATURALN_TXC == null))
				{
					string txtMessaggioATermine = "Valorizzare in modo coerente il campo 'Natura' ed il campo 'Esigibilità IVA'." + Environment.NewLine;
					txtMessaggioATermine = txtMessaggioATermine + "Si ricorda che se il campo 'Natura' viene impostato con il valore 'Imponibile' il campo 'Esigibilità IVA' non può essere impostato con il valore 'Non Imponibile' e viceversa.";

					theErrorMessage = new ErrorMessage(txtMessaggioATermine);

					throw new ErrorMessageException(theErrorMessage);
				}

				if ((this.ESIGIVA_TXC != "" && this.ESIGIVA_TXC != null) && (this.NATURALN_TXC != "" && this.NATURALN_TXC != null))
				{
					string txtMessaggioATermine = "Valorizzare in modo coerente il campo 'Natura' ed il campo 'Esigibilità IVA'." + Environment.NewLine;
					txtMessaggioATermine = txtMessaggioATermine + "Si ricorda che se il campo 'Natura' viene impostato con un valore diverso da 'Imponibile' il campo 'Esigibilità IVA' non può anch'esso essere impostato con un valore diverso da 'Non Imponibile' e viceversa.";

					theErrorMessage = new ErrorMessage(txtMessaggioATermine);

					throw new ErrorMessageException(theErrorMessage);
				}

				if (this.ESIGIVA_TXC == "S" && this.NATURALN_TXC == "N6")
				{
					theErrorMessage = new ErrorMessage("Se il campo 'Esigibilità IVA' è valorizzato con 'S', il campo Natura non può valere 'N6', ovvero 'Inversione contabile (reverse charge)'");

					throw new ErrorMessageException(theErrorMessage);
				}

				#endregion

				#region Se tra le date di riferimento della riga anche solo una è valorizzata, anche l'altra va valorizzata

				if ((this.DATAINRF_DTC.HasValue == false && this.DATAFNRF_DTC.HasValue == true)
					|| (this.DATAINRF_DTC.HasValue == true && this.DATAFNRF_DTC.HasValue == false))
				{
					theErrorMessage = new ErrorMessage("Attenzione! Le Date di Riferimento della Riga vanno valorizzate entrambre oppure nessuna delle due.");

					return false;
				}

				#endregion

				// Calcola i totali della riga
				CalcolaTotaliRiga();

				// Calcola il valore iniziale dell'importo imputato da contabilizzare a seguito della modifica della riga
				if (!CalcolaValoreImputato(theSqlTransaction, out theErrorMessage))
				{
					// CalcolaValoreImputato compares the FAIM rows with the stored copy of this
					// row, so it must run after CalcolaTotaliRiga and before the save overwrites
					// the stored totals.
					throw new ErrorMessageException(theErrorMessage);
				}

				return true;

			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Before the row is removed, FATT.VerificaCancellazioneFattura must allow the delete. Its
		/// child FAIM rows and then its FAST rows are deleted by the IDFARG___UID parent link; a
		/// failure at any step aborts the delete.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, String theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				FATT theFATT = new FATT { ID_RGD = this.FATTIVID_UID };
				if (!theFATT.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Verifica se la riga può essere cancellata
				// Se dopo la cancellazione della riga ci ritroviamo con il totale della riga pari a zero, occorre verificare la presenza del flag ammetticanc
				if (!theFATT.VerificaCancellazioneFattura(theSqlTransaction, out theErrorMessage))
				{
					// The check is made on the parent as it stands, with this row still present,
					// because it runs before the deletion.
					throw new ErrorMessageException(theErrorMessage);
				}

				// Cancella gli importi imputati per la riga della fattura
				FAIM theFAIM = new FAIM();
				// The children are removed before the row itself, so no FAIM or FAST row is left
				// pointing at a missing IDFARG___UID.
				if (!theFAIM.Delete(theSqlTransaction, new ParentReference(this, "IDFARG___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Cancella gli storni dalla riga della fattura	
				FAST theFAST = new FAST();
				if (!theFAST.Delete(theSqlTransaction, new ParentReference(this, "IDFARG___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);

				return false;
			}
		}

		/// <summary>
		/// Runs once the new row is stored, so the parent's recalculation can see the new line.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Calcola i totali della fattura
				if (!CalcolaTotaliFattura(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Refreshes the parent's amounts. If OnBeforeUpdate found that the single FAIM row matched
		/// the old totals, that row is also rewritten with the new ones.
		/// </summary>
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Calcola i totali della fattura
				if (!CalcolaTotaliFattura(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// The flag is set only inside CalcolaValoreImputato, during OnBeforeUpdate on this
				// same instance.
				if (this.ourUpdateImputazione == true)
				{
					FAIM theFAIM = new FAIM();

					DataTable myDT = new DataTable();

					if (theFAIM.Read(new ParentReference(this, "IDFARG___UID"), myDT, theSqlTransaction, out theErrorMessage) == false)
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// The FAIM row is rewritten only when exactly one exists; with none or
					// several, the recorded amounts are left as they are.
					if (myDT.Rows.Count == 1)
					{
						theFAIM = new FAIM();

						theFAIM.LoadFromDataRow(myDT.Rows[0]);

						// The taxable and non-taxable totals are merged into one amount; e.g.
						// totals of 200 + 0 with 44 VAT give IMPONIBI_IMP 200 and IVA_IMP 44.
						theFAIM.IMPONIBI_IMP = this.IMPONTOT_IMP + this.NONIMTOT_IMP;
						theFAIM.IVA_IMP = this.IVATOTAL_IMP;

						if (theFAIM.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);

				return false;
			}
		}

		/// <summary>
		/// Refreshes the parent's amounts after the row is gone, then renumbers the following rows.
		/// This instance still holds the deleted row's NUMLINEA_ING, which the renumbering compares
		/// against.
		/// </summary>
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Calcola i totali della fattura
				if (!CalcolaTotaliFattura(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// Modifica il numero delle righe successive
				if (!ModificaNumeroLinea(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Reads three amounts for this row from the GETIMPORTISTORNORIGAFATTATTIVA query. With a
		/// caller's transaction it only reads inside it; with null it opens its own, then commits
		/// it on success or rolls it back on failure.
		/// </summary>
		public bool GetImportiStornoRigaFattura(SqlTransaction theSqlTransaction, out decimal theNonImponibileStornato, out decimal theImponibileStornato
			, out decimal theIVAStornata, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theNonImponibileStornato = 0;
				theImponibileStornato = 0;
				theIVAStornata = 0;

				SqlTransaction myTransaction = theSqlTransaction;

				if (theSqlTransaction == null)
				{
					myTransaction = SqlServerDriver.GetTransaction();
				}

				try
				{
					DataTable theDataTable = null;

					if (!SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.CNT.Queries.GETIMPORTISTORNORIGAFATTATTIVA
															{
																INPUT_ID_RIGA_FATTURA_ATT = { Value = this.ID_RGD }
															}, myTransaction, out theDataTable, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Only the first result row is used. An empty result makes Rows[0] throw, and
					// a NULL column makes Convert.ToDecimal throw, so the method returns false
					// with all three amounts at 0.
					theNonImponibileStornato = Convert.ToDecimal(theDataTable.Rows[0]["NONIMPONIBILE_STORNATO"]);
					theImponibileStornato = Convert.ToDecimal(theDataTable.Rows[0]["IMPONIBILE_STORNATO"]);
					theIVAStornata = Convert.ToDecimal(theDataTable.Rows[0]["IVA_STORNATA"]);

					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(myTransaction);
					}
				}
				catch
				{
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(myTransaction);
					}

					throw new ErrorMessageException(theErrorMessage);
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);

				theNonImponibileStornato = 0;
				theImponibileStornato = 0;
				theIVAStornata = 0;

				return false;
			}
		}

		/// <summary>
		/// Works the same way as GetImportiStornoRigaFattura, including the transaction handling
		/// and the zeroed outputs on failure, but runs GETIMPORTISTORNORIGANOTCREDATT instead.
		/// </summary>
		public bool GetImportiStornoRigaNotaCredito(SqlTransaction theSqlTransaction, out decimal theNonImponibileStornato, out decimal theImponibileStornato
			, out decimal theIVAStornata, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theNonImponibileStornato = 0;
				theImponibileStornato = 0;
				theIVAStornata = 0;

				SqlTransaction myTransaction = theSqlTransaction;

				if (theSqlTransaction == null)
				{
					myTransaction = SqlServerDriver.GetTransaction();
				}

				try
				{
					DataTable theDataTable = null;

					if (!SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.CNT.Queries.GETIMPORTISTORNORIGANOTCREDATT
															{
																INPUT_ID_RIGA_FATTURA_ATT = { Value = this.ID_RGD }
															}, myTransaction, out theDataTable, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// The column names are the same as in the other query, so both must return
					// NONIMPONIBILE_STORNATO, IMPONIBILE_STORNATO and IVA_STORNATA.
					theNonImponibileStornato = Convert.ToDecimal(theDataTable.Rows[0]["NONIMPONIBILE_STORNATO"]);
					theImponibileStornato = Convert.ToDecimal(theDataTable.Rows[0]["IMPONIBILE_STORNATO"]);
					theIVAStornata = Convert.ToDecimal(theDataTable.Rows[0]["IVA_STORNATA"]);

					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(myTransaction);
					}
				}
				catch
				{
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(myTransaction);
					}

					throw new ErrorMessageException(theErrorMessage);
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);

				theNonImponibileStornato = 0;
				theImponibileStornato = 0;
				theIVAStornata = 0;

				return false;
			}
		}

		#endregion

		#region ------ Support Methods ------

		/// <summary>
		/// Calcola il valore da impostare per la colonna IMDAIMPU_IMP della riga, cioè il valore che dovrà ancora essere imputato per la riga.
		/// IMDAIMPU = IMPONTOT + NONIMTOT + IVATOTAL di riga -  Somma di tutti gli imputati fatti fin ad ora per la riga.
		/// </summary>
		/// <param name="theSqlTransaction">Suqle Transaction da passare alle query.</param>
		/// <param name="theErrorMessage">Errore.</param>
		/// <returns>Booleano che indica l'esito.</returns>
		private bool CalcolaValoreImputato(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// The method first sets the full total, then loads every FAIM row linked by
			// IDFARG___UID. It may set ourUpdateImputazione, and finally subtracts each row's
			// IMPTOTAL_IMP when the row already exists.
			theErrorMessage = null;

			try
			{
				//Calcola prima IMDAIMPU_IMP come se non fosse stata fatta nessuna imputazione in precedenza
				IMDAIMPU_IMP = this.IMPONTOT_IMP + this.NONIMTOT_IMP + this.IVATOTAL_IMP;

				DataTable myDT = new DataTable();

				FAIM theFAIM = new FAIM();

				if (theFAIM.Read(new ParentReference(this, "IDFARG___UID"), myDT, theSqlTransaction, out theErrorMessage) == false)
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// The "does the FAIM row follow the totals" test applies only when there is
				// exactly one FAIM row.
				if (myDT.Rows.Count == 1)
				{
					theFAIM = new FAIM();

					theFAIM.LoadFromDataRow(myDT.Rows[0]);

					// Se l'unica imputazione corrisponde ai totali salvati della riga e questi cambiano, l'imputazione va aggiornata dopo la modifica.

					FARG theFARG = new FARG();
					// A fresh instance is read because this object already carries the edited,
					// recalculated totals, while the comparison needs the values still stored in
					// the database.
					theFARG.ID_RGD = this.ID_RGD;

					if (theFARG.Read(theSqlTransaction,out theErrorMessage) == false)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					
					// Sets the flag when the FAIM row equals the old totals and the totals
					// changed. E.g. stored 100 + 0 with 22 VAT, FAIM 100/22, new 200/44 sets it;
					// FAIM 50/11 or unchanged totals leave it false.
					if (theFAIM.IMPONIBI_IMP == theFARG.IMPONTOT_IMP + theFARG.NONIMTOT_IMP && theFAIM.IVA_IMP == theFARG.IVATOTAL_IMP
						&& (theFAIM.IMPONIBI_IMP != this.IMPONTOT_IMP + this.NONIMTOT_IMP || theFAIM.IVA_IMP != this.IVATOTAL_IMP))
					{
						this.ourUpdateImputazione = true;
					}
				}

				// Se la riga non sta per essere creta 
				if (!this.RequireCreate())
				{
					// Only a row that already exists subtracts its FAIM amounts; e.g. total 122
					// with FAIM rows of 50 and 30 leaves 42.
					foreach (DataRow myDR in myDT.Rows)
					{
						theFAIM = new FAIM();

						theFAIM.LoadFromDataRow(myDR);

						IMDAIMPU_IMP = IMDAIMPU_IMP - theFAIM.IMPTOTAL_IMP;
					}
				} 
				
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);

				return false;
			}
		}

		/// <summary>
		/// Calcola i totali della riga
		/// </summary>
		private void CalcolaTotaliRiga()
		{

			// The discounts cascade: each one is a percentage of the unit price left after the
			// earlier ones, rounded to 2 decimals per unit. E.g. price 100 with 10% then 5% gives
			// 10.00 then round(90 × 5 / 100, 2) = 4.50.
			decimal mySconto1 = 0;

			decimal mySconto2 = 0;

			decimal mySconto3 = 0;


			if (SCONTO1_ALI > 0)
			{
				mySconto1 = Math.Round((IMPORUNI_IMP / 100 * SCONTO1_ALI), 2);
			}

			if (SCONTO2_ALI > 0)
			{
				mySconto2 = Math.Round(((IMPORUNI_IMP - mySconto1) / 100 * SCONTO2_ALI), 2);
			}

			if (SCONTO3_ALI > 0)
			{
				mySconto3 = Math.Round(((IMPORUNI_IMP - mySconto1 - mySconto2) / 100 * SCONTO3_ALI), 2);
			}

			// The surcharges compound the same way but start from the undiscounted price; e.g.
			// price 100 with 10% then 10% gives 10.00 then 11.00.
			decimal myMaggior1 = 0;

			decimal myMaggior2 = 0;

			decimal myMaggior3 = 0;

			// Each percentage is applied only when greater than 0, so zero or negative values add
			// nothing.
			if (MAGGIOR1_ALI > 0)
			{
				myMaggior1 = Math.Round((IMPORUNI_IMP / 100 * MAGGIOR1_ALI), 2);
			}

			if (MAGGIOR2_ALI > 0)
			{
				myMaggior2 = Math.Round(((IMPORUNI_IMP + myMaggior1) / 100 * MAGGIOR2_ALI), 2);
			}

			if (MAGGIOR3_ALI > 0)
			{
				myMaggior3 = Math.Round(((IMPORUNI_IMP + myMaggior1 + myMaggior2) / 100 * MAGGIOR3_ALI), 2);
			}


			decimal myImpoUnitario = 0;

			// Only the gross amount is rounded. The per-unit adjustments are then multiplied by
			// the quantity without rounding again. E.g. 100 × 3 = 300, minus 10 × 3 and 4.50 × 3,
			// gives 256.50.
			myImpoUnitario = Math.Round(IMPORUNI_IMP * QUANTITA_ING, 2);

			if (mySconto1 != 0)
			{
				myImpoUnitario = myImpoUnitario - (mySconto1 * QUANTITA_ING);
			}

			if (mySconto2 != 0)
			{
				myImpoUnitario = myImpoUnitario - (mySconto2 * QUANTITA_ING);
			}

			if (mySconto3 != 0)
			{
				myImpoUnitario = myImpoUnitario - (mySconto3 * QUANTITA_ING);
			}

			if (myMaggior1 != 0)
			{
				myImpoUnitario = myImpoUnitario + (myMaggior1 * QUANTITA_ING);
			}
			if (myMaggior2 != 0)
			{
				myImpoUnitario = myImpoUnitario + (myMaggior2 * QUANTITA_ING);
			}
			if (myMaggior3 != 0)
			{
				myImpoUnitario = myImpoUnitario + (myMaggior3 * QUANTITA_ING);
			}

			// An empty Natura puts the whole amount in the taxable total and computes VAT on it;
			// e.g. 256.50 at 22% gives round(56.43, 2) = 56.43.
			if (this.NATURALN_TXC == "" || this.NATURALN_TXC == null)
			{
				IMPONTOT_IMP = myImpoUnitario;

				NONIMTOT_IMP = 0;

				IVATOTAL_IMP = Math.Round((IMPONTOT_IMP * (RATEOIVA_ALI / 100)), 2);
			}
			else
			{
				// A non-empty Natura moves the amount to the non-taxable total; VAT is still
				// computed on it from RATEOIVA_ALI, so it is 0 only when the rate is 0.
				NONIMTOT_IMP = myImpoUnitario;
				IMPONTOT_IMP = 0;

				IVATOTAL_IMP = Math.Round((NONIMTOT_IMP * (RATEOIVA_ALI / 100)), 2);
			}
		}

		/// <summary>
		/// Calcola i totali della fattura
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theErrorMessage"></param>
		private bool CalcolaTotaliFattura(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Reads the parent FATT and asks it to re-derive its amounts. It is called only from
			// the OnAfter hooks, once this row's change is already written.
			try
			{

				FATT theFATT = new FATT { ID_RGD = this.FATTIVID_UID };

				if (!theFATT.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (!theFATT.AggiornaImportiDerivati(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Assega il numero della linea alla riga
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theErrorMessage"></param>
		private bool AssegnaNumeroLinea(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Sets NUMLINEA_ING to the number of rows already stored under the same FATT plus one;
			// e.g. four existing rows give 5. It relies on the numbers staying contiguous, which
			// ModificaNumeroLinea keeps after deletes.
			try
			{
				FATT theFATT = new FATT();

				theFATT.ID_RGD = this.FATTIVID_UID;

				if (!theFATT.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				FARG theFARG = new FARG();
				DataTable theDataTable = new DataTable();

				if (!theFARG.Read(new ParentReference(theFATT, "FATTIVID_UID"), theDataTable, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				int nrRighe = theDataTable.Rows.Count;

				this.NUMLINEA_ING = nrRighe + 1;

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Modifical il numero delle righe successive dopo la cancellazione di una di esse
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theErrorMessage"></param>
		private bool ModificaNumeroLinea(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// After a delete, every sibling numbered above the removed row is decreased by one and
			// saved with Update. E.g. rows 1 to 5 with 3 removed become 1, 2, 3, 4.
			try
			{
				FATT theFATT = new FATT();

				theFATT.ID_RGD = this.FATTIVID_UID;

				if (!theFATT.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				FARG theFARG = new FARG();
				DataTable theDataTable = new DataTable();

				if (!theFARG.Read(new ParentReference(theFATT, "FATTIVID_UID"), theDataTable, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				foreach (DataRow dr in theDataTable.Rows)
				{
					theFARG = new FARG();
					theFARG.LoadFromDataRow(dr);

					// Rows numbered below the removed one keep their numbers; the deleted row no
					// longer appears among them.
					if (this.NUMLINEA_ING < theFARG.NUMLINEA_ING)
					{
						theFARG.NUMLINEA_ING--;

						if (theFARG.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Metodo di utility da utilizzarsi quando si è preso uno o più storni da una riga della fattura.
		/// Nessun update è previsto, qualunque sia la funzione chiamante, per evitare che vengano eseguiti quegli eventi che possono
		/// portare al loop infinito per cui ad un aggiornamento della fattura, succede l'aggiornamento di una riga della stessa, che a sua volta
		/// aggiornerà la fattura che aggiornerà la riga e così via.
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theErrorMessage"></param>
		public bool AggiornaImportiDerivati(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Recomputes IMDAIMPU_IMP from the rows returned by GETIMPUTAZIONIRIGAFATTATTIVA and
			// saves it with UpdateRaw, then has the parent FATT re-derive its amounts. It uses the
			// totals already in memory and does not rerun CalcolaTotaliRiga.
			try
			{
				FATT theFATT = new FATT();

				theFATT.ID_RGD = this.FATTIVID_UID;

				if (!theFATT.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				DataTable theDataTable = null;

				if (!SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.CNT.Queries.GETIMPUTAZIONIRIGAFATTATTIVA
														{
															INPUT_ID_RIGA_FATTURA_ATT = { Value = this.ID_RGD }
														}, theSqlTransaction, out theDataTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				IMDAIMPU_IMP = this.IMPONTOT_IMP + this.NONIMTOT_IMP + this.IVATOTAL_IMP;

				foreach (DataRow dr in theDataTable.Rows)
				{
					// The cast expects every IMPTOTAL_IMP to be a non-null decimal; a NULL value
					// throws and the method returns false before saving.
					IMDAIMPU_IMP = IMDAIMPU_IMP - (decimal)dr["IMPTOTAL_IMP"];
				}

				// UpdateRaw is used, rather than Update, as the summary above explains, so that
				// the row and the parent do not keep updating each other.
				if (this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (!theFATT.AggiornaImportiDerivati(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}


				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
		#endregion

		#region ------ UI Methods ------

		/// <summary>
		/// Builds the choices for NATURALN_TXC. The first entry is "" labelled 'Imponibile',
		/// followed by one entry for each nature from the Documento helper, keyed by its converted
		/// code. No default value is proposed.
		/// </summary>
		public bool UIGetListaNaturaBeniServizi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaNaturaBeniServizi
															, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;

				theListaNaturaBeniServizi = new List<KeyValuePair<object, string>>();

				theListaNaturaBeniServizi.Add(new KeyValuePair<object, string>("", "Imponibile"));

				foreach (Taldaro.SDK.Core.Fattura_PA.Documento.Nature item in Taldaro.SDK.Core.Fattura_PA.Documento.GetAllNatureDocumento())
				{
					theListaNaturaBeniServizi.Add(new KeyValuePair<object, string>(Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiNatura(item)
																					, Taldaro.SDK.Core.Fattura_PA.Documento.InfoNatura(item)));
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theListaNaturaBeniServizi = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Builds the four fixed choices for ESIGIVA_TXC. The empty key is labelled 'Non
		/// Imponibile', which pairs with the rule that exactly one of Natura and Esigibilità is
		/// set, and "I", "D" and "S" take their labels from the DatiRiepilogo helper.
		/// </summary>
		public bool UIGetListaEsigibilitaIVA(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaEsigibilitaIVA, out object theDefaultValue
															, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;

				theListaEsigibilitaIVA = new List<KeyValuePair<object, string>>();

				theListaEsigibilitaIVA.Add(new KeyValuePair<object, string>("", "Non Imponibile"));
				theListaEsigibilitaIVA.Add(new KeyValuePair<object, string>("I", Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRiepilogo.InfoEsigibilitaIVA(Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRiepilogo.EsigibilitaIVA.IVAaEsigibilitaImmediata)));
				theListaEsigibilitaIVA.Add(new KeyValuePair<object, string>("D", Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRiepilogo.InfoEsigibilitaIVA(Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRiepilogo.EsigibilitaIVA.IVAaEsigibilitaDifferita)));
				theListaEsigibilitaIVA.Add(new KeyValuePair<object, string>("S", Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRiepilogo.InfoEsigibilitaIVA(Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRiepilogo.EsigibilitaIVA.ScissionePagamenti)));

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theListaEsigibilitaIVA = null;
				theDefaultValue = null;
				return false;
			}
		}

		#endregion

	}
}
