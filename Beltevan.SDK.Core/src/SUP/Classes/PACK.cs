/*
 * Maps one package row to public fields and keeps its prices, linked records and cleanup in step
 * through the framework's create, update and delete hooks. On create, the market, the plan and the
 * plan's model are read, and a new model plus a phantom part are built whose ids are stored on the
 * package. On update, AggiornaListino recomputes the value and price chain from the linked suite
 * and a stored-procedure total before the row is written, and AggiornaListinoUpgrade then copies
 * the package-level results into the PAUP rows. On delete, PABE and PAAT children are removed
 * first, and afterwards parts without SERL rows are removed, followed by the model once nothing
 * links to it. Every method reports failure by returning false with an ErrorMessage instead of
 * letting an exception escape.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using System.Collections;
using System.Collections.Generic;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.LIC.Classes;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Modules.PSW.Classes;

namespace Beltevan.SDK.Core.Modules.SUP.Classes
{
    /// <summary>
    /// Each public field below is bound to a column whose name is given as the first FieldBinding
    /// argument. Several of those column names are padded with underscores (for example
    /// "CANALE3__UID" for CANALE3_UID), and ParentReference lookups in this class pass that padded
    /// column name, not the field name.
    /// </summary>
    [TableBinding("MDL_SUP_PACK", false, true, false),
    ModelNumber("MSTMDL-PRJ-ERP-SUP-PACK")]
    public class PACK : BoundEntity
    {
        /// <summary>
        /// The market id is read as a MERC in OnBeforeCreate, and that market's CODICE_TXC goes
        /// into both the generated model number and the default name, so it must point to an
        /// existing market before the package is created.
        /// </summary>
        [FieldBinding("IDMERCAT_UID", null, false, true, "Id Mercato"), FieldRuleString("UID", true, null),
        ParentBinding(typeof(Modules.COM.Classes.MERC)),
        PartNumber("WN7366DD")]
        public string IDMERCAT_UID;
        
        /// <summary>
        /// This field is filled by OnBeforeCreate with the id of the phantom part it creates, and
        /// GetModelAndPartNumber resolves it back to a part number.
        /// </summary>
        [FieldBinding("IDPARTNU_UID", null, false, false, "ID Part Number"), FieldRuleString("UID", true, null),
        ParentBinding(typeof(Modules.PDM.Classes.PART)),
        PartNumber("DN8366ZD")]
        public string IDPARTNU_UID;

        /// <summary>
        /// This is the first percentage discount in the price chain. AggiornaListino applies it as
        /// VALOPACK_IMP * SCONPACK_ALI / 100 to get PRLIPACK_IMP, and AggiornaListinoUpgrade copies
        /// it into every PAUP row of the package.
        /// </summary>
        [FieldBinding("SCONPACK_ALI", null, true, true, "Sconto su Valore Commerciale"), FieldRuleNumeric("ALI", 0),
        PartNumber("UN8366DD")]
        public decimal SCONPACK_ALI = 0.000000m;

        /// <summary>
        /// This value is recomputed on every update as VALRFSUI_IMP + VALATTIV_IMP, so any value
        /// assigned directly is replaced before the row is written.
        /// </summary>
        [FieldBinding("VALOPACK_IMP", null, true, false, "Valore Commerciale"), FieldRuleNumeric("IMP", 0),
        PartNumber("WN5366DD")]
        public decimal VALOPACK_IMP = 0.000000m;
        
        /// <summary>
        /// In the shown code the channel ids are only tested for null. A null here clears the
        /// third-channel discount, price and corrective for all three users during AggiornaListino.
        /// </summary>
        [FieldBinding("CANALE3__UID", null, true, true, "Canale 3"), FieldRuleString("UID", false, null),
        ParentBinding(typeof(Modules.COM.Classes.CANA)),
        PartNumber("XN0366DD")]
        public string CANALE3_UID;

        /// <summary>
        /// This is read as a percentage of the suite value. For example, a suite value of 1000 with
        /// a share of 20 gives VALRFSUI_IMP = 1000 * 20 / 100 = 200.
        /// </summary>
        [FieldBinding("QUOTASUI_ALI", null, true, true, "Quota percentuale sul Valore Suite abbinata"), FieldRuleNumeric("ALI", 0),
        PartNumber("WN4366ED")]
        public decimal QUOTASUI_ALI = 0.000000m;

        /// <summary>
        /// A null second user id makes AggiornaListino zero the user-2 discount and price, and also
        /// every user-2 channel discount, price and corrective.
        /// </summary>
        [FieldBinding("UTENZA2__UID", null, true, true, "Utenza 2"), FieldRuleString("UID", false, null),
        ParentBinding(typeof(Modules.COM.Classes.UTEN)),
        PartNumber("XN2366DD")]
        public string UTENZA2_UID;

        [FieldBinding("CANALE1__UID", null, true, true, "Canale 1"), FieldRuleString("UID", false, null),
        ParentBinding(typeof(Modules.COM.Classes.CANA)),
        PartNumber("WN8366DD")]
        public string CANALE1_UID;

        /// <summary>
        /// The corrective fields are never computed in this class. AggiornaListino only resets them
        /// to 0 when the matching user or channel id is null, and otherwise leaves them as stored.
        /// </summary>
        [FieldBinding("CRUT1CN2_IMP", null, true, true, "Correttivo Utenza 1 Canale 2"), FieldRuleNumeric("IMP", 0),
        PartNumber("SN0366DD")]
        public decimal CRUT1CN2_IMP = 0.000000m;

        [FieldBinding("SCOPACK2_ALI", null, true, true, "Sconto 2 su Valore Commerciale"), FieldRuleNumeric("ALI", 0),
        PartNumber("UN9366DD")]
        public decimal SCOPACK2_ALI = 0.000000m;

        [FieldBinding("UTENZA1__UID", null, true, true, "Utenza 1"), FieldRuleString("UID", false, null),
        ParentBinding(typeof(Modules.COM.Classes.UTEN)),
        PartNumber("XN1366DD")]
        public string UTENZA1_UID;
        
        /// <summary>
        /// OnBeforeCreate sets this to the id of the model it creates. OnAfterDelete reads it back
        /// to find that model and the parts linked to it, so it must still hold that id when the
        /// delete hooks run.
        /// </summary>
        [FieldBinding("IDMODNUM_UID", null, false, false, "Id Model Number"), FieldRuleString("UID", true, null),
        ParentBinding(typeof(Modules.PDM.Classes.MODL)),
        PartNumber("WN6366DD")]
        public string IDMODNUM_UID;
        
        /// <summary>
        /// Each user-channel price is derived from its user's price, not from the package price.
        /// See the worked numbers in AggiornaListino.
        /// </summary>
        [FieldBinding("PRUT1CN1_IMP", null, true, false, "Prezzo Utenza 1 Canale 1"), FieldRuleNumeric("IMP", 0),
        PartNumber("TN5366DD")]
        public decimal PRUT1CN1_IMP = 0.000000m;

        [FieldBinding("CANALE2__UID", null, true, true, "Canale 2"), FieldRuleString("UID", false, null),
        ParentBinding(typeof(Modules.COM.Classes.CANA)),
        PartNumber("WN9366DD")]
        public string CANALE2_UID;

        [FieldBinding("PRUTENZ2_IMP", null, true, false, "Prezzo Utenza 2"), FieldRuleNumeric("IMP", 0),
        PartNumber("UN5366DD")]
        public decimal PRUTENZ2_IMP = 0.000000m;

        [FieldBinding("CRUT2CN1_IMP", null, true, true, "Correttivo Utenza 2 Canale 1"), FieldRuleNumeric("IMP", 0),
        PartNumber("SN2366DD")]
        public decimal CRUT2CN1_IMP = 0.000000m;
        
        [FieldBinding("PRUT2CN2_IMP", null, true, false, "Prezzo Utenza 2 Canale 2"), FieldRuleNumeric("IMP", 0),
        PartNumber("TN9366DD")]
        public decimal PRUT2CN2_IMP = 0.000000m;

        [FieldBinding("SCUT2CN3_ALI", null, true, true, "Sconto Utenza 2 Canale 3"), FieldRuleNumeric("ALI", 0),
        PartNumber("VN5366DD")]
        public decimal SCUT2CN3_ALI = 0.000000m;
        
        /// <summary>
        /// This is the list price after the first discount, and it is the base that SCOPACK2_ALI is
        /// applied to.
        /// </summary>
        [FieldBinding("PRLIPACK_IMP", null, true, false, "Prezzo di Listino del Package"), FieldRuleNumeric("IMP", 0),
        PartNumber("TN4366DD")]
        public decimal PRLIPACK_IMP = 0.000000m;

        [FieldBinding("CRUT2CN2_IMP", null, true, true, "Correttivo Utenza 2 Canale 2"), FieldRuleNumeric("IMP", 0),
        PartNumber("SN3366DD")]
        public decimal CRUT2CN2_IMP = 0.000000m;

        [FieldBinding("SCUT3CN3_ALI", null, true, true, "Sconto Utenza 3 Canale 3"), FieldRuleNumeric("ALI", 0),
        PartNumber("VN8366DD")]
        public decimal SCUT3CN3_ALI = 0.000000m;
        
        /// <summary>
        /// This is taken from the second column of the SUP_GETPACKAGEVALORE result on each update
        /// and copied to PAUP rows. It does not enter the price chain.
        /// </summary>
        [FieldBinding("COSTPACK_IMP", null, true, false, "Costo complessivo del Package"), FieldRuleNumeric("IMP", 0),
        PartNumber("RN8366DD")]
        public decimal COSTPACK_IMP = 0.000000m;

        [FieldBinding("PRUTENZ1_IMP", null, true, false, "Prezzo Utenza 1"), FieldRuleNumeric("IMP", 0),
        PartNumber("UN4366DD")]
        public decimal PRUTENZ1_IMP = 0.000000m;

        [FieldBinding("SCUTENZ3_ALI", null, true, true, "Sconto Utenza 3"), FieldRuleNumeric("ALI", 0),
        PartNumber("WN1366DD")]
        public decimal SCUTENZ3_ALI = 0.000000m;

        [FieldBinding("PRUT3CN2_IMP", null, true, false, "Prezzo Utenza 3 Canale 2"), FieldRuleNumeric("IMP", 0),
        PartNumber("UN2366DD")]
        public decimal PRUT3CN2_IMP = 0.000000m;

        [FieldBinding("PRUT1CN2_IMP", null, true, false, "Prezzo Utenza 1 Canale 2"), FieldRuleNumeric("IMP", 0),
        PartNumber("TN6366DD")]
        public decimal PRUT1CN2_IMP = 0.000000m;

        [FieldBinding("SCUTENZ2_ALI", null, true, true, "Sconto Utenza 2"), FieldRuleNumeric("ALI", 0),
        PartNumber("WN0366DD")]
        public decimal SCUTENZ2_ALI = 0.000000m;

        [FieldBinding("SCUT2CN1_ALI", null, true, true, "Sconto Utenza 2 Canale 1"), FieldRuleNumeric("ALI", 0),
        PartNumber("VN3366DD")]
        public decimal SCUT2CN1_ALI = 0.000000m;
       
        [FieldBinding("CRUT3CN3_IMP", null, true, true, "Correttivo Utenza 3 Canale 3"), FieldRuleNumeric("IMP", 0),
        PartNumber("SN7366DD")]
        public decimal CRUT3CN3_IMP = 0.000000m;

        [FieldBinding("SCUT1CN3_ALI", null, true, true, "Sconto Utenza 1 Canale 3"), FieldRuleNumeric("ALI", 0),
        PartNumber("VN2366DD")]
        public decimal SCUT1CN3_ALI = 0.000000m;

        [FieldBinding("CRUT3CN2_IMP", null, true, true, "Correttivo Utenza 3 Canale 2"), FieldRuleNumeric("IMP", 0),
        PartNumber("SN6366DD")]
        public decimal CRUT3CN2_IMP = 0.000000m;
        
        [FieldBinding("PRUT2CN3_IMP", null, true, false, "Prezzo Utenza 2 Canale 3"), FieldRuleNumeric("IMP", 0),
        PartNumber("UN0366DD")]
        public decimal PRUT2CN3_IMP = 0.000000m;

        [FieldBinding("CRUT3CN1_IMP", null, true, true, "Correttivo Utenza 3 Canale 1"), FieldRuleNumeric("IMP", 0),
        PartNumber("SN5366DD")]
        public decimal CRUT3CN1_IMP = 0.000000m;

        [FieldBinding("SCUT1CN1_ALI", null, true, true, "Sconto Utenza 1 Canale 1"), FieldRuleNumeric("ALI", 0),
        PartNumber("VN0366DD")]
        public decimal SCUT1CN1_ALI = 0.000000m;

        /// <summary>
        /// This is the suite-based part of the commercial value, computed as VALSUITE_IMP *
        /// QUOTASUI_ALI / 100.
        /// </summary>
        [FieldBinding("VALRFSUI_IMP", null, true, false, "Valore di riferimento Suite abbinata"), FieldRuleNumeric("IMP", 0),
        PartNumber("WN5366ED")]
        public decimal VALRFSUI_IMP = 0.000000m;

        [FieldBinding("SCUTENZ1_ALI", null, true, true, "Sconto Utenza 1"), FieldRuleNumeric("ALI", 0),
        PartNumber("VN9366DD")]
        public decimal SCUTENZ1_ALI = 0.000000m;
        
        [FieldBinding("PRUT3CN3_IMP", null, true, false, "Prezzo Utenza 3 Canale 3"), FieldRuleNumeric("IMP", 0),
        PartNumber("UN3366DD")]
        public decimal PRUT3CN3_IMP = 0.000000m;

        [FieldBinding("CRUT1CN1_IMP", null, true, true, "Correttivo Utenza 1 Canale 1"), FieldRuleNumeric("IMP", 0),
        PartNumber("RN9366DD")]
        public decimal CRUT1CN1_IMP = 0.000000m;

        [FieldBinding("SCUT1CN2_ALI", null, true, true, "Sconto Utenza 1 Canale 2"), FieldRuleNumeric("ALI", 0),
        PartNumber("VN1366DD")]
        public decimal SCUT1CN2_ALI = 0.000000m;

        /// <summary>
        /// This is taken from the first column of the SUP_GETPACKAGEVALORE result and added to
        /// VALRFSUI_IMP to form VALOPACK_IMP.
        /// </summary>
        [FieldBinding("VALATTIV_IMP", null, true, false, "Valore Totale delle Attività"), FieldRuleNumeric("IMP", 0),
        PartNumber("WN6366ED")]
        public decimal VALATTIV_IMP = 0.000000m;

        [FieldBinding("CRUT2CN3_IMP", null, true, true, "Correttivo Utenza 2 Canale 3"), FieldRuleNumeric("IMP", 0),
        PartNumber("SN4366DD")]
        public decimal CRUT2CN3_IMP = 0.000000m;

        [FieldBinding("PRUT2CN1_IMP", null, true, false, "Prezzo Utenza 2 Canale 1"), FieldRuleNumeric("IMP", 0),
        PartNumber("TN8366DD")]
        public decimal PRUT2CN1_IMP = 0.000000m;

        [FieldBinding("SCUT2CN2_ALI", null, true, true, "Sconto Utenza 2 Canale 2"), FieldRuleNumeric("ALI", 0),
        PartNumber("VN4366DD")]
        public decimal SCUT2CN2_ALI = 0.000000m;

        /// <summary>
        /// This is the package price after both package discounts, and it is the common base for
        /// the three user prices.
        /// </summary>
        [FieldBinding("PREZPACK_IMP", null, true, false, "Prezzo del Package"), FieldRuleNumeric("IMP", 0),
        PartNumber("TN3366DD")]
        public decimal PREZPACK_IMP = 0.000000m;

        [FieldBinding("CRUT1CN3_IMP", null, true, true, "Correttivo Utenza 1 Canale 3"), FieldRuleNumeric("IMP", 0),
        PartNumber("SN1366DD")]
        public decimal CRUT1CN3_IMP = 0.000000m;

        [FieldBinding("PRUT1CN3_IMP", null, true, false, "Prezzo Utenza 1 Canale 3"), FieldRuleNumeric("IMP", 0),
        PartNumber("TN7366DD")]
        public decimal PRUT1CN3_IMP = 0.000000m;

        [FieldBinding("SCUT3CN1_ALI", null, true, true, "Sconto Utenza 3 Canale 1"), FieldRuleNumeric("ALI", 0),
        PartNumber("VN6366DD")]
        public decimal SCUT3CN1_ALI = 0.000000m;

        [FieldBinding("PRUT3CN1_IMP", null, true, false, "Prezzo Utenza 3 Canale 1"), FieldRuleNumeric("IMP", 0),
        PartNumber("UN1366DD")]
        public decimal PRUT3CN1_IMP = 0.000000m;

        [FieldBinding("UTENZA3__UID", null, true, true, "Utenza 3"), FieldRuleString("UID", false, null),
        ParentBinding(typeof(Modules.COM.Classes.UTEN)),
        PartNumber("XN3366DD")]
        public string UTENZA3_UID;

        /// <summary>
        /// The suite id is read in AggiornaListino, where its VALOSUIT_IMP becomes VALSUITE_IMP, so
        /// a missing or unreadable suite makes every update fail.
        /// </summary>
        [FieldBinding("IDSUIT___UID", null, false, true, "Id Suite"), FieldRuleString("UID", true, null),
        ParentBinding(typeof(Modules.LIC.Classes.SUIT)),
        PartNumber("KN3366YD")]
        public string IDSUIT_UID;

        /// <summary>
        /// This is overwritten from the linked suite on each update, so a value set by hand does
        /// not survive a save.
        /// </summary>
        [FieldBinding("VALSUITE_IMP", null, true, false, "Valore Suite abbinata al Package"), FieldRuleNumeric("IMP", 0),
        PartNumber("WN3366ED")]
        public decimal VALSUITE_IMP = 0.000000m;

        [FieldBinding("SCUT3CN2_ALI", null, true, true, "Sconto Utenza 3 Canale 2"), FieldRuleNumeric("ALI", 0),
        PartNumber("VN7366DD")]
        public decimal SCUT3CN2_ALI = 0.000000m;

        [FieldBinding("PRUTENZ3_IMP", null, true, false, "Prezzo Utenza 3"), FieldRuleNumeric("IMP", 0),
        PartNumber("UN6366DD")]
        public decimal PRUTENZ3_IMP = 0.000000m;
        
        /// <summary>
        /// The plan id drives the create hook and both UI lists. The plan's IDMODNUM_UID becomes
        /// the parent of the phantom part, and its IDPRODOT_UID leads to the licence plan in
        /// UIGetListaSuite.
        /// </summary>
        [FieldBinding("IDPIASUP_UID", null, false, false, "Id Piano di Supporto"), FieldRuleString("UID", true, null),
        ParentBinding(typeof(SUPP)),
        PartNumber("IN7366ED")]
        public string IDPIASUP_UID;
        
        [FieldBinding("INDICE___ING", null, true, true, "Indice"), FieldRuleNumeric("ING", 0),
        PartNumber("SN9366DD")]
        public long INDICE_ING;

        /// <summary>
        /// When the name is null at create time, OnBeforeCreate builds one. The same name is given
        /// to the new model and the phantom part, and it forms the second half of the summary text.
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true, null),
        PartNumber("TN2366DD")]
        public string NOME_TXG;

        [FieldBinding("TARGET___TXX", null, true, true, "Target commerciale"), FieldRuleString("TXX", false, null),
        PartNumber("WN3366DD")]
        public string TARGET_TXX;
        
        [FieldBinding("TERMS____TXX", null, true, true, "Termini"), FieldRuleString("TXX", false, null),
        PartNumber("WN4366DD")]
        public string TERMS_TXX;
        
        /// <summary>
        /// The code forms the tail of the generated model number, the default name and the first
        /// half of the summary text.
        /// </summary>
        [FieldBinding("CODICE___TXC", null, false, true, "Codice"), FieldRuleString(3, 16, null, true, null),
        PartNumber("RN7366DD")]
        public string CODICE_TXC;
        
        [FieldBinding("ISTRIAL__SNG", null, true, true, "Is for Trial"), FieldRuleBoolean("SNG", false),
        PartNumber("TN1366DD")]
        public bool ISTRIAL_SNG;

        [FieldBinding("ISACTIVE_SNG", null, true, true, "Is Active"), FieldRuleBoolean("SNG", false),
        PartNumber("TN0366DD")]
        public bool ISACTIVE_SNG;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione"), FieldRuleString("TXX", false, null),
        PartNumber("SN8366DD")]
        public string DESCRIZ_TXX;

        [FieldBinding("SINTESI__TXC", null, true, true, "Sintesi"), FieldRuleString(0, 999, null, false, null),
        PartNumber("WN2366DD")]
        public string SINTESI_TXC;
        
        /// <summary>
        /// The summary is built from local fields only, so the transaction is not used. For
        /// example, code "P1" and name "Basic" give "P1 - Basic".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // If either part is null, it shows as empty in the text. String concatenation does
                // not throw on null.
                theSummaryText = CODICE_TXC + " - " + NOME_TXG;
                // On success the error output is cleared, so callers can check either the return
                // value or a null error.
                theErrorMessage = null;
                return true;
            }
            catch( Exception err )
            {
                // The exception is wrapped into the error output, and the summary text is nulled,
                // so a failed call never returns partial text.
                theErrorMessage = new ErrorMessage(err);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Before the row is inserted, this creates one model and one phantom part for the package,
        /// then stores their ids in IDMODNUM_UID and IDPARTNU_UID. Both ids are non-nullable
        /// bindings, so they must be set before the insert.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Recupera parenti
                MERC merc = new MERC();
                // The market is read by id inside the caller's transaction. If it cannot be read,
                // the create stops before any model or part exists.
                merc.ID_RGD = this.IDMERCAT_UID;
                if (!merc.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                SUPP supp = new SUPP();
                // The plan is needed both for its name in the default package name and for its
                // model id, which is read next.
                supp.ID_RGD = this.IDPIASUP_UID;
                if (!supp.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                MODL mdPadre = new MODL();
                // This is the plan's own model, not the package's. Its model number becomes the
                // prefix of the new model number, and its id becomes the parent of the phantom
                // part.
                mdPadre.ID_RGD = supp.IDMODNUM_UID;
                if (!mdPadre.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Descrizione standard package
                if (this.NOME_TXG == null)
                {
                    // Only a null name is replaced, so a name that has already been set, even an
                    // empty one, is kept. For example, code "P1", market code "IT" and plan name
                    // "Gold" give "Package P1 mercato IT di Gold".
                    this.NOME_TXG = "Package " + this.CODICE_TXC + " mercato " + merc.CODICE_TXC + " di " + supp.NOME_TXG;
                }

                //Crea MODL
                string modelnumber = mdPadre.MODLNUMB_TXC + "-P-" + merc.CODICE_TXC + "-" + this.CODICE_TXC;
                // The model number is built as plan model number + "-P-" + market code + package
                // code. For example, "M100", "IT" and "P1" give "M100-P-IT-P1".
                MODL md = new MODL();
                md.MODLNUMB_TXC = modelnumber;
                md.NOME_TXG = this.NOME_TXG;
                // Any result other than CreateResult.Success counts as failure, and the error
                // output from Create is thrown and then wrapped by the catch below.
                if(md.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Crea DRAW
                PART dr = new PART();
                // The part carries the plan model's number here, while REFMODID_TXC below carries
                // the new model's number, so the part is tied to both models.
                dr.MODLNMID_TXC = mdPadre.MODLNUMB_TXC;
                dr.NOME_TXG = this.NOME_TXG;
                dr.ISPHANTO_SNG = true;
                dr.ISABSTRA_SNG = false;
                dr.ISCHECKE_SNG = false;

                // This is read after md.Create returns, so the model must be created before the
                // part. Reversing the two steps would leave the part without the new model's
                // number and id.
                dr.REFMODID_TXC = md.MODLNUMB_TXC;

                dr.IDMODNUM_UID = mdPadre.ID_RGD;
                // The part's parent link goes to the plan's model and its reference link goes to
                // the package model. This is why OnAfterDelete searches by IDMODREF_UID as well as
                // by IDMODNUM_UID.
                dr.IDMODREF_UID = md.ID_RGD;
                // A failure here comes after the model has already been created in the same
                // transaction, and it is reported the same way as the other failures.
                if (dr.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // These ids are assigned only after both creations succeed. If either one fails,
                // the method returns false with the ids still unset.
                this.IDMODNUM_UID = md.ID_RGD;
                this.IDPARTNU_UID = dr.ID_RGD;

                return true;
            }
            catch (Exception e)
            {
                // Every failure path ends here, so the error output holds a message built from the
                // thrown exception rather than the one returned by the failing call.
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Child rows are removed before the package is deleted, so the package row is no longer
        /// referenced. A failure in either deletion stops the process. The model and part are left
        /// for OnAfterDelete.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                //PDM
                ErrorMessage errPDM = null;
                // PABE rows are selected by the column IDPACK___UID pointing at this package, and
                // all of them are deleted in one call.
                PABE oPabe = new PABE();
                if( !oPabe.Delete(theSqlTransaction, new ParentReference(this, "IDPACK___UID"), out errPDM) )
                {
                    throw new ErrorMessageException(errPDM);
                }

                //ATT
                PAAT oPaat = new PAAT();
                // PAAT rows use the same parent column, and the same error variable is reused
                // because the earlier failure has already been thrown by this point.
                if (!oPaat.Delete(theSqlTransaction, new ParentReference(this, "IDPACK___UID"), out errPDM))
                {
                    throw new ErrorMessageException(errPDM);
                }

                //Naturalemente la verifica la fa il framework
                //Tanto DRAW che MODL padri verranno cancellati dall'OnAfterDelete

                theErrorMessage = null;
                // The package row itself is deleted by the framework after this returns true.
                // Returning false leaves both the package and any rows not yet removed in place.
                return true;
            }
            catch( Exception err )
            {
                theErrorMessage = new ErrorMessage(err);
                return false;
            }
        }

        /// <summary>
        /// After the package row is gone, this removes its model and parts where possible. Parts
        /// that still have serial rows are kept, and the model is deleted only when no part
        /// references it by either link.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                MODL md = new MODL();
                // IDMODNUM_UID is still held by this instance after its row is gone, which is what
                // lets the hook find the model it created.
                md.ID_RGD = this.IDMODNUM_UID;
                // If the model cannot be read, for example because it has already been removed,
                // the whole after-delete step fails.
                if (!md.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                PART dr = new PART();
                DataTable dt = new DataTable();
                // These are parts whose parent is the package model. Each one is deleted only if
                // it has no SERL rows.
                if (!dr.Read(new ParentReference(md, "IDMODNUM_UID"), dt, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Each row is loaded into a fresh PART so that Delete and the SERL lookup act on
                // that row's own id.
                foreach (DataRow row in dt.Rows)
                {
                    dr = new PART();
                    dr.LoadFromDataRow(row);
                    SERL srn2 = new SERL();
                    DataTable dtSerN2 = new DataTable();
                    // SERL rows are matched through their IDPARTNM_UID column. A single matching
                    // row is enough to keep the part.
                    if (!srn2.Read(new ParentReference( dr, "IDPARTNM_UID"), dtSerN2, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // A part with serial rows is skipped silently, and the loop moves on to the
                    // next part without reporting anything.
                    if (dtSerN2.Rows.Count == 0)
                    {
                        //se non ci sono codoc allora prova a eliminare disegno
                        if( !dr.Delete(theSqlTransaction, null, out theErrorMessage) )
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }

                //Prosegui con cancellazione modl
                dr = new PART();
                // The parent-linked parts are read again after the deletions, so dt now holds only
                // the parts that survived. The final check uses this count.
                dt = new DataTable();
                if (!dr.Read(new ParentReference(md, "IDMODNUM_UID"), dt, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // A separate PART instance is used for the reference-link lookup, keyed by the
                // IDMODREF_UID column of the part table.
                dr = new PART();
                DataTable dtRef = new DataTable();
                // These are parts that refer to the package model. This includes the phantom part
                // created in OnBeforeCreate, which normally has the plan's model as its parent and
                // so is found only here.
                if (!dr.Read(new ParentReference(md, "IDMODREF_UID"), dtRef, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The same rule as the first loop applies: the part is deleted only when no SERL
                // row points to it.
                foreach (DataRow row in dtRef.Rows)
                {
                    dr = new PART();
                    dr.LoadFromDataRow(row);
                    SERL srn2 = new SERL();
                    DataTable dtSerN2 = new DataTable();
                    if (!srn2.Read(new ParentReference(dr, "IDPARTNM_UID"), dtSerN2, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (dtSerN2.Rows.Count == 0)
                    {
                        //se non ci sono codoc allora prova a eliminare disegno
                        if (!dr.Delete(theSqlTransaction, null, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }
                //Se non ci sono più figli allora prova a eliminare il MODL
                dr = new PART();
                // The reference-linked parts are re-read after the deletions, so the check below
                // sees only the parts that remain.
                dtRef = new DataTable();
                if (!dr.Read(new ParentReference(md, "IDMODREF_UID"), dtRef, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // If any remaining part points to the model by either link, the model stays, and
                // the delete still succeeds.
                if (dt.Rows.Count == 0 && dtRef.Rows.Count == 0)
                {
                    // The model is deleted with a null causal, just as each part is.
                    if (!md.Delete(theSqlTransaction, null, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // Skipped parts and a kept model are not errors here, so the only thing that makes
                // the hook fail is a failed read or delete.
                return true;
            }
            catch (Exception err)
            {
                theErrorMessage = new ErrorMessage(err);
                return false;
            }
        }

        /// <summary>
        /// The price recompute runs inside the same transaction as the update, so its reads of the
        /// suite and the activity totals use that transaction.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Prices are recomputed before the base update, so the row that gets written
                // already holds the fresh values. If this step runs after the base update, stale
                // prices are saved.
                if (!this.AggiornaListino(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The base hook's result and error output are returned unchanged once the prices
                // have been recomputed.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception err)
            {
                theErrorMessage = new ErrorMessage(err);
                return false;
            }
        }

        /// <summary>
        /// theNeedReload is left as passed in, and only the PAUP propagation happens here.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // This runs after the update, so the PAUP rows receive the values that were just
                // computed and saved by AggiornaListino.
                if (!this.AggiornaListinoUpgrade(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // A failure while updating the PAUP rows makes this hook return false, with the
                // message built from the thrown exception.
                return true;
            }
            catch (Exception err)
            {
                theErrorMessage = new ErrorMessage(err);
                return false;
            }
        }

        /// <summary>
        /// This copies the package-level values and prices, but not the per-user or per-channel
        /// ones, into every PAUP row that belongs to this package. If any single row fails to
        /// update, it stops and reports the failure.
        /// </summary>
        internal bool AggiornaListinoUpgrade(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // This is called from OnAfterUpdate with the values that were just stored. Because
                // it is internal, it can also be called on its own, and it then copies whatever
                // values this instance currently holds.
                PAUP oPaup = new PAUP();
                DataTable dt = new DataTable();
                // The rows are keyed by IDPACK___UID. If the package has no PAUP rows, the loop
                // does nothing and the method succeeds.
                if( !oPaup.Read(new ParentReference(this, "IDPACK___UID"), dt, theSqlTransaction, out theErrorMessage) )
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                foreach (DataRow dr in dt.Rows)
                {
                    // Each row gets its own PAUP instance, so the fields copied below are the only
                    // changes applied on top of that row's loaded values.
                    PAUP lsPaup = new PAUP();
                    lsPaup.LoadFromDataRow(dr);

                    // Exactly six package-level fields are copied: commercial value, first
                    // discount, list price, second discount, package price and cost.
                    lsPaup.VALOPACK_IMP = this.VALOPACK_IMP;
                    lsPaup.SCONPACK_ALI = this.SCONPACK_ALI;
                    lsPaup.PRLIPACK_IMP = this.PRLIPACK_IMP;
                    lsPaup.SCOPACK2_ALI = this.SCOPACK2_ALI;
                    lsPaup.PREZPACK_IMP = this.PREZPACK_IMP;
                    lsPaup.COSTPACK_IMP = this.COSTPACK_IMP;

                    // Any UpdateResult other than Success counts as failure. Rows updated before
                    // the failing one have already been written in the transaction.
                    if (lsPaup.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception err)
            {
                theErrorMessage = new ErrorMessage(err);
                return false;
            }
        }

        /// <summary>
        /// This recomputes every derived value and price field on this instance from the linked
        /// suite and the activity totals, ready for the update to store. It does not save anything
        /// itself.
        /// </summary>
        internal bool AggiornaListino(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Recupero suite d'associazione
                SUIT suit = new SUIT();
                // IDSUIT_UID is required, so the suite must already exist. A failed read aborts
                // the update before any field is changed.
                suit.ID_RGD = this.IDSUIT_UID;
                // The suite is read inside the caller's transaction, and only its VALOSUIT_IMP is
                // used below.
                if (!suit.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Recupero attività associate
                DataTable dtValore = null;
                // The output table starts as null and is filled by ReadCustomTable through its out
                // parameter.
                List<SqlParameter> lsPars = new List<SqlParameter>();
                // ID_RGD must already be assigned, so this is only called from the update path,
                // where the record already exists.
                lsPars.Add(new SqlParameter("@ID_PACKAGE", this.ID_RGD));
                // SUP_GETPACKAGEVALORE runs inside theSqlTransaction with this package's id as its
                // only parameter.
                if (!SqlServerDriver.ReadCustomTable("SUP_GETPACKAGEVALORE", lsPars, theSqlTransaction, out dtValore, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // This assumes SUP_GETPACKAGEVALORE always returns at least one row, with decimal
                // values in columns 0 and 1. An empty result throws on the Rows[0] index, and a
                // DBNull value throws on the cast. Either exception ends up as a failed update.
                this.VALATTIV_IMP = (decimal)dtValore.Rows[0][0];
                // The two casts are direct unboxing, so both columns must come back typed as
                // decimal and not as another numeric type.
                this.COSTPACK_IMP = (decimal)dtValore.Rows[0][1];

                //Recupero valori suite
                this.VALSUITE_IMP = suit.VALOSUIT_IMP;

                //Calcolo valore commerciale
                this.VALRFSUI_IMP = this.VALSUITE_IMP * this.QUOTASUI_ALI / 100;
                // For example, a suite value of 1000, a share of 20 and an activity value of 300
                // give VALRFSUI_IMP 200 and VALOPACK_IMP 500.
                this.VALOPACK_IMP = this.VALRFSUI_IMP + this.VALATTIV_IMP;
                //Calcolo Prezzi
                this.PRLIPACK_IMP = this.VALOPACK_IMP - (this.VALOPACK_IMP * this.SCONPACK_ALI / 100);
                // The discounts are applied one after another, not added together. Continuing the
                // example, a first discount of 10 gives 500 - 50 = 450, and a second discount of
                // 10 gives 450 - 45 = 405.
                this.PREZPACK_IMP = this.PRLIPACK_IMP - (this.PRLIPACK_IMP * this.SCOPACK2_ALI / 100);
                // Each user price is PREZPACK_IMP reduced by that user's percentage. With 405 and
                // a user-1 discount of 20, PRUTENZ1_IMP is 405 - 81 = 324. No rounding is applied,
                // and nothing here bounds a discount, so a value above 100 gives a negative price.
                this.PRUTENZ1_IMP = this.PREZPACK_IMP - (this.PREZPACK_IMP * this.SCUTENZ1_ALI / 100);
                // Each channel price is the user price reduced by the user-channel percentage.
                // With 324 and SCUT1CN1_ALI of 50, PRUT1CN1_IMP is 162.
                this.PRUT1CN1_IMP = this.PRUTENZ1_IMP - (this.PRUTENZ1_IMP * this.SCUT1CN1_ALI / 100);
                this.PRUT1CN2_IMP = this.PRUTENZ1_IMP - (this.PRUTENZ1_IMP * this.SCUT1CN2_ALI / 100);
                this.PRUT1CN3_IMP = this.PRUTENZ1_IMP - (this.PRUTENZ1_IMP * this.SCUT1CN3_ALI / 100);
                this.PRUTENZ2_IMP = this.PREZPACK_IMP - (this.PREZPACK_IMP * this.SCUTENZ2_ALI / 100);
                this.PRUT2CN1_IMP = this.PRUTENZ2_IMP - (this.PRUTENZ2_IMP * this.SCUT2CN1_ALI / 100);
                this.PRUT2CN2_IMP = this.PRUTENZ2_IMP - (this.PRUTENZ2_IMP * this.SCUT2CN2_ALI / 100);
                this.PRUT2CN3_IMP = this.PRUTENZ2_IMP - (this.PRUTENZ2_IMP * this.SCUT2CN3_ALI / 100);
                this.PRUTENZ3_IMP = this.PREZPACK_IMP - (this.PREZPACK_IMP * this.SCUTENZ3_ALI / 100);
                this.PRUT3CN1_IMP = this.PRUTENZ3_IMP - (this.PRUTENZ3_IMP * this.SCUT3CN1_ALI / 100);
                this.PRUT3CN2_IMP = this.PRUTENZ3_IMP - (this.PRUTENZ3_IMP * this.SCUT3CN2_ALI / 100);
                this.PRUT3CN3_IMP = this.PRUTENZ3_IMP - (this.PRUTENZ3_IMP * this.SCUT3CN3_ALI / 100);

                //Se mancano utenza allora resetta i vari valori
                if( this.UTENZA1_UID == null )
                {
                    // The prices are computed first and the resets run afterwards, so a missing
                    // user ends with a price of 0 whatever its stored discount was. The discount
                    // is cleared too, so later saves start from 0.
                    this.SCUTENZ1_ALI = 0;
                    this.PRUTENZ1_IMP = 0;
                }
                // A user-channel entry needs both ids. For example, with user 1 set and channel 2
                // null, only the user-1 channel-2 discount, price and corrective become 0, while
                // PRUT1CN1_IMP keeps its computed value.
                if (this.UTENZA1_UID == null || this.CANALE1_UID == null)
                {
                    this.SCUT1CN1_ALI = 0;
                    this.PRUT1CN1_IMP = 0;
                    this.CRUT1CN1_IMP = 0;
                }
                if (this.UTENZA1_UID == null || this.CANALE2_UID == null)
                {
                    this.SCUT1CN2_ALI = 0;
                    this.PRUT1CN2_IMP = 0;
                    this.CRUT1CN2_IMP = 0;
                }
                if (this.UTENZA1_UID == null || this.CANALE3_UID == null)
                {
                    this.SCUT1CN3_ALI = 0;
                    this.PRUT1CN3_IMP = 0;
                    this.CRUT1CN3_IMP = 0;
                }
                // These checks test only for null, so any non-null id counts as present and its
                // prices are kept.
                if (this.UTENZA2_UID == null)
                {
                    this.SCUTENZ2_ALI = 0;
                    this.PRUTENZ2_IMP = 0;
                }
                if (this.UTENZA2_UID == null || this.CANALE1_UID == null)
                {
                    this.SCUT2CN1_ALI = 0;
                    this.PRUT2CN1_IMP = 0;
                    this.CRUT2CN1_IMP = 0;
                }
                if (this.UTENZA2_UID == null || this.CANALE2_UID == null)
                {
                    this.SCUT2CN2_ALI = 0;
                    this.PRUT2CN2_IMP = 0;
                    this.CRUT2CN2_IMP = 0;
                }
                if (this.UTENZA2_UID == null || this.CANALE3_UID == null)
                {
                    this.SCUT2CN3_ALI = 0;
                    this.PRUT2CN3_IMP = 0;
                    this.CRUT2CN3_IMP = 0;
                }
                // Resetting the user-3 price to 0 here does not change the user-3 channel prices
                // already computed from it. Those are cleared only by the checks that follow.
                if (this.UTENZA3_UID == null)
                {
                    this.SCUTENZ3_ALI = 0;
                    this.PRUTENZ3_IMP = 0;
                }
                if (this.UTENZA3_UID == null || this.CANALE1_UID == null)
                {
                    this.SCUT3CN1_ALI = 0;
                    this.PRUT3CN1_IMP = 0;
                    this.CRUT3CN1_IMP = 0;
                }
                if (this.UTENZA3_UID == null || this.CANALE2_UID == null)
                {
                    this.SCUT3CN2_ALI = 0;
                    this.PRUT3CN2_IMP = 0;
                    this.CRUT3CN2_IMP = 0;
                }
                if (this.UTENZA3_UID == null || this.CANALE3_UID == null)
                {
                    this.SCUT3CN3_ALI = 0;
                    this.PRUT3CN3_IMP = 0;
                    this.CRUT3CN3_IMP = 0;
                }
                // Nothing is written to the database here. The recomputed values reach the table
                // only through the update that follows.
                return true;
            }
            catch (Exception err)
            {
                theErrorMessage = new ErrorMessage(err);
                return false;
            }
        }

        /// <summary>
        /// This lists the markets offered for the plan, in the form id and then "code - name". If
        /// the plan is not set, the list is empty and the call succeeds. It reads outside any
        /// transaction.
        /// </summary>
        public bool UIGetListaMercati(object theCustomData, System.Collections.SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaMercati, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                // The list starts empty, so the success paths that skip the lookups still return a
                // non-null list.
                theListaMercati = new List<KeyValuePair<object, string>>();

                SUPP oSupp = null;
                // A package with no plan yet, such as one being filled in, skips the lookup and
                // gets an empty list.
                if (this.IDPIASUP_UID != null)
                {
                    oSupp = new SUPP();
                    oSupp.ID_RGD = this.IDPIASUP_UID;
                    if (!oSupp.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (oSupp != null)
                {
                    DataTable dtMerc = new DataTable();
                    List<SqlParameter> lsPadre = new List<SqlParameter>();
                    // The plan's id is passed to SUP_LISTMERCATIPACKAGEAGG. Unlike the create and
                    // update hooks, this overload takes no transaction.
                    lsPadre.Add(new SqlParameter("@ID_PIANO_SUPPORTO", oSupp.ID_RGD));
                    if (!SqlServerDriver.ReadCustomTable("SUP_LISTMERCATIPACKAGEAGG", lsPadre, out dtMerc, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    foreach (DataRow dr in dtMerc.Rows)
                    {
                        MERC mr_doc = new MERC();
                        // Each result row is loaded into a MERC, so the id and display text come
                        // from the fields that MERC binds.
                        mr_doc.LoadFromDataRow(dr);

                        // The key is the market id and the text is "code - name", for example "IT
                        // - Italy". The rows are added in the order the procedure returns them.
                        theListaMercati.Add(new KeyValuePair<object, string>(mr_doc.ID_RGD, mr_doc.CODICE_TXC + " - " + mr_doc.NOME_TXG));
                    }
                }

                // theDefaultValue stays null, so no market is preselected.
                return true;
            }
            catch (Exception err)
            {
                theErrorMessage = new ErrorMessage(err);
                // On failure both outputs are nulled, so callers must not rely on the list being
                // empty rather than null.
                theListaMercati = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// This lists the suites that can be linked for the market given in theParentKeys. If the
        /// market key or plan is missing, or if the licence plan lookup does not return exactly one
        /// row, the list is empty and the call still succeeds.
        /// </summary>
        public bool UIGetListaSuite(object theCustomData, System.Collections.SortedList theParentKeys,
          out List<KeyValuePair<object, string>> theListaSuite, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaSuite = new List<KeyValuePair<object, string>>();

                // The market comes from the caller's parent keys, not from this instance's
                // IDMERCAT_UID, so the list follows the market currently chosen in the form.
                if (theParentKeys == null || theParentKeys["IDMERCAT_UID"] == null )
                {
                    return true;
                }

                //Leggi Parent
                MERC mr_doc = new MERC();
                // The key value is converted with ToString and read as a MERC. If it does not
                // resolve, the call fails instead of returning an empty list.
                mr_doc.ID_RGD = theParentKeys["IDMERCAT_UID"].ToString();
                if (!mr_doc.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                SUPP oSupp = null;
                if (this.IDPIASUP_UID != null)
                {
                    oSupp = new SUPP();
                    oSupp.ID_RGD = this.IDPIASUP_UID;
                    if (!oSupp.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (oSupp != null)
                {
                    PROD prod = new PROD();
                    // The path to the suites goes plan, then product, then the product's
                    // LICPLAMN_UID, then the licence plan, then that plan's model id.
                    prod.ID_RGD = oSupp.IDPRODOT_UID;
                    if (!prod.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    DataTable dtPiano = new DataTable();
                    List<SqlParameter> lsPadre = new List<SqlParameter>();
                    lsPadre.Add(new SqlParameter("@ID_MODELNUMBER", prod.LICPLAMN_UID));
                    if (!SqlServerDriver.ReadCustomTable("LIC_GETPIANOLICENZAFROMMODEL", lsPadre, out dtPiano, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // Zero matches, or more than one, leaves the list empty instead of choosing a
                    // plan.
                    if (dtPiano.Rows.Count == 1)
                    {
                        PLAN plan = new PLAN();
                        // Only the id column "ID_______RGD" is taken from the lookup row, and the
                        // full PLAN is read again by that id.
                        plan.ID_RGD = dtPiano.Rows[0]["ID_______RGD"].ToString();
                        if (!plan.Read(out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // SUITE ASSOCIABILI AL PACKAGE
                        DataTable dtSuite = new DataTable();
                        List<SqlParameter> lsSuite = new List<SqlParameter>();
                        // The suite query is filtered by both the licence plan's model id and the
                        // chosen market's id.
                        lsSuite.Add(new SqlParameter("@ID_MODELNUMBER_PLAN", plan.IDMODNUM_UID));
                        lsSuite.Add(new SqlParameter("@ID_MERCATO_PACKAGE", mr_doc.ID_RGD));
                        if (!SqlServerDriver.ReadCustomTable("SUP_LISTSUITEFORPACKAGE", lsSuite, out dtSuite, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        bool suiteTrovata = false;
                        foreach (DataRow dr in dtSuite.Rows)
                        {
                            // Both columns are converted with ToString, so the list keys here are
                            // strings. The text comes from the column NomeSuiteDaAssociare rather
                            // than from a SUIT read.
                            string idRgd = dr["ID_______RGD"].ToString();
                            string nome = dr["NomeSuiteDaAssociare"].ToString();
                            theListaSuite.Add(new KeyValuePair<object, string>(idRgd, nome));
                            // The id comparison ignores case, so the current suite is recognised
                            // even when the two ids differ in letter case.
                            if (this.IDSUIT_UID != null && this.IDSUIT_UID.ToLower() == idRgd.ToLower() )
                            {
                                suiteTrovata = true;
                            }
                        }

                        // The suite already linked is added even when the query no longer returns
                        // it, so the current value can still be shown and kept.
                        if(this.IDSUIT_UID != null && !suiteTrovata)
                        {
                            SUIT sui = new SUIT();
                            sui.ID_RGD = this.IDSUIT_UID;
                            if (!sui.Read(out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // The extra entry is appended after the query results and uses the
                            // suite's NOME_TXG as its text.
                            theListaSuite.Add(new KeyValuePair<object, string>(sui.ID_RGD, sui.NOME_TXG));
                        }
                    }
                }

                // Every skipped lookup still ends here with success and whatever entries have been
                // collected so far.
                return true;
            }
            catch (Exception err)
            {
                theErrorMessage = new ErrorMessage(err);
                theListaSuite = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Each number is returned only when its id is set. An id that is not set leaves that
        /// output null without causing an error.
        /// </summary>
        public bool GetModelAndPartNumber(out string theModelNumber, out string thePartNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theModelNumber = null;
                thePartNumber = null;

                // The model and part are read without a transaction, each by its stored id.
                if (this.IDMODNUM_UID != null)
                {
                    MODL modl = new MODL();
                    modl.ID_RGD = this.IDMODNUM_UID;
                    if (!modl.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // Only the model number is returned, not the model id.
                    theModelNumber = modl.MODLNUMB_TXC;
                }

                if(this.IDPARTNU_UID != null)
                {
                    PART part = new PART();
                    part.ID_RGD = this.IDPARTNU_UID;
                    if (!part.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // If the model read succeeded but this read fails, the catch below nulls both
                    // outputs, so a caller never receives one number without the other after a
                    // failure.
                    thePartNumber = part.PARTNUMB_TXC;
                }
                // Both ids set gives both numbers, and neither set gives two nulls, and both cases
                // return true.
                return true;
            }
            catch (Exception err)
            {
                theErrorMessage = new ErrorMessage(err);
                theModelNumber = null;
                thePartNumber = null;
                return false;
            }
        }

    }

}
