/*
 * Keeps a record that links a target suite to a base suite, its three UTEN slots, its three CANA
 * slots and a set of discount and price fields bound to table MDL_LIC_SUUP. Before create, it
 * reads both suites and their MODL records, creates a phantom PART named after the upgrade and
 * stores that PART's id on this record. Create and update both recompute the price cascade in
 * AggiornaListino before the row is written. After delete, the linked PART is removed.
 * UIGetListaSuiteBase builds the key/name list of base suites that can be chosen for the current
 * target suite.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Beltevan.SDK.Core.Modules.LIC.Classes
{
  [ModelNumber("MSTMDL-PRJ-ERP-LIC-SUUP")]
  [TableBinding("MDL_LIC_SUUP")]
  public class SUUP : BoundEntity
  {
    /// <summary>
    /// Callers do not fill this field: OnBeforeCreate sets it from the PART it creates, and
    /// OnAfterDelete uses it to delete that PART.
    /// </summary>
    [FieldBinding("IDPARTNM_UID", null, false, false, "Id Part Number")]
    [FieldRuleString("UID", true)]
    [ParentBinding(typeof(PART))]
    [PartNumber("HN3366YD")]
    public string IDPARTNM_UID;

    /// <summary>
    /// When this is null, AggiornaListino zeroes SCUTENZ3_ALI and PRUTENZ3_IMP, and the discount,
    /// price and correction of all three third-slot combinations.
    /// </summary>
    [FieldBinding("UTENZA3__UID", null, true, true, "Utenza 3")]
    [FieldRuleString("UID", false)]
    [ParentBinding(typeof(UTEN))]
    [PartNumber("NN5366CD")]
    public string UTENZA3_UID;

    /// <summary>
    /// When this is null, AggiornaListino zeroes the first UTEN slot's own discount and price, and
    /// every ...UT1CN... discount, price and correction.
    /// </summary>
    [FieldBinding("UTENZA1__UID", null, true, true, "Utenza 1")]
    [FieldRuleString("UID", false)]
    [ParentBinding(typeof(UTEN))]
    [PartNumber("NN3366CD")]
    public string UTENZA1_UID;

    /// <summary>
    /// When this is null, AggiornaListino zeroes the discount, price and correction of the second
    /// CANA column for all three UTEN slots (...CN2...).
    /// </summary>
    [FieldBinding("CANALE2__UID", null, true, true, "Canale 2")]
    [FieldRuleString("UID", false)]
    [ParentBinding(typeof(CANA))]
    [PartNumber("NN1366CD")]
    public string CANALE2_UID;

    /// <summary>
    /// When this is null, AggiornaListino zeroes the ...CN1... discount, price and correction for
    /// all three UTEN slots.
    /// </summary>
    [FieldBinding("CANALE1__UID", null, true, true, "Canale 1")]
    [FieldRuleString("UID", false)]
    [ParentBinding(typeof(CANA))]
    [PartNumber("NN0366CD")]
    public string CANALE1_UID;

    /// <summary>
    /// OnBeforeCreate reads this SUIT to get the MODL and the name for the new PART. If it is null,
    /// UIGetListaSuiteBase returns an empty list.
    /// </summary>
    [FieldBinding("IDSUIT___UID", null, false, false, "Id Suite")]
    [FieldRuleString("UID", true)]
    [ParentBinding(typeof(SUIT))]
    [PartNumber("HN1366YD")]
    public string IDSUIT_UID;

    /// <summary>
    /// When this is null, AggiornaListino zeroes every ...CN3... discount, price and correction.
    /// </summary>
    [FieldBinding("CANALE3__UID", null, true, true, "Canale 3")]
    [FieldRuleString("UID", false)]
    [ParentBinding(typeof(CANA))]
    [PartNumber("NN2366CD")]
    public string CANALE3_UID;

    /// <summary>
    /// When this is null, AggiornaListino zeroes SCUTENZ2_ALI, PRUTENZ2_IMP and every ...UT2CN...
    /// field.
    /// </summary>
    [FieldBinding("UTENZA2__UID", null, true, true, "Utenza 2")]
    [FieldRuleString("UID", false)]
    [ParentBinding(typeof(UTEN))]
    [PartNumber("NN4366CD")]
    public string UTENZA2_UID;

    [FieldBinding("ISACTIVE_SNG", null, true, true, "Is Active")]
    [FieldRuleBoolean("SNG")]
    [PartNumber("NN8366CD")]
    public bool ISACTIVE_SNG;

    /// <summary>
    /// Unlike IDSUIT_UID, this field carries no ParentBinding. OnBeforeCreate reads it as the base
    /// SUIT, whose MODL becomes the PART's reference model.
    /// </summary>
    [FieldBinding("IDSUITBS_UID", null, false, true, "Id Suite Base")]
    [FieldRuleString("UID", true)]
    [PartNumber("HN2366YD")]
    public string IDSUITBS_UID;

    /// <summary>
    /// The steps run in a fixed order: read the target SUIT, then its MODL, then the base SUIT,
    /// then its MODL, then create the PART, then recompute prices. Any failed read or create
    /// throws, and the catch turns it into an ErrorMessage with a false return.
    /// </summary>
    protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      try
      {
        var aSuit = new SUIT { ID_RGD = IDSUIT_UID };
        if (!aSuit.Read(theSqlTransaction, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }
        // The target suite's MODL supplies MODLNMID_TXC for the PART, while IDMODNUM_UID is copied
        // straight from the suite.
        var aModl = new MODL { ID_RGD = aSuit.IDMODNUM_UID };
        if (!aModl.Read(theSqlTransaction, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }
        var aSuitBase = new SUIT { ID_RGD = IDSUITBS_UID };
        if (!aSuitBase.Read(theSqlTransaction, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }
        // The base suite's MODL is read only to fill the PART's reference fields, REFMODID_TXC and
        // IDMODREF_UID.
        var aModlBase = new MODL { ID_RGD = aSuitBase.IDMODNUM_UID };
        if (!aModlBase.Read(theSqlTransaction, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }

        // The name joins the two suite names: for a base "A" and a target "B" it is "Upgrade dalla
        // Suite A alla Suite B". The flags mark the PART as phantom, not abstract and not checked.
        var aPart = new PART
        {
          MODLNMID_TXC = aModl.MODLNUMB_TXC,
          NOME_TXG = "Upgrade dalla Suite " + aSuitBase.NOME_TXG + " alla Suite " + aSuit.NOME_TXG,
          ISPHANTO_SNG = true,
          ISABSTRA_SNG = false,
          ISCHECKE_SNG = false,
          REFMODID_TXC = aModlBase.MODLNUMB_TXC,
          IDMODNUM_UID = aSuit.IDMODNUM_UID,
          IDMODREF_UID = aModlBase.ID_RGD
        };

        // Only CreateResult.Success counts as success; every other result is treated as a failure.
        if (aPart.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
        {
          throw new ErrorMessageException(theErrorMessage);
        }

        // After the PART id is stored, the price cascade is recomputed, so this record carries
        // both the id and the derived prices when the hook returns true.
        IDPARTNM_UID = aPart.ID_RGD;

        // -----------------------------------------
        // LISTINO

        if (!AggiornaListino(theSqlTransaction, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }

        return true;
      }
      catch (Exception e)
      {
        // This catches the ErrorMessageException thrown by the checks above as well as any other
        // exception, and rebuilds the message from it.
        theErrorMessage = new ErrorMessage(e);
        return false;
      }
    }

    protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      try
      {
        // Only the id is set; Delete works from IDPARTNM_UID, which OnBeforeCreate filled in. The
        // second argument is passed as null.
        var aPart = new PART { ID_RGD = IDPARTNM_UID };

        if (!aPart.Delete(theSqlTransaction, null, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }

        // The PART deletion runs first; the base handler runs only after it succeeds.
        return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);
        return false;
      }
    }

    /// <inheritdoc />
    protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      // The cascade is recomputed before the base update hook, so changes to VALOSUIT_IMP, any
      // discount or any UTEN/CANA reference are reflected in the derived prices.
      try
      {
        // Aggiorna listino
        if (!AggiornaListino(theSqlTransaction, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }

        return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);
        return false;
      }
    }


    /// <summary>
    /// Every PR... field is output only: AggiornaListino overwrites it on each create and update,
    /// so any value assigned beforehand is lost.
    /// </summary>
    [FieldBinding("PRUT2CN1_IMP", null, true, false, "Prezzo Utenza 2 Canale 1")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("PN7366CD")]
    public decimal PRUT2CN1_IMP = 0.000000M;

    /// <summary>
    /// This is the first step of the cascade: VALOSUIT_IMP reduced by SCONSUIT_ALI percent.
    /// </summary>
    [FieldBinding("PRSUILIS_IMP", null, true, false, "Prezzo di Listino della Suite")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("GN9366DD")]
    public decimal PRSUILIS_IMP = 0.000000M;

    [FieldBinding("PRUT1CN2_IMP", null, true, false, "Prezzo Utenza 1 Canale 2")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("PN5366CD")]
    public decimal PRUT1CN2_IMP = 0.000000M;

    /// <summary>
    /// All SC..._ALI fields are percentages applied as value * pct / 100, so 0 leaves a price
    /// unchanged and 100 brings it to zero.
    /// </summary>
    [FieldBinding("SCUT1CN2_ALI", null, true, true, "Sconto Utenza 1 Canale 2")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("QN7366CD")]
    public decimal SCUT1CN2_ALI = 0.000000M;

    /// <summary>
    /// This is the root input of the cascade: every derived price scales linearly from this value.
    /// </summary>
    [FieldBinding("VALOSUIT_IMP", null, true, false, "Valore Commerciale")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("ON1366CD")]
    public decimal VALOSUIT_IMP = 0.000000M;

    [FieldBinding("PRUTENZ3_IMP", null, true, false, "Prezzo Utenza 3")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("QN5366CD")]
    public decimal PRUTENZ3_IMP = 0.000000M;

    [FieldBinding("PRUT2CN3_IMP", null, true, false, "Prezzo Utenza 2 Canale 3")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("PN9366CD")]
    public decimal PRUT2CN3_IMP = 0.000000M;

    [FieldBinding("PRUT1CN1_IMP", null, true, false, "Prezzo Utenza 1 Canale 1")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("PN4366CD")]
    public decimal PRUT1CN1_IMP = 0.000000M;

    [FieldBinding("PRUT1CN3_IMP", null, true, false, "Prezzo Utenza 1 Canale 3")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("PN6366CD")]
    public decimal PRUT1CN3_IMP = 0.000000M;

    /// <summary>
    /// No computation here reads the CR... correction fields; AggiornaListino only clears them when
    /// their UTEN/CANA combination is disabled.
    /// </summary>
    [FieldBinding("CRUT2CN1_IMP", null, true, true, "Correttivo Utenza 2 Canale 1")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("ON8366CD")]
    public decimal CRUT2CN1_IMP = 0.000000M;

    [FieldBinding("CRUT1CN2_IMP", null, true, true, "Correttivo Utenza 1 Canale 2")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("ON6366CD")]
    public decimal CRUT1CN2_IMP = 0.000000M;

    [FieldBinding("COSTSUIT_IMP", null, true, false, "Costo complessivo della Suite")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("ON4366CD")]
    public decimal COSTSUIT_IMP = 0.000000M;

    /// <summary>
    /// This is the base for all three UTEN rows: PREZSUIT_IMP reduced by SCONUPGR_ALI percent.
    /// </summary>
    [FieldBinding("PREZUPGR_IMP", null, true, false, "Prezzo Upgrade")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("ON0366CD")]
    public decimal PREZUPGR_IMP = 0.000000M;

    [FieldBinding("SCUT2CN1_ALI", null, true, true, "Sconto Utenza 2 Canale 1")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("QN9366CD")]
    public decimal SCUT2CN1_ALI = 0.000000M;

    /// <summary>
    /// This is the first discount applied to VALOSUIT_IMP; its result becomes PRSUILIS_IMP.
    /// </summary>
    [FieldBinding("SCONSUIT_ALI", null, true, false, "Sconto su Valore Commerciale")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("ON2366CD")]
    public decimal SCONSUIT_ALI = 0.000000M;

    [FieldBinding("PRUTENZ2_IMP", null, true, false, "Prezzo Utenza 2")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("QN4366CD")]
    public decimal PRUTENZ2_IMP = 0.000000M;

    [FieldBinding("CRUT1CN3_IMP", null, true, true, "Correttivo Utenza 1 Canale 3")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("ON7366CD")]
    public decimal CRUT1CN3_IMP = 0.000000M;

    [FieldBinding("SCUT1CN3_ALI", null, true, true, "Sconto Utenza 1 Canale 3")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("QN8366CD")]
    public decimal SCUT1CN3_ALI = 0.000000M;

    [FieldBinding("SCUTENZ1_ALI", null, true, true, "Sconto Utenza 1")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("RN5366CD")]
    public decimal SCUTENZ1_ALI = 0.000000M;

    [FieldBinding("PRUT3CN1_IMP", null, true, false, "Prezzo Utenza 3 Canale 1")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("QN0366CD")]
    public decimal PRUT3CN1_IMP = 0.000000M;

    [FieldBinding("SCUTENZ3_ALI", null, true, true, "Sconto Utenza 3")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("RN7366CD")]
    public decimal SCUTENZ3_ALI = 0.000000M;

    [FieldBinding("CRUT3CN3_IMP", null, true, true, "Correttivo Utenza 3 Canale 3")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("PN3366CD")]
    public decimal CRUT3CN3_IMP = 0.000000M;

    [FieldBinding("PRUT3CN3_IMP", null, true, false, "Prezzo Utenza 3 Canale 3")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("QN2366CD")]
    public decimal PRUT3CN3_IMP = 0.000000M;

    [FieldBinding("CRUT1CN1_IMP", null, true, true, "Correttivo Utenza 1 Canale 1")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("ON5366CD")]
    public decimal CRUT1CN1_IMP = 0.000000M;

    [FieldBinding("SCUT3CN3_ALI", null, true, true, "Sconto Utenza 3 Canale 3")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("RN4366CD")]
    public decimal SCUT3CN3_ALI = 0.000000M;

    [FieldBinding("PRUT2CN2_IMP", null, true, false, "Prezzo Utenza 2 Canale 2")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("PN8366CD")]
    public decimal PRUT2CN2_IMP = 0.000000M;

    [FieldBinding("SCUT2CN2_ALI", null, true, true, "Sconto Utenza 2 Canale 2")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("RN0366CD")]
    public decimal SCUT2CN2_ALI = 0.000000M;

    [FieldBinding("CRUT2CN3_IMP", null, true, true, "Correttivo Utenza 2 Canale 3")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("PN0366CD")]
    public decimal CRUT2CN3_IMP = 0.000000M;

    /// <summary>
    /// This is the second discount, applied to PRSUILIS_IMP to give PREZSUIT_IMP.
    /// </summary>
    [FieldBinding("SCOSUIT2_ALI", null, true, false, "Sconto 2 su Valore Commerciale")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("GN3366DD")]
    public decimal SCOSUIT2_ALI = 0.000000M;

    [FieldBinding("PRUT3CN2_IMP", null, true, false, "Prezzo Utenza 3 Canale 2")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("QN1366CD")]
    public decimal PRUT3CN2_IMP = 0.000000M;

    [FieldBinding("CRUT2CN2_IMP", null, true, true, "Correttivo Utenza 2 Canale 2")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("ON9366CD")]
    public decimal CRUT2CN2_IMP = 0.000000M;

    [FieldBinding("CRUT3CN2_IMP", null, true, true, "Correttivo Utenza 3 Canale 2")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("PN2366CD")]
    public decimal CRUT3CN2_IMP = 0.000000M;

    [FieldBinding("SCUT2CN3_ALI", null, true, true, "Sconto Utenza 2 Canale 3")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("RN1366CD")]
    public decimal SCUT2CN3_ALI = 0.000000M;

    [FieldBinding("SCUTENZ2_ALI", null, true, true, "Sconto Utenza 2")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("RN6366CD")]
    public decimal SCUTENZ2_ALI = 0.000000M;

    [FieldBinding("SCONUPGR_ALI", null, true, true, "Sconto Upgrade")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("NN9366CD")]
    public decimal SCONUPGR_ALI = 0.000000M;

    /// <summary>
    /// This is the second step of the cascade, and it feeds PREZUPGR_IMP.
    /// </summary>
    [FieldBinding("PREZSUIT_IMP", null, true, false, "Prezzo della Suite")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("ON3366CD")]
    public decimal PREZSUIT_IMP = 0.000000M;

    [FieldBinding("SCUT1CN1_ALI", null, true, true, "Sconto Utenza 1 Canale 1")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("QN6366CD")]
    public decimal SCUT1CN1_ALI = 0.000000M;

    [FieldBinding("SCUT3CN1_ALI", null, true, true, "Sconto Utenza 3 Canale 1")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("RN2366CD")]
    public decimal SCUT3CN1_ALI = 0.000000M;

    [FieldBinding("CRUT3CN1_IMP", null, true, true, "Correttivo Utenza 3 Canale 1")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("PN1366CD")]
    public decimal CRUT3CN1_IMP = 0.000000M;

    [FieldBinding("SCUT3CN2_ALI", null, true, true, "Sconto Utenza 3 Canale 2")]
    [FieldRuleNumeric("ALI", 0.0)]
    [PartNumber("RN3366CD")]
    public decimal SCUT3CN2_ALI = 0.000000M;

    [FieldBinding("PRUTENZ1_IMP", null, true, false, "Prezzo Utenza 1")]
    [FieldRuleNumeric("IMP", 0.0)]
    [PartNumber("QN3366CD")]
    public decimal PRUTENZ1_IMP = 0.000000M;

    // -----------------------------------------
    // LISTINO

    internal bool AggiornaListino(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      // Each price is its parent minus the parent times the discount / 100, in decimal with no
      // rounding. Example: VALOSUIT 1000 with SCONSUIT 10 gives 900; SCOSUIT2 5 gives 855;
      // SCONUPGR 0 keeps 855; SCUTENZ1 20 gives 684; SCUT1CN1 50 gives PRUT1CN1 342. A discount
      // above 100 gives a negative price.
      try
      {
        // These assignments must stay in this order, because each line reads the value written by
        // the line before it.
        PRSUILIS_IMP = VALOSUIT_IMP - VALOSUIT_IMP * SCONSUIT_ALI / 100;
        PREZSUIT_IMP = PRSUILIS_IMP - PRSUILIS_IMP * SCOSUIT2_ALI / 100;

        PREZUPGR_IMP = PREZSUIT_IMP - PREZSUIT_IMP * SCONUPGR_ALI / 100;

        // All three UTEN rows start from PREZUPGR_IMP, and each CANA column then starts from its
        // own row price, not from the previous column.
        PRUTENZ1_IMP = PREZUPGR_IMP - PREZUPGR_IMP * SCUTENZ1_ALI / 100;
        PRUT1CN1_IMP = PRUTENZ1_IMP - PRUTENZ1_IMP * SCUT1CN1_ALI / 100;
        PRUT1CN2_IMP = PRUTENZ1_IMP - PRUTENZ1_IMP * SCUT1CN2_ALI / 100;
        PRUT1CN3_IMP = PRUTENZ1_IMP - PRUTENZ1_IMP * SCUT1CN3_ALI / 100;

        PRUTENZ2_IMP = PREZUPGR_IMP - PREZUPGR_IMP * SCUTENZ2_ALI / 100;
        PRUT2CN1_IMP = PRUTENZ2_IMP - PRUTENZ2_IMP * SCUT2CN1_ALI / 100;
        PRUT2CN2_IMP = PRUTENZ2_IMP - PRUTENZ2_IMP * SCUT2CN2_ALI / 100;
        PRUT2CN3_IMP = PRUTENZ2_IMP - PRUTENZ2_IMP * SCUT2CN3_ALI / 100;

        PRUTENZ3_IMP = PREZUPGR_IMP - PREZUPGR_IMP * SCUTENZ3_ALI / 100;
        PRUT3CN1_IMP = PRUTENZ3_IMP - PRUTENZ3_IMP * SCUT3CN1_ALI / 100;
        PRUT3CN2_IMP = PRUTENZ3_IMP - PRUTENZ3_IMP * SCUT3CN2_ALI / 100;
        PRUT3CN3_IMP = PRUTENZ3_IMP - PRUTENZ3_IMP * SCUT3CN3_ALI / 100;

        // The zeroing runs after the computation, so a null reference overrides the computed
        // price. It also clears the stored discount, so a slot filled in again later starts from a
        // 0% discount.
        if (UTENZA1_UID == null)
        {
          SCUTENZ1_ALI = 0M;
          PRUTENZ1_IMP = 0M;
        }
        // The OR means a combination is cleared when either its UTEN slot or its CANA slot is
        // missing. A row's own price is cleared only when the UTEN slot itself is null.
        if (UTENZA1_UID == null || CANALE1_UID == null)
        {
          SCUT1CN1_ALI = 0M;
          PRUT1CN1_IMP = 0M;
          CRUT1CN1_IMP = 0M;
        }
        if (UTENZA1_UID == null || CANALE2_UID == null)
        {
          SCUT1CN2_ALI = 0M;
          PRUT1CN2_IMP = 0M;
          CRUT1CN2_IMP = 0M;
        }
        if (UTENZA1_UID == null || CANALE3_UID == null)
        {
          SCUT1CN3_ALI = 0M;
          PRUT1CN3_IMP = 0M;
          CRUT1CN3_IMP = 0M;
        }

        if (UTENZA2_UID == null)
        {
          SCUTENZ2_ALI = 0M;
          PRUTENZ2_IMP = 0M;
        }
        if (UTENZA2_UID == null || CANALE1_UID == null)
        {
          SCUT2CN1_ALI = 0M;
          PRUT2CN1_IMP = 0M;
          CRUT2CN1_IMP = 0M;
        }
        if (UTENZA2_UID == null || CANALE2_UID == null)
        {
          SCUT2CN2_ALI = 0M;
          PRUT2CN2_IMP = 0M;
          CRUT2CN2_IMP = 0M;
        }
        if (UTENZA2_UID == null || CANALE3_UID == null)
        {
          SCUT2CN3_ALI = 0M;
          PRUT2CN3_IMP = 0M;
          CRUT2CN3_IMP = 0M;
        }

        if (UTENZA3_UID == null)
        {
          SCUTENZ3_ALI = 0M;
          PRUTENZ3_IMP = 0M;
        }
        if (UTENZA3_UID == null || CANALE1_UID == null)
        {
          SCUT3CN1_ALI = 0M;
          PRUT3CN1_IMP = 0M;
          CRUT3CN1_IMP = 0M;
        }
        if (UTENZA3_UID == null || CANALE2_UID == null)
        {
          SCUT3CN2_ALI = 0M;
          PRUT3CN2_IMP = 0M;
          CRUT3CN2_IMP = 0M;
        }
        if (UTENZA3_UID == null || CANALE3_UID == null)
        {
          SCUT3CN3_ALI = 0M;
          PRUT3CN3_IMP = 0M;
          CRUT3CN3_IMP = 0M;
        }

        // On success the out message is set to null, which callers such as OnBeforeCreate rely on
        // when they throw only on false.
        theErrorMessage = null;
        return true;
      }
      catch(Exception e)
      {
        theErrorMessage = new ErrorMessage(e);
        return false;
      }
    }

    #region OnCustomUI
    /// <summary>
    /// Returns true with an empty list and a null default when IDSUIT_UID is null. On any exception
    /// it returns false with a null list and a null default. On success the default is always null.
    /// </summary>
    public bool UIGetListaSuiteBase(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaSuiteBase, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null;
        theDefaultValue = null;
        theListaSuiteBase = new List<KeyValuePair<object, string>>();
        SUIT aSuit = null;
        
        if (IDSUIT_UID != null)
        {
          aSuit = new SUIT { ID_RGD = IDSUIT_UID };
          // This uses the Read overload without a transaction, unlike the lifecycle hooks, which
          // read inside the caller's SqlTransaction.
          if (!aSuit.Read(out theErrorMessage))
          {
            throw new ErrorMessageException(theErrorMessage);
          }
        }

        if (aSuit != null)
        {
          var aDataTable = new DataTable();
          var aSqlParameterList = new List<SqlParameter>();
          // The custom table query receives the target suite's IDPIALIC_UID and the target suite's
          // own id as its two parameters.
          aSqlParameterList.Add(new SqlParameter("@ID_PIANO_LICENZA", aSuit.IDPIALIC_UID));
          aSqlParameterList.Add(new SqlParameter("@ID_SUITE_PADRE", aSuit.ID_RGD));
          if (!SqlServerDriver.ReadCustomTable("LIC_LISTSUITEBASEUPGRADE", aSqlParameterList, out aDataTable, out theErrorMessage))
          {
            throw new ErrorMessageException(theErrorMessage);
          }

          var aSUITIsPresent = false;
          // Each row is loaded into a SUIT, and only its ID_RGD and NOME_TXG are kept, as key and
          // display text.
          foreach (DataRow aDataRow in aDataTable.Rows)
          {
            var aSUIT = new SUIT();
            aSUIT.LoadFromDataRow(aDataRow);
            theListaSuiteBase.Add(new KeyValuePair<object, string>(aSUIT.ID_RGD, aSUIT.NOME_TXG));
            
            // Ids are compared in lower case, so a stored IDSUITBS_UID still matches a row whose
            // id differs only in letter case.
            if (IDSUITBS_UID != null && IDSUITBS_UID.ToLower() == aSUIT.ID_RGD.ToLower())
            {
              aSUITIsPresent = true;
            }
          }
          // If the current base suite is not among the query results, it is appended so the
          // existing selection can still be shown. If that suite cannot be read, its raw id serves
          // as both key and text, and the method still returns true.
          if (IDSUITBS_UID != null && !aSUITIsPresent)
          {
            var aSUIT = new SUIT();
            aSUIT.ID_RGD = IDSUITBS_UID;
            if (!aSUIT.Read(out theErrorMessage))
            {
              theListaSuiteBase.Add(new KeyValuePair<object, string>(IDSUITBS_UID, IDSUITBS_UID));
            }
            else
            {
              theListaSuiteBase.Add(new KeyValuePair<object, string>(aSUIT.ID_RGD, aSUIT.NOME_TXG));
            }
          }
        }

        return true;
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);
        theListaSuiteBase = null;
        theDefaultValue = null;
        return false;
      }
    }

    #endregion
  }
}
