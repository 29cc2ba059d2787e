/*
 * Maps the table MDL_RIL_SPEC to an entity holding one value, stored in typed slots for file,
 * percentage, amount, integer, yes/no and text, plus two flags. The entity is linked to the
 * parents SPDS and RILE. Before a create it loads both parents, refuses a second value for the
 * same SPDS under the same RILE, checks the slot that SPDS's type requires, and rejects both flags
 * being set. Update repeats only the type and flag checks. Every failure returns false with an
 * ErrorMessage, and exceptions are caught and wrapped the same way.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
	[ModelNumber("MSTMDL-PRJ-ERP-RIL-SPEC")]
	[TableBinding("MDL_RIL_SPEC")]
	public class SPEC : BoundEntity
	{
		[FieldBinding("IDSPDS___UID", "Id Specifica descrittiva del Gruppo della Sezione del Questionario")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(SPDS))]
		[PartNumber("AN8366ZD")]
		public string IDSPDS_UID;


		[FieldBinding("IDRILEV__UID", "Id Rilevazione del Questionario")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(RILE))]
		[PartNumber("AN7366ZD")]
		public string IDRILEV_UID;


		[FieldBinding("VALFILE__UID", "Valore File")]
		[FieldRuleString("UID", false)]
		[PartNumber("AN1366ZD")]
		public string VALFILE_UID;


		[FieldBinding("VALPERC__NMC", "Valore Percentuale")]
		[FieldRuleNumeric(0, 100, 2, 0)]
		[PartNumber("AN4366ZD")]
		public decimal VALPERC_NMC;


		[FieldBinding("VALIMPOR_IMP", "Valore Importo")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("AN2366ZD")]
		public decimal VALIMPOR_IMP;


		[FieldBinding("VALINTER_ING", "Valore Intero")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("AN3366ZD")]
		public long VALINTER_ING;


		[FieldBinding("VALSINO__SNG", "Valore Si/No")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("AN5366ZD")]
		public bool VALSINO_SNG;


		[FieldBinding("VALTESTO_TXX", "Valore Testo")]
		[FieldRuleString("TXX", false)]
		[PartNumber("AN6366ZD")]
		public string VALTESTO_TXX;


		[FieldBinding("NOTAPPLI_SNG", "Non Applicabile")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("SN1376DD")]
		public bool NOTAPPLI_SNG;


		[FieldBinding("NOTAVAIL_SNG", "Non Disponibile")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("SN2376DD")]
		public bool NOTAVAIL_SNG;



		//--------------------------------------------------------------------------------
		#region OnBeforeCreate
		//--------------------------------------------------------------------------------
		protected override bool OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// preleva la 'Specifica descrittiva'
				var spds = new SPDS();
				spds.ID_RGD = this.IDSPDS_UID;
				// If the parent SPDS cannot be read, its message is passed up and the create stops
				// before any other check runs.
				if (!spds.Read(theSqlTransaction, out theErrorMessage))
				{
					return false;
				}

				// preleva la 'Rilevazione'
				var rile = new RILE();
				rile.ID_RGD = this.IDRILEV_UID;
				if (!rile.Read(theSqlTransaction, out theErrorMessage))
				{
					return false;
				}

				// verifica se non esiste già un valore per questa 'Specifica descrittiva'
				var spec = new SPEC();
				var specDataTable = new DataTable();
				// Loads every SPEC row whose IDRILEV__UID points at this RILE. The spec instance
				// is then reused as a cursor, one row at a time.
				if (!spec.Read(new BoundEntity.ParentReference(rile, "IDRILEV__UID"), specDataTable, theSqlTransaction, out theErrorMessage))
				{
					return false;
				}
				
				if (specDataTable.Rows.Count > 0)
				{
					foreach (DataRow row in specDataTable.Rows) 
					{
						spec.LoadFromDataRow(row);
						
						// Skipping the row whose ID_RGD equals this one ignores the record itself.
						// So only another value with the same SPDS under this RILE blocks the
						// create. Example: with row A holding SPDS X already stored, a new B with
						// SPDS X fails, while B with SPDS Y passes.
						if (spec.ID_RGD != this.ID_RGD && spec.IDSPDS_UID == this.IDSPDS_UID) {
							theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare il Valore perché ne esiste già uno per questa 'Specifica descrittiva'.");

							return false;
						}
					}
				}

				// verifica che i campi non siano vuoti
				if (spds.TIPO_ING == (int)SPDS.Tipo.Testo)
				{
					// Testo
					if (this.VALTESTO_TXX == null)
					{
						// Only null counts as missing, so an empty string passes. SPDS types other
						// than Testo and File require no slot to be filled here.
						theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare il Valore perché il campo 'Testo' è vuoto.");

						return false;
					}
				}
				else if (spds.TIPO_ING == (int)SPDS.Tipo.File) 
				{
					if (this.VALFILE_UID == null)
					{
						theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare il Valore perché il campo 'File' è vuoto.");

						return false;
					}
				}

				// verifica la valorizzazioni dei campi non applicabile / disponibile
				if (this.NOTAPPLI_SNG && this.NOTAVAIL_SNG)
				{
					// Non Applicabile and Non Disponibile exclude each other, but both may be
					// false.
					theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile valorizzare entrambi i campi 'Non Applicabile' e 'Non Disponibile'.");

					return false;
				}
				
				// The base hook runs only after every check here has passed. Any false returned
				// along the way stops the create before it.
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				// Exceptions from the reads or the checks turn into an ErrorMessage and false, so
				// callers see a single failure path.
				theErrorMessage = new ErrorMessage(ex);

				return false;
			}
		}
		#endregion


		//--------------------------------------------------------------------------------
		#region OnBeforeUpdate
		//--------------------------------------------------------------------------------
		protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// preleva la 'Specifica descrittiva'
				var spds = new SPDS();
				spds.ID_RGD = this.IDSPDS_UID;
				// Unlike create, update reads only the SPDS. It skips the RILE read and the
				// duplicate check against the other values of the same RILE.
				if (!spds.Read(theSqlTransaction, out theErrorMessage))
				{
					return false;
				}
				
				// verifica che i campi non siano vuoti
				if (spds.TIPO_ING == (int)SPDS.Tipo.Testo)
				{
					// Testo
					if (this.VALTESTO_TXX == null)
					{
						theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile aggiornare il Valore perché il campo 'Testo' è vuoto.");

						return false;
					}
				}
				else if (spds.TIPO_ING == (int)SPDS.Tipo.File) 
				{
					if (this.VALFILE_UID == null)
					{
						theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile aggiornare il Valore perché il campo 'File' è vuoto.");

						return false;
					}
				}
				
				// verifica la valorizzazioni dei campi non applicabile / disponibile
				if (this.NOTAPPLI_SNG && this.NOTAVAIL_SNG)
				{
					theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile valorizzare entrambi i campi 'Non Applicabile' e 'Non Disponibile'.");

					return false;
				}
				
				// Reached only when the type and flag checks pass, mirroring the order used in
				// OnBeforeCreate.
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);

				return false;
			}
		}
		#endregion


		//--------------------------------------------------------------------------------
		#region Constructor
		//--------------------------------------------------------------------------------
		public SPEC()
		{
		}
		#endregion
	}
}
