/*
 * Models an order header stored in MDL_CRM_ORDN and drives its lifecycle from two dates and the
 * states of its child ORRG lines. AggiornaStatoOrdine derives the status from the confirmation
 * date (DATACONF_DTC) and the send date (DATAINVI_DTC): Carrello, then Preventivo, then In Attesa.
 * AggiornaStatoOrdineDaRighe moves it on to In Lavorazione, Evaso or Annullato by counting line
 * states. The create and update hooks assign the order number and recompute the status before each
 * write. The bulk methods (RigeneraRighe, AccettaTutto, ConsegnaTutto, AnnullaTutto) each open
 * their own transaction and roll all lines back together if any line fails. The final price is
 * always the items total minus EXTRASCO_IMP.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.COM.Queries;
using Beltevan.SDK.Core.Modules.CRM.Queries;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-ORDN")]
    [TableBinding("MDL_CRM_ORDN")]
    public class ORDN : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        /// <summary>
        /// Link to the accounting customer (CUST). Together with the market and the CMS account, it
        /// is what GetOrdiniStatoCarrelloByCliente filters cart orders by.
        /// </summary>
        [FieldBinding("IDCLIENT_UID", null, false, true, "Id Cliente Contabilità")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(Modules.CNT.Classes.CUST))]
        [PartNumber("DN4376CD")]
        public string IDCLIENT_UID;

        [FieldBinding("IDMERCAT_UID", null, false, true, "Id Mercato")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(Modules.COM.Classes.MERC))]
        [PartNumber("UN1366CD")]
        public string IDMERCAT_UID;

        /// <summary>
        /// CMS account link. Its string rule is bound with false where the customer and market
        /// links use true, so this link's requirement differs from theirs.
        /// </summary>
        [FieldBinding("IDACCCMS_UID", null, true, true, "Id Account CMS")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(Modules.CMS.Classes.ACCN))]
        [PartNumber("HN0376CD")]
        public string IDACCCMS_UID;

        /// <summary>
        /// Holds one of the STATO_* constants below. It is written by AggiornaStatoOrdine and
        /// AggiornaStatoOrdineDaRighe and read by every status property and by OnBeforeDelete.
        /// </summary>
        [FieldBinding("STATOORD_TXC", null, true, false, "Stato dell'Ordine")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("HN6366DD")]
        public string STATOORD_TXC;

        /// <summary>
        /// Registration timestamp that InviaOrdine and UIConfermaInviaOrdine measure the 30-day
        /// send window from. Both call .Value on it, so it must be populated by the time they run.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("DN3366AD")]
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// Send date. A non-null value, together with DATACONF_DTC, is what lets
        /// AggiornaStatoOrdine move the order past Preventivo.
        /// </summary>
        [FieldBinding("DATAINVI_DTC", null, true, false, "Data Invio Ordine")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("LN8366DD")]
        public DateTime? DATAINVI_DTC;

        /// <summary>
        /// Always recomputed as PRTOTART_IMP minus EXTRASCO_IMP. For example, items totalling
        /// 120.00 with an extra discount of 20.00 give 100.00. Values written here directly are
        /// overwritten on the next create or update.
        /// </summary>
        [FieldBinding("PRFINORD_IMP", null, true, false, "Prezzo Finale Ordine")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("NN7366DD")]
        public decimal PRFINORD_IMP;

        /// <summary>
        /// Sum of the PREZTOTA_IMP of every line. Only AggiornaStatoOrdineDaRighe recalculates it,
        /// and it resets the sum to zero first.
        /// </summary>
        [FieldBinding("PRTOTART_IMP", null, true, false, "Prezzo Totale Articoli")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("UN2366CD")]
        public decimal PRTOTART_IMP;

        /// <summary>
        /// Confirmation date, set to the server time by ConfermaOrdine and UIConfermaInviaOrdine.
        /// </summary>
        [FieldBinding("DATACONF_DTC", null, true, false, "Data Conferma Ordine")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("LN7366DD")]
        public DateTime? DATACONF_DTC;

        /// <summary>
        /// Order number, assigned once in OnBeforeCreate from the first cell that
        /// GETLASTORDINENUMBER returns. Any value set before Create is replaced.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("DN4366AD")]
        public long NUMERO_ING;

        /// <summary>
        /// Discount subtracted from PRTOTART_IMP to get PRFINORD_IMP. It can exceed the total, and
        /// nothing here stops the final price from going negative.
        /// </summary>
        [FieldBinding("EXTRASCO_IMP", null, true, true, "Extra Sconto")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("NN5366DD")]
        public decimal EXTRASCO_IMP;

        /// <summary>
        /// Status values stored in STATOORD_TXC. They are compared by exact, case-sensitive string
        /// equality, so changing any text breaks matching against rows already saved.
        /// </summary>
        public const string STATO_CARRELLO = "Carrello";
        public const string STATO_PREVENTIVO = "Preventivo";
        public const string STATO_ATTESA = "In Attesa";
        public const string STATO_LAVORAZIONE = "In Lavorazione";
        public const string STATO_EVASO = "Evaso";
        public const string STATO_ANNULLATO = "Annullato";

        #region ENTITY OVERRIDE METHODS

        /// <summary>
        /// Runs before the insert. It fills NUMERO_ING and derives the status and final price, so a
        /// new order with neither date set always starts as Carrello.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                long nlastordine;

                // Uses the caller's transaction so the number is read within the same unit of work
                // as the insert.
                if (!GetLastOrdineNumber(theSqlTransaction, out nlastordine, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                NUMERO_ING = nlastordine;

                // Runs after the number is assigned. It only touches the status and the price
                // fields, so this order does not matter for correctness.
                this.AggiornaStatoOrdine();

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Reads a single value through a custom query and casts the cell at row 0, column 0 to
        /// long. An empty result, a NULL cell or a non-bigint column throws, and the catch turns
        /// that into false with theLastOrdineNumber set to 0.
        /// </summary>
        private bool GetLastOrdineNumber(SqlTransaction theSqlTransaction, out long theLastOrdineNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable lastordine = null;
                if (!SqlServerDriver.ReadCustomTable(new GETLASTORDINENUMBER(), theSqlTransaction, out lastordine, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                theLastOrdineNumber = (long)lastordine.Rows[0][0];

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theLastOrdineNumber = 0;
                return false;
            }
        }

        /// <summary>
        /// Recomputes the status and final price on every update before passing control to the base
        /// hook. Any caller that changes dates or EXTRASCO_IMP and then calls Update gets a
        /// consistent status without calling AggiornaStatoOrdine itself.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                this.AggiornaStatoOrdine();

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Refuses deletion once the order is In Lavorazione or Evaso. Otherwise it deletes every
        /// child line inside the same transaction before the header, so the header is never removed
        /// while lines still point to it.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (this.STATOORD_TXC == STATO_LAVORAZIONE || this.STATOORD_TXC == STATO_EVASO)
                {
                    theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile eliminare l'Ordine in quanto lo stato dell'Ordine è nella condizione 'In Lavorazione' oppure 'Evaso'.");
                    return false;
                }
                else
                {
                    var righe = new ORRG();
                    DataTable rows = new DataTable();

                    // Lines are selected by their IDORDINE_UID parent link to this order.
                    if (!righe.Read(new ParentReference(this, "IDORDINE_UID"), rows, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow datarow in rows.Rows)
                    {
                        // A fresh ORRG per row keeps one line's loaded state from carrying into
                        // the next delete.
                        var orderLine = new ORRG();
                        orderLine.LoadFromDataRow(datarow);
                        // The first line that fails to delete aborts the loop, and the exception
                        // turns into a false return. The caller's transaction decides whether the
                        // deletions already made are kept.
                        if (!orderLine.Delete(theSqlTransaction, null, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
                }                
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        #endregion

        #region CARRELLO

        /// <summary>
        /// Returns the IDs of cart-state orders for one customer, market and account combination.
        /// When nothing matches, theListIdOrdine stays null rather than an empty list, so callers
        /// must check for null. The query runs without a caller transaction.
        /// </summary>
        public bool GetOrdiniStatoCarrelloByCliente(string theIdCliente, string theIdMercato, string theAccountId, out List<string> theListIdOrdine, out ErrorMessage theErrorMessage)
        {
            try
            {
                theListIdOrdine = null;

                DataTable theDataTableIdOrdine = null;

                if (!SqlServerDriver.ReadCustomTable(new GETORDINICARRELLOBYCLIENTE()
                {
                    INPUT_ID_CLIENTE = { Value = theIdCliente },
                    INPUT_ID_MERCATO = { Value = theIdMercato },
                    INPUT_ID_ACCOUNT = { Value = theAccountId }
                }, out theDataTableIdOrdine, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                else if (theDataTableIdOrdine.Rows.Count > 0)
                {
                    theListIdOrdine = new List<string>();

                    foreach (DataRow row in theDataTableIdOrdine.Rows)
                    {
                        // ID_______RGD is the column name the custom query returns. ToString turns
                        // a DBNull into an empty string instead of throwing.
                        string idOrdine = row["ID_______RGD"].ToString();
                        theListIdOrdine.Add(idOrdine);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListIdOrdine = null;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds every line of the order inside its own transaction. Each line is recreated from
        /// a subset of its fields, then the original is deleted. It is all or nothing: one line not
        /// in the ORRG waiting state rolls back every line already rebuilt.
        /// </summary>
        public bool RigeneraRighe(out ErrorMessage theErrorMessage)
        {
            try
            {
                bool Execute = true;
                theErrorMessage = null;
                SqlTransaction trans = SqlServerDriver.GetTransaction();
                try
                {
                    var righe = new ORRG();
                    DataTable rows = new DataTable();
                    // A failed read is recorded in Execute instead of throwing. It still ends in
                    // an exception at the Execute check below, so the rollback path runs.
                    if (!righe.Read(new ParentReference(this, "IDORDINE_UID"), rows, trans, out theErrorMessage))
                    {
                        Execute = false;
                    }
                    else
                    {
                        foreach (DataRow datarow in rows.Rows)
                        {
                            righe = new ORRG();
                            righe.LoadFromDataRow(datarow);
                            if (righe.STATORIG_TXC == Classes.ORRG.STATO_ATTESA)
                            {
                                // Only the fields listed here are carried over. Any other column
                                // of the old line, such as its price, takes whatever value ORRG
                                // gives it on create. OwnerEntity ties the new line to this
                                // in-memory order.
                                var orderLine = new ORRG()
                                {
                                    OwnerEntity = this,

                                    IDORDINE_UID = righe.IDORDINE_UID,
                                    QUANTITA_ING = righe.QUANTITA_ING,
                                    EXTRASCO_IMP = righe.EXTRASCO_IMP,

                                    STATORIG_TXC = righe.STATORIG_TXC,
                                    TIPOARTI_TXC = righe.TIPOARTI_TXC,

                                    UTENZA_UID = righe.UTENZA_UID,
                                    IDPRODOT_UID = righe.IDPRODOT_UID,
                                    IDRECOAR_UID = righe.IDRECOAR_UID
                                };

                                // Create signals success with 0. Any other value is treated as an
                                // error and aborts the rebuild.
                                if (orderLine.Create(trans, out theErrorMessage) != 0)
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                // The original is deleted only after its copy was created, so an
                                // order never loses a line without its replacement.
                                if (!righe.Delete(trans, null, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                            }
                            else
                            {
                                theErrorMessage = new ErrorMessage("ATTENZIONE! La rigenerazione delle righe dell'ordine non è stata effettuata perché lo stato di una o più righe non è nello stato 'In Attesa'");
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }

                    if (Execute)
                    {
                        SqlServerDriver.CommitTransaction(trans);
                    }
                    else
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    return Execute;
                }
                catch
                {
                    SqlServerDriver.RollbackTransaction(trans);
                    throw;
                }
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Accepts every line of the order inside its own transaction. It first reloads the header
        /// from the database by ID_RGD, so the lines are matched against the stored record rather
        /// than this instance. Every line must be in the ORRG waiting state; the first line that is
        /// not rolls back the acceptances already made.
        /// </summary>
        public bool AccettaTutto(out ErrorMessage theErrorMessage)
        {
            try
            {
                bool Execute = true;
                theErrorMessage = null;
                SqlTransaction trans = SqlServerDriver.GetTransaction();
                try
                {
                    var ordine = new ORDN();
                    ordine.ID_RGD = ID_RGD;

                    if (!ordine.Read(trans, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    var righe = new ORRG();
                    DataTable rows = new DataTable();
                    if (!righe.Read(new ParentReference(ordine, "IDORDINE_UID"), rows, trans, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow datarow in rows.Rows)
                    {
                        // The same ORRG instance is reloaded from each row instead of being
                        // created anew.
                        righe.LoadFromDataRow(datarow);
                        if (righe.STATORIG_TXC == Classes.ORRG.STATO_ATTESA)
                        {
                            // Each line's acceptance runs through ORRG.AccettaRiga on the shared
                            // transaction. Whatever status changes it causes commit or roll back
                            // together with the others.
                            if (!righe.AccettaRiga(trans, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        else
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! L'Accettazione dell'ordine non è stata effettuata perché lo stato di una o più righe non è nello stato 'In Attesa'");
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    if (Execute)
                    {
                        SqlServerDriver.CommitTransaction(trans);
                    }
                    else
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    return Execute;
                }
                catch
                {
                    SqlServerDriver.RollbackTransaction(trans);
                    throw;
                }
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Delivers every line in one transaction after reloading the header by ID_RGD. Each line
        /// must report Consegnabile before ConsegnaRiga runs on it, and any refusal or failure
        /// rolls back all deliveries.
        /// </summary>
        public bool ConsegnaTutto(out ErrorMessage theErrorMessage)
        {
            try
            {
                bool Execute = true;
                theErrorMessage = null;
                SqlTransaction trans = SqlServerDriver.GetTransaction();
                try
                {
                    var ordine = new ORDN();
                    ordine.ID_RGD = ID_RGD;

                    if (!ordine.Read(trans, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    var righe = new ORRG();
                    DataTable rows = new DataTable();
                    if (!righe.Read(new ParentReference(ordine, "IDORDINE_UID"), rows, trans, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow datarow in rows.Rows)
                    {
                        righe.LoadFromDataRow(datarow);

                        // Repeats the check on the currently loaded line. The result depends only
                        // on righe, so it is the same on every pass.
                        for (int i = 0; i <= rows.Rows.Count; i++)
                        {
                            if (!righe.Consegnabile)
                            {
                                theErrorMessage = new ErrorMessage("ATTENZIONE! La Consegna dell'ordine non è stata effettuata perché una o più righe non sono attualmente 'Consegnabili'");
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }

                        if (!righe.ConsegnaRiga(trans, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                    }

                    if (Execute)
                    {
                        SqlServerDriver.CommitTransaction(trans);
                    }
                    else
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    return Execute;
                }
                catch
                {
                    SqlServerDriver.RollbackTransaction(trans);
                    throw;
                }
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Cancels every line in one transaction after reloading the header. Like AccettaTutto, it
        /// demands that each line is in the ORRG waiting state, so an order with any accepted or
        /// delivered line is not cancelled at all.
        /// </summary>
        public bool AnnullaTutto(out ErrorMessage theErrorMessage)
        {
            try
            {
                bool Execute = true;
                theErrorMessage = null;
                SqlTransaction trans = SqlServerDriver.GetTransaction();
                try
                {
                    var ordine = new ORDN();
                    ordine.ID_RGD = ID_RGD;

                    if (!ordine.Read(trans, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    var righe = new ORRG();
                    DataTable rows = new DataTable();
                    if (!righe.Read(new ParentReference(ordine, "IDORDINE_UID"), rows, trans, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow datarow in rows.Rows)
                    {
                        // A fresh ORRG per row, so each AnnullaRiga call starts from that row's
                        // data only.
                        righe = new ORRG();
                        righe.LoadFromDataRow(datarow);
                        if (righe.STATORIG_TXC == Classes.ORRG.STATO_ATTESA)
                        {
                            if (!righe.AnnullaRiga(trans, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        else
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! L'Annullamento dell'ordine non è stato effettuato perché lo stato di una o più righe non è nello stato 'In Attesa'");
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    if (Execute)
                    {
                        SqlServerDriver.CommitTransaction(trans);
                    }
                    else
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    return Execute;
                }
                catch
                {
                    SqlServerDriver.RollbackTransaction(trans);
                    throw;
                }
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        #region BUTTON

        /// <summary>
        /// Confirms the order by stamping DATACONF_DTC with the database server's clock and saving.
        /// It refuses an order with no lines. The rejection returns false with a message and no
        /// exception, so the caller's transaction is left untouched.
        /// </summary>
        public bool ConfermaOrdine(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                ORRG righe = new ORRG();
                righe.IDORDINE_UID = this.ID_RGD;

                DataTable rows = new DataTable();

                if (!righe.Read(new ParentReference(this, "IDORDINE_UID"), rows, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (rows.Rows.Count == 0)
                {
                    theErrorMessage = new ErrorMessage("ATTENZIONE! Non sono presenti Articoli nell'ordine. Si prega di aggiungere almeno un Articolo.");
                    return false;
                }
                else
                {
                    DateTime? serverDateTime = null;

                    if (!SqlServerDriver.GetServerDate(out serverDateTime, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Server time keeps the date independent of the client's clock. Once saved,
                    // the update hook turns Carrello into Preventivo because the send date is
                    // still empty.
                    this.DATACONF_DTC = serverDateTime;

                    // Update signals success with 0.
                    if (Update(theSqlTransaction, out theErrorMessage) != 0)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Sends the order by stamping DATAINVI_DTC. It first rereads the stored record, so
        /// REGDATA_DTR comes from the database even if this instance never loaded it.
        /// </summary>
        public bool InviaOrdine(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                ORDN readOrder = new ORDN() { ID_RGD = this.ID_RGD };
                if (!readOrder.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DateTime? serverDateTime = null;

                if (!SqlServerDriver.GetServerDate(out serverDateTime, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The window is measured in fractional days. A record registered 30.5 days ago
                // gives TotalDays 30.5 > 30 and is rejected, while exactly 30.0 days still passes.
                if ((serverDateTime.Value.Subtract(readOrder.REGDATA_DTR.Value)).TotalDays > 30)
                {
                    theErrorMessage = new ErrorMessage("ATTENZIONE! La data di ricezione dell'Ordine è superiore a 30 giorni. Si prega di effettuare un nuovo Ordine");
                    return false;
                }
                else
                {
                    // The date is set and saved on this instance, not on readOrder. Any other
                    // unsaved changes held here are written along with it.
                    this.DATAINVI_DTC = serverDateTime;

                    if (Update(theSqlTransaction, out theErrorMessage) != 0)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Confirms and sends in one step, without a caller transaction. A true return with
        /// theConferma false means nothing was done: either the order has no lines, or it is older
        /// than 30 days. Only a false return means an error.
        /// </summary>
        public bool UIConfermaInviaOrdine(out bool theConferma, out ErrorMessage theErrorMessage)
        {
            try
            {
                theConferma = false;
                var righe = new ORRG();
                DataTable rows = new DataTable();

                if (!righe.Read(new ParentReference(this, "IDORDINE_UID"), rows, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (rows.Rows.Count == 0)
                {
                    return true;
                }
                DateTime? serverDateTime = null;

                if (!SqlServerDriver.GetServerDate(out serverDateTime, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Unlike InviaOrdine, this uses REGDATA_DTR as held by this instance, so the order
                // must have been loaded from the database first.
                if ((serverDateTime.Value.Subtract(this.REGDATA_DTR.Value)).TotalDays > 30)
                {
                    return true;
                }
                else
                {
                    // Setting both dates at once lets the update hook move a Carrello order
                    // straight to In Attesa, skipping Preventivo.
                    this.DATAINVI_DTC = serverDateTime;
                    this.DATACONF_DTC = serverDateTime;
                    if (Update(out theErrorMessage) != 0)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                theConferma = true;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theConferma = false;
                return false;
            }
        }

        #region STATE METHODS

        /// <summary>
        /// Status depends only on which dates are set. With neither date, the order is Carrello.
        /// With only the confirmation date, it is Preventivo. With both, a Carrello or Preventivo
        /// order becomes In Attesa, and any later status is kept. With only the send date, the
        /// status is left unchanged. The final price is recomputed in every case.
        /// </summary>
        public void AggiornaStatoOrdine()
        {
            if (this.DATACONF_DTC == null || !this.DATACONF_DTC.HasValue)
            {
                if (this.DATAINVI_DTC == null || !this.DATAINVI_DTC.HasValue)
                {
                    this.STATOORD_TXC = STATO_CARRELLO;
                }
            }

            else
            {
                if (this.DATAINVI_DTC == null || !this.DATAINVI_DTC.HasValue)
                {
                    this.STATOORD_TXC = STATO_PREVENTIVO;
                }

                else
                {
                    // This guard keeps later states set by AggiornaStatoOrdineDaRighe from being
                    // reset to In Attesa on every update.
                    if (this.STATOORD_TXC == STATO_PREVENTIVO || this.STATOORD_TXC == STATO_CARRELLO)
                    {
                        this.STATOORD_TXC = STATO_ATTESA;
                    }
                }
            }

            this.PRFINORD_IMP = this.PRTOTART_IMP - this.EXTRASCO_IMP;
        }

        /// <summary>
        /// Recomputes the items total from the lines and saves the order. For an order with both
        /// dates set that is not Carrello, it also derives the status from the line counts.
        /// Otherwise only the prices change.
        /// </summary>
        public bool AggiornaStatoOrdineDaRighe(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (DATACONF_DTC != null && DATAINVI_DTC != null && STATOORD_TXC != STATO_CARRELLO)
                {
                    var righe = new ORRG();
                    righe.IDORDINE_UID = this.ID_RGD;

                    DataTable rows = new DataTable();

                    if (!righe.Read(new ParentReference(this, "IDORDINE_UID"), rows, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The total is rebuilt from zero, so lines that were removed drop out of it.
                    this.PRTOTART_IMP = 0;
                    int attesa = 0, accettato = 0, consegnato = 0, annullato = 0;

                    foreach (DataRow datarow in rows.Rows)
                    {
                        righe.LoadFromDataRow(datarow);

                        this.PRTOTART_IMP = this.PRTOTART_IMP + righe.PREZTOTA_IMP;

                        // A line whose status matches none of these four cases is counted in none
                        // of them, which rules out every check below except the final In
                        // Lavorazione.
                        switch (righe.STATORIG_TXC)
                        {
                            case ORRG.STATO_ATTESA:
                                attesa++;
                                break;
                            case ORRG.STATO_ACCETTATO:
                                accettato++;
                                break;
                            case ORRG.STATO_CONSEGNATO:
                                consegnato++;
                                break;
                            case ORRG.STATO_ANNULLATO:
                                annullato++;
                                break;
                        }
                    }

                    this.PRFINORD_IMP = this.PRTOTART_IMP - this.EXTRASCO_IMP;

                    // The order of these checks matters. With no lines, 0 equals attesa, so the
                    // order becomes In Attesa. With all lines cancelled, it becomes Annullato
                    // before the Evaso test, which would also match. For example, 3 lines with 1
                    // cancelled and 2 delivered give 3 == 1 + 2, so the order is Evaso. A mix of 1
                    // waiting and 2 accepted falls through to In Lavorazione.
                    if (rows.Rows.Count == attesa)
                    {
                        this.STATOORD_TXC = STATO_ATTESA;
                    }
                    else if (rows.Rows.Count == annullato)
                    {
                        this.STATOORD_TXC = STATO_ANNULLATO;
                    }
                    else if (rows.Rows.Count == annullato + consegnato)
                    {
                        this.STATOORD_TXC = STATO_EVASO;
                    }
                    else
                    {
                        this.STATOORD_TXC = STATO_LAVORAZIONE;
                    }

                    // The final save runs the update hook, which calls AggiornaStatoOrdine. With
                    // both dates set, that only rewrites a Carrello or Preventivo status, so the
                    // status derived here survives. A failed save returns false with Update's
                    // message and does not throw, unlike the else branch.
                    if (Update(theSqlTransaction, out theErrorMessage) != 0)
                    {
                        return false;
                    }
                }
                else
                {
                    // In this branch the status is left to the update hook. Only the totals are
                    // refreshed from the lines.
                    var righe = new ORRG();
                    righe.IDORDINE_UID = this.ID_RGD;
                    DataTable rows = new DataTable();

                    if (!righe.Read(new ParentReference(this, "IDORDINE_UID"), rows, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    this.PRTOTART_IMP = 0;

                    foreach (DataRow datarow in rows.Rows)
                    {
                        righe.LoadFromDataRow(datarow);

                        this.PRTOTART_IMP = this.PRTOTART_IMP + righe.PREZTOTA_IMP;
                    }

                    this.PRFINORD_IMP = this.PRTOTART_IMP - this.EXTRASCO_IMP;

                    if (Update(theSqlTransaction, out theErrorMessage) != 0)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        ///Conferma OK
        public bool Confermabile
        {
            // True only in Carrello, the one state that ConfermaOrdine moves forward to
            // Preventivo.
            get { return (STATOORD_TXC == Classes.ORDN.STATO_CARRELLO); }
        }

        //Invio OK
        public bool Inviabile
        {
            // True only in Preventivo, which has a confirmation date but no send date.
            get { return (STATOORD_TXC == Classes.ORDN.STATO_PREVENTIVO); }
        }

        //Accetta Ordine OK
        public bool Accettabile
        {
            // Whole-order acceptance is offered only while the order is In Attesa, matching
            // AccettaTutto's rule that every line must be waiting.
            get { return (STATOORD_TXC == Classes.ORDN.STATO_ATTESA); }
        }

        //Consegna Ordine OK
        public bool Consegnabile
        {
            get { return (STATOORD_TXC == Classes.ORDN.STATO_LAVORAZIONE); }
        }

        //Annulla Ordine OK
        public bool Annullabile
        {
            // Cancellation is offered in both In Attesa and In Lavorazione. AnnullaTutto still
            // refuses once any line has left the waiting state.
            get { return (STATOORD_TXC == Classes.ORDN.STATO_ATTESA || STATOORD_TXC == Classes.ORDN.STATO_LAVORAZIONE); }
        }

        //Accetta riga ordine OK
        public bool RigheAccettabili
        {
            // Single lines can be accepted while the order is waiting or partly processed.
            get { return (STATOORD_TXC == Classes.ORDN.STATO_ATTESA || STATOORD_TXC == Classes.ORDN.STATO_LAVORAZIONE); }
        }

        //Consegna riga ordine OK
        public bool RigheConsegnabili
        {
            // Single-line delivery is allowed only once the order is In Lavorazione, which
            // AggiornaStatoOrdineDaRighe sets as soon as the lines are neither all waiting, all
            // cancelled, nor all cancelled or delivered.
            get { return (STATOORD_TXC == Classes.ORDN.STATO_LAVORAZIONE); }
        }

        ///Annulla riga ordine OK
        public bool RigheAnnullabili
        {
            // Mirrors RigheAccettabili. Lines can be cancelled in the same two order states in
            // which they can be accepted.
            get { return (STATOORD_TXC == Classes.ORDN.STATO_ATTESA || STATOORD_TXC == Classes.ORDN.STATO_LAVORAZIONE); }
        }

        ///Modifica Quantita righe ordine OK
        public bool RigheQuantitaModificabile
        {
            // Quantities can change only before the order is sent. Once it reaches In Attesa, the
            // status properties offer no more quantity edits.
            get { return (STATOORD_TXC == Classes.ORDN.STATO_CARRELLO || STATOORD_TXC == Classes.ORDN.STATO_PREVENTIVO); }
        }

        #endregion

        #endregion
    }

}
