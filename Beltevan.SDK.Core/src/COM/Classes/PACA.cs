/*
 * Links an article class to a pack, with alternative, option and quantity data, and guards the
 * default flag PREALTER_SNG. Before create and before update, the record runs one shared check.
 * When the flag is set, it needs a non-null CODALTER_TXC, and it runs the
 * VERIFICAPREDEFINITOALTERNPACA query with the pack id, the alternative code and this record's id,
 * under the caller's transaction. Any row that query returns blocks the save. Each method here
 * catches its own exceptions and reports failure as false with theErrorMessage set.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Platform;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.COM.Queries;
using System.Data;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Classe Pacchetto - Classi di Articoli
    /// </summary>
    /// <remarks>Questa classe è la rappresentazione dei dati strutturali per l'entità Pacchetto - Classi di Articoli.</remarks>
    [TableBinding("MDL_COM_PACA", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-PACA")]
    public class PACA : BoundEntity
    {
        /// <summary>
        /// Id Pacchetto
        /// </summary>
        [FieldBinding("IDPACK___UID", null, false, false, "Id Pacchetto")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PACK))]
        [PartNumber("GN1376MD")]
        public string IDPACK_UID;

        /// <summary>
        /// Id Classe di Articolo
        /// </summary>
        [FieldBinding("IDCART___UID", null, false, true, "Id Classe di Articolo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CART))]
        [PartNumber("GN2376MD")]
        public string IDCART_UID;

        /// <summary>
        /// Codice di Alternatività 
        /// </summary>
        [FieldBinding("CODALTER_TXC", null, true, true, "Codice di Alternatività")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("GN4376MD")]
        public string CODALTER_TXC;

        /// <summary>
        /// Codice Opzione
        /// </summary>
        [FieldBinding("CODOPZ___TXC", null, true, true, "Codice Opzione")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("GN5376MD")]
        public string CODOPZ_TXC;

        /// <summary>
        /// Codice di Opzionalità per le Opzioni
        /// </summary>
        [FieldBinding("CODOPZNL_TXC", null, true, true, "Codice di Opzionalità per le Opzioni")]
        [FieldRuleString(0, 255, null, false, null)]
        [PartNumber("GN6376MD")]
        public string CODOPZNL_TXC;

        /// <summary>
        /// Predefinito a parità di Codice Alternatività
        /// </summary>
        [FieldBinding("PREALTER_SNG", null, true, true, "Predefinito a parità di Codice Alternatività")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("LN4376MD")]
        public bool PREALTER_SNG = false;

        /// <summary>
        /// Quantità
        /// </summary>
        [FieldBinding("QUANTITA_NMC", null, true, true, "Quantità")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [PartNumber("GN3376MD")]
        public decimal QUANTITA_NMC = 0.000000m;

        /// <summary>
        /// Runs the default-flag check first, so the base create logic is reached only for a record
        /// that passes it.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // A failed check is thrown so that it lands in the catch below, which replaces
                // theErrorMessage with one built from that exception.
                if (!VerificaPredefinitoAlternativa(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception x)
            {
                // Any exception, the rethrown check failure included, becomes a false result with
                // an error message.
                theErrorMessage = new ErrorMessage(x);
                return false;
            }
        }

        /// <summary>
        /// Uses the same order as on create, because an update can switch the flag on or change the
        /// alternative code of a flagged row.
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
        /// Returns true when the flag is off, or when it is on with a code and the query returns no
        /// rows. Otherwise it returns false with a message for the user.
        /// </summary>
        private bool VerificaPredefinitoAlternativa(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // With the flag off nothing is checked, so any number of unflagged rows may share
                // one alternative code.
                if (this.PREALTER_SNG == true)
                {
                    // Only null is rejected here; an empty string passes the test and reaches the
                    // query.
                    if (this.CODALTER_TXC == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile utilizzare la flag 'Predefinito' senza inserire un Codice di Alternatività.");
                        return false;
                    }

                    DataTable theResult = null;
                    // ID_RGD is null for a record not yet stored. A fresh GUID then fills the id
                    // parameter, so the query always gets a non-null value that matches no stored
                    // id. The query is given the caller's transaction.
                    if (!SqlServerDriver.ReadCustomTable(new VERIFICAPREDEFINITOALTERNPACA()
                    {
                        INPUT_ID_PACCHETTO = { Value = this.IDPACK_UID },
                        INPUT_CODICE_ALTERN = { Value = this.CODALTER_TXC },
                        INPUT_ID_PACA = { Value = this.ID_RGD != null ? this.ID_RGD : Guid.NewGuid().ToString() },
                    }, theSqlTransaction, out theResult, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Any returned row counts as a conflict, whatever its content. The message
                    // tells the user the flag is already used by another article of the pack.
                    if (theResult.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile utilizzare la flag 'Predefinito' perché è già utilizzata per un altro Articolo del Pacchetto.");
                        return false;
                    }
                }

                return true;
            }
            catch (Exception x)
            {
                // Query or driver errors, including the rethrown ReadCustomTable failure, end here
                // as a false result with a message.
                theErrorMessage = new ErrorMessage(x);
                return false;
            }
        }
    }
}
