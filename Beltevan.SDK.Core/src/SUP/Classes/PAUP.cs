/*
 * Stores an upgrade record that links a package to a base package, and derives the record's price
 * list from a chain of percentage discounts. On create, the code reads both packages and their
 * MODL entries inside the caller's transaction. It then creates a phantom PART describing the
 * upgrade, stores that PART's id and recalculates prices. On update only the prices are
 * recalculated, and on delete the PART is removed. AggiornaListino holds the price calculation and
 * is called from both the create and the update hooks. UIGetListaPackage separately builds the
 * id/name choices for the base package from a stored query.
 */
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SUP.Classes
{
    /// <summary>
    /// Maps to table MDL_SUP_PAUP. Three utenza references and three canale references form up to
    /// nine utenza/canale combinations. Each combination has its own discount (SCUTxCNy_ALI),
    /// derived price (PRUTxCNy_IMP) and corrective amount (CRUTxCNy_IMP).
    /// </summary>
    [TableBinding("MDL_SUP_PAUP", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SUP-PAUP")]
    public class PAUP : BoundEntity
    {
        /// <summary>
        /// The caller does not supply this on create: OnBeforeCreate overwrites it with the id of
        /// the PART it creates, and OnAfterDelete uses it to delete that PART.
        /// </summary>
        [FieldBinding("IDPARTNM_UID", null, false, false, "Id Part Number")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PART))]
        [PartNumber("LN9366YD")]
        public string IDPARTNM_UID;

        /// <summary>
        /// A null value marks utenza 2 as absent. AggiornaListino then zeroes SCUTENZ2_ALI,
        /// PRUTENZ2_IMP and every utenza-2 combination, whatever discounts were entered.
        /// </summary>
        [FieldBinding("UTENZA2__UID", null, true, true, "Utenza 2")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(UTEN))]
        [PartNumber("FN3366ED")]
        public string UTENZA2_UID;

        /// <summary>
        /// A null canale makes AggiornaListino zero the discount, price and corrective of that
        /// canale for all three utenze.
        /// </summary>
        [FieldBinding("CANALE1__UID", null, true, true, "Canale 1")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(CANA))]
        [PartNumber("EN9366ED")]
        public string CANALE1_UID;

        /// <summary>
        /// Must point to a readable PACK: OnBeforeCreate fails if it cannot be read, and its name
        /// and model id feed the PART it creates. UIGetListaPackage returns choices only when this
        /// is set.
        /// </summary>
        [FieldBinding("IDPACK___UID", null, false, false, "Id Package")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PACK))]
        [PartNumber("LN7366YD")]
        public string IDPACK_UID;

        [FieldBinding("UTENZA1__UID", null, true, true, "Utenza 1")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(UTEN))]
        [PartNumber("FN2366ED")]
        public string UTENZA1_UID;

        [FieldBinding("CANALE2__UID", null, true, true, "Canale 2")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(CANA))]
        [PartNumber("FN0366ED")]
        public string CANALE2_UID;

        [FieldBinding("UTENZA3__UID", null, true, true, "Utenza 3")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(UTEN))]
        [PartNumber("FN4366ED")]
        public string UTENZA3_UID;

        [FieldBinding("CANALE3__UID", null, true, true, "Canale 3")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(CANA))]
        [PartNumber("FN1366ED")]
        public string CANALE3_UID;

        [FieldBinding("ISACTIVE_SNG", null, true, true, "Is Active")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("BN3366ED")]
        public bool ISACTIVE_SNG;

        /// <summary>
        /// The base package the upgrade starts from. OnBeforeCreate reads it and its MODL, so it
        /// must exist at create time. UIGetListaPackage compares it case-insensitively against the
        /// query results.
        /// </summary>
        [FieldBinding("IDPACKBS_UID", null, false, true, "Id Package di base")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("LN8366YD")]
        public string IDPACKBS_UID;

        [FieldBinding("COSTPACK_IMP", null, true, false, "Costo complessivo del Package")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("AN3366ED")]
        public decimal COSTPACK_IMP = 0.000000m;

        /// <summary>
        /// Corrective amounts are not derived in this class. AggiornaListino only resets them to
        /// zero when the matching utenza or canale is null; otherwise they keep their stored value.
        /// </summary>
        [FieldBinding("CRUT2CN3_IMP", null, true, true, "Correttivo Utenza 2 Canale 3")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("AN9366ED")]
        public decimal CRUT2CN3_IMP = 0.000000m;

        /// <summary>
        /// Second discount percentage, applied to PRLIPACK_IMP to give PREZPACK_IMP.
        /// </summary>
        [FieldBinding("SCOPACK2_ALI", null, true, false, "Sconto 2 su Valore Commerciale")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("DN3366ED")]
        public decimal SCOPACK2_ALI = 0.000000m;

        [FieldBinding("PRUTENZ2_IMP", null, true, false, "Prezzo Utenza 2")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("CN7366ED")]
        public decimal PRUTENZ2_IMP = 0.000000m;

        [FieldBinding("SCUTENZ3_ALI", null, true, true, "Sconto Utenza 3")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("EN5366ED")]
        public decimal SCUTENZ3_ALI = 0.000000m;

        [FieldBinding("SCUTENZ1_ALI", null, true, true, "Sconto Utenza 1")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("EN3366ED")]
        public decimal SCUTENZ1_ALI = 0.000000m;

        [FieldBinding("PRUT1CN3_IMP", null, true, false, "Prezzo Utenza 1 Canale 3")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("BN9366ED")]
        public decimal PRUT1CN3_IMP = 0.000000m;

        [FieldBinding("PRUTENZ1_IMP", null, true, false, "Prezzo Utenza 1")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("CN6366ED")]
        public decimal PRUTENZ1_IMP = 0.000000m;

        [FieldBinding("PRUT1CN1_IMP", null, true, false, "Prezzo Utenza 1 Canale 1")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("BN7366ED")]
        public decimal PRUT1CN1_IMP = 0.000000m;

        [FieldBinding("SCUT2CN3_ALI", null, true, true, "Sconto Utenza 2 Canale 3")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("DN9366ED")]
        public decimal SCUT2CN3_ALI = 0.000000m;

        [FieldBinding("PRUT2CN1_IMP", null, true, false, "Prezzo Utenza 2 Canale 1")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("CN0366ED")]
        public decimal PRUT2CN1_IMP = 0.000000m;

        [FieldBinding("PRUT3CN1_IMP", null, true, false, "Prezzo Utenza 3 Canale 1")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("CN3366ED")]
        public decimal PRUT3CN1_IMP = 0.000000m;

        /// <summary>
        /// First discount percentage, applied to VALOPACK_IMP; a value of 10 turns 1000 into 900.
        /// </summary>
        [FieldBinding("SCONPACK_ALI", null, true, false, "Sconto su Valore Commerciale")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("DN1366ED")]
        public decimal SCONPACK_ALI = 0.000000m;

        [FieldBinding("SCUTENZ2_ALI", null, true, true, "Sconto Utenza 2")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("EN4366ED")]
        public decimal SCUTENZ2_ALI = 0.000000m;

        [FieldBinding("SCUT3CN2_ALI", null, true, true, "Sconto Utenza 3 Canale 2")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("EN1366ED")]
        public decimal SCUT3CN2_ALI = 0.000000m;

        [FieldBinding("CRUT3CN2_IMP", null, true, true, "Correttivo Utenza 3 Canale 2")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("BN1366ED")]
        public decimal CRUT3CN2_IMP = 0.000000m;

        [FieldBinding("CRUT1CN2_IMP", null, true, true, "Correttivo Utenza 1 Canale 2")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("AN5366ED")]
        public decimal CRUT1CN2_IMP = 0.000000m;

        [FieldBinding("SCUT1CN2_ALI", null, true, true, "Sconto Utenza 1 Canale 2")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("DN5366ED")]
        public decimal SCUT1CN2_ALI = 0.000000m;

        [FieldBinding("CRUT3CN1_IMP", null, true, true, "Correttivo Utenza 3 Canale 1")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("BN0366ED")]
        public decimal CRUT3CN1_IMP = 0.000000m;

        /// <summary>
        /// Derived by AggiornaListino; it is the base from which all three utenza prices are
        /// discounted.
        /// </summary>
        [FieldBinding("PREZUPGR_IMP", null, true, false, "Prezzo Upgrade")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("BN5366ED")]
        public decimal PREZUPGR_IMP = 0.000000m;

        [FieldBinding("SCUT3CN3_ALI", null, true, true, "Sconto Utenza 3 Canale 3")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("EN2366ED")]
        public decimal SCUT3CN3_ALI = 0.000000m;

        [FieldBinding("PRUTENZ3_IMP", null, true, false, "Prezzo Utenza 3")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("CN8366ED")]
        public decimal PRUTENZ3_IMP = 0.000000m;

        [FieldBinding("SCUT2CN2_ALI", null, true, true, "Sconto Utenza 2 Canale 2")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("DN8366ED")]
        public decimal SCUT2CN2_ALI = 0.000000m;

        [FieldBinding("SCUT2CN1_ALI", null, true, true, "Sconto Utenza 2 Canale 1")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("DN7366ED")]
        public decimal SCUT2CN1_ALI = 0.000000m;

        [FieldBinding("SCUT3CN1_ALI", null, true, true, "Sconto Utenza 3 Canale 1")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("EN0366ED")]
        public decimal SCUT3CN1_ALI = 0.000000m;

        [FieldBinding("CRUT1CN3_IMP", null, true, true, "Correttivo Utenza 1 Canale 3")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("AN6366ED")]
        public decimal CRUT1CN3_IMP = 0.000000m;

        /// <summary>
        /// Starting value of the price chain. Every other _IMP price except the corrective ones and
        /// COSTPACK_IMP is recomputed from it on create and on update.
        /// </summary>
        [FieldBinding("VALOPACK_IMP", null, true, false, "Valore Commerciale")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("EN6366ED")]
        public decimal VALOPACK_IMP = 0.000000m;

        [FieldBinding("PRLIPACK_IMP", null, true, false, "Prezzo di Listino del Package")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("BN6366ED")]
        public decimal PRLIPACK_IMP = 0.000000m;

        [FieldBinding("SCUT1CN1_ALI", null, true, true, "Sconto Utenza 1 Canale 1")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("DN4366ED")]
        public decimal SCUT1CN1_ALI = 0.000000m;

        [FieldBinding("CRUT1CN1_IMP", null, true, true, "Correttivo Utenza 1 Canale 1")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("AN4366ED")]
        public decimal CRUT1CN1_IMP = 0.000000m;

        [FieldBinding("SCUT1CN3_ALI", null, true, true, "Sconto Utenza 1 Canale 3")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("DN6366ED")]
        public decimal SCUT1CN3_ALI = 0.000000m;

        [FieldBinding("PRUT2CN3_IMP", null, true, false, "Prezzo Utenza 2 Canale 3")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("CN2366ED")]
        public decimal PRUT2CN3_IMP = 0.000000m;

        [FieldBinding("PRUT2CN2_IMP", null, true, false, "Prezzo Utenza 2 Canale 2")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("CN1366ED")]
        public decimal PRUT2CN2_IMP = 0.000000m;

        [FieldBinding("PRUT1CN2_IMP", null, true, false, "Prezzo Utenza 1 Canale 2")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("BN8366ED")]
        public decimal PRUT1CN2_IMP = 0.000000m;

        [FieldBinding("PRUT3CN3_IMP", null, true, false, "Prezzo Utenza 3 Canale 3")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("CN5366ED")]
        public decimal PRUT3CN3_IMP = 0.000000m;

        [FieldBinding("PREZPACK_IMP", null, true, false, "Prezzo del Package")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("BN4366ED")]
        public decimal PREZPACK_IMP = 0.000000m;

        [FieldBinding("CRUT3CN3_IMP", null, true, true, "Correttivo Utenza 3 Canale 3")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("BN2366ED")]
        public decimal CRUT3CN3_IMP = 0.000000m;

        [FieldBinding("CRUT2CN1_IMP", null, true, true, "Correttivo Utenza 2 Canale 1")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("AN7366ED")]
        public decimal CRUT2CN1_IMP = 0.000000m;

        /// <summary>
        /// Upgrade discount percentage, applied to PREZPACK_IMP to give PREZUPGR_IMP.
        /// </summary>
        [FieldBinding("SCONUPGR_ALI", null, true, true, "Sconto Upgrade")]
        [FieldRuleNumeric("ALI", 0.0d)]
        [PartNumber("DN2366ED")]
        public decimal SCONUPGR_ALI = 0.000000m;

        [FieldBinding("CRUT2CN2_IMP", null, true, true, "Correttivo Utenza 2 Canale 2")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("AN8366ED")]
        public decimal CRUT2CN2_IMP = 0.000000m;

        [FieldBinding("PRUT3CN2_IMP", null, true, false, "Prezzo Utenza 3 Canale 2")]
        [FieldRuleNumeric("IMP", 0.0d)]
        [PartNumber("CN4366ED")]
        public decimal PRUT3CN2_IMP = 0.000000m;

        #region "Gestione eventi platform"

        /// <summary>
        /// All reads and the PART insert use the caller's transaction. Each failing step throws
        /// ErrorMessageException, so the single catch turns any failure into the out error and a
        /// false result.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // carica il package padre e ricava il part number

                var parPackage = new PACK();
                // The package must be read before its model, because IDMODNUM_UID is known only
                // after Read fills parPackage.
                parPackage.ID_RGD = IDPACK_UID;
                if (!parPackage.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                var parModelloSW = new MODL();
                parModelloSW.ID_RGD = parPackage.IDMODNUM_UID;
                if (!parModelloSW.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                // carica il package di base e ricava il part number
                var parPackageBase = new PACK();
                // The base package goes through the same two-step read; its model supplies the
                // reference model fields of the new PART.
                parPackageBase.ID_RGD = IDPACKBS_UID;
                if (!parPackageBase.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                var parModelloSWBase = new MODL();
                parModelloSWBase.ID_RGD = parPackageBase.IDMODNUM_UID;
                if (!parModelloSWBase.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // inserisce il part number
               
                var par = new PART();
                // The PART carries the package's model number and model id and refers to the base
                // package's model through REFMODID_TXC and IDMODREF_UID. It is marked phantom, not
                // abstract and not checked.
                par.MODLNMID_TXC = parModelloSW.MODLNUMB_TXC;
                // Example: a base package named A and a package named B give the name "Upgrade dal
                // Package A al Package B".
                par.NOME_TXG = "Upgrade dal Package " + parPackageBase.NOME_TXG + " al Package " + parPackage.NOME_TXG;
                par.ISPHANTO_SNG = true;
                par.ISABSTRA_SNG = false;
                par.ISCHECKE_SNG = false;
                par.REFMODID_TXC = parModelloSWBase.MODLNUMB_TXC;
                par.IDMODNUM_UID = parPackage.IDMODNUM_UID;
                par.IDMODREF_UID = parModelloSWBase.ID_RGD;

                if (par.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                // Links this record to the PART just created; the id is available only after
                // Create succeeds.
                IDPARTNM_UID = par.ID_RGD;

                // Prices are recalculated after the PART is inserted, so a failure here returns
                // false with the PART already written in the transaction.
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

        /// <summary>
        /// The PART created on insert is deleted first. If that delete fails, the base hook is not
        /// called and false is returned.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // va elminato il part_number
                var part = new PART();
                part.ID_RGD = IDPARTNM_UID;
                if (!part.Delete(theSqlTransaction, null, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Recalculates the whole price list on every update, so any change to a discount or to
        /// VALOPACK_IMP reaches the derived prices before the base hook runs.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!AggiornaListino(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        #endregion


        #region Funzioni Private



        /// <summary>
        /// Recomputes the price chain from VALOPACK_IMP, then clears the entries for missing utenze
        /// and canali. Each step subtracts a percentage: value - value * pct / 100. Example:
        /// VALOPACK 1000 with SCONPACK 10, SCOPACK2 5 and SCONUPGR 20 gives 900, 855 and 684.
        /// SCUTENZ1 10 then gives 615.6, and SCUT1CN1 50 gives 307.8. A percentage of 100 yields
        /// zero, and one above 100 yields a negative price. Order matters, because each line reads
        /// the result of an earlier line.
        /// </summary>
        internal bool AggiornaListino(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {


                PRLIPACK_IMP = VALOPACK_IMP - (VALOPACK_IMP * SCONPACK_ALI / 100);

                PREZPACK_IMP = PRLIPACK_IMP - (PRLIPACK_IMP * SCOPACK2_ALI / 100);

                PREZUPGR_IMP = PREZPACK_IMP - (PREZPACK_IMP * SCONUPGR_ALI / 100);

                // Each utenza price starts from PREZUPGR_IMP. Each of its three canale prices
                // starts from that utenza price, never from one another.
                PRUTENZ1_IMP = PREZUPGR_IMP - (PREZUPGR_IMP * SCUTENZ1_ALI / 100);
                PRUT1CN1_IMP = PRUTENZ1_IMP - (PRUTENZ1_IMP * SCUT1CN1_ALI / 100);
                PRUT1CN2_IMP = PRUTENZ1_IMP - (PRUTENZ1_IMP * SCUT1CN2_ALI / 100);
                PRUT1CN3_IMP = PRUTENZ1_IMP - (PRUTENZ1_IMP * SCUT1CN3_ALI / 100);

                PRUTENZ2_IMP = PREZUPGR_IMP - (PREZUPGR_IMP * SCUTENZ2_ALI / 100);
                PRUT2CN1_IMP = PRUTENZ2_IMP - (PRUTENZ2_IMP * SCUT2CN1_ALI / 100);
                PRUT2CN2_IMP = PRUTENZ2_IMP - (PRUTENZ2_IMP * SCUT2CN2_ALI / 100);
                PRUT2CN3_IMP = PRUTENZ2_IMP - (PRUTENZ2_IMP * SCUT2CN3_ALI / 100);

                PRUTENZ3_IMP = PREZUPGR_IMP - (PREZUPGR_IMP * SCUTENZ3_ALI / 100);
                PRUT3CN1_IMP = PRUTENZ3_IMP - (PRUTENZ3_IMP * SCUT3CN1_ALI / 100);
                PRUT3CN2_IMP = PRUTENZ3_IMP - (PRUTENZ3_IMP * SCUT3CN2_ALI / 100);
                PRUT3CN3_IMP = PRUTENZ3_IMP - (PRUTENZ3_IMP * SCUT3CN3_ALI / 100);


                // These null checks run after the calculation and overwrite its results. The
                // discounts are zeroed as well, so a later update recomputes from the zeros
                // instead of the earlier percentages.
                if (UTENZA1_UID == null)
                {
                    // sconto e valore a 0 se non c'è utenza
                    SCUTENZ1_ALI = 0.0M;
                    PRUTENZ1_IMP = 0.0M;
                }

                // A combination is cleared when either its utenza or its canale is missing. With
                // UTENZA1_UID null, all three utenza-1 combinations are cleared along with
                // PRUTENZ1_IMP.
                if (UTENZA1_UID == null || CANALE1_UID == null)
                {
                    SCUT1CN1_ALI = 0.0M;
                    PRUT1CN1_IMP = 0.0M;
                    CRUT1CN1_IMP = 0.0M;
                }

                if (UTENZA1_UID == null || CANALE2_UID == null)
                {
                    SCUT1CN2_ALI = 0.0M;
                    PRUT1CN2_IMP = 0.0M;
                    CRUT1CN2_IMP = 0.0M;
                }

                if (UTENZA1_UID == null || CANALE3_UID == null)
                {
                    SCUT1CN3_ALI = 0.0M;
                    PRUT1CN3_IMP = 0.0M;
                    CRUT1CN3_IMP = 0.0M;
                }

                if (UTENZA2_UID == null)
                {
                    // sconto e valore a 0 se non c'è utenza
                    SCUTENZ2_ALI = 0.0M;
                    PRUTENZ2_IMP = 0.0M;
                }

                if (UTENZA2_UID == null || CANALE1_UID == null)
                {
                    SCUT2CN1_ALI = 0.0M;
                    PRUT2CN1_IMP = 0.0M;
                    CRUT2CN1_IMP = 0.0M;
                }

                if (UTENZA2_UID == null || CANALE2_UID == null)
                {
                    SCUT2CN2_ALI = 0.0M;
                    PRUT2CN2_IMP = 0.0M;
                    CRUT2CN2_IMP = 0.0M;
                }

                if (UTENZA2_UID == null || CANALE3_UID == null)
                {
                    SCUT2CN3_ALI = 0.0M;
                    PRUT2CN3_IMP = 0.0M;
                    CRUT2CN3_IMP = 0.0M;
                }

                if (UTENZA3_UID == null)
                {
                    // sconto e valore a 0 se non c'è utenza
                    SCUTENZ3_ALI = 0.0M;
                    PRUTENZ3_IMP = 0.0M;
                }

                if (UTENZA3_UID == null || CANALE1_UID == null)
                {
                    SCUT3CN1_ALI = 0.0M;
                    PRUT3CN1_IMP = 0.0M;
                    CRUT3CN1_IMP = 0.0M;
                }

                if (UTENZA3_UID == null || CANALE2_UID == null)
                {
                    SCUT3CN2_ALI = 0.0M;
                    PRUT3CN2_IMP = 0.0M;
                    CRUT3CN2_IMP = 0.0M;
                }

                if (UTENZA3_UID == null || CANALE3_UID == null)
                {
                    SCUT3CN3_ALI = 0.0M;
                    PRUT3CN3_IMP = 0.0M;
                    CRUT3CN3_IMP = 0.0M;
                }


                // On success the out error is set explicitly to null. A decimal overflow anywhere
                // in the chain is caught below like any other exception and returns false.
                theErrorMessage = null;
                return true;

            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        #endregion

        #region UI function
        /// <summary>
        /// Returns id/name pairs for a base-package choice list, and theDefaultValue is null on
        /// every return. When IDPACK_UID is null, no query runs and the method returns an empty
        /// list with true. None of the reads here use a transaction.
        /// </summary>
        public bool UIGetListaPackage (object theCustomData, SortedList theParentKeys,  out List<KeyValuePair<object,string>> theListaPackage, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaPackage = new List<KeyValuePair<object,string>>();


                PACK parPackageCorrente = null;
                if (IDPACK_UID != null)
                {
                    parPackageCorrente = new PACK();
                    parPackageCorrente.ID_RGD = IDPACK_UID;
                    // A failed read of the current package aborts the whole method with false.
                    if (!parPackageCorrente.Read (out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                // chiave di ricerca per la select gestita a DB

                if (parPackageCorrente != null)
                {
                    DataTable dtTable = new DataTable();
                    List<SqlParameter> lstSqlParameter = new List<SqlParameter>();
                    //imposta le chiavi di ricerca 
                    lstSqlParameter.Add(new SqlParameter("@ID_PIANO_SUPPORTO", parPackageCorrente.IDPIASUP_UID));
                    lstSqlParameter.Add (new SqlParameter("@ID_PACKAGE_PADRE",parPackageCorrente.ID_RGD));

                    // esegue la query
                    if (!SqlServerDriver.ReadCustomTable("SUP_LISTPACKAGEBASEUPGRADE", lstSqlParameter, out dtTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    // restituisce i risultati
                    bool bPackageBSInLista = false;
                    foreach (DataRow drRow in dtTable.Rows)
                    {
                        PACK par = new PACK();
                        // Each row is loaded into a PACK only to take its id and name.
                        par.LoadFromDataRow(drRow);
                        theListaPackage.Add(new KeyValuePair<object,string>(par.ID_RGD, par.NOME_TXG));

                        // verifica se il package di base è nel risultato
                        if (IDPACKBS_UID != null)
                        {
                            // Ids are compared in lower case, so a base package id stored with
                            // different letter case still counts as present.
                            if (IDPACKBS_UID.ToLower() == par.ID_RGD.ToLower())
                                bPackageBSInLista = true;
                        }

                    }


                    // se il packagedi base non è nel risuktato, va messo a lista
                    if (IDPACKBS_UID != null && !bPackageBSInLista)
                    {
                        // Appends the stored base package when the query did not return it, so an
                        // existing choice still appears in the list.
                        PACK parPack = new PACK();
                        parPack.ID_RGD = IDPACKBS_UID;
                        if (!parPack.Read(out theErrorMessage))
                        {
                            // If the base package cannot be read, its raw id serves as both key
                            // and label, and the method still returns true.
                            theListaPackage.Add(new KeyValuePair<object,string>(IDPACKBS_UID, IDPACKBS_UID));
                        }
                        else
                            theListaPackage.Add(new KeyValuePair<object,string>( parPack.ID_RGD, parPack.NOME_TXG));
                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                // On failure both out values are reset to null, so callers never receive a partial
                // list.
                theErrorMessage = new ErrorMessage(ex);
                theListaPackage = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion
    }
}
