/*
 * Links an ATTI record to a PACK record with a quantity, and keeps a phantom PART and the package
 * in step with that link. OnBeforeCreate reads the package, the activity and the MODL of each,
 * creates a PART named after both, and stores its id in IDPARTNM_UID. After a create, update or
 * delete, AggiornaListino rereads the package, has it recompute and saves it; a delete also
 * removes the PART when no SERL row refers to it. Every handler passes the caller's SqlTransaction
 * through, so all reads and writes share it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using MODL = Beltevan.SDK.Core.Modules.PDM.Classes.MODL;

namespace Beltevan.SDK.Core.Modules.SUP.Classes
{
    /// <summary>
    /// Each instance is one row of MDL_SUP_PAAT bound through BoundEntity; the three id fields
    /// point at parent ATTI, PACK and PART rows.
    /// </summary>
    [TableBinding("MDL_SUP_PAAT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SUP-PAAT")]
    public class PAAT : BoundEntity
    {
        #region Fields
        /// <summary>
        /// Id of the ATTI record; OnBeforeCreate reads it to name the PART and pick its reference
        /// MODL, and UIGetListaAttivita makes sure it appears in the choice list.
        /// </summary>
        [PartNumber("KN9366YD")]
        [FieldBinding("IDATTIV__UID", null, false, true, "Id Attività")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(ATTI))]
        public string IDATTIV_UID; // Attivita

        /// <summary>
        /// Id of the PACK this link belongs to; every handler and UIGetListaAttivita start from it,
        /// so it must point at a readable PACK before create, update or delete.
        /// </summary>
        [PartNumber("KN8366YD")]
        [FieldBinding("IDPACK___UID", null, false, false, "Id Package")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(PACK))]
        public string IDPACK_UID; // PIANO SUPPORTO

        /// <summary>
        /// OnBeforeCreate overwrites this with the id of the PART it creates, and OnAfterDelete
        /// uses it to find that PART again.
        /// </summary>
        [PartNumber("KN7366YD")]
        [FieldBinding("IDPARTNM_UID", null, false, false, "Id Part Number")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(PART))]
        public string IDPARTNM_UID; // PART NUMBER

        [PartNumber("YN0366DD")]
        [FieldBinding("QUANTITA_ING", null, true, true, "Quantità")]
        [FieldRuleNumeric("ING", 0)]
        public long QUANTITA_ING;
        #endregion

        #region Event Handlers
        /// <summary>
        /// Four reads come first, in a fixed order because each uses an id from the one before: the
        /// PACK, the PACK's MODL, the ATTI, then the ATTI's MODL. Any failed read throws, so no
        /// PART is created unless all four succeed.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PACK laPACK = new PACK();
                laPACK.ID_RGD = IDPACK_UID;
                if (!laPACK.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                MODL laMODL = new MODL();
                laMODL.ID_RGD = laPACK.IDMODNUM_UID;
                if (!laMODL.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                ATTI laATTI = new ATTI();
                laATTI.ID_RGD = IDATTIV_UID;
                if (!laATTI.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                MODL laMODL2 = new MODL();
                laMODL2.ID_RGD = laATTI.IDMODNUM_UID;
                if (!laMODL2.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                #region Aggiorno Part Number
                PART laPART = new PART();
                // The PART is filed under the package's MODL number, while REFMODID_TXC and
                // IDMODREF_UID point to the activity's MODL.
                laPART.MODLNMID_TXC = laMODL.MODLNUMB_TXC;
                // For an ATTI named Setup and a PACK named Basic, the PART is named "Setup in
                // Basic".
                laPART.NOME_TXG = laATTI.NOME_TXG + " in " + laPACK.NOME_TXG;
                laPART.ISPHANTO_SNG = true;
                laPART.ISABSTRA_SNG = false;
                laPART.ISCHECKE_SNG = false;
                laPART.REFMODID_TXC = laMODL2.MODLNUMB_TXC;
                laPART.IDMODNUM_UID = laPACK.IDMODNUM_UID;
                laPART.IDMODREF_UID = laMODL2.ID_RGD;
                if (laPART.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);
                // Copies the new PART's id into this link so OnAfterDelete can find it later.
                IDPARTNM_UID = laPART.ID_RGD;
                #endregion

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including the ErrorMessageException thrown on a failed step,
                // becomes the out ErrorMessage with a false return, so the caller gets a result
                // instead of an exception.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// After a create, refreshes the package through AggiornaListino; theNeedReload is left
        /// untouched.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Aggiorno Listino
                if (!AggiornaListino(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                #endregion

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Same package refresh as OnAfterCreate, run after an update of the link.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Aggiorno Listino
                if (!AggiornaListino(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                #endregion

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Removes the PART made for this link only when nothing else uses it, then refreshes the
        /// package.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Aggiorno Part Number
                // Eliminazione Part Association
                PART laPART = new PART();
                laPART.ID_RGD = IDPARTNM_UID;
                if (!laPART.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                SERL laSERL = new SERL();
                DataTable dt = new DataTable();
                // Reads into dt every SERL row whose IDPARTNM_UID refers to this PART.
                if (!laSERL.Read(new ParentReference(laPART, "IDPARTNM_UID"), dt, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // With one or more SERL rows the PART is kept, so deleting a link never removes a
                // PART that SERL rows still reference.
                if (dt.Rows.Count == 0)
                {
                    if (!laPART.Delete(theSqlTransaction, null, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                #endregion

                #region Aggiorno Listino
                // The package is refreshed whether or not the PART was deleted.
                if (!AggiornaListino(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                #endregion

                return true;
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
        /// Shared by the three after-handlers. It rereads the PACK from IDPACK_UID in the same
        /// transaction, asks it to recompute through PACK.AggiornaListino, then saves it with
        /// Update; without the Update, the recomputed values would stay only on the in-memory PACK.
        /// </summary>
        private bool AggiornaListino(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PACK laPACK = new PACK();
                laPACK.ID_RGD = IDPACK_UID;
                if (!laPACK.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                if (!laPACK.AggiornaListino(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                if (laPACK.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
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

        #region UI Handlers
        /// <summary>
        /// Fills theListaAttivita with (id, name) pairs for a selection list; theDefaultValue is
        /// always null on return. With no IDPACK_UID the list stays empty and the method still
        /// returns true. These reads run without a transaction.
        /// </summary>
        public bool UIGetListaAttivita(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, string>> theListaAttivita, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaAttivita = new List<KeyValuePair<object, string>>();

                PACK laPACK = null;
                if (IDPACK_UID != null)
                {
                    laPACK = new PACK();
                    laPACK.ID_RGD = IDPACK_UID;
                    if (!laPACK.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                
                if (laPACK != null)
                {
                    #region Attivita
                    DataTable laDataTable = new DataTable();
                    List<SqlParameter> laListSqlParameter = new List<SqlParameter>();
                    // The package id and its IDPIASUP_UID are the two parameters of the custom
                    // read named SUP_LISTATTIVITAPACKAGEAGG.
                    laListSqlParameter.Add(new SqlParameter("@ID_PACKAGE", laPACK.ID_RGD));
                    laListSqlParameter.Add(new SqlParameter("@ID_PIANO_SUPPORTO", laPACK.IDPIASUP_UID));
                    if (!SqlServerDriver.ReadCustomTable("SUP_LISTATTIVITAPACKAGEAGG", laListSqlParameter, out laDataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    bool found = false;
                    foreach (DataRow laRow in laDataTable.Rows)
                    {
                        ATTI laATTI = new ATTI();
                        // Each row is loaded into an ATTI so that its ID_RGD and NOME_TXG become
                        // one list entry.
                        laATTI.LoadFromDataRow(laRow);
                        theListaAttivita.Add(new KeyValuePair<object, string>(laATTI.ID_RGD, laATTI.NOME_TXG));
                        // Ids are compared after ToLower, so an id that differs only in letter
                        // case still counts as found.
                        if (IDATTIV_UID != null)
                            if (IDATTIV_UID.ToLower() == laATTI.ID_RGD.ToLower())
                                found = true;
                    }
                    // If the current activity was not among the rows, it is read on its own and
                    // appended at the end, so a saved link always shows its activity even when the
                    // query does not return it.
                    if (IDATTIV_UID != null)
                        if (!found)
                        {
                            ATTI laATTI = new ATTI();
                            laATTI.ID_RGD = IDATTIV_UID;
                            if (!laATTI.Read(out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            theListaAttivita.Add(new KeyValuePair<object, string>(laATTI.ID_RGD, laATTI.NOME_TXG));
                        }
                    #endregion
                }

                return true;
            }
            catch (Exception ex)
            {
                // On failure, theListaAttivita becomes null rather than an empty list, and
                // theDefaultValue is reset too.
                theErrorMessage = new ErrorMessage(ex);
                theListaAttivita = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion
    }
}
