/*
 * Binds SYS_DMS_DCSC, a row linking a RECO record, a GSDC entry and a CSCH profile. Creation is
 * checked against the profile's cardinality. For the single-value codes, the GETDOCUMENTIBYDCSC
 * query runs for the same record and profile, and any existing row blocks the insert. Deleting a
 * DCSC row also deletes its GSDC in the same transaction, and a failure there is reported back as
 * false.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    // Classe di Binding per la tabella SYS_DMS_DCSC
    [Platform.Data.TableBinding("SYS_DMS_DCSC", false, true, false)]
    [Platform.Data.ModelNumber("MSTSYS-PRJ-ERP-DMS-DCSC")]
    public class DCSC : Platform.Data.BoundEntity
    {
        [Platform.Data.FieldBinding("IDRECO___UID", null, false, true, "Id Record")]
        [Platform.Data.FieldRuleString("UID", true)]
        [Platform.Data.ParentBinding(typeof(Modules.SEC.Classes.RECO))]
        [Platform.Data.PartNumber("RN4396HD")]
        public string IDRECO_UID;

        [Platform.Data.FieldBinding("IDGSDC___UID", null, false, true, "Id Gestione Documento")]
        [Platform.Data.FieldRuleString("UID", true)]
        [Platform.Data.ParentBinding(typeof(GSDC))]
        [Platform.Data.PartNumber("RN5396HD")]
        public string IDGSDC_UID;

        [Platform.Data.FieldBinding("IDCSCH___UID", null, false, true, "Id Classe Estensione Scheda")]
        [Platform.Data.FieldRuleString("UID", true)]
        [Platform.Data.ParentBinding(typeof(CSCH))]
        [Platform.Data.PartNumber("RN9396HD")]
        public string IDCSCH_UID;

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // Loads the profile by id only to read its cardinality; a failed read aborts the
                // create.
                var theCSCH = new CSCH();
                theCSCH.ID_RGD = IDCSCH_UID;
                if (!theCSCH.Read(theSqlTransaction, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                // "01" and "11" are the codes labelled at most one and exactly one value in
                // UIGetListaCardinalita, while "1N" and "0N" skip the check. The match is exact
                // and case-sensitive.
                if (theCSCH.CARDINAL_TXC == "01" || theCSCH.CARDINAL_TXC == "11")
                {
                    //cardinalità a esplicito veto di duplicazione, deve chiedere alla query se già presenti record

                    System.Data.DataTable theDT = null;
                    // The query is filtered by both the record id and the profile id, so documents
                    // under other profiles on the same record do not count.
                    if (!Platform.Data.SqlServerDriver.ReadCustomTable(new Queries.GETDOCUMENTIBYDCSC() { INPUT_ID_RECORD = { Value = IDRECO_UID }, INPUT_ID_CLASSE_EXTSCHEDA = { Value = IDCSCH_UID } }, theSqlTransaction, out theDT, out theErrorMessage))
                        throw new Platform.ErrorMessageException(theErrorMessage);

                    // A single returned row is enough to refuse the new link.
                    if (theDT.Rows.Count > 0)
                    {
                        theErrorMessage = new Platform.ErrorMessage($"Attenzione! Esiste già un Documento con la stessa Classe Documentale per questa entità.");
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new Platform.ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs after this row is deleted. The GSDC is read first so that a missing entry surfaces
        /// as an error, then it is deleted inside the same transaction.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                var theGSDC = new GSDC()
                {
                    ID_RGD = IDGSDC_UID
                };
                if (!theGSDC.Read(theSqlTransaction, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                if (!theGSDC.Delete(theSqlTransaction, null, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new Platform.ErrorMessage(ex);
                return false;
            }
        }
    }
}
