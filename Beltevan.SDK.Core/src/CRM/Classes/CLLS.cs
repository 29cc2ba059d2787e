/*
 * Binds table MDL_CRM_CLLS, a customer price list that ties a customer to a product, a market, a
 * sales channel and an optional offer revision, with a validity period. Before a new row is
 * inserted, OnBeforeCreate reads every existing list of the same customer inside the caller's
 * transaction and checks that the product and market pair is unique. It also reads the chosen
 * market and channel records and checks that the channel belongs to that market. Only when every
 * check passes does control reach the base create hook, so a failure at any step stops the insert
 * with a message.
 */
using System;
using System.Data;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.PSW.Classes;
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-CLLS")]
    [TableBinding("MDL_CRM_CLLS")]
    public class CLLS : BoundEntity
    {
        #region Fields
        [FieldBinding("IDMERCAT_UID", null, false, true, "Id Mercato"), FieldRuleString("UID", true)]
        [ParentBinding(typeof(MERC))]
        [PartNumber("TN8366CD")]
        public string IDMERCAT_UID;

        [FieldBinding("IDCANALE_UID", null, false, true, "Id Canale Commerciale"), FieldRuleString("UID", true)]
        [ParentBinding(typeof(CANA))]
        [PartNumber("TN9366CD")]
        public string IDCANALE_UID;

        [FieldBinding("IDCLICNT_UID", null, false, false, "Id Cliente CNT"), FieldRuleString("UID", true)]
        [ParentBinding(typeof(CUST))]
        [PartNumber("FN7376CD")]
        public string IDCLICNT_UID;

        [FieldBinding("IDPRODOT_UID", null, false, true, "Id Prodotto"), FieldRuleString("UID", true)]
        [ParentBinding(typeof(PROD))]
        [PartNumber("TN7366CD")]
        public string IDPRODOT_UID;

        [FieldBinding("IDOFRV___UID", null, true, true, "Id Revisione Offerta commerciale"), FieldRuleString("UID", false)]
        [ParentBinding(typeof(OFRV))]
        [PartNumber("ON5376ID")]
        public string IDOFRV_UID;

        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record"), FieldRuleDate("DTR", true, 0L)]
        [PartNumber("TN6366CD")]
        public DateTime? REGDATA_DTR;

        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio"), FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("ON6376ID")]
        public DateTime? DATAINIZ_DTC;

        [FieldBinding("DATAFINE_DTC", null, true, true, "Data di Fine"), FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("ON7376ID")]
        public DateTime? DATAFINE_DTC;

        #endregion

        /// <summary>
        /// Insert guard: returns false with theErrorMessage set to block the insert, or else defers
        /// to the base hook. It expects OwnerEntity to be the CUST that will own the row; any other
        /// owner type fails the cast, and the catch turns that into an error result.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Controllo che non esista già un listino con lo stesso prodotto e mercato per il cliente
                CUST _cust = (CUST)this.OwnerEntity;

                //Instanzio l'elemento senza parametri
                CLLS _tmpCLLS = new CLLS();

                //Creo la tabella di destinazione
                DataTable _offerte = new DataTable();

                // A blank CLLS instance is used only as a reader: it loads every row whose
                // IDCLICNT_UID matches the owner customer, using the same transaction so that rows
                // not yet committed are also seen.
                if (!_tmpCLLS.Read(new BoundEntity.ParentReference(_cust, "IDCLICNT_UID"), _offerte, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The single temporary instance is reloaded from each row in turn. The check
                // compares lowercase ids, so an existing list with product "ABC" and market "M1"
                // blocks a new one with "abc" and "m1". A null id on either side throws, and the
                // catch turns that into an error result.
                foreach (DataRow _thisOffer in _offerte.Rows)
                {
                    //Inizializzo il campo
                    _tmpCLLS.LoadFromDataRow(_thisOffer);

                    //Controllo che non ci sia già un listino con questo prodotto
                    if (_tmpCLLS.IDPRODOT_UID.ToLower() == this.IDPRODOT_UID.ToLower() && _tmpCLLS.IDMERCAT_UID.ToLower() == this.IDMERCAT_UID.ToLower())
                    {
                        //Errore
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile salvare il Listino attuale perché ne è stato trovato un altro con lo stesso Prodotto e lo stesso Mercato. Per procedere al salvataggio è necessario modificare almeno uno di questi due dati.");
                        // The duplicate check returns before the market and channel reads and
                        // before the base hook runs.
                        return false;
                    }
                }

                //controllo che il mercato ed il canale siano i medesimi
                MERC _mercatoListino = new MERC { ID_RGD = this.IDMERCAT_UID };
                // The market is read by id. A failed read is rethrown so that the shared catch
                // builds the error message.
                if (!_mercatoListino.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                CANA _canaleListino;
                _canaleListino = new CANA();
                _canaleListino.ID_RGD = this.IDCANALE_UID;
                // The channel is loaded the same way so that its own IDMERCAT_UID can be compared
                // with the list's market.
                if (!_canaleListino.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // A channel with no market, or with a market id that differs from the list's
                // market ignoring case, is rejected.
                if (_canaleListino.IDMERCAT_UID == null || _mercatoListino.ID_RGD.ToLower() != _canaleListino.IDMERCAT_UID.ToLower())
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile salvare il Listino attuale perché il Canale selezionato non appartiene al Mercato di riferimento.");
                    return false;
                }

                //Ok, tutto va bene, possiamo procedere con l'inserimento
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Every exception, including the ErrorMessageException thrown after a failed read,
                // is wrapped into theErrorMessage, and the method reports failure instead of
                // throwing.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
