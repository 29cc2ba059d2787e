/*
 * Stores a release note for a product version and keeps a model and a phantom part of its own in
 * step with the note. On create, OnBeforeCreate reads the version and the version's model. It
 * scans that model's parts for references that carry the version's "-NOTARIL-" prefix to pick a
 * sequence number. It then creates a new MODL and a PART that links the version's model to it, and
 * saves the generated number and the new model's id on the note. On delete, OnBeforeDelete clears
 * the child rows and unlinks the EVEN rows, and OnAfterDelete then removes the note's model and
 * the parts that point at it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using System;
using CRM = Beltevan.SDK.Core.Modules.CRM;
using PDM = Beltevan.SDK.Core.Modules.PDM;
using PSW = Beltevan.SDK.Core.Modules.PSW;
using SEC = Beltevan.SDK.Core.Modules.SEC;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-NRIL")]
    [TableBinding("MDL_PSW_NRIL", false, true, false)]
    public class NRIL : BoundEntity
    {
        #region Fields Bindings

        /// <summary>
        /// Version the note belongs to. OnBeforeCreate reads this version first, and its
        /// MODELNUM_TXC, IDMODNUM_UID and NOME_TXG drive the generated number, the parent model and
        /// the default title.
        /// </summary>
        [FieldBinding("IDVERS___UID", null, false, true, "Id Versione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(VERS))]
        [PartNumber("UN3366WD")]
        public string IDVERS_UID;

        /// <summary>
        /// Any value set before create is replaced by the ID_RGD of the model that OnBeforeCreate
        /// creates; OnAfterDelete reads it back to find that model and the parts referencing it.
        /// </summary>
        [FieldBinding("IDMODNUM_UID", null, false, false, "Id Model Number")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(MODL))]
        [PartNumber("XN7366WD")]
        public string IDMODNUM_UID;

        [FieldBinding("TIPO_____TXG", null, true, true, "Tipo")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("FN7366CD")]
        public string TIPO_TXG;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", true, null)]
        [PartNumber("GN0366CD")]
        public string TESTO_TXX;

        /// <summary>
        /// Filled in OnBeforeCreate with the generated number, for example "P1-NOTARIL-00002" for a
        /// version whose MODELNUM_TXC is "P1".
        /// </summary>
        [FieldBinding("MODLNUMB_TXC", null, false, false, "Model Number")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("UN1366WD")]
        public string MODLNUMB_TXC;

        /// <summary>
        /// When left null, OnBeforeCreate sets it to "Nota di rilascio della " plus the version's
        /// NOME_TXG; it also becomes NOME_TXG of the new model and part.
        /// </summary>
        [FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("FN9366CD")]
        public string TITOLO_TXG;

        #endregion

        #region ERP Actions

        /// <summary>
        /// Uses only the type and the title: TIPO_TXG "Correzione" and TITOLO_TXG "Login" give
        /// "Tipo: Correzione - Titolo: Login", and a null field becomes an empty segment.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            bool function_return_value;

            try
            {
                theSummaryText = $"Tipo: {TIPO_TXG} - Titolo: {TITOLO_TXG}";
                theErrorMessage = null;
                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                theSummaryText = null;
                function_return_value = false;
                return function_return_value;
            }
        }

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The version must exist. A failed Read is rethrown, so the catch returns false
                // before any model or part is created.
                var VERS = new VERS() { ID_RGD = IDVERS_UID };
                if (!VERS.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The parent is the version's own model, not this note's IDMODNUM_UID, which is
                // overwritten further down.
                var MODL = new MODL() { ID_RGD = VERS.IDMODNUM_UID };
                if (!MODL.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                var PART = new PART();
                var Tablet = new DataTable();
                // Loads every PART whose IDMODNUM_UID points at the version's model; these rows
                // are scanned for earlier notes of the same version.
                if(!PART.Read(new ParentReference(MODL, "IDMODNUM_UID"), Tablet, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Each matching part first raises the counter to its suffix if that is larger,
                // then adds one. Suffixes 00001 and 00002 in that order give 1+1=2, then 2+1=3, so
                // the new note gets 3. A suffix that is not an integer makes Convert.ToInt32 throw
                // and the whole create fail.
                var iProgrEverb = 0;
                foreach (DataRow Record in Tablet.Rows)
                {
                    var Part = new PART();
                    Part.LoadFromDataRow(Record);

                    var iPosInizio = Part.REFMODID_TXC;
                    // Parts with a null reference, or with any other prefix, do not move the
                    // counter.
                    if (iPosInizio != null && iPosInizio.StartsWith(VERS.MODELNUM_TXC + "-NOTARIL-"))
                    {
                        iPosInizio = iPosInizio.Remove(0, (VERS.MODELNUM_TXC + "-NOTARIL-").Length);
                        if (Convert.ToInt32(iPosInizio) > iProgrEverb)
                            iProgrEverb = Convert.ToInt32(iPosInizio);

                        iProgrEverb += 1;
                    }
                }

                // When no earlier note exists the counter is still 0, so the first note of a
                // version gets number 1.
                if (iProgrEverb == 0)
                    iProgrEverb += 1;

                if (TITOLO_TXG == null)
                    TITOLO_TXG = $"Nota di rilascio della {VERS.NOME_TXG}";

                // The counter is padded to five digits, so 3 becomes "P1-NOTARIL-00003"; a value
                // above 99999 just yields more digits.
                var iModLNumb = VERS.MODELNUM_TXC + "-NOTARIL-" + iProgrEverb.ToString("00000");

                // The variable now holds the note's new model and no longer refers to the
                // version's model.
                MODL = new MODL()
                {
                    MODLNUMB_TXC = iModLNumb,
                    NOME_TXG = TITOLO_TXG
                };

                // The model must exist before the part, because the part's IDMODREF_UID takes this
                // model's ID_RGD after Create.
                if (MODL.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);                

                // Phantom part under the version's model whose REFMODID_TXC carries the new
                // number. Later creates find it in the scan above, which is what advances the
                // sequence.
                var refPART = new PART()
                {
                    MODLNMID_TXC = VERS.MODELNUM_TXC,
                    NOME_TXG = TITOLO_TXG,
                    ISABSTRA_SNG = false,
                    ISPHANTO_SNG = true,
                    ISCHECKE_SNG = false,
                    REFMODID_TXC = iModLNumb,
                    IDMODNUM_UID = VERS.IDMODNUM_UID,
                    IDMODREF_UID = MODL.ID_RGD,
                };
                if (refPART.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                // OnAfterDelete relies on IDMODNUM_UID to find and remove the model and part made
                // here.
                MODLNUMB_TXC = iModLNumb;
                IDMODNUM_UID = MODL.ID_RGD;

                return true;
            }
            catch (Exception Ex)
            {
                // Any failure above ends here, whether rethrown from a Read or Create or raised by
                // Convert.ToInt32, and the create is refused.
                theErrorMessage = new ErrorMessage(Ex);
                return false;
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Children go before the note itself. INNR rows linked through IDNOTRIL_UID and
                // NRTA rows linked through IDNRIL___UID are deleted outright.
                var INNR = new INNR();
                if (!INNR.Delete(theSqlTransaction, new ParentReference(this, "IDNOTRIL_UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                var NRTA = new NRTA();
                if (!NRTA.Delete(theSqlTransaction, new ParentReference(this, "IDNRIL___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // EVEN rows are kept rather than deleted: each one linked through IDNRIL___UID is
                // loaded, read again, unlinked by clearing IDNRIL_UID, then updated.
                var EVEN = new EVEN();
                var Tablet = new DataTable();
                if (!EVEN.Read(new ParentReference(this, "IDNRIL___UID"), Tablet, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow Record in Tablet.Rows)
                {
                    var Modl = new EVEN();
                    Modl.LoadFromDataRow(Record);

                    if (!Modl.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    Modl.IDNRIL_UID = null;
                    if (Modl.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Only after every child step has succeeded does the base hook decide the result.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);

                return false;
            }
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // IDMODNUM_UID still names the model created in OnBeforeCreate; it is read so it
                // can serve as the parent reference for the part cleanup.
                var MODL = new MODL() { ID_RGD = IDMODNUM_UID };
                if (!MODL.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                var PART = new PART();
                // Parts whose IDMODREF_UID points at that model, including the phantom part made
                // at create, are deleted before the model so none is left referring to it.
                if (!PART.Delete(theSqlTransaction, new ParentReference(MODL, "IDMODREF_UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (!MODL.Delete(theSqlTransaction, null, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);

                return false;
            }
        }

        #endregion

        #region Lazy UI Converters

        /// <summary>
        /// Returns five fixed type choices whose key and display text are the same Italian label,
        /// and sets no default value.
        /// </summary>
        public bool UIGetListaTipi(object theCustomData, SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipi = new List<KeyValuePair<object, string>>();

                theListaTipi.Add(new KeyValuePair<object, string>("Correzione", "Correzione"));
                theListaTipi.Add(new KeyValuePair<object, string>("Miglioramento", "Miglioramento"));
                theListaTipi.Add(new KeyValuePair<object, string>("Nuova funzione", "Nuova funzione"));
                theListaTipi.Add(new KeyValuePair<object, string>("Modifica funzionale", "Modifica funzionale"));
                theListaTipi.Add(new KeyValuePair<object, string>("Rimozione funzione", "Rimozione funzione"));

                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                theListaTipi = null;
                theDefaultValue = null;

                return false;
            }
        }

        #endregion
    }
}
