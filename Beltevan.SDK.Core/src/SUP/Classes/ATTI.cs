/*
 * Stores one row of MDL_SUP_ATTI and keeps its PDM records in step, all inside the caller's
 * SqlTransaction. On create it reads the SUPP and that SUPP's MODL, then adds a child MODL and a
 * PART linking the two. On delete it removes that PART and child MODL. Deletion is refused while
 * other rows still depend on this one, and its ATME rows are deleted first. After an update, each
 * PACK returned for this row is recalculated and saved. Each hook turns exceptions into an
 * ErrorMessage and returns false.
 */
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Modules.PDM.Classes;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.SUP.Classes
{
	[TableBinding("MDL_SUP_ATTI", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-SUP-ATTI")]
	public class ATTI: BoundEntity
	{
		/// <summary>
		/// Not taken from the caller: OnBeforeCreate overwrites it with the ID of the child MODL it
		/// creates, and OnAfterDelete deletes through it.
		/// </summary>
		[FieldBinding("IDMODNUM_UID", null, false, false, "Id Model Number")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(MODL))]
		[PartNumber("IN5366YD")]
		public string IDMODNUM_UID;

		[FieldBinding("IDPIASUP_UID", null, false, false, "Id Piano di Supporto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(SUPP))]
		[PartNumber("IN6366YD")]
		public string IDPIASUP_UID;

		[FieldBinding("PREZZO___IMP", null, true, true, "Prezzo")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("PN9366DD")]
		public decimal  PREZZO_IMP = 0.000000M;

		[FieldBinding("COSTO____IMP", null, true, true, "Costo complessivo dell'Attività")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("PN6366DD")]
		public decimal  COSTO_IMP = 0.000000M;

		[FieldBinding("CODICE___TXC", null, false, true, "Codice")]
		[FieldRuleString(3, 8, null, true, null)]
		[PartNumber("PN5366DD")]
		public string CODICE_TXC;

		[FieldBinding("INDICE___ING", null, true, true, "Indice")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("PN7366DD")]
		public long INDICE_ING;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("PN8366DD")]
		public string NOME_TXG;

		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = NOME_TXG;
				theErrorMessage = null;
				return true;
			}
			catch (System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Builds the chain SUPP, then its MODL, then a new child MODL, plus a PART that sits under
		/// the parent MODL and references the child.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				SUPP _SUPP = new SUPP();
				_SUPP.ID_RGD = this.IDPIASUP_UID;
				if (_SUPP.Read(theSqlTransaction, out theErrorMessage)
				!= true)
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				MODL _MODL = new MODL();
				_MODL.ID_RGD = _SUPP.IDMODNUM_UID;
				if (_MODL.Read(theSqlTransaction, out theErrorMessage)
				!= true)
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// Only a null name gets a default; an empty string is kept. For example, code
				// "A01" under a SUPP named "P1" gives "Attività A01 P1".
				if (this.NOME_TXG == null)
				{
					this.NOME_TXG = "Attività " + this.CODICE_TXC + " " + _SUPP.NOME_TXG;
				} 
				string modl_numb;
				// The child number is the parent number, then "-A-", then the code, so parent
				// "M100" with code "A01" gives "M100-A-A01".
				modl_numb = _MODL.MODLNUMB_TXC + "-A-" + this.CODICE_TXC;
				MODL _MODL_2=new MODL();
				_MODL_2.MODLNUMB_TXC = modl_numb;
				_MODL_2.NOME_TXG = this.NOME_TXG;
				if (_MODL_2.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
				// Built after the child MODL because it reads _MODL_2's number and ID_RGD.
				PART _PART = new PART();
				_PART.MODLNMID_TXC = _MODL.MODLNUMB_TXC;
				_PART.NOME_TXG = this.NOME_TXG;
				_PART.ISPHANTO_SNG = true;
				_PART.ISABSTRA_SNG = false;
				_PART.ISCHECKE_SNG = false;
				_PART.REFMODID_TXC = _MODL_2.MODLNUMB_TXC;
				_PART.IDMODNUM_UID = _MODL.ID_RGD;
				_PART.IDMODREF_UID = _MODL_2.ID_RGD;
				if (_PART.Create(theSqlTransaction,out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
				// Points at the child MODL, not the SUPP's MODL, so the delete hooks remove only
				// what this create added.
				this.IDMODNUM_UID = _MODL_2.ID_RGD;
				return true;
			}
			catch (System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (AggiornaListini(theSqlTransaction,out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
				return true;
			}
			catch (System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}


		/// <summary>
		/// Both blocking checks run before any deletion, so a refusal changes nothing. They return
		/// false with a count message rather than throwing.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable _DataTable=new DataTable();
				System.Collections.Generic.List<SqlParameter> sqlParameters = new System.Collections.Generic.List<SqlParameter>();
				sqlParameters.Add(new SqlParameter("@ID_ATTIVITA", this.ID_RGD));
				if (SqlServerDriver.ReadCustomTable("SUP_GETATTIVITAINATTIVITA", sqlParameters, theSqlTransaction, out _DataTable, out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
				if (_DataTable.Rows.Count > 0)
				{
					theErrorMessage = new ErrorMessage("ATTENZIONE! L'Attività che si vuole eliminare è presente in n. "+_DataTable.Rows.Count.ToString()+" dipendenze di Attività.");
					return false;
				}
				PAAT _PAAT = new PAAT();
				DataTable _PAAT_Table=new DataTable();
				if (_PAAT.Read(new ParentReference(this, "IDATTIV__UID"), _PAAT_Table, theSqlTransaction,out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
				if (_PAAT_Table.Rows.Count > 0)
				{
					theErrorMessage = new ErrorMessage("ATTENZIONE! L'Attività che si vuole eliminare è presente in n. "+_PAAT_Table.Rows.Count.ToString()+" Package.");
					return false;
				}
				ATME _ATME = new ATME();
				DataTable _ATME_Table=new DataTable();
				if (_ATME.Read(new ParentReference(this, "IDATTIV__UID"), _ATME_Table, theSqlTransaction,out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
				// ATME rows do not block the delete. Each one is loaded, re-read and deleted, and
				// the first failure aborts the hook.
				foreach (DataRow e in _ATME_Table.Rows)
				{
					ATME _ATME_2=new ATME();
					_ATME_2.LoadFromDataRow(e);
					if (_ATME_2.Read(theSqlTransaction,out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
					if (_ATME_2.Delete(theSqlTransaction,null,out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
				}
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
 
		}

		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				MODL _MODL=new MODL();
				_MODL.ID_RGD = this.IDMODNUM_UID;
				PART _PART = new PART();
				// Deletes the PART rows whose IDMODREF_UID is the child MODL, so that no PART
				// still refers to it when the MODL is deleted next.
				if (_PART.Delete(theSqlTransaction,new ParentReference(_MODL, "IDMODREF_UID"), out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
				// The MODL is addressed by ID alone, and its delete result is returned as it is.
				return _MODL.Delete(theSqlTransaction,null,out theErrorMessage);
			}
			catch (System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
 
		}
		/// <summary>
		/// Reads each package returned by the stored procedure by its ID_______RGD column, then
		/// runs AggiornaListino and saves it. With no rows it returns true, and the first failure
		/// stops the loop.
		/// </summary>
		private bool AggiornaListini(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable _PackageATTIList = null;
				System.Collections.Generic.List<SqlParameter> sqlParameters = new System.Collections.Generic.List<SqlParameter>();
				sqlParameters.Add(new SqlParameter("@ID_ATTIVITA", this.ID_RGD));
				if (SqlServerDriver.ReadCustomTable("SUP_GETPACKAGEATTIVITA", sqlParameters, theSqlTransaction, out _PackageATTIList, out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
				foreach (DataRow PackRow in _PackageATTIList.Rows)
				{
					string Id_RGD = PackRow["ID_______RGD"].ToString();
					PACK PackRGD = new PACK();
					
					PackRGD.ID_RGD = Id_RGD;
					
					if (PackRGD.Read(theSqlTransaction, out theErrorMessage)!= true) throw new ErrorMessageException(theErrorMessage);
					if (PackRGD.AggiornaListino(theSqlTransaction, out theErrorMessage)!= true) throw new ErrorMessageException(theErrorMessage);
					if (PackRGD.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
				}
				
				return true;
			}
			catch (System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
	}
}
