/*
 * Stores one allocation of an FPRG line's amounts to a CVOC cost item, keyed by both parents and
 * holding taxable, VAT, total, deductible VAT and deductible cost amounts. Before create and
 * update the total is recomputed from taxable plus VAT. After create, update and delete the linked
 * FPRG row is read in the same transaction and asked to refresh its derived amounts, so the line
 * follows every change to its allocations. Before delete the dependent FPIC rows are removed
 * first. ImportiImputabili reports how much of the line's amounts is still unallocated. Each
 * method turns any exception into a false result with an ErrorMessage.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.GES.Classes;



namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
	/// <summary>
	/// Id Fatture Passive Imputazioni
	/// </summary>
	[TableBinding("MDL_CNT_FPIM",false,true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-FPIM")]
	public class FPIM : BoundEntity
	{

		#region Dichiarazioni Campi Chiave


		/// <summary>
		/// Id Costi Voci
		/// </summary>
		[PartNumber("ON3356XD")]
		[FieldBinding("CVOCID___UID",null,true, true, "Id Costi Voci")]
		[FieldRuleString("UID",true,null)]
		[ParentBinding(typeof(CVOC))]
		public string CVOCID_UID = null;


		/// <summary>
		/// Id Riga Fattura Passiva
		/// </summary>
		[PartNumber("ON2356XD")]
		[FieldBinding("FPRGID___UID",null,false, false, "Id Riga Fattura Passiva")]
		[FieldRuleString("UID",true,null)]
		[ParentBinding(typeof(FPRG))]
		public string FPRGID_UID = null;

		#endregion

		#region Costruttori

		#endregion

		#region Gestione Eventi di Business logic

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The total is derived here, before the base create logic runs, so the stored
				// IMPTOTAL_IMP matches the amounts being written.
				CalcolaTotale();
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				// This runs after the row is written, so the line recalculation sees this
				// allocation's new amounts. It returns true directly rather than calling the base
				// after-create hook.
				if (!this.CalcolaImportoDaImputareVociCoctoSuRiga(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				CalcolaTotale();
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				// This mirrors the after-create step, so an edited allocation is reflected on its
				// line in the same transaction.
				if (!this.CalcolaImportoDaImputareVociCoctoSuRiga(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Dependent FPIC rows point to this record through IDFPIM___UID, so they are
				// deleted before the base delete removes this row. If that delete fails, the catch
				// returns false and the base hook is not reached.
				FPIC myFPIC = new FPIC();
				// Vado cancellare per prima le righe dei costi correlate
				if (!myFPIC.Delete(theSqlTransaction, new ParentReference(this, "IDFPIM___UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The line is recalculated once this row is gone, so its derived amounts no longer
				// include this allocation. Only after that does the base after-delete hook run.
				if (!this.CalcolaImportoDaImputareVociCoctoSuRiga(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		#endregion

		#region Funzioni Protected

		/// <summary>
		/// Ricalcolate gli importi da imputare su riga in base agli importi se una fattura passiva
		/// </summary>
		private bool CalcolaImportoDaImputareVociCoctoSuRiga(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Only the line key is set here. Read fills in the remaining fields using the
				// caller's transaction.
				FPRG myFPRG = new FPRG() { ID_RGD = this.FPRGID_UID };
				if (!myFPRG.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				return myFPRG.AggiornaImportiDerivati(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Ricalcolo gli importi totali
		/// </summary>
		private void CalcolaTotale()
		{
			// For example, 100.00 taxable and 22.00 VAT store 122.00. DETRAIVA_IMP and
			// DEDUCCOS_IMP do not enter the total.
			this.IMPTOTAL_IMP = this.IMPONIBI_IMP + this.IVA_IMP;
		}

		/// <summary>
		/// Funzione per leggere gli importi imputabili per visualizzarli nella form Edit
		/// </summary>
		public bool ImportiImputabili(out decimal theImportoImponibile, out decimal theImportoIva, out ErrorMessage theErrorMessage)
		{
			try
			{
				FPRG myFPRG = new FPRG();
				myFPRG.ID_RGD = this.FPRGID_UID;
				// This read is given no transaction, unlike the read used by the save hooks.
				if (!myFPRG.Read(out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// leggo gli importi della riga
				decimal importo = myFPRG.IMPONTOT_IMP + myFPRG.NONIMTOT_IMP;
				// The amount available to allocate is the line's taxable total plus its
				// non-taxable total. The VAT available is the line's VAT total.
				decimal iva = myFPRG.IVATOTAL_IMP;
				DataTable myResultTable = new DataTable();
				FPIM myFPIM = new FPIM();
				// Loads every allocation stored for the same line into a table, including this
				// record if it is already saved. Each row is then loaded into an FPIM so its
				// amounts can be summed.
				if (!myFPIM.Read(new ParentReference(myFPRG, "FPRGID___UID"), myResultTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				decimal importoRiga = 0;
				decimal ivaRiga = 0;

				foreach (DataRow filteredRow in myResultTable.Rows)
				{
					myFPIM = new FPIM();
					myFPIM.LoadFromDataRow(filteredRow);
					importoRiga += myFPIM.IMPONIBI_IMP;
					ivaRiga += myFPIM.IVA_IMP;
				}
				// Example: a line with 1000.00 taxable, 200.00 non-taxable and 220.00 VAT, and
				// saved allocations totalling 500.00 and 110.00, leaves 700.00 and 110.00. The
				// result goes negative when allocations exceed the line.
				theImportoImponibile = importo - importoRiga;
				theImportoIva = iva - ivaRiga;
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				// Both outputs are zeroed on failure because out parameters must be assigned
				// before the method returns.
				theImportoImponibile = 0;
				theImportoIva = 0;
				return false;
			}
		}
		#endregion

		#region Dichiarazione Campi dati

		/// <summary>
		/// Imponibile Imputazione
		/// </summary>
		[PartNumber("NN9356XD")]
		[FieldBinding("IMPONIBI_IMP", null, true, true, "Imponibile Imputazione")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		public decimal IMPONIBI_IMP = 0.000000M;

		/// <summary>
		/// Importo Totale Imputazione
		/// </summary>
		[PartNumber("ON1356XD")]
		[FieldBinding("IMPTOTAL_IMP", null, true, false, "Importo Totale Imputazione")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		public decimal IMPTOTAL_IMP = 0.000000M;

		/// <summary>
		/// IVA Imputazione
		/// </summary>
		[PartNumber("ON0356XD")]
		[FieldBinding("IVA______IMP", null, true, true, "IVA Imputazione")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		public decimal IVA_IMP = 0.000000M;

		/// <summary>
		/// Importo Iva Detraibile
		/// </summary>
		[PartNumber("JN3396GD")]
		[FieldBinding("DETRAIVA_IMP", null, true, true, "Importo Iva Detraibile")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		public decimal DETRAIVA_IMP = 0.000000M;

		/// <summary>
		/// Importo Costo Deducibile
		/// </summary>
		[PartNumber("JN4396GD")]
		[FieldBinding("DEDUCCOS_IMP", null, true, true, "Importo Costo Deducibile")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		public decimal DEDUCCOS_IMP = 0.000000M;

		#endregion
	}
}
