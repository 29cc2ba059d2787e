/*
 * Links a module (MODU) to a suite (SUIT) with a quantity and a maximum quantity, and keeps a
 * generated PART record in step with that link. Before insert, OnBeforeCreate checks the
 * quantities, reads the suite, the module and their MODL records, creates a phantom PART, and
 * stores its id on this row. After insert or update, AggiornaListino has the suite recompute its
 * list and saves it. Delete is refused while serial numbers point at the part; otherwise the suite
 * is refreshed and the part removed. UIGetListaModuliDaAssociare fills a selection list of modules
 * for the row's suite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.PDM.Classes;

namespace Beltevan.SDK.Core.Modules.LIC.Classes
{
  [TableBinding("MDL_LIC_SUMO", false, true, false)]
  [ModelNumber("MSTMDL-PRJ-ERP-LIC-SUMO")]
  public class SUMO : BoundEntity
  {
    /// <summary>
    /// Callers do not need to fill this field: OnBeforeCreate overwrites it with the id of the PART
    /// it creates.
    /// </summary>
    [FieldBinding("IDPARTNM_UID", null, false, false, "id Part Number")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(PART))]
    [PartNumber("GN8366YD")]
    public string IDPARTNM_UID;

    [FieldBinding("IDMODULO_UID", null, false, true, "Id Modulo")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(MODU))]
    [PartNumber("GN6366YD")]
    public string IDMODULO_UID;

    [FieldBinding("IDSUIT___UID", null, false, false, "Id Suite")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(SUIT))]
    [PartNumber("GN5366YD")]
    public string IDSUIT_UID;

    [FieldBinding("QUANTITA_ING", null, true, true, "Quantità")]
    [FieldRuleNumeric("ING", 0)]
    [PartNumber("PN4366BD")]
    public Int64 QUANTITA_ING;

    [FieldBinding("QUANTMAX_ING", null, true, true, "Quantità Massima")]
    [FieldRuleNumeric("ING", 0)]
    [PartNumber("PN5366BD")]
    public Int64 QUANTMAX_ING;

    #region BoundEntity Overrides Methods

    /// <summary>
    /// Every failure, whether a rejected quantity, a failed read or a failed create, ends as false
    /// with theErrorMessage set; thrown ErrorMessageExceptions are caught below, so nothing escapes
    /// to the caller.
    /// </summary>
    protected override bool OnBeforeCreate(
     SqlTransaction theSqlTransaction,
     out ErrorMessage theErrorMessage
    )
    {
      try
      {
        // Equal values pass; for example, QUANTITA_ING 5 with QUANTMAX_ING 3 is rejected before
        // any read is done.
        if (this.QUANTITA_ING > this.QUANTMAX_ING)
        {
          theErrorMessage = new ErrorMessage("La Quantità indicata non può essere superiore alla Quantità massima impostata");
          return false;
        }
        // Two different MODL records are read. The first (modul) comes from the suite's
        // IDMODNUM_UID and supplies MODLNMID_TXC. The second (modulo) comes from the module's
        // IDMODNUM_UID and supplies REFMODID_TXC and IDMODREF_UID.
        SUIT s = new SUIT();
        s.ID_RGD = this.IDSUIT_UID;
        if (!s.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);
        MODL modul = new MODL();
        modul.ID_RGD = s.IDMODNUM_UID;
        if (!modul.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);
        MODU m = new MODU();
        m.ID_RGD = IDMODULO_UID;
        if (!m.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);
        MODL modulo = new MODL();
        modulo.ID_RGD = m.IDMODNUM_UID;
        if (!modulo.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);
        PART p = new PART();
        p.MODLNMID_TXC = modul.MODLNUMB_TXC;
        // For a module named "X" in a suite named "Y", the part is named "X in Y".
        p.NOME_TXG = m.NOME_TXG + " in " + s.NOME_TXG;
        p.ISPHANTO_SNG = true;
        p.ISABSTRA_SNG = false;
        p.ISCHECKE_SNG = false;
        p.REFMODID_TXC = modulo.MODLNUMB_TXC;
        p.IDMODNUM_UID = s.IDMODNUM_UID;
        p.IDMODREF_UID = modulo.ID_RGD;
        if (p.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
          throw new ErrorMessageException(theErrorMessage);
        // The part is created inside the same transaction, so its id is available here before this
        // row is written.
        this.IDPARTNM_UID = p.ID_RGD;
        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }

    protected override bool OnAfterCreate(
      SqlTransaction theSqlTransaction,
      ref bool theNeedReload,
      out ErrorMessage theErrorMessage
     )
    {
      try
      {
        // AggiornaListino reports failure through its return value; it is rethrown and caught so
        // the error path matches the other overrides.
        if (!AggiornaListino(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);
        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }


    protected override bool OnAfterUpdate(
      SqlTransaction theSqlTransaction,
      ref bool theNeedReload,
      out ErrorMessage theErrorMessage
    )
    {
      try
      {
        if (!AggiornaListino(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);
        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }

    protected override bool OnAfterDelete(
      SqlTransaction theSqlTransaction,
      out ErrorMessage theErrorMessage
    )
    {
      try
      {
        // Serial numbers are found through their IDPARTNM_UID reference to the part created for
        // this row, so the part must be read first.
        PART p = new PART();
        p.ID_RGD = this.IDPARTNM_UID;
        if (!p.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);
        SERL s = new SERL();
        DataTable dt = new DataTable();
        if (!s.Read(new ParentReference(p, "IDPARTNM_UID"), dt, theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);
        if (dt.Rows.Count > 0)
        {
          string lSerial = "";
          int i = 0;
          foreach (DataRow dr in dt.Rows)
          {
            // The counter keeps " - " only between entries; for serials A and B the message lists
            // "A - B", with nothing trailing.
            i++;
            s = new SERL();
            s.LoadFromDataRow(dr);
            lSerial += s.SERLNUMB_TXC;
            if (i < dt.Rows.Count)
            {
              lSerial += " - ";
            }
          }
          theErrorMessage = new ErrorMessage("Il Modulo inserito nella Suite non si può eliminare perché ha prodotto i seguenti Serial Number: " + lSerial);
          return false;
        }
        // The suite is refreshed before the part is deleted, and both run in the same transaction,
        // so a failed delete returns false after the refresh has already been done in that
        // transaction.
        if (!AggiornaListino(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);
        return p.Delete(theSqlTransaction, null, out theErrorMessage);
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Reads the suite again by IDSUIT_UID within the caller's transaction, then calls
    /// SUIT.AggiornaListino and saves it. All three steps must succeed, and Update must return
    /// Success exactly.
    /// </summary>
    private bool AggiornaListino(
      SqlTransaction theSqlTransaction,
      out ErrorMessage theErrorMessage
    )
    {
      try
      {
        SUIT suit = new SUIT();
        suit.ID_RGD = IDSUIT_UID;
        if(!suit.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);
        if (!suit.AggiornaListino(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);
        if(suit.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
          throw new ErrorMessageException(theErrorMessage);
        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }
    #endregion


    /// <summary>
    /// Returns (module id, module name) pairs for a selection list; theDefaultValue is always null.
    /// When IDSUIT_UID is null, the list stays empty and the result is still true. Reads here run
    /// without a transaction.
    /// </summary>
    public bool UIGetListaModuliDaAssociare(
      Object theCustomData,
      SortedList theParentKeys,
      out List<KeyValuePair<object, string>> theListaModuliDaAssociare,
      out object theDefaultValue,
      out ErrorMessage theErrorMessage
    )
    {
      try
      {
        SUIT suit = null;
        theErrorMessage = null;
        theDefaultValue = null;
        theListaModuliDaAssociare = new List<KeyValuePair<object, string>>();
        if (this.IDSUIT_UID != null)
        {
          suit = new SUIT();
          suit.ID_RGD = this.IDSUIT_UID;
          if (!suit.Read(out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);
        }

        if (suit != null)
        {
          DataTable dt = new DataTable();
          List<SqlParameter> paramsFilter = new List<SqlParameter>();
          paramsFilter.Add(new SqlParameter("@ID_SUITE", suit.ID_RGD));
          paramsFilter.Add(new SqlParameter("@ID_PIANO_LICENZA", suit.IDPIALIC_UID));
          // The suite id and its IDPIALIC_UID are passed as parameters to the custom table
          // LIC_LISTMODULISUITEAGG; each returned row is loaded as a MODU.
          if (!SqlServerDriver.ReadCustomTable("LIC_LISTMODULISUITEAGG", paramsFilter, out dt, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);
          bool gFound = false;
          foreach (DataRow dr in dt.Rows)
          {
            MODU mod = new MODU();
            mod.LoadFromDataRow(dr);
            theListaModuliDaAssociare.Add(new KeyValuePair<object, string>(mod.ID_RGD, mod.NOME_TXG));
            // Ids are compared case-insensitively by lower-casing both sides.
            if (IDMODULO_UID != null && this.IDMODULO_UID.ToLower() == mod.ID_RGD.ToLower())
              gFound = true;
          }
          // If the module already set on this row is not among the returned rows, it is read and
          // appended, so the list always includes the current value.
          if (IDMODULO_UID != null && !gFound)
          {
            MODU mod = new MODU();
            mod.ID_RGD = IDMODULO_UID;
            if (!mod.Read(out theErrorMessage))
              throw new ErrorMessageException(theErrorMessage);
            theListaModuliDaAssociare.Add(new KeyValuePair<object, string>(mod.ID_RGD, mod.NOME_TXG));
          }
        }
        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        // On failure the list is returned as null, not empty, so callers must check the result
        // before using it.
        theListaModuliDaAssociare = null;
        theDefaultValue = null;
        return false;
      }
    }
  }
}
