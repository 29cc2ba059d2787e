/*
 * Maps a licence plan record to table MDL_LIC_PLAN and ties it to a product (PROD) and a model
 * number (MODL). Before the plan is inserted, its create hook uses the caller's transaction to
 * read the product and that product's model number, create a new MODL from the plan's own model
 * number and name, and then create a PART that links the product's model number to the new one.
 * The delete hook undoes those steps in reverse order. Three UI helpers return id/label pairs for
 * dropdowns: markets for this plan, and CANA or UTEN rows for the market picked in the
 * "cmbMERCATO" parent key, each read through a named custom table query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Modules.PSW.Classes;
using Beltevan.SDK.Core.Modules.COM.Classes;

namespace Beltevan.SDK.Core.Modules.LIC.Classes
{
    /// <summary>
    /// ParentBinding on IDMODNUM_UID and IDPRODOT_UID ties those fields to MODL and PROD rows;
    /// IDMODNUM_UID is overwritten by OnBeforeCreate, so a value set by the caller before creation
    /// is not kept.
    /// </summary>
    [TableBinding("MDL_LIC_PLAN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-LIC-PLAN")]
    public class PLAN : BoundEntity
    {
        #region === Field Bindings ===
        //IDMODNUM_UID
        [FieldBinding("IDMODNUM_UID", null, false, false, "Id Model Number"), FieldRuleString("UID", true), ParentBinding(typeof(MODL)), PartNumber("DN3366YD")]
        public string IDMODNUM_UID;
        //IDPRODOT_UID
        [FieldBinding("IDPRODOT_UID", null, false, false, "Id Prodotto"), FieldRuleString("UID", true), ParentBinding(typeof(PROD)), PartNumber("DN4366YD")]
        public string IDPRODOT_UID;
        //NOME_TXG
        [FieldBinding("NOME_____TXG", null, true, true, "Nome del Piano di Licenza"), FieldRuleString("TXG"), PartNumber("EN9366BD")]
        public string NOME_TXG;
        //LICIMMRP_FLG
        [FieldBinding("LICIMMRP_FLG", null, true, true, "File Immagine per il Report Licenza"), FieldRuleString("FLG", false), PartNumber("RN5366HD")]
        public string LICIMMRP_FLG;
        //MODLNUMB_TXC
        [FieldBinding("MODLNUMB_TXC", null, false, false, "Model Number"), FieldRuleString(0, 50), PartNumber("DN2366YD")]
        public string MODLNUMB_TXC;
        //LICPERCH_TXG
        [FieldBinding("LICPERCH_TXG", null, true, true, "Percorso della Chiave Privata per l'XML della Licenza"), FieldRuleString("TXG", false), PartNumber("RN4366HD")]
        public string LICPERCH_TXG;
        #endregion

        #region === Business Event Binding ===
        /// <summary>
        /// Runs before the plan row is written and shares theSqlTransaction with every read and
        /// create below; any failing step stops the sequence, and the hook returns false with the
        /// error message.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                //Verifico il prodotto a cui si sta agganciando il piano di licenza
                PROD theProd = new PROD();
                // The product must exist: a failed Read is thrown and turned into a false result
                // by the catch.
                theProd.ID_RGD = this.IDPRODOT_UID;
                if (!theProd.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Verifico il model number del prodotto a cui si sta agganciando il piano di licenza
                MODL theMODL = new MODL();
                // Uses the product's model number, not this.IDMODNUM_UID, which is only assigned
                // at the end.
                theMODL.ID_RGD = theProd.IDMODNUM_UID;
                if (!theMODL.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Creo un nuovo model number per il piano di licenza
                MODL theNewMODL = new MODL();
                // The new model number takes the plan's MODLNUMB_TXC and NOME_TXG as given.
                theNewMODL.MODLNUMB_TXC = this.MODLNUMB_TXC;
                theNewMODL.NOME_TXG = this.NOME_TXG;
                if (theNewMODL.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                //Creo il modulo con il medesimo seriale del model number e con il medesimo nome del model number e lo specializzo come FISICO
                PART thePART = new PART();
                // Drops the last four characters, e.g. "ABCD-0001" (length 9) becomes "ABCD-"; a
                // value shorter than four characters or null throws, and the catch reports it as
                // the create error.
                thePART.MODLNMID_TXC = this.MODLNUMB_TXC.Remove(this.MODLNUMB_TXC.Length - 4);
                thePART.NOME_TXG = this.NOME_TXG;
                thePART.ISPHANTO_SNG = false;
                thePART.ISABSTRA_SNG = false;
                thePART.ISCHECKE_SNG = false;
                thePART.REFMODID_TXC = theNewMODL.MODLNUMB_TXC;
                // IDMODNUM_UID points to the product's model number and IDMODREF_UID to the new
                // one; OnAfterDelete later finds this part through IDMODREF_UID.
                thePART.IDMODNUM_UID = theMODL.ID_RGD;
                thePART.IDMODREF_UID = theNewMODL.ID_RGD;
                if (thePART.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                // Set only after every create succeeds, so the plan row that is inserted points at
                // the MODL made for it.
                this.IDMODNUM_UID = theNewMODL.ID_RGD;

                return true;
            }
            catch (Exception ex)
            {
                // Catches the ErrorMessageException thrown above as well as runtime errors, so
                // callers always get false plus a message and never an exception.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Reverses OnBeforeCreate after the plan row is gone: it detaches the product, removes the
        /// linking parts and then deletes the plan's MODL, all in the same transaction.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                UpdateResult theOOR;

                //Leggo il prodotto relativo
                PROD theProd = new PROD();
                theProd.ID_RGD = this.IDPRODOT_UID;

                if (!theProd.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Only the product's link to the plan is cleared; the product row itself is
                // updated, not deleted.
                theProd.LICPLAMN_UID = null;

                if ((theOOR = theProd.Update(theSqlTransaction, out theErrorMessage)) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                // Only the id is set, because the MODL is used purely as a key for the part delete
                // and its own delete.
                MODL theMODL = new MODL();
                theMODL.ID_RGD = this.IDMODNUM_UID;

                PART thePSWP = new PART();
                // Deletes every PART whose IDMODREF_UID equals the plan's model number, which
                // includes the one created in OnBeforeCreate; this runs before the MODL delete.
                if (!thePSWP.Delete(theSqlTransaction, new BoundEntity.ParentReference(theMODL, "IDMODREF_UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The result of deleting the MODL becomes the hook's result.
                return theMODL.Delete(theSqlTransaction, null, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Trova la lista dei mercati relazionati al piano di licenza
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaMercati"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaMercati(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaMercati, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaMercati = new List<KeyValuePair<object, string>>();

                PROD theProd = null;
                // With no product id the product stays null and the method returns an empty list
                // as success.
                if (this.IDPRODOT_UID != null)
                {
                    //Trovo il prodotto
                    theProd = new PROD();
                    theProd.ID_RGD = this.IDPRODOT_UID;
                    if (!theProd.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                // A plan without ID_RGD (not yet saved) also yields an empty list; the product
                // read above serves only as an existence check.
                if (theProd != null && this.ID_RGD != null)
                {
                    DataTable theDataTable = new DataTable();

                    List<SqlParameter> theParams = new List<SqlParameter>();
                    // The market query is keyed by the plan id, not by the product.
                    theParams.Add(new SqlParameter("@ID_PIANO_LICENZA", this.ID_RGD));

                    if (!SqlServerDriver.ReadCustomTable("LIC_REPORTLISTINOFILTROMERCATI", theParams, out theDataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow theDataRow in theDataTable.Rows)
                    {
                        MERC theMERC = new MERC();
                        theMERC.LoadFromDataRow(theDataRow);
                        // Label is code and name joined by " - ", e.g. code "IT" and name "Italia"
                        // give "IT - Italia".
                        theListaMercati.Add(new KeyValuePair<object, string>(theMERC.ID_RGD, theMERC.CODICE_TXC + " - " + theMERC.NOME_TXG));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                // On failure both outputs are nulled, so the caller never sees a half-filled list.
                theListaMercati = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Trova la lista dei canali associati al mercato selezionato
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaCanali"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaCanali(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaCanali, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaCanali = new List<KeyValuePair<object, string>>();
                // No selected market (or no parent keys) is not an error: an empty list is
                // returned with true.
                if (theParentKeys == null || theParentKeys["cmbMERCATO"] == null)
                    return true;

                //Recupero il mercato selezionato
                MERC theMERC = new MERC();
                // The dropdown value is converted with ToString, and the market must exist or the
                // method fails.
                theMERC.ID_RGD = theParentKeys["cmbMERCATO"].ToString();
                if (!theMERC.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                DataTable theDataTable = new DataTable();

                List<SqlParameter> theParams = new List<SqlParameter>();
                theParams.Add(new SqlParameter("@ID_MERCATO", theMERC.ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("LIC_REPORTLISTINOFILTROCANALI", theParams, out theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    CANA theCANA = new CANA();
                    theCANA.LoadFromDataRow(theDataRow);
                    // Channel labels use the name only, without the code prefix used for markets.
                    theListaCanali.Add(new KeyValuePair<object, string>(theCANA.ID_RGD, theCANA.NOME_TXG));
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaCanali = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Trova la lista delle utenze associate al mercato selezionato
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaUtenze"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaUtenze(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaUtenze, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaUtenze = new List<KeyValuePair<object, string>>();
                // Same guard as the channel list: without a selected market the result is an empty
                // list and true.
                if (theParentKeys == null || theParentKeys["cmbMERCATO"] == null)
                    return true;

                //Recupero il mercato selezionato
                MERC theMERC = new MERC();
                theMERC.ID_RGD = theParentKeys["cmbMERCATO"].ToString();
                if (!theMERC.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                DataTable theDataTable = new DataTable();

                List<SqlParameter> theParams = new List<SqlParameter>();
                theParams.Add(new SqlParameter("@ID_MERCATO", theMERC.ID_RGD));

                // Differs from UIGetListaCanali only in the query name and the entity loaded from
                // each row.
                if (!SqlServerDriver.ReadCustomTable("LIC_REPORTLISTINOFILTROUTENZE", theParams, out theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    UTEN theUTEN = new UTEN();
                    theUTEN.LoadFromDataRow(theDataRow);
                    theListaUtenze.Add(new KeyValuePair<object, string>(theUTEN.ID_RGD, theUTEN.NOME_TXG));
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaUtenze = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
