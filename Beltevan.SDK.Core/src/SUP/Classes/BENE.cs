/*
 * Stores one row of MDL_SUP_BENE using the same lifecycle scheme as ATTI, with the "-B-"
 * separator, PABE and BEME rows and the benefit stored procedures. Creating the row reads its SUPP
 * and that SUPP's MODL, then creates a child MODL and a phantom PART that points from the parent
 * model to the child. The child's ID is kept in IDMODNUM_UID, and after the row is deleted that ID
 * is used to delete the PART and the child MODL. Delete is blocked by dependent benefit rows or
 * PABE rows, while BEME rows are removed beforehand. Updates trigger recalculation of every PACK
 * listed for this row.
 */
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Modules.PDM.Classes;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SUP.Classes
{
  [TableBinding("MDL_SUP_BENE", false, true, false)]
  [ModelNumber("MSTMDL-PRJ-ERP-SUP-BENE")]
public class BENE: BoundEntity
{
    /// <summary>
    /// Must identify an existing SUPP before create, because OnBeforeCreate reads it and fails when
    /// that read fails.
    /// </summary>
    [FieldBinding("IDPIASUP_UID", null, false, false, "Id Piano di Supporto")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(SUPP))]
    [PartNumber("JN6366YD")]
    public string IDPIASUP_UID;

    /// <summary>
    /// Links the row to a TPBN. None of the hooks here read or check it.
    /// </summary>
    [FieldBinding("IDTIPBEN_UID", null, true, true, "Id Tipo Benefit")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(TPBN))]
    [PartNumber("YN0366ED")]
    public string IDTIPBEN_UID;

    /// <summary>
    /// Overwritten at create time with the child MODL's ID, whatever the caller supplied.
    /// </summary>
    [FieldBinding("IDMODNUM_UID", null, false, false, "Id Model Number")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(MODL))]
    [PartNumber("XN5366ED")]
    public string IDMODNUM_UID;

    [FieldBinding("INDICE___ING", null, true, true, "Indice")]
    [FieldRuleNumeric("ING", 0)]
    [PartNumber("XN1366ED")]
    public long INDICE_ING;

    [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("XN2366ED")]
    public string NOME_TXG;

    [FieldBinding("CODICE___TXC", null, false, true, "Codice")]
    [FieldRuleString(3, 8, null, true, null)]
    [PartNumber("WN9366ED")]
    public string CODICE_TXC;

    [FieldBinding("COSTO____IMP", null, true, true, "Costo complessivo dell'Attività")]
    [FieldRuleNumeric("IMP", 0)]
    [PartNumber("XN0366ED")]
    public decimal  COSTO_IMP = 0.000000M;

    [FieldBinding("PREZZO___IMP", null, true, true, "Prezzo")]
    [FieldRuleNumeric("IMP", 0)]
    [PartNumber("XN3366ED")]
    public decimal  PREZZO_IMP = 0.000000M;

    /// <summary>
    /// The summary is only the name. It is null if the name was never set and no create has filled
    /// it.
    /// </summary>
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

    protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
        try
        {
            // The SUPP is read by ID only. Its IDMODNUM_UID and NOME_TXG feed the steps below.
            SUPP _SUPP = new SUPP();
            _SUPP.ID_RGD = this.IDPIASUP_UID;
            if (_SUPP.Read(theSqlTransaction, out theErrorMessage) != true)
            {
                throw new ErrorMessageException(theErrorMessage);
            }
            MODL _MODL = new MODL();
            _MODL.ID_RGD = _SUPP.IDMODNUM_UID;
            if (_MODL.Read(theSqlTransaction, out theErrorMessage) != true)
            {
                throw new ErrorMessageException(theErrorMessage);
            }
			// Only a null name gets the default. With a null code the concatenation still works,
			// because C# treats null as empty, leaving "Benefit  " plus the SUPP name.
			if (this.NOME_TXG == null)
			{
				this.NOME_TXG = "Benefit " + this.CODICE_TXC + " " + _SUPP.NOME_TXG;
			} 
			string modl_numb;
			// For example, parent number "M100" and code "B07" give "M100-B-B07".
			modl_numb = _MODL.MODLNUMB_TXC + "-B-" + this.CODICE_TXC;
			MODL _MODL_2=new MODL();
			_MODL_2.MODLNUMB_TXC = modl_numb;
			_MODL_2.NOME_TXG = this.NOME_TXG;
			// The child MODL must exist before the PART, which copies its number into REFMODID_TXC
			// and its ID into IDMODREF_UID.
			if (_MODL_2.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
			PART _PART = new PART();
			// The PART belongs to the parent MODL through MODLNMID_TXC and IDMODNUM_UID.
			_PART.MODLNMID_TXC = _MODL.MODLNUMB_TXC;
			_PART.NOME_TXG = this.NOME_TXG;
			_PART.ISPHANTO_SNG = true;
			_PART.ISABSTRA_SNG = false;
			_PART.ISCHECKE_SNG = false;
			_PART.REFMODID_TXC = _MODL_2.MODLNUMB_TXC;
			_PART.IDMODNUM_UID = _MODL.ID_RGD;
			_PART.IDMODREF_UID = _MODL_2.ID_RGD;
			if (_PART.Create(theSqlTransaction,out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
			this.IDMODNUM_UID = _MODL_2.ID_RGD;
			return true;
        }
        catch (System.Exception e)
        {
            theErrorMessage = new ErrorMessage(e);
            return false;
        }
    }

    /// <summary>
    /// Leaves theNeedReload as passed, and fails the update hook if any package recalculation
    /// fails.
    /// </summary>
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
    /// Runs its blocking checks in order before touching anything, and a block returns false with a
    /// message rather than an exception. BEME deletions happen only once both checks pass.
    /// </summary>
    protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
    {
        try
        {
			System.Collections.Generic.List<SqlParameter> sqlParameters = new System.Collections.Generic.List<SqlParameter>();
			sqlParameters.Add(new SqlParameter("@ID_BENEFIT", this.ID_RGD));
			DataTable BenefInBeneftDataTable = new DataTable();
			// Each row returned for @ID_BENEFIT is another benefit depending on this one, and the
			// row count is reported in the message.
			if (SqlServerDriver.ReadCustomTable("SUP_GETBENEFITINBENEFIT", sqlParameters, theSqlTransaction, out BenefInBeneftDataTable, out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
			if (BenefInBeneftDataTable.Rows.Count > 0)
			{
				theErrorMessage = new ErrorMessage("ATTENZIONE! Il Benefit che si vuole eliminare è presente in n. "+BenefInBeneftDataTable.Rows.Count.ToString()+" dipendenze di Benefit.");
				return false;
			}
			PABE _PABE = new PABE();
			DataTable _PABE_Table=new DataTable();
			// Any PABE row whose IDBENEF__UID matches this row blocks the delete.
			if (_PABE.Read(new ParentReference(this, "IDBENEF__UID"), _PABE_Table, theSqlTransaction,out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
			if (_PABE_Table.Rows.Count > 0)
			{
				theErrorMessage = new ErrorMessage("ATTENZIONE! Il Benefit che si vuole eliminare è presente in n. "+_PABE_Table.Rows.Count.ToString()+" Package.");
				return false;
			}
			BEME _BEME = new BEME();
			DataTable _BEME_Table=new DataTable();
			if (_BEME.Read(new ParentReference(this, "IDBENEF__UID"), _BEME_Table, theSqlTransaction,out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
			// Each BEME row is turned back into an entity and re-read before it is deleted with a
			// null causal. One failure ends the hook with false.
			foreach (DataRow e in _BEME_Table.Rows)
			{
				BEME _BEME_2=new BEME();
				_BEME_2.LoadFromDataRow(e);
				if (_BEME_2.Read(theSqlTransaction,out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
				if (_BEME_2.Delete(theSqlTransaction,null,out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
			}
			// The base class checks run only after the BEME rows are gone.
			return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
        }
        catch (System.Exception e)
        {
            theErrorMessage = new ErrorMessage(e);
            return false;
        }
 
    }

    /// <summary>
    /// Undoes what OnBeforeCreate built, using the stored child MODL ID without reading the MODL
    /// first.
    /// </summary>
    protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
        try
        {
			MODL _MODL=new MODL();
			_MODL.ID_RGD = this.IDMODNUM_UID;
			PART _PART = new PART();
			// Removes the PART rows whose IDMODREF_UID is the child MODL before the MODL itself is
			// deleted.
			if (_PART.Delete(theSqlTransaction,new ParentReference(_MODL, "IDMODREF_UID"), out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
			return _MODL.Delete(theSqlTransaction,null,out theErrorMessage);
        }
        catch (System.Exception e)
        {
            theErrorMessage = new ErrorMessage(e);
            return false;
        }
 
    }
    /// <summary>
    /// Finds the packages containing this row through SUP_GETPACKAGEBENEFIT, then reads,
    /// recalculates and updates each one in turn. An empty result returns true, and a failure
    /// part-way leaves the earlier packages already updated inside the transaction.
    /// </summary>
    private bool AggiornaListini (SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
    	try
    	{
			DataTable _PackageBENEList = null;
			System.Collections.Generic.List<SqlParameter> sqlParameters = new System.Collections.Generic.List<SqlParameter>();
			sqlParameters.Add(new SqlParameter("@ID_BENEFIT", this.ID_RGD));
			if (SqlServerDriver.ReadCustomTable("SUP_GETPACKAGEBENEFIT", sqlParameters, theSqlTransaction, out _PackageBENEList, out theErrorMessage) != true) throw new ErrorMessageException(theErrorMessage);
			foreach (DataRow PackRow in _PackageBENEList.Rows)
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
