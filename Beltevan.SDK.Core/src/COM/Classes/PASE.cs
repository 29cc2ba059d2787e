/*
 * Links a service to a pack, with alternative, option and quantity data, and checks the default
 * flag PREALTER_SNG on both create and update. When the flag is set, the record must have a
 * non-null CODALTER_TXC. The VERIFICAPREDEFINITOALTERNPASE query, given the pack id, the code and
 * this record's id under the caller's transaction, must return no rows. A failure stops the base
 * create or update logic and returns false with theErrorMessage set; exceptions are caught in each
 * method instead of escaping.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.COM.Queries;
using System.Data.SqlClient;
using System.Data;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Classe Pacchetto - Servizi
    /// </summary>
    /// <remarks>Questa classe è la rappresentazione dei dati strutturali per l'entità Pacchetto - Servizi.</remarks>
    [TableBinding("MDL_COM_PASE", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-PASE")]
    public class PASE : BoundEntity
    {
        /// <summary>
        /// Id Pacchetto
        /// </summary>
        [FieldBinding("IDPACK___UID", null, false, false, "Id Pacchetto")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PACK))]
        [PartNumber("HN5376MD")]
        public string IDPACK_UID;

        /// <summary>
        /// Id Servizio
        /// </summary>
        [FieldBinding("IDSERV___UID", null, false, true, "Id Servizio")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(SERV))]
        [PartNumber("HN6376MD")]
        public string IDSERV_UID;

        /// <summary>
        /// Codice di Alternatività 
        /// </summary>
        [FieldBinding("CODALTER_TXC", null, true, true, "Codice di Alternatività")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("HN1376MD")]
        public string CODALTER_TXC;

        /// <summary>
        /// Codice Opzione
        /// </summary>
        [FieldBinding("CODOPZ___TXC", null, true, true, "Codice Opzione")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("HN2376MD")]
        public string CODOPZ_TXC;

        /// <summary>
        /// Codice di Opzionalità per le Opzioni
        /// </summary>
        [FieldBinding("CODOPZNL_TXC", null, true, true, "Codice di Opzionalità per le Opzioni")]
        [FieldRuleString(0, 255, null, false, null)]
        [PartNumber("HN3376MD")]
        public string CODOPZNL_TXC;

        /// <summary>
        /// Predefinito a parità di Codice Alternatività
        /// </summary>
        [FieldBinding("PREALTER_SNG", null, true, true, "Predefinito a parità di Codice Alternatività")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("LN5376MD")]
        public bool PREALTER_SNG = false;

        /// <summary>
        /// Quantità
        /// </summary>
        [FieldBinding("QUANTITA_NMC", null, true, true, "Quantità")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [PartNumber("HN4376MD")]
        public decimal QUANTITA_NMC = 0.000000m;

        /// <summary>
        /// The check runs before the base create logic, so a conflicting default flag stops the
        /// save before it reaches the base class.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Throwing sends the check's failure into the catch below, where theErrorMessage
                // is rebuilt from the exception.
                if (!VerificaPredefinitoAlternativa(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception x)
            {
                // Every exception turns into a false return with a message, so callers only need
                // the result and theErrorMessage.
                theErrorMessage = new ErrorMessage(x);
                return false;
            }
        }

        /// <summary>
        /// Repeats the check on update, because an update can set the flag or move a flagged row to
        /// another alternative code.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!VerificaPredefinitoAlternativa(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception x)
            {
                theErrorMessage = new ErrorMessage(x);
                return false;
            }
        }

        /// <summary>
        /// Gives true when the flag is off, or when it is on with a code and no rows are found.
        /// Otherwise it gives false and a user-facing message.
        /// </summary>
        private bool VerificaPredefinitoAlternativa(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Unflagged rows skip every test, so many services of a pack may share an
                // alternative code without a default.
                if (this.PREALTER_SNG == true)
                {
                    // Only a null code is refused; an empty string is passed on to the query.
                    if(this.CODALTER_TXC == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile utilizzare la flag 'Predefinito' senza inserire un Codice di Alternatività.");
                        return false;
                    }

                    DataTable theResult = null;
                    // A record not yet stored has a null ID_RGD. A new GUID is sent in its place,
                    // so the id parameter is never null and matches no stored id. The query uses
                    // the caller's transaction.
                    if (!SqlServerDriver.ReadCustomTable(new VERIFICAPREDEFINITOALTERNPASE() {
                        INPUT_ID_PACCHETTO = {Value = this.IDPACK_UID },
                        INPUT_CODICE_ALTERN = {Value = this.CODALTER_TXC },
                        INPUT_ID_PASE = {Value = this.ID_RGD != null ? this.ID_RGD : Guid.NewGuid().ToString()},
                    }, theSqlTransaction, out theResult, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Any row at all is treated as a conflict. The message reports that another
                    // service of the pack already holds the flag.
                    if (theResult.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile utilizzare la flag 'Predefinito' perché è già utilizzata per un altro Servizio del Pacchetto.");
                        return false;
                    }
                }

                return true;
            }
            catch (Exception x)
            {
                // Failures from the query, or from the rethrown driver error, are returned here as
                // false with a message.
                theErrorMessage = new ErrorMessage(x);
                return false;
            }
        }
    }
}
