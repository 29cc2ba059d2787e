/*
 * Holds one share of a parent FPRG line matched to an ORRG line, with an amount. After each
 * create, update or delete, the parent FPRG is reread in the same transaction and told to
 * recompute its derived amounts through AggiornaImportiDerivati. ImportoImputabile reports how
 * much of the sum of the parent's IMPONTOT_IMP and NONIMTOT_IMP remains after subtracting the
 * amount of every FPIO stored under it.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Core.Modules.ACQ.Classes;

    [TableBinding("MDL_CNT_FPIO")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FPIO")]
    public class FPIO : BoundEntity
    {
        /// <summary>
        /// Parent FPRG key; both the recompute and ImportoImputabile start from it.
        /// </summary>
        [FieldBinding("IDFPRG___UID", null, false, false, "Id Riga di Fattura Passiva")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(FPRG))]
        [PartNumber("EN3376KD")]
        public string IDFPRG_UID;

        [FieldBinding("IDORRGAC_UID", null, false, true, "Id Riga di Ordine di Acquisto")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(ORRG))]
        [PartNumber("EN4376KD")]
        public string IDORRGAC_UID;

        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP")]
        [PartNumber("EN2376KD")]
        public decimal IMPORTO_IMP = 0.000000m;

        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Any failure becomes an exception, so the catch reports it as false with its
                // message.
                if (!this.CalcolaImportoDaImputareOrdiniSuRiga(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }

            catch (Exception The_Exception)
            {
                theErrorMessage = new ErrorMessage(The_Exception);
                return false;
            }
        }

        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!this.CalcolaImportoDaImputareOrdiniSuRiga(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }

            catch (Exception The_Exception)
            {
                theErrorMessage = new ErrorMessage(The_Exception);
                return false;
            }
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The row is gone, but IDFPRG_UID is still set on this instance, so the parent can
                // still be found and recomputed.
                if (!this.CalcolaImportoDaImputareOrdiniSuRiga(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }

            catch (Exception The_Exception)
            {
                theErrorMessage = new ErrorMessage(The_Exception);
                return false;
            }
        }

        /// <summary>
        /// Loads the parent FPRG by IDFPRG_UID inside the caller's transaction and returns whatever
        /// AggiornaImportiDerivati returns, so its result and message pass straight to the hooks.
        /// </summary>
        private bool CalcolaImportoDaImputareOrdiniSuRiga(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            FPRG The_FPRG;

            try
            {
                The_FPRG = new FPRG() { ID_RGD = this.IDFPRG_UID };

                if (!The_FPRG.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return The_FPRG.AggiornaImportiDerivati(theSqlTransaction, out theErrorMessage);
            }

            catch (Exception The_Exception)
            {
                theErrorMessage = new ErrorMessage(The_Exception);
                return false;
            }
        }

        /// <summary>
        /// Calcola l'importo imputabile all'insieme dei record child collegati alla stessa riga figlia.E visualizzabile il disponibile (def. FPRG-FPIO).
        /// </summary>
        /// <param name="theImportoImputabile">Importo Imputabile.</param>
        /// <param name="theErrorMessage">Messaggio di errore.</param>
        public bool ImportoImputabile(out decimal theImportoImputabile, out ErrorMessage theErrorMessage)
        {
            System.Data.DataTable The_DataTable;

            FPRG The_FPRG;
            FPIO The_FPIO;

            try
            {
                The_FPRG = new FPRG();
                The_FPRG.ID_RGD = this.IDFPRG_UID;

                // Read without a SqlTransaction, unlike the recompute used by the hooks.
                if (!The_FPRG.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Starting amount is the parent's IMPONTOT_IMP plus NONIMTOT_IMP.
                decimal The_Imponibile = The_FPRG.IMPONTOT_IMP + The_FPRG.NONIMTOT_IMP;

                The_DataTable = new DataTable();

                The_FPIO = new FPIO();

                // Loads every FPIO whose IDFPRG___UID matches the parent, including this one if
                // stored; stored amounts count, not unsaved in-memory values.
                if (!The_FPIO.Read(new BoundEntity.ParentReference(The_FPRG, "IDFPRG___UID"), The_DataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                decimal The_ImportoConsumato;

                The_ImportoConsumato = 0.000000m;

                foreach (DataRow The_DataRow in The_DataTable.Rows)
                {
                    The_FPIO = new FPIO();

                    The_FPIO.LoadFromDataRow(The_DataRow);

                    The_ImportoConsumato = The_ImportoConsumato + The_FPIO.IMPORTO_IMP;
                }

                // Example: 800 + 200 = 1000 with rows of 400 and 250 gives 350; if the rows exceed
                // the total, the result goes negative and is not clamped.
                theImportoImputabile = The_Imponibile - The_ImportoConsumato;

                return true;
            }

            catch (Exception The_Exception)
            {
                theErrorMessage = new ErrorMessage(The_Exception);

                // On failure the out value is 0.
                theImportoImputabile = default;

                return false;
            }
        }
    }
}
