/*
 * Builds a custom entry form where the signed-in contact picks TIPOARTI_TXC, IDPRODOT_UID,
 * IDRECOAR_UID, UTENZA___UID and a quantity, sees three computed prices, and on submit adds an
 * ORRG row to an ORDN order. The base class calls the overrides to get the form definition, the
 * field list and the combo definitions. Combos cascade through their parent controls and are
 * filled by ORRG list methods. Changing the article, utenza or quantity runs a handler that reads
 * the other selections from client data and recomputes the prices through ORRG.CalcolaPrezziRiga.
 * Each handler and the submit step first resolve the customer id from the session company and the
 * market id for code "IT", and report failures as a false result plus an ErrorMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.MVC;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform.UI.Definitions;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CRM_TOOL2Controller : ControllerCustomFormBase
    {
        /// <summary>
        /// Plain MVC action that renders the default view for this form; all field setup and
        /// submission go through the base-class overrides below.
        /// </summary>
        public ActionResult CRM_TOOL2()
        {
            return View();
        }

        /// <summary>
        /// Only the OK button caption and the redirect path used after a successful submit are set;
        /// every other form setting keeps the CustomFormDefinition defaults. theCustomData is not
        /// read.
        /// </summary>
        public override CustomFormDefinition TELNEREXOnRetrieveCustomFormDefinition(string theCustomData)
        {
            CustomFormDefinition aCustomFormDefinition = new CustomFormDefinition();
            aCustomFormDefinition.TELNEREXOkButtonCaption = "Aggiungi al carrello";
            aCustomFormDefinition.TELNEREXSuccessRedirectUrl = "/CRM/ORDNC";

            return aCustomFormDefinition;
        }

        /// <summary>
        /// Returns a new definition on each call for the eight known field names and null for any
        /// other name. The three price fields are read-only, so their values come only from the
        /// change handlers. Only IDRECOAR_UID, UTENZA___UID and CUSTOM_QUANTITA get an after-change
        /// handler, so a change to TIPOARTI_TXC or IDPRODOT_UID alone does not recompute prices.
        /// </summary>
        protected override CustomFieldDefinition TELNEREXOnRetrieveCustomFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            CustomFieldDefinition aCustomFieldDefinition = null;

            switch (theFieldName)
            {
                case "TIPOARTI_TXC": aCustomFieldDefinition = new CustomFieldDefinition();
                    aCustomFieldDefinition.FieldName = "TIPOARTI_TXC";
                    aCustomFieldDefinition.Editable = true;
                    aCustomFieldDefinition.Required = true;
                    return aCustomFieldDefinition;

                case "IDPRODOT_UID": aCustomFieldDefinition = new CustomFieldDefinition();
                    aCustomFieldDefinition.FieldName = "IDPRODOT_UID";
                    aCustomFieldDefinition.Required = true;
                    aCustomFieldDefinition.Editable = true;
                    return aCustomFieldDefinition;

                case "IDRECOAR_UID": aCustomFieldDefinition = new CustomFieldDefinition();
                    aCustomFieldDefinition.FieldName = "IDRECOAR_UID";
                    aCustomFieldDefinition.Editable = true;
                    aCustomFieldDefinition.Required = true;
                    // Picking a different article recomputes the prices with the newly chosen
                    // article id passed in as theValue.
                    aCustomFieldDefinition.TELNEREXAfterValueChange += AggiornaImportiByArticolo;
                    return aCustomFieldDefinition;

                case "UTENZA___UID": aCustomFieldDefinition = new CustomFieldDefinition();
                    aCustomFieldDefinition.FieldName = "UTENZA___UID";
                    aCustomFieldDefinition.Required = true;
                    aCustomFieldDefinition.Editable = true;
                    // Picking a different utenza recomputes the prices with the new utenza id as
                    // theValue.
                    aCustomFieldDefinition.TELNEREXAfterValueChange += AggiornaImportiByUtenza;
                    return aCustomFieldDefinition;

                case "CUSTOM_QUANTITA": aCustomFieldDefinition = new CustomFieldDefinition();
                    aCustomFieldDefinition.FieldName = "CUSTOM_QUANTITA";
                    aCustomFieldDefinition.Required = true;
                    aCustomFieldDefinition.Editable = true;
                    // The quantity starts at "1", so an untouched quantity field yields a whole
                    // number rather than an empty string when it is parsed on submit.
                    aCustomFieldDefinition.Value = "1";
                    // Editing the quantity recomputes the prices; theValue is parsed as Int64
                    // inside the handler.
                    aCustomFieldDefinition.TELNEREXAfterValueChange += AggiornaImportiByQuantita;
                    return aCustomFieldDefinition;

                case "CUSTOM_PRLISTINO": aCustomFieldDefinition = new CustomFieldDefinition();
                    aCustomFieldDefinition.FieldName = "CUSTOM_PRLISTINO";
                    aCustomFieldDefinition.Editable = false;
                    return aCustomFieldDefinition;

                case "CUSTOM_PRSCONTATO": aCustomFieldDefinition = new CustomFieldDefinition();
                    aCustomFieldDefinition.FieldName = "CUSTOM_PRSCONTATO";
                    aCustomFieldDefinition.Editable = false;
                    return aCustomFieldDefinition;

                case "CUSTOM_PRTOTALE": aCustomFieldDefinition = new CustomFieldDefinition();
                    aCustomFieldDefinition.FieldName = "CUSTOM_PRTOTALE";
                    aCustomFieldDefinition.Editable = false;
                    return aCustomFieldDefinition;

                // Names outside the switch, including the caller's misspellings, yield null.
                default: return aCustomFieldDefinition;
            }
        }

        /// <summary>
        /// Handles a change of IDRECOAR_UID and returns the three formatted prices for the current
        /// selections. theClientData is cast to object[] and read by position: 0 type, 1 product, 3
        /// utenza, 4 quantity, which matches the order of fields in TELNEREXOnRetrieveCustomFields;
        /// position 2 is skipped because the article comes from theValue. Returns true even when
        /// nothing is computed, and false only when an exception, including a failed lookup
        /// rethrown as ErrorMessageException, reaches the catch.
        /// </summary>
        private bool AggiornaImportiByArticolo(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // With no new value or no client data, the result is success with null server data
                // and a null error, so nothing is pushed back to the form.
                if ((theValue == null) || (theClientData == null))
                {
                    theServerFieldData = null;
                }
                else
                {
                    //prelievo dati
                    string Tipo = null;
                    string Prodotto = null;
                    string Articolo = theValue;
                    string Utenza = null;
                    // Stays 0 when position 4 is null or empty; a non-numeric entry makes
                    // Convert.ToInt64 throw, and the catch turns that into a false result.
                    Int64 Quantita = 0;

                    // An empty string is treated the same as null, so a combo left unselected
                    // counts as missing and leads to the all-zero branch below.
                    if (((object[])theClientData)[0] != null && ((object[])theClientData)[0].ToString() != "") Tipo = ((object[])theClientData)[0].ToString(); //tipo articolo
                    if (((object[])theClientData)[1] != null && ((object[])theClientData)[1].ToString() != "") Prodotto = ((object[])theClientData)[1].ToString(); //prodotto
                    if (((object[])theClientData)[3] != null && ((object[])theClientData)[3].ToString() != "") Utenza = ((object[])theClientData)[3].ToString(); //utenza
                    if (((object[])theClientData)[4] != null && ((object[])theClientData)[4].ToString() != "") Quantita = Convert.ToInt64(((object[])theClientData)[4]);

                    //id cliente del contatto
                    CUST aCRM_CUST = (CUST)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CUST), SessionManager.GetAccountId(Session));
                    string Cliente = null;
                    // The customer id is looked up from the session company id on every change,
                    // not cached, so each recompute also costs this lookup and the market lookup.
                    if (!aCRM_CUST.GetIdClienteByContatto(SessionManager.GetCompanyId(Session), out Cliente, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //id mercato italia
                    MERC table = (MERC)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(MERC), SessionManager.GetAccountId(Session));
                    string MercatoIta = null;
                    // The market is always resolved from the fixed code "IT"; prices are therefore
                    // computed for that market only.
                    if (!table.GetIdMercatoByCodice("IT", out MercatoIta, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Created only after both lookups succeed, so on a lookup failure the catch
                    // sets theServerFieldData to null instead.
                    theServerFieldData = new serverFieldData();
                    //rule prezzi
                    FieldRule aRule = new FieldRule("IMP", true);

                    //calcolo
                    if (Tipo != null && Prodotto != null && Articolo != null && Utenza != null)
                    {
                        // OldPrTOTALE stays 0 and the first argument of CalcolaPrezziRiga is null,
                        // so each calculation is made as if for a new row.
                        decimal PrLISTINO = 0, PrSCONTATO = 0, PrTOTALE = 0, OldPrTOTALE = 0;
                        ORRG aCRM_ORRG = (ORRG)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ORRG), SessionManager.GetAccountId(Session));
                        if (!aCRM_ORRG.CalcolaPrezziRiga(null, Tipo, Cliente, Prodotto, Articolo, Utenza, Quantita, OldPrTOTALE, MercatoIta, out PrLISTINO, out PrSCONTATO, out PrTOTALE, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // Array order is list, discounted, total, matching the order of
                        // CUSTOM_PRLISTINO, CUSTOM_PRSCONTATO and CUSTOM_PRTOTALE in the field
                        // list; each decimal is turned into text with the FieldRule built above.
                        theServerFieldData.data = new string[3] { BindingFigures.GetTextFromTypedValue(PrLISTINO, aRule),
                                                                  BindingFigures.GetTextFromTypedValue(PrSCONTATO, aRule),
                                                                  BindingFigures.GetTextFromTypedValue(PrTOTALE, aRule) };
                    }
                    else
                    {
                        // With any selection missing, three zeros formatted with the same rule are
                        // returned, so the price fields are cleared rather than left showing old
                        // values.
                        theServerFieldData.data = new string[3] { BindingFigures.GetTextFromTypedValue(0, aRule),
                                                                  BindingFigures.GetTextFromTypedValue(0, aRule),
                                                                  BindingFigures.GetTextFromTypedValue(0, aRule) };
                    }
                }

                return true;
            }
            catch (Exception x)
            {
                // Any exception, whether a bad cast of theClientData, an index out of range, a
                // parse error or a rethrown lookup error, is wrapped into the error message and
                // reported as a false result.
                theErrorMessage = new ErrorMessage(x);
                theServerFieldData = null;
                return false;
            }
        }

        /// <summary>
        /// Handles a change of UTENZA___UID and works like the article handler, except that the
        /// utenza comes from theValue and the article is read from client data position 2, while
        /// position 3 is skipped. The output is the same three-string array, or three zeros when a
        /// selection is missing.
        /// </summary>
        private bool AggiornaImportiByUtenza(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                if ((theValue == null) || (theClientData == null))
                {
                    theServerFieldData = null;
                }
                else
                {
                    //prelievo dati
                    string Tipo = null;
                    string Prodotto = null;
                    string Articolo = null;
                    string Utenza = theValue;
                    Int64 Quantita = 0;

                    if (((object[])theClientData)[0] != null && ((object[])theClientData)[0].ToString() != "") Tipo = ((object[])theClientData)[0].ToString(); //tipo articolo
                    if (((object[])theClientData)[1] != null && ((object[])theClientData)[1].ToString() != "") Prodotto = ((object[])theClientData)[1].ToString(); //prodotto
                    // Position 2 holds the IDRECOAR_UID selection, the third field in the field
                    // list.
                    if (((object[])theClientData)[2] != null && ((object[])theClientData)[2].ToString() != "") Articolo = ((object[])theClientData)[2].ToString(); //articolo
                    // Quantity defaults to 0 when position 4 is empty, and that 0 is passed to
                    // CalcolaPrezziRiga once the four ids are present.
                    if (((object[])theClientData)[4] != null && ((object[])theClientData)[4].ToString() != "") Quantita = Convert.ToInt64(((object[])theClientData)[4]);

                    //id cliente del contatto
                    CUST aCRM_CUST = (CUST)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CUST), SessionManager.GetAccountId(Session));
                    string Cliente = null;
                    if (!aCRM_CUST.GetIdClienteByContatto(SessionManager.GetCompanyId(Session), out Cliente, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //id mercato italia
                    MERC table = (MERC)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(MERC), SessionManager.GetAccountId(Session));
                    string MercatoIta = null;
                    if (!table.GetIdMercatoByCodice("IT", out MercatoIta, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    theServerFieldData = new serverFieldData();
                    //rule prezzi
                    FieldRule aRule = new FieldRule("IMP", true);

                    //calcolo
                    if (Tipo != null && Prodotto != null && Articolo != null && Utenza != null)
                    {
                        decimal PrLISTINO = 0, PrSCONTATO = 0, PrTOTALE = 0, OldPrTOTALE = 0;
                        ORRG aCRM_ORRG = (ORRG)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ORRG), SessionManager.GetAccountId(Session));
                        if (!aCRM_ORRG.CalcolaPrezziRiga(null, Tipo, Cliente, Prodotto, Articolo, Utenza, Quantita, OldPrTOTALE, MercatoIta, out PrLISTINO, out PrSCONTATO, out PrTOTALE, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        theServerFieldData.data = new string[3] { BindingFigures.GetTextFromTypedValue(PrLISTINO, aRule),
                                                                  BindingFigures.GetTextFromTypedValue(PrSCONTATO, aRule),
                                                                  BindingFigures.GetTextFromTypedValue(PrTOTALE, aRule) };
                    }
                    else
                    {
                        theServerFieldData.data = new string[3] { BindingFigures.GetTextFromTypedValue(0, aRule),
                                                                  BindingFigures.GetTextFromTypedValue(0, aRule),
                                                                  BindingFigures.GetTextFromTypedValue(0, aRule) };
                    }
                }

                return true;
            }
            catch (Exception x)
            {
                theErrorMessage = new ErrorMessage(x);
                theServerFieldData = null;
                return false;
            }
        }

        /// <summary>
        /// Handles a change of CUSTOM_QUANTITA. Unlike the other two handlers, the changed value is
        /// parsed at once, so an empty or non-numeric quantity makes the handler return false with
        /// the parse error instead of returning zeros. Positions 0 to 3 supply the four ids, and
        /// position 4 is not read.
        /// </summary>
        private bool AggiornaImportiByQuantita(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                if ((theValue == null) || (theClientData == null))
                {
                    theServerFieldData = null;
                }
                else
                {
                    //prelievo dati
                    string Tipo = null;
                    string Prodotto = null;
                    string Articolo = null;
                    string Utenza = null;
                    // For example, theValue "3" gives Quantita 3, while "" or "abc" throws a
                    // FormatException that the catch below turns into a false result.
                    Int64 Quantita = Convert.ToInt64(theValue);

                    if (((object[])theClientData)[0] != null && ((object[])theClientData)[0].ToString() != "") Tipo = ((object[])theClientData)[0].ToString(); //tipo articolo
                    if (((object[])theClientData)[1] != null && ((object[])theClientData)[1].ToString() != "") Prodotto = ((object[])theClientData)[1].ToString(); //prodotto
                    if (((object[])theClientData)[2] != null && ((object[])theClientData)[2].ToString() != "") Articolo = ((object[])theClientData)[2].ToString(); //articolo
                    if (((object[])theClientData)[3] != null && ((object[])theClientData)[3].ToString() != "") Utenza = ((object[])theClientData)[3].ToString(); //utenza

                    //id cliente del contatto
                    CUST aCRM_CUST = (CUST)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CUST), SessionManager.GetAccountId(Session));
                    string Cliente = null;
                    if (!aCRM_CUST.GetIdClienteByContatto(SessionManager.GetCompanyId(Session), out Cliente, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //id mercato italia
                    MERC table = (MERC)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(MERC), SessionManager.GetAccountId(Session));
                    string MercatoIta = null;
                    if (!table.GetIdMercatoByCodice("IT", out MercatoIta, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    theServerFieldData = new serverFieldData();
                    //rule prezzi
                    FieldRule aRule = new FieldRule("IMP", true);

                    //calcolo
                    if (Tipo != null && Prodotto != null && Articolo != null && Utenza != null)
                    {
                        decimal PrLISTINO = 0, PrSCONTATO = 0, PrTOTALE = 0, OldPrTOTALE = 0;
                        ORRG aCRM_ORRG = (ORRG)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ORRG), SessionManager.GetAccountId(Session));
                        if (!aCRM_ORRG.CalcolaPrezziRiga(null, Tipo, Cliente, Prodotto, Articolo, Utenza, Quantita, OldPrTOTALE, MercatoIta, out PrLISTINO, out PrSCONTATO, out PrTOTALE, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        theServerFieldData.data = new string[3] { BindingFigures.GetTextFromTypedValue(PrLISTINO, aRule),
                                                                  BindingFigures.GetTextFromTypedValue(PrSCONTATO, aRule),
                                                                  BindingFigures.GetTextFromTypedValue(PrTOTALE, aRule) };
                    }
                    else
                    {
                        theServerFieldData.data = new string[3] { BindingFigures.GetTextFromTypedValue(0, aRule),
                                                                  BindingFigures.GetTextFromTypedValue(0, aRule),
                                                                  BindingFigures.GetTextFromTypedValue(0, aRule) };
                    }
                }

                return true;
            }
            catch (Exception x)
            {
                theErrorMessage = new ErrorMessage(x);
                theServerFieldData = null;
                return false;
            }
        }

        /// <summary>
        /// Builds the field list by calling TELNEREXOnRetrieveCustomFieldDefinition once for each
        /// name, so each field's settings are defined in one place. The order of the eight Add
        /// calls is the order the change handlers rely on when they read theClientData by position,
        /// so reordering it would shift those positions.
        /// </summary>
        protected override List<CustomFieldDefinition> TELNEREXOnRetrieveCustomFields(string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            List<CustomFieldDefinition> aFieldsDefinitions = new List<CustomFieldDefinition>();

            CustomFieldDefinition aCustomFieldDefinition_TIPOARTI_TXC = TELNEREXOnRetrieveCustomFieldDefinition("TIPOARTI_TXC", theCustomData, theOwnerEntityId, theEntityId);
            CustomFieldDefinition aCustomFieldDefinition_IDPRODOT_UID = TELNEREXOnRetrieveCustomFieldDefinition("IDPRODOT_UID", theCustomData, theOwnerEntityId, theEntityId);
            CustomFieldDefinition aCustomFieldDefinition_IDRECOAR_UID = TELNEREXOnRetrieveCustomFieldDefinition("IDRECOAR_UID", theCustomData, theOwnerEntityId, theEntityId);
            CustomFieldDefinition aCustomFieldDefinition_UTENZA___UID = TELNEREXOnRetrieveCustomFieldDefinition("UTENZA___UID", theCustomData, theOwnerEntityId, theEntityId);
            CustomFieldDefinition aCustomFieldDefinition_QUANTITA = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_QUANTITA", theCustomData, theOwnerEntityId, theEntityId);
            CustomFieldDefinition aCustomFieldDefinition_CUSTOM_PRLISTINO = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_PRLISTINO", theCustomData, theOwnerEntityId, theEntityId);
            CustomFieldDefinition aCustomFieldDefinition_CUSTOM_PRSCONTATO = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_PRSCONTATO", theCustomData, theOwnerEntityId, theEntityId);
            CustomFieldDefinition aCustomFieldDefinition_CUSTOM_PRTOTALE = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_PRTOTALE", theCustomData, theOwnerEntityId, theEntityId);
          
          
            // Each entry is non-null because every name requested above has a case in the
            // definition switch; a name that fell through to default would add null.
            aFieldsDefinitions.Add(aCustomFieldDefinition_TIPOARTI_TXC);
            aFieldsDefinitions.Add(aCustomFieldDefinition_IDPRODOT_UID);
            aFieldsDefinitions.Add(aCustomFieldDefinition_IDRECOAR_UID);
            aFieldsDefinitions.Add(aCustomFieldDefinition_UTENZA___UID);
            aFieldsDefinitions.Add(aCustomFieldDefinition_QUANTITA);
            aFieldsDefinitions.Add(aCustomFieldDefinition_CUSTOM_PRLISTINO);
            aFieldsDefinitions.Add(aCustomFieldDefinition_CUSTOM_PRSCONTATO);
            aFieldsDefinitions.Add(aCustomFieldDefinition_CUSTOM_PRTOTALE);
          
          

            return aFieldsDefinitions;
        }

        /// <summary>
        /// Only the four id fields are combos; the quantity and price names fall through the switch
        /// and get null. The parent controls make each list depend on earlier selections: products
        /// depend on type, articles on type and product, and utenze on type and article.
        /// </summary>
        protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theCustomData)
        {
            ComboFieldDefinition aComboFieldDefinition = null;

            switch (theFieldName)
            {
                case "TIPOARTI_TXC": aComboFieldDefinition = new ComboFieldDefinition();
                                     // TIPOARTI_TXC has no parent, so its list is the root of the
                                     // cascade.
                                     aComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaTipiProdotto;
                                     break;
                case "IDPRODOT_UID": aComboFieldDefinition = new ComboFieldDefinition();
                                     aComboFieldDefinition.TELNEREXParentHtmlControls.Add("TIPOARTI_TXC");
                                     aComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaProdotti;
                                     break;
                case "IDRECOAR_UID": aComboFieldDefinition = new ComboFieldDefinition();
                                     aComboFieldDefinition.TELNEREXParentHtmlControls.Add("TIPOARTI_TXC");
                                     aComboFieldDefinition.TELNEREXParentHtmlControls.Add("IDPRODOT_UID");
                                     aComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaArticoli;
                                     break;
                case "UTENZA___UID": aComboFieldDefinition = new ComboFieldDefinition();
                                     aComboFieldDefinition.TELNEREXParentHtmlControls.Add("TIPOARTI_TXC");
                                     // The utenza list depends on the type and the chosen article,
                                     // not on the product.
                                     aComboFieldDefinition.TELNEREXParentHtmlControls.Add("IDRECOAR_UID");
                                     aComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaUtenze;
                                     break;
            }
            return aComboFieldDefinition;
        }

        /// <summary>
        /// Wraps ORRG.UIGetListaTipiProdotto, passing the parent keys on unchanged. Only exceptions
        /// are caught here; a false result from the ORRG method is returned as it is, with whatever
        /// outputs that method set.
        /// </summary>
        private bool UIGetListaTipiProdotto(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                ORRG aCRM_ORRG = (ORRG)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ORRG), SessionManager.GetAccountId(Session));

                return aCRM_ORRG.UIGetListaTipiProdotto(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception x)
            {
                theErrorMessage = new ErrorMessage(x);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Adds the customer id and the market id for "IT" to the parent keys before asking ORRG
        /// for the product list, so the list is built for the signed-in customer's context.
        /// SortedList.Add throws on a key that is already present, and the catch below would then
        /// return false.
        /// </summary>
        private bool UIGetListaProdotti(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                CUST aCRM_CUST = (CUST)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CUST), SessionManager.GetAccountId(Session));
                string Cliente = null;
                if (!aCRM_CUST.GetIdClienteByContatto(SessionManager.GetCompanyId(Session), out Cliente, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                MERC table = (MERC)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(MERC), SessionManager.GetAccountId(Session));
                string MercatoIta = null;
                if (!table.GetIdMercatoByCodice("IT", out MercatoIta, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // These two keys go into the theParentKeys instance that was passed in, not into a
                // copy.
                theParentKeys.Add("IDCLIENT_UID", Cliente);
                theParentKeys.Add("IDMERCAT_UID", MercatoIta);

                ORRG aCRM_ORRG = (ORRG)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ORRG), SessionManager.GetAccountId(Session));

                return aCRM_ORRG.UIGetListaProdotti(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception x)
            {
                theErrorMessage = new ErrorMessage(x);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Same pattern as the product list: resolves the customer and the "IT" market, adds both
        /// to the parent keys, then delegates to ORRG.UIGetListaArticoli. The two lookups run on
        /// every refresh of the list.
        /// </summary>
        private bool UIGetListaArticoli(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                CUST aCRM_CUST = (CUST)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CUST), SessionManager.GetAccountId(Session));
                string Cliente = null;
                if (!aCRM_CUST.GetIdClienteByContatto(SessionManager.GetCompanyId(Session), out Cliente, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                MERC table = (MERC)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(MERC), SessionManager.GetAccountId(Session));
                string MercatoIta = null;
                if (!table.GetIdMercatoByCodice("IT", out MercatoIta, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                theParentKeys.Add("IDCLIENT_UID", Cliente);
                theParentKeys.Add("IDMERCAT_UID", MercatoIta);

                ORRG aCRM_ORRG = (ORRG)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ORRG), SessionManager.GetAccountId(Session));

                return aCRM_ORRG.UIGetListaArticoli(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception x)
            {
                theErrorMessage = new ErrorMessage(x);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Delegates to ORRG.UIGetListaUtenze with only the parent keys from the form; no customer
        /// or market ids are added for this list.
        /// </summary>
        private bool UIGetListaUtenze(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                ORRG aCRM_ORRG = (ORRG)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ORRG), SessionManager.GetAccountId(Session));

                return aCRM_ORRG.UIGetListaUtenze(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception x)
            {
                theErrorMessage = new ErrorMessage(x);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Runs on submit. It resolves the customer and the "IT" market, takes the first id
        /// returned by GetOrdiniStatoCarrelloByCliente or creates a new ORDN when that result is
        /// null, then creates one ORRG row linked to that order. Prices are recomputed on the
        /// server from the submitted ids and quantity, and the displayed price fields are not read.
        /// The order is created before the row, so if the row's price calculation or Create fails,
        /// the new order still exists and a later submit finds it.
        /// </summary>
        protected override bool TELNEREXOnCustomFormExecute(BoundEntity theBoundEntity, object[] theValues, string theCustomData, out object theServerData, out string theSuccessMessage, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSuccessMessage = null;
                // Both outputs are assigned first because out parameters must be set on every
                // path; theServerData is never filled on success.
                theServerData = null;
                 
                CUST aCRM_CUST = (CUST)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CUST), SessionManager.GetAccountId(Session));
                string Cliente = null;
                if (!aCRM_CUST.GetIdClienteByContatto(SessionManager.GetCompanyId(Session), out Cliente, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                MERC table = (MERC)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(MERC), SessionManager.GetAccountId(Session));
                string MercatoIta = null;
                if (!table.GetIdMercatoByCodice("IT", out MercatoIta, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                List<String> Ordine = null;
                ORDN aCRM_ORDN = (ORDN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ORDN), SessionManager.GetAccountId(Session));               
                // The account id from the session is passed together with the customer and market,
                // so the search is scoped to all three.
                if (!aCRM_ORDN.GetOrdiniStatoCarrelloByCliente(Cliente, MercatoIta, SessionManager.GetAccountId(Session), out Ordine, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //ordine non trovato: crealo
                string IdOrdine = null;
                // Only a null result leads to creating an order; a non-null but empty list goes to
                // the else branch, where Ordine[0] throws and the catch returns false.
                if (Ordine == null)
                {
                    // ID_RGD is cleared and the order fields are set one by one before Create, and
                    // ID_RGD is read back after Create as the new order's id.
                    aCRM_ORDN.ID_RGD = null;
                    aCRM_ORDN.BindingFigures.SetFieldValue("REGDATA__DTR", null);
                    aCRM_ORDN.BindingFigures.SetFieldValue("DATACONF_DTC", null);
                    aCRM_ORDN.BindingFigures.SetFieldValue("DATAINVI_DTC", null);
                    aCRM_ORDN.NUMERO_ING = 0;
                    aCRM_ORDN.STATOORD_TXC = null;
                    aCRM_ORDN.PRTOTART_IMP = 0;
                    aCRM_ORDN.EXTRASCO_IMP = 0;
                    aCRM_ORDN.PRFINORD_IMP = 0;
                    aCRM_ORDN.IDMERCAT_UID = MercatoIta;
                    aCRM_ORDN.IDCLIENT_UID = Cliente;
                    // The order is tied to the same session account that was used in the search
                    // above, so a later search with that account can find it.
                    aCRM_ORDN.IDACCCMS_UID = SessionManager.GetAccountId(Session);

                    if (aCRM_ORDN.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    IdOrdine = aCRM_ORDN.ID_RGD;
                }
                else
                {
                    // When several ids are returned, the first one is used and any others are
                    // ignored.
                    IdOrdine = Ordine[0];
                }


                //insert in tabella orrg
                string TIPOARTI_TXC = null;
                string IDPRODOT_UID = null;
                string IDRECOAR_UID = null;
                string UTENZA_UID = null;
                Int64 QUANTITA = 0;
                decimal PrLISTINO = 0;
                decimal PrSCONTATO = 0;
                decimal PrTOTALE = 0;

                // Each item is taken as an object[] pair of field name at [0] and value at [1]; a
                // null value becomes "", so an empty combo is stored as an empty string rather
                // than null.
                foreach (object[] theValue in theValues)
                {
                    string theFieldName = theValue[0].ToString();
                    string theFieldValue = theValue[1] == null ? "" : theValue[1].ToString();

                    switch (theFieldName)
                    {
                        case "TIPOARTI_TXC":
                            TIPOARTI_TXC = theFieldValue;
                            break;
                        case "IDPRODOT_UID":
                            IDPRODOT_UID = theFieldValue;
                            break;
                        case "IDRECOAR_UID":
                            IDRECOAR_UID = theFieldValue;
                            break;
                        case "UTENZA___UID":
                            UTENZA_UID = theFieldValue;
                            break;
                        case "CUSTOM_QUANTITA":
                            // Parsed from the string form; an empty quantity ("") throws a
                            // FormatException, which the catch reports as a failed submit, after
                            // the order step above has already run.
                            QUANTITA = Convert.ToInt64(theFieldValue);
                            break;
                    }
                }

                ORRG aCRM_ORRG = (ORRG)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ORRG), SessionManager.GetAccountId(Session));

                //calcolo prezzi riga
                decimal OldPrTOTALE = 0;
                // The same call the change handlers make, with a null first argument and
                // OldPrTOTALE 0, so the stored prices match what the form showed for the same
                // inputs.
                if (!aCRM_ORRG.CalcolaPrezziRiga(null, TIPOARTI_TXC, Cliente, IDPRODOT_UID, IDRECOAR_UID, UTENZA_UID, QUANTITA, OldPrTOTALE, MercatoIta, out PrLISTINO, out PrSCONTATO, out PrTOTALE, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The row's id and dates are cleared and the text fields set to null so that only
                // the values assigned here go into Create; EXTRASCO_IMP is set to 0 and IDOFRV_UID
                // to null.
                aCRM_ORRG.ID_RGD = null;
                aCRM_ORRG.BindingFigures.SetFieldValue("REGDATA__DTR", null);
                aCRM_ORRG.BindingFigures.SetFieldValue("DATAACCE_DTC", null);
                aCRM_ORRG.BindingFigures.SetFieldValue("DATACONS_DTC", null);
                aCRM_ORRG.BindingFigures.SetFieldValue("DATAANNU_DTC", null);
                aCRM_ORRG.STATORIG_TXC = null;
                aCRM_ORRG.MNPRODOT_TXC = null;
                aCRM_ORRG.PNARTIC_TXC = null;
                aCRM_ORRG.NOTE_TXG = null;
                aCRM_ORRG.PREZLIST_IMP = PrLISTINO;
                aCRM_ORRG.PREZSCON_IMP = PrSCONTATO;
                aCRM_ORRG.PREZTOTA_IMP = PrTOTALE;
                aCRM_ORRG.EXTRASCO_IMP = 0;
                aCRM_ORRG.QUANTITA_ING = QUANTITA;
                aCRM_ORRG.IDOFRV_UID = null;

                aCRM_ORRG.TIPOARTI_TXC = TIPOARTI_TXC;
                aCRM_ORRG.IDPRODOT_UID = IDPRODOT_UID;
                aCRM_ORRG.IDRECOAR_UID = IDRECOAR_UID;
                aCRM_ORRG.UTENZA_UID = UTENZA_UID;
                // Links the new row to the order chosen or created above.
                aCRM_ORRG.IDORDINE_UID = IdOrdine;

                if (aCRM_ORRG.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                // theErrorMessage is reset because the lookup and create calls above received it
                // as an out parameter.
                theSuccessMessage = "Articolo inserito nel Carrello con successo!";
                theErrorMessage = null;
                return true;
            }
            catch (Exception x)
            {
                // On any failure all three outputs are reset, so the caller gets false with only
                // the error message set, even if the order was created earlier in this call.
                theErrorMessage = new ErrorMessage(x);
                theSuccessMessage = null;
                theServerData = null;
                return false;
            }
        }
    }
}
