/*
 * Configures the edit form for CNTT records and its one combo field.
 * TELNEREXOnRetrieveFormDefinition binds the entity type and a title callback.
 * TELNEREXOnRetrieveComboFieldDefinition wires the IDTCON___UID combo to a list provider and to a
 * change handler. The list provider reads the account of the current session and passes its id to
 * the CNTT entity, which returns the items. The change handler reads the chosen TCON record and
 * sends one of its fields back. Both handlers report failure by returning false with an
 * ErrorMessage instead of throwing.
 */
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SRV.Core;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.WEB.CRM.Controllers
{
    public class DDB_CNTTController : ControllerFormBase
    {
        //
        // GET: /DDB_CNTT/

        public ActionResult DDB_CNTT()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition lFormDefinition = new FormDefinition();
            lFormDefinition.TELNEREXEntityType = typeof(CNTT);

            lFormDefinition.TELNEREXOnRetrieveFormTitleFunction = new FormDefinition.TELNEREXOnRetrieveFormTitleFunctionHandler(myFormDefinition_TELNEREXOnRetrieveFormTitleFunction);

            return lFormDefinition;
        }

        protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            ComboFieldDefinition lComboFieldDefinition = null;
            // Only the IDTCON___UID field gets a combo definition; for any other field name this
            // returns null.
            if (theFieldName == "IDTCON___UID")
            {

                lComboFieldDefinition = new ComboFieldDefinition();

                // The combo items come from UIGetListaTipiContatto, and a change of value is
                // handled by MyComboFieldDefinition_TELNEREXAfterValueChange.
                lComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = new ComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunctionHandler(UIGetListaTipiContatto);
                lComboFieldDefinition.TELNEREXAfterValueChange += MyComboFieldDefinition_TELNEREXAfterValueChange;



            }
            return lComboFieldDefinition;

        }



        /// <summary>
        /// For a non-empty value this loads the TCON record whose ID_RGD is that value and returns
        /// its MEZZO_TXC as a one-element data array. For a null or empty value it returns an array
        /// holding one empty string, and no record is read.
        /// </summary>
        private bool MyComboFieldDefinition_TELNEREXAfterValueChange(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
        {
            try
            {
                theServerFieldData = new serverFieldData();

                if (theValue != null && theValue != "")
                {
                    ErrorMessage lErrorMessage = null;
                    // The entity is obtained for the endpoint name that HostHeaderManager derives
                    // from this request, and for the session's account id.
                    TCON lTCON = (TCON)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(TCON), Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(this.Session));
                    lTCON.ID_RGD = theValue;
                    // A failed read is raised as an exception so that the catch below turns it
                    // back into theErrorMessage and returns false.
                    if (lTCON.Read(out lErrorMessage) == false)
                    {
                        throw new ErrorMessageException(lErrorMessage);
                    }

                    theServerFieldData.data = new string[] { lTCON.MEZZO_TXC };
                }
                else
                {
                    theServerFieldData.data = new string[] { "" };
                }
                theErrorMessage = null;
                return true;
            }
            catch (Exception lException)
            {
                // Every exception, including a failed read, ends here: the out data is set to null
                // and false is returned, because both out parameters must be assigned on this path
                // as well.
                theErrorMessage = new ErrorMessage(lException);
                theServerFieldData = null;
                return false;
            }
        }

        /// <summary>
        /// Supplies the combo items. It reads the ACCN record whose ID_RGD is the session account
        /// id and puts that id under the key ID_ACCOUNT in a new SortedList. The CNTT entity then
        /// fills theItems, theDefaultValue and theErrorMessage from that list.
        /// </summary>
        private bool UIGetListaTipiContatto(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, string>> theItems, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {

                // If the bound entity is not a CNTT, this cast throws and the catch returns false
                // with null items.
                CNTT lCNTT = (CNTT)theBoundEntity;


                Beltevan.SDK.Core.Modules.CMS.Classes.ACCN lACCN = (Beltevan.SDK.Core.Modules.CMS.Classes.ACCN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(Beltevan.SDK.Core.Modules.CMS.Classes.ACCN), Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(this.Session));
                lACCN.ID_RGD = Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(this.Session);
                if (lACCN.Read(out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                theParentKeys = new SortedList();
                theParentKeys.Add("ID_ACCOUNT", (String)lACCN.ID_RGD);

                lCNTT.UIWebCrmGetListaTipiContatto(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);


                return true;
            }
            catch (Exception lException)
            {

                theErrorMessage = new ErrorMessage(lException);

                theItems = null;

                theDefaultValue = null;

                return false;
            }
        }


        public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {

            // A record that still requires creating gets the new-record title; any other record
            // gets the plain one.
            if (theBoundEntity.RequireCreate())
            {
                return "Nuovo Contatto";
            }
            else
            {
                return "Contatto";
            }

        }
    }
}
