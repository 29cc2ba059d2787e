/*
 * Maps a support plan row of MDL_SUP_SUPP tied to a product (PROD) and a model (MODL), and keeps a
 * hidden phantom model in step with it. On creation it reads the product and its model, creates a
 * new MODL from this plan's model number and name, adds a phantom PART linking the product's model
 * to it, then points IDMODNUM_UID at the new model. On deletion it clears the product's
 * SUPPLAMN_UID and removes that PART and model. The three UIGetLista methods fill picker lists
 * from custom-table queries, two driven by the cmbMERCATO parent key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.PSW.Classes;

namespace Beltevan.SDK.Core.Modules.SUP.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-SUP-SUPP")]
    [TableBinding(@"MDL_SUP_SUPP", false, true, false)]
    public class SUPP : BoundEntity
    {
        /// <summary>
        /// Whatever value is set before creation is replaced in OnBeforeCreate by the id of the
        /// phantom model, and OnAfterDelete later deletes the model this field names.
        /// </summary>
        [FieldBinding(@"IDMODNUM_UID", null, false, false, "Id Model Number")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(MODL))]
        [PartNumber("HN8366YD")]
        public string IDMODNUM_UID;
        
        /// <summary>
        /// Must name a readable PROD: creation and deletion both read it and stop with the read's
        /// error if that fails.
        /// </summary>
        [FieldBinding(@"IDPRODOT_UID", null, false, false, "Id Prodotto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PROD))]
        [PartNumber("HN7366YD")]
        public string IDPRODOT_UID;
        
        [FieldBinding(@"NOME_____TXG", null, true, true, "Nome del Piano di Supporto")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("PN1366DD")]
        public string NOME_TXG;
        
        [FieldBinding(@"SUPPERCH_TXG", null, true, true, "Percorso della Chiave Privata per l'XML della Sottoscrizione")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("RN6366HD")]
        public string SUPPERCH_TXG;
        
        [FieldBinding(@"SUPIMMRP_FLG", null, true, true, "File Immagine per il Report Sottoscrizione")]
        [FieldRuleString("FLG", false, null)]
        [PartNumber("RN7366HD")]
        public string SUPIMMRP_FLG;
        
        /// <summary>
        /// Used twice on creation: whole as the phantom model's number and, with its last four
        /// characters removed, as the part's MODLNMID_TXC, so it needs at least four characters.
        /// </summary>
        [FieldBinding(@"MODLNUMB_TXC", null, false, false, "Model Number")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("HN6366YD")]
        public string MODLNUMB_TXC;
        
        /// <summary>
        /// Returns true without calling base.OnBeforeCreate once the phantom MODL and PART exist;
        /// any read or create failure is thrown, caught below and returned as false with its
        /// message.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PROD aPROD = new PROD();
                aPROD.ID_RGD = this.IDPRODOT_UID;
                if (!aPROD.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                #region Modello nascosto del Piano di Supporto
                MODL aMODL = new MODL();
                // The product's own model is read first so its id can become the part's
                // IDMODNUM_UID.
                aMODL.ID_RGD = aPROD.IDMODNUM_UID;
                if (!aMODL.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                // The phantom model takes this plan's model number and name; it is created before
                // the part because the part stores its number and id.
                MODL aMODLPhanto = new MODL();
                aMODLPhanto.MODLNUMB_TXC = this.MODLNUMB_TXC;
                aMODLPhanto.NOME_TXG = this.NOME_TXG;

                if (aMODLPhanto.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) { throw new ErrorMessageException(theErrorMessage); }

                PART aPART = new PART();
                // Example: a model number 'ABC-0001' (8 characters) becomes 'ABC-' after
                // Remove(4); a value shorter than four characters throws
                // ArgumentOutOfRangeException and a null one NullReferenceException, both ending
                // in false.
                aPART.MODLNMID_TXC = this.MODLNUMB_TXC.Remove(this.MODLNUMB_TXC.Length - 4);
                aPART.NOME_TXG = this.NOME_TXG;
                aPART.ISPHANTO_SNG = true;
                aPART.ISABSTRA_SNG = false;
                aPART.ISCHECKE_SNG = false;
                aPART.REFMODID_TXC = aMODLPhanto.MODLNUMB_TXC;
                aPART.IDMODNUM_UID = aMODL.ID_RGD;
                aPART.IDMODREF_UID = aMODLPhanto.ID_RGD;

                if (aPART.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) { throw new ErrorMessageException(theErrorMessage); }
                // Set last so the saved plan refers to the phantom model rather than to the
                // product's model read above.
                this.IDMODNUM_UID = aMODLPhanto.ID_RGD;
                #endregion

                return true;
            }
            catch (Exception theEX)
            {
                theErrorMessage = new ErrorMessage(theEX);
                return false;
            }
        }

        /// <summary>
        /// Undoes OnBeforeCreate: the product first loses its SUPPLAMN_UID link, then parts whose
        /// IDMODREF_UID names the phantom model are deleted, and only then the model itself, so no
        /// part is left pointing at a removed model. The result of the final model delete is
        /// returned directly.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Pulizia Prodotto
                PROD aPROD = new PROD();
                aPROD.ID_RGD = this.IDPRODOT_UID;
                if (!aPROD.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                aPROD.SUPPLAMN_UID = null;
                if (aPROD.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) { throw new ErrorMessageException(theErrorMessage); }
                #endregion

                #region Pulizia Modell Phanto
                MODL aMODL = new MODL();
                // Only the id is set on aMODL and it is not read here; it serves as the parent key
                // for the part delete and as the row deleted at the end.
                aMODL.ID_RGD = this.IDMODNUM_UID;
                PART aPART = new PART();
                if (!aPART.Delete(theSqlTransaction, new BoundEntity.ParentReference(aMODL, @"IDMODREF_UID"), out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                #endregion

                // The cast fixes which Delete overload the null argument binds to.
                return aMODL.Delete(theSqlTransaction, (BoundEntity.ParentReference)null, out theErrorMessage);
            }
            catch (Exception theEX)
            {
                theErrorMessage = new ErrorMessage(theEX);
                return false;
            }
        }

        /// <summary>
        /// Returns an empty list with true when the plan has no product or no ID_RGD. The product
        /// read only confirms that it can be read; its fields are not used.
        /// </summary>
        public bool UIGetListaMercati(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaMercati, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaMercati = new List<KeyValuePair<object, string>>();

                PROD aPROD = null;
                if (this.IDPRODOT_UID != null)
                {
                    aPROD = new PROD();
                    aPROD.ID_RGD = this.IDPRODOT_UID;
                    if (!aPROD.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                }

                if (aPROD != null && this.ID_RGD != null)
                {
                    DataTable aDataTable = new DataTable();
                    List<SqlParameter> aSQLParams = new List<SqlParameter>();
                    aSQLParams.Add(new SqlParameter(@"@ID_PIANO_SUPPORTO", this.ID_RGD));

                    if (!SqlServerDriver.ReadCustomTable(@"SUP_REPORTLISTINOFILTROMERCATI", aSQLParams, out aDataTable, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    foreach (DataRow aDataRow in aDataTable.Rows)
                    {
                        MERC aMERC = new MERC();
                        aMERC.LoadFromDataRow(aDataRow);
                        // Labels join code and name, e.g. code 'M01' and name 'Nord' give 'M01 -
                        // Nord'; the key stays the market id.
                        theListaMercati.Add(new KeyValuePair<object, string>(aMERC.ID_RGD, aMERC.CODICE_TXC + " - " + aMERC.NOME_TXG));
                    }
                }

                return true;
            }
            catch (Exception theEX)
            {
                theErrorMessage = new ErrorMessage(theEX);
                theListaMercati = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Depends on the market chosen in the cmbMERCATO entry of theParentKeys; without parent
        /// keys or that entry it returns an empty list with true. The market is read before
        /// querying, so a failed read ends in false with the read's error.
        /// </summary>
        public bool UIGetListaCanali(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaCanali, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaCanali = new List<KeyValuePair<object, string>>();

                if (theParentKeys == null || theParentKeys["cmbMERCATO"] == null)
                {
                    return true;
                }

                MERC aMERC = new MERC();
                // ToString turns whatever object the picker stored into the market id string.
                aMERC.ID_RGD = theParentKeys["cmbMERCATO"].ToString();
                if (!aMERC.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                DataTable aDataTable = new DataTable();
                List<SqlParameter> aSQLParams = new List<SqlParameter>();
                aSQLParams.Add(new SqlParameter(@"@ID_MERCATO", aMERC.ID_RGD));

                if (!SqlServerDriver.ReadCustomTable(@"SUP_REPORTLISTINOFILTROCANALI", aSQLParams, out aDataTable, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                foreach (DataRow aDataRow in aDataTable.Rows)
                {
                    CANA aCANA = new CANA();
                    aCANA.LoadFromDataRow(aDataRow);
                    theListaCanali.Add(new KeyValuePair<object, string>(aCANA.ID_RGD, aCANA.NOME_TXG));
                }

                return true;
            }
            catch (Exception theEX)
            {
                theErrorMessage = new ErrorMessage(theEX);
                theListaCanali = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Mirrors UIGetListaCanali but runs SUP_REPORTLISTINOFILTROUTENZE and loads UTEN rows; it
        /// likewise needs the cmbMERCATO entry and returns an empty list without it.
        /// </summary>
        public bool UIGetListaUtenze(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaUtenze, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaUtenze = new List<KeyValuePair<object, string>>();

                if (theParentKeys == null || theParentKeys["cmbMERCATO"] == null)
                {
                    return true;
                }

                MERC aMERC = new MERC();
                aMERC.ID_RGD = theParentKeys["cmbMERCATO"].ToString();
                if (!aMERC.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                DataTable aDataTable = new DataTable();
                List<SqlParameter> aSQLParams = new List<SqlParameter>();
                aSQLParams.Add(new SqlParameter(@"@ID_MERCATO", aMERC.ID_RGD));

                if (!SqlServerDriver.ReadCustomTable(@"SUP_REPORTLISTINOFILTROUTENZE", aSQLParams, out aDataTable, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                foreach (DataRow aDataRow in aDataTable.Rows)
                {
                    UTEN aUTEN = new UTEN();
                    aUTEN.LoadFromDataRow(aDataRow);
                    // Unlike the market list, labels here are the name alone.
                    theListaUtenze.Add(new KeyValuePair<object, string>(aUTEN.ID_RGD, aUTEN.NOME_TXG));
                }

                return true;
            }
            catch (Exception theEX)
            {
                theErrorMessage = new ErrorMessage(theEX);
                theListaUtenze = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
