/*
 * Maps one row of MDL_ORG_FUNZ and keeps a tree of these rows consistent. IDFUNZ_UID points at the
 * parent FUNZ, PERCORSO_TXG holds the ancestors' codes joined by backslashes, LIVELLO_ING holds
 * the depth, and RAMO_SNG or FOGLIA_SNG marks a row that has child FUNZ rows or COMP rows. The
 * create, update and delete hooks read and write neighbouring rows through the caller's
 * SqlTransaction. Creation fills in path and depth from the owner, the after-create and
 * after-delete hooks recompute the parent's flags through SetRamoFogliaFunzione, and updating a
 * branch rewrites its direct children's paths. Any failure becomes an ErrorMessage and a false
 * result.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.MSG.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ORG.Classes {
	[TableBinding("MDL_ORG_FUNZ")]
  [ModelNumber("MSTMDL-PRJ-ERP-ORG-FUNZ")]
  public class FUNZ : BoundEntity {
		///<summary>
    ///Id Funzione
    ///</summary> 
    [FieldBinding("IDFUNZ___UID", null, true, true, "Id Funzione")]
    [FieldRuleString("UID", false, null)]
    [ParentBinding(typeof(Beltevan.SDK.Core.Modules.ORG.Classes.FUNZ))]
    [PartNumber("IN4366OD")]
    public string IDFUNZ_UID;
		///<summary>
    ///Id Informativa Privacy
    ///</summary> 
    [FieldBinding("IDINFO___UID", null, true, true, "Id Informativa Privacy")]
    [FieldRuleString("UID", false, null)]
    [ParentBinding(typeof(Beltevan.SDK.Core.Modules.PRI.Classes.INFO))]
    [PartNumber("CN2376FD")]
    public string IDINFO_UID;
		///<summary>
    ///Id Organo
    ///</summary> 
    [FieldBinding("IDORGANO_UID", null, false, false, "Id Organo")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(Beltevan.SDK.Core.Modules.ORG.Classes.ORGN))]
    [PartNumber("IN3366OD")]
    public string IDORGANO_UID;
		///<summary>
    ///Ramo
    ///</summary> 
    [FieldBinding("RAMO_____SNG", null, true, false, "Ramo")]
    [FieldRuleBoolean("SNG",false)]
    [PartNumber("HN9366OD")]
    public bool RAMO_SNG;
		///<summary>
    ///Pubblico
    ///</summary> 
    [FieldBinding("PUBBLICO_SNG", null, true, true, "Pubblico")]
    [FieldRuleBoolean("SNG",false)]
    [PartNumber("ZN4366PD")]
    public bool PUBBLICO_SNG;
		///<summary>
    ///Codice
    ///</summary> 
    [FieldBinding("CODICE___TXG", null, true, true, "Codice")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("HN5366OD")]
    public string CODICE_TXG;
		///<summary>
    ///Forma Plurale del Nome
    ///</summary> 
    [FieldBinding("PLURNOME_TXG", null, true, true, "Forma Plurale del Nome")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("HN7366OD")]
    public string PLURNOME_TXG;
		///<summary>
    ///Percorso
    ///</summary> 
    [FieldBinding("PERCORSO_TXG", null, true, false, "Percorso")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("IN1366OD")]
    public string PERCORSO_TXG;
		///<summary>
    ///Posizione
    ///</summary> 
    [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
    [FieldRuleNumeric("ING", 0)]
    [PartNumber("IN2366OD")]
    public long POSIZION_ING;
		///<summary>
    ///Foglia
    ///</summary> 
    [FieldBinding("FOGLIA___SNG", null, true, false, "Foglia")]
    [FieldRuleBoolean("SNG",false)]
    [PartNumber("HN8366OD")]
    public bool FOGLIA_SNG;
		///<summary>
    ///Livello
    ///</summary> 
    [FieldBinding("LIVELLO__ING", null, true, false, "Livello")]
    [FieldRuleNumeric("ING", 0)]
    [PartNumber("IN0366OD")]
    public long LIVELLO_ING;
		///<summary>
    ///Numero Massimo dei Componenti con questa Funzione
    ///</summary> 
    [FieldBinding("MAXCOMFN_ING", null, true, true, "Numero Massimo dei Componenti con questa Funzione")]
    [FieldRuleNumeric("ING", 0)]
    [PartNumber("ZN5366PD")]
    public long MAXCOMFN_ING;
		///<summary>
    ///Nome
    ///</summary> 
    [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("HN6366OD")]
    public string NOME_TXG;
		/// <summary>
		/// The summary text is the plain NOME_TXG value, which is null when no name is set.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage) {
			try {
				theSummaryText = this.NOME_TXG;
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = null;
				return false;
			}
		}
		/// <summary>
		/// Runs before the insert, and a false return with theErrorMessage set stops the create.
		/// Before the base hook is reached, PERCORSO_TXG and LIVELLO_ING have been replaced.
		/// IDFUNZ_UID and IDORGANO_UID are replaced too when the owner is a FUNZ, so values the
		/// caller set in them are overwritten.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
			try {
    		if (this.OwnerEntity is FUNZ) {
    			// A parent already flagged FOGLIA_SNG cannot take child FUNZ rows, so the create
    			// is refused with the message below and no field is changed.
    			if (((FUNZ)this.OwnerEntity).FOGLIA_SNG == false) {
				    this.IDFUNZ_UID = ((FUNZ)this.OwnerEntity).ID_RGD;
    				this.IDORGANO_UID = ((FUNZ)this.OwnerEntity).IDORGANO_UID;
	    			// The parent is re-read by its ID_RGD, so the path is built from the stored
	    			// PERCORSO_TXG and CODICE_TXG rather than from the in-memory owner. A failed
	    			// read returns false with the error that Read set.
	    			FUNZ _Funzione = new FUNZ();
		    		_Funzione.ID_RGD = ((FUNZ)this.OwnerEntity).ID_RGD;
			    	if (_Funzione.Read(theSqlTransaction, out theErrorMessage) == false) {
				    	return false;
			    	}
    				String _Filtro = _Funzione.PERCORSO_TXG;
				    // A root's path is the bare separator, so no second backslash is added. Parent
				    // path \ with code A gives \A, while parent path \A with code B gives \A\B.
				    if (_Filtro == "\\") {
				    	this.PERCORSO_TXG = _Filtro + _Funzione.CODICE_TXG;
    				}
			    	else {
				    	this.PERCORSO_TXG = _Filtro + "\\" + _Funzione.CODICE_TXG;
    				}
    			}
		    	else {
			    	theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare una nuova Funzione perché sono già presenti dei Componenti che utilizzano questa Funzione.");
    				return false;
    			}
    			// Depth comes from the in-memory owner's LIVELLO_ING plus one, so a child of a
    			// root at level 1 gets level 2.
    			this.LIVELLO_ING = ((FUNZ)this.OwnerEntity).LIVELLO_ING + 1;
			  }
        else {
        	// Without a FUNZ owner the row is a root with path \ and level 1, and IDFUNZ_UID is
        	// left as the caller set it.
        	this.PERCORSO_TXG = "\\";
        	this.LIVELLO_ING = 1;
		    }
   			return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		/// <summary>
		/// After the insert, a row with a FUNZ owner has its parent re-read and the parent's
		/// RAMO_SNG and FOGLIA_SNG recomputed with the new child included. Errors are thrown to the
		/// catch below, which returns them as an ErrorMessage.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage) {
			try {
				if (this.OwnerEntity is FUNZ) {
    			FUNZ _Funzione = new FUNZ();
    			_Funzione.ID_RGD = ((FUNZ)this.OwnerEntity).ID_RGD;
    			if (_Funzione.Read(theSqlTransaction, out theErrorMessage) == false) {
	    			throw new ErrorMessageException(theErrorMessage);
    			}
	    		if (this.SetRamoFogliaFunzione(_Funzione, theSqlTransaction, out theErrorMessage) == false) {
		    		throw new ErrorMessageException(theErrorMessage);
    			}
		    }
		    theErrorMessage = null;
        return true;
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		/// <summary>
		/// After an update of a row flagged RAMO_SNG, each direct child gets PERCORSO_TXG rebuilt
		/// from this row's current path and code. A direct child is any FUNZ whose IDFUNZ___UID
		/// references this row. A changed CODICE_TXG or path therefore reaches the next level, and
		/// only that level is written here.
		/// </summary>
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage) {
			try {
				if (this.RAMO_SNG == true) {
		    	FUNZ _Funzioni = new FUNZ();
		    	System.Data.DataTable _tblFunzioni = new System.Data.DataTable();
    			if (_Funzioni.Read(new BoundEntity.ParentReference(this, "IDFUNZ___UID"), _tblFunzioni, theSqlTransaction, out theErrorMessage) == false) {
		    		throw new ErrorMessageException(theErrorMessage);
    			}
	    		if (_tblFunzioni.Rows.Count > 0) {
		    		foreach (System.Data.DataRow _dtrRow in _tblFunzioni.Rows) {
			    		// One FUNZ instance is reused: LoadFromDataRow loads each row into it
			    		// before its path is set and it is updated.
			    		_Funzioni.LoadFromDataRow(_dtrRow);
    					String _Filtro = this.PERCORSO_TXG;
	    				if (_Filtro == "\\") {
		    				_Funzioni.PERCORSO_TXG = _Filtro + this.CODICE_TXG;
			    		}
				    	else {
					    	_Funzioni.PERCORSO_TXG = _Filtro + "\\" + this.CODICE_TXG;
    					}
		    			if (_Funzioni.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) {
			    			throw new ErrorMessageException(theErrorMessage);
    					}
	    			}
				  }
			  }
		    theErrorMessage = null;
		    return true;
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		/// <summary>
		/// Refuses deletion while ORG_FINDCOMMISSIONIBYFUNZIONE returns any row for this ID_RGD. It
		/// then deletes the child FUNZ rows of a branch and refuses a leaf that still has COMP
		/// rows. The lookup runs before the child delete, so a refusal at that point leaves the
		/// children in place.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage) {
			try {
        System.Data.DataTable _tblCommissioni = null;
        List<SqlParameter> _Parameters = new List<SqlParameter>();
        _Parameters.Add(new SqlParameter("@ID_FUNZIONE", this.ID_RGD));
        if (SqlServerDriver.ReadCustomTable("ORG_FINDCOMMISSIONIBYFUNZIONE", _Parameters, theSqlTransaction, out _tblCommissioni, out theErrorMessage) == false) {
	        throw new ErrorMessageException(theErrorMessage);
        }
        String _Filtro = null;
        // _Filtro stays null when no rows come back, and only then does the delete go on.
        // Otherwise it holds the fixed header followed by each returned NOME_TXG on its own line.
        if (_tblCommissioni.Rows.Count > 0) {
            _Filtro = "Attenzione! La funzione non può essere eliminata perché è utilizzata da componenti dei seguenti Organi:" + Environment.NewLine;
            foreach (System.Data.DataRow _dtrRow in _tblCommissioni.Rows) {
                COMM _Commissioni = new COMM();
                _Commissioni.LoadFromDataRow(_dtrRow);
                _Filtro = _Filtro + _Commissioni.NOME_TXG + Environment.NewLine;
            }
        }
        if (_Filtro != null) {
          theErrorMessage = new ErrorMessage(_Filtro);
          return false;
        }
		    // For a branch, every FUNZ whose IDFUNZ___UID references this row is deleted in the
		    // same transaction.
		    if (this.RAMO_SNG == true) {
		    	FUNZ _Funzioni = new FUNZ();
    			if (_Funzioni.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDFUNZ___UID"), out theErrorMessage) == false) {
		    		throw new ErrorMessageException(theErrorMessage);
    			}
	    	}
		    // A leaf is checked against COMP directly, so deletion is refused while any COMP row
		    // references this row, even when the earlier lookup returned nothing.
		    if (this.FOGLIA_SNG == true) {
          COMP _Componenti = new COMP();
		    	System.Data.DataTable _tblComponenti = new System.Data.DataTable();
          theErrorMessage = null;
    			if (_Componenti.Read(new BoundEntity.ParentReference(this, "IDFUNZ___UID"), _tblComponenti, theSqlTransaction, out theErrorMessage) == false) {
			    	throw new ErrorMessageException(theErrorMessage);
    			}
	    		if (_tblComponenti.Rows.Count > 0) {
				    theErrorMessage = new ErrorMessage("Attenzione! Impossibile eliminare la Funzione perché già utilizzata da uno o più Componenti di Organi.");
				    return false;
  			  }
			  }
		    return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
			try {
        // Only a row with a parent needs work here. The parent is re-read and its flags are
        // recomputed without this child, so a parent left with no children and no COMP rows ends
        // with both flags false.
        if (this.IDFUNZ_UID != null) {
    			FUNZ _Funzione = new FUNZ();
    			_Funzione.ID_RGD = this.IDFUNZ_UID;
    			if (_Funzione.Read(theSqlTransaction, out theErrorMessage) == false) {
	    			throw new ErrorMessageException(theErrorMessage);
    			}
	    		if (this.SetRamoFogliaFunzione(_Funzione, theSqlTransaction, out theErrorMessage) == false) {
		    		throw new ErrorMessageException(theErrorMessage);
    			}
		    }
		    return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
	  /// <summary>
	  /// Counts the FUNZ rows and the COMP rows whose IDFUNZ___UID references theFunzione, and
	  /// stores the result in its RAMO_SNG and FOGLIA_SNG. It then updates theFunzione and re-reads
	  /// it, so the object matches the stored row. Children only gives branch, COMP rows only gives
	  /// leaf, and neither gives both flags false. When both kinds exist, none of the three cases
	  /// below matches and theFunzione is neither changed nor written. Both callers pass a freshly
	  /// read instance.
	  /// </summary>
	  public bool SetRamoFogliaFunzione(FUNZ theFunzione, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
			try {
    		FUNZ _Funzioni = new FUNZ();
	    	System.Data.DataTable _tblFunzioni = new System.Data.DataTable();
    		if (_Funzioni.Read(new BoundEntity.ParentReference(theFunzione, "IDFUNZ___UID"), _tblFunzioni, theSqlTransaction, out theErrorMessage) == false) {
  		  	throw new ErrorMessageException(theErrorMessage);
    		}
		    COMP _Componenti = new COMP();
		    System.Data.DataTable _tblComponenti = new System.Data.DataTable();
		    theErrorMessage = null;
    		if (_Componenti.Read(new BoundEntity.ParentReference(theFunzione, "IDFUNZ___UID"), _tblComponenti, theSqlTransaction, out theErrorMessage) == false) {
	    		throw new ErrorMessageException(theErrorMessage);
    		}
  		  if ((_tblFunzioni.Rows.Count == 0) && (_tblComponenti.Rows.Count == 0)) {
		    	theFunzione.RAMO_SNG = false;
		    	theFunzione.FOGLIA_SNG = false;
	    		if (theFunzione.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) {
  		  		throw new ErrorMessageException(theErrorMessage);
    			}
	    		if (theFunzione.Read(theSqlTransaction, out theErrorMessage) == false) {
		    		throw new ErrorMessageException(theErrorMessage);
    			}
		    }
  		  if ((_tblFunzioni.Rows.Count > 0) && (_tblComponenti.Rows.Count == 0)) {
		    	theFunzione.RAMO_SNG = true;
				  theFunzione.FOGLIA_SNG = false;
	    		if (theFunzione.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) {
  	    			throw new ErrorMessageException(theErrorMessage);
    			}
	    		if (theFunzione.Read(theSqlTransaction, out theErrorMessage) == false) {
		    		throw new ErrorMessageException(theErrorMessage);
    			}
		    }
  		  if ((_tblFunzioni.Rows.Count == 0) && (_tblComponenti.Rows.Count > 0)) {
		    	theFunzione.RAMO_SNG = false;
		    	theFunzione.FOGLIA_SNG = true;
	    		if (theFunzione.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) {
  		  			throw new ErrorMessageException(theErrorMessage);
    			}
	    		if (theFunzione.Read(theSqlTransaction, out theErrorMessage) == false) {
		    		throw new ErrorMessageException(theErrorMessage);
    			}
		    }
        return true;
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
	}
}
