/*
 * Handles a custom form for license activation on a LICN record whose id is the whole custom data
 * string. The form has one file field; the uploaded file is parsed as XML and passed as a string
 * to ActivateByRequestOnServer. The result value of that call is mapped to a success message or an
 * error. TELNEREXOnRetrieveCustomFields and TELNEREXOnRetrieveCustomFieldDefinition describe that
 * single field, and TELNEREXOnCustomFormExecute does the reading, parsing and activation in that
 * order.
 */
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.MVC;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SRV.Core;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;



namespace Beltevan.WEB.CRM.Controllers
{
	public class CRM_TOOL4Controller : ControllerCustomFormBase
	{
		#region Actions: Attivazione Licenza
        // Richiesta di attivazione licenza server
        // GET: CRM_TOOL/CRM_TOOL4
        public ActionResult CRM_TOOL4()
        {
            // Renders the view that matches the action name.
            return (View());
        }

        public override CustomFormDefinition TELNEREXOnRetrieveCustomFormDefinition(string theCustomData)
        {

            // Returns a definition with no properties set.
            CustomFormDefinition theCustomFormDefinition = new CustomFormDefinition();

            return (theCustomFormDefinition);
        }

        protected override CustomFieldDefinition TELNEREXOnRetrieveCustomFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
			CustomFieldDefinition theCustomFieldDefinition = null;  
			
			theCustomFieldDefinition = null;
          
            switch (theFieldName)
            {
                case "CUSTOM_FILE_1":
                    theCustomFieldDefinition = new CustomFieldDefinition();
                    theCustomFieldDefinition.FieldName = "CUSTOM_FILE_1";                  
                    theCustomFieldDefinition.Editable = true;
                    break;


                
            }

            // Is null for any name other than CUSTOM_FILE_1.
            return (theCustomFieldDefinition);
        }
        protected override List<CustomFieldDefinition> TELNEREXOnRetrieveCustomFields(string theCustomData, string theOwnerEntityId, string theEntityId)
        {
			
            List<CustomFieldDefinition> theCustomFieldDefinitions = new List<CustomFieldDefinition>();
            
			CustomFieldDefinition theCustomFieldDefinition1 = null;

            // The single field in the list comes from the same definition method used for lookups
            // by name.
            theCustomFieldDefinition1 = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_FILE_1", theCustomData, theOwnerEntityId, theEntityId);
            
			theCustomFieldDefinitions.Add(theCustomFieldDefinition1);

            return (theCustomFieldDefinitions);
        }

        /// <summary>
        /// Returns true only for the Success and RequireBackOffice results. Every other outcome,
        /// including parse and platform errors, returns false through the catch block.
        /// </summary>
        protected override bool TELNEREXOnCustomFormExecute(BoundEntity theBoundEntity, object[] theValues, string theCustomData, out object theServerData, out string theSuccessMessage, out ErrorMessage theErrorMessage)
        {
            string p_ID_RGD;
            LICN v_LICN;
            string v_ACTKEY_TXP;
            string v_LICREQ_XMP;
            LicenceActivationResultTypes v_RESULT = default(LicenceActivationResultTypes);

            try
            {
                theSuccessMessage = null; theServerData = null;

                // Uses the custom data as is, without splitting, as the LICN id.
                p_ID_RGD 		= theCustomData;
                

                v_LICN = (LICN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(LICN), SessionManager.GetAccountId(Session));

                v_LICN.ID_RGD = p_ID_RGD;
                // The LICN must be read before activation; a failed read throws before the file is
                // parsed.
                if (!v_LICN.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }


                // Stays null when no CUSTOM_FILE_1 value is sent or the value is empty, and is
                // passed as null to the activation call.
                v_LICREQ_XMP = null;
                foreach (object value in theValues)
                {
                    string FieldName = ((object[])value)[0].ToString();
                    string FieldValue = (((object[])value)[1] == null) ? "" : ((object[])value)[1].ToString();
                    switch (FieldName)
                    {
                        case "CUSTOM_FILE_1":
                            if (FieldValue!= null && FieldValue!="")
                            {
                                // Expects the same three ';'-separated parts as the file fields of
                                // the ticket form: the name, a 5-character prefix before the MIME
                                // type, and a 7-character prefix before the Base64 data.
                                string dataUrl = FieldValue.Split(';')[0];
                                string fileName = System.IO.Path.GetFileName(FieldValue.Split(';')[0]);
                                string mimeType = FieldValue.Split(';')[1].Remove(0, 5);
                                string base64 = FieldValue.Split(';')[2].Remove(0, 7);
                                byte[] fileBytes = Convert.FromBase64String(base64);
                                string fileExtension = Path.GetExtension(FieldValue.Split(';')[0]);
        
                                // Carica l'XML originale
                                MemoryStream ms = new MemoryStream(fileBytes);
                                XmlDocument xmlDoc = new XmlDocument();
                                // With no resolver, the load does not fetch external resources
                                // such as DTDs. Malformed XML throws on Load and the method
                                // returns false.
                                xmlDoc.XmlResolver = null;
                                xmlDoc.Load(ms);
                                // Stores the re-serialized document rather than the raw bytes.
                                // Because PreserveWhitespace keeps its default of false,
                                // insignificant whitespace in the file is dropped.
                                v_LICREQ_XMP=xmlDoc.OuterXml;
                            }                           
                            break;
                    
                    }

                   
                }
                
                v_ACTKEY_TXP = null;

                // The call itself returns false only on failure; success still needs v_RESULT
                // checked below, since a duplicate comes back as RequestPending.
                if (!v_LICN.ActivateByRequestOnServer(v_LICREQ_XMP, out v_ACTKEY_TXP, out v_RESULT, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                
                // Only Success and RequireBackOffice set a message and fall through to return
                // true. RequestPending and any other value throw, and the catch block turns them
                // into a false result.
                switch (v_RESULT)
                {
                    case LicenceActivationResultTypes.Success:
                        theSuccessMessage = "Il token di attivazione è stato generato correttamente ed è ora disponibile per il download";
                        theErrorMessage = null;
                        break;
                    case LicenceActivationResultTypes.RequireBackOffice:
                        theSuccessMessage = "La richiesta di riattivazione è stata acquisita correttamente. Attendere che venga elaborata dal nostro Staff";
                        theErrorMessage = null;
                        break;
                    case LicenceActivationResultTypes.RequestPending: 
                        throw new ErrorMessageException(new ErrorMessage("La richiesta è stata scartata perché è già presente una richiesta di riattivazione in attesa di elaborazione da parte del nostro Staff", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    default:                        
                        // Catches enum values not handled above and reports the value's name in
                        // the error text.
                        throw new ErrorMessageException(new ErrorMessage("Risultato non ammesso: " + v_RESULT.ToString()));
              }


                return (true);
            }
            catch (Exception ex)
            {
                // Replaces any error with one built from the caught exception and clears the other
                // outputs.
                theErrorMessage = new ErrorMessage(ex); theSuccessMessage = null; theServerData = null;
                return (false);
            }
        }
        #endregion

    }
}
