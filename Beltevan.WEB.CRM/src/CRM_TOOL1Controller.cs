/*
 * Handles a custom form that records an update or reopening against an existing TICK record,
 * identified by the first '|'-separated segment of the custom data. The form has one text field
 * and up to three file fields. TELNEREXOnRetrieveCustomFields builds the field list by calling
 * TELNEREXOnRetrieveCustomFieldDefinition once per field name. TELNEREXOnCustomFormExecute runs in
 * this order: it reads the TICK, stores each uploaded file as a FILE record while scanning the
 * submitted values, creates one EVEN record linked to the TICK, links each stored file to that
 * EVEN through an FPTR record, and finally sets the EVEN status to "COMPL". Any failure along the
 * way returns false with an error message. Records already created before the failure stay in
 * place, because the catch block only fills the out parameters.
 */
using System.Web.SessionState;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.MVC;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SRV.Core;

using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;

using System.Collections.Generic;
using System;
using System.IO;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CRM_TOOL1Controller : ControllerCustomFormBase
    {
        #region Actions: Richiesta di aggiornamento/riapertura ticket
        // GET: CRM_TOOL/CRM_TOOL1

        public ActionResult CRM_TOOL1()
		{
			// Renders the view that matches the action name; the view hosts the form whose fields
			// are described by the overrides below.
			return (View());
		}

        public override CustomFormDefinition TELNEREXOnRetrieveCustomFormDefinition(string theCustomData)
        {

            // Returns a definition with no properties set, so the form uses the base class
            // defaults.
            CustomFormDefinition theCustomFormDefinition = new CustomFormDefinition();

            return (theCustomFormDefinition);
        }

        protected override CustomFieldDefinition TELNEREXOnRetrieveCustomFieldDefinition( string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            
            // Stays null for any field name not listed in the switch, so an unknown name yields a
            // null definition.
            CustomFieldDefinition theCustomFieldDefinition = null;
            

            switch (theFieldName)
            {

                case "CUSTOM_TESTO":
                    theCustomFieldDefinition = new CustomFieldDefinition();
                    theCustomFieldDefinition.FieldName = "CUSTOM_TESTO";
					theCustomFieldDefinition.Editable = true;
                    break;
                case "CUSTOM_FILE_1":
                    theCustomFieldDefinition = new CustomFieldDefinition();
                    theCustomFieldDefinition.FieldName = "CUSTOM_FILE_1";
					theCustomFieldDefinition.Editable = true;
                    break;

                case "CUSTOM_FILE_2":
                    theCustomFieldDefinition = new CustomFieldDefinition();
                    theCustomFieldDefinition.FieldName = "CUSTOM_FILE_2";
					theCustomFieldDefinition.Editable = true;
                    break;

                case "CUSTOM_FILE_3":
                    theCustomFieldDefinition = new CustomFieldDefinition();
                    theCustomFieldDefinition.FieldName = "CUSTOM_FILE_3";
					theCustomFieldDefinition.Editable = true;
                    break;

            }

            return (theCustomFieldDefinition);
        }
        /// <summary>
        /// The list order is fixed: the text field first, then files 1 to 3. The execute method
        /// matches values by name, not by position.
        /// </summary>
        protected override List<CustomFieldDefinition> TELNEREXOnRetrieveCustomFields(string theCustomData, string theOwnerEntityId, string theEntityId)
        {

            List<CustomFieldDefinition> theCustomFieldDefinitions = new List<CustomFieldDefinition>();

            CustomFieldDefinition theCustomFieldDefinition1 = null;
            CustomFieldDefinition theCustomFieldDefinition2 = null;
            CustomFieldDefinition theCustomFieldDefinition3 = null;
            CustomFieldDefinition theCustomFieldDefinition4 = null;


            theCustomFieldDefinition1 = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_TESTO", theCustomData, theOwnerEntityId, theEntityId);
            theCustomFieldDefinition2 = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_FILE_1", theCustomData, theOwnerEntityId, theEntityId);
            theCustomFieldDefinition3 = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_FILE_2", theCustomData, theOwnerEntityId, theEntityId);
            theCustomFieldDefinition4 = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_FILE_3", theCustomData, theOwnerEntityId, theEntityId);

            theCustomFieldDefinitions.Add(theCustomFieldDefinition1);
            theCustomFieldDefinitions.Add(theCustomFieldDefinition2);
            theCustomFieldDefinitions.Add(theCustomFieldDefinition3);
            theCustomFieldDefinitions.Add(theCustomFieldDefinition4);

            return (theCustomFieldDefinitions);
        }

        /// <summary>
        /// Returns true with a success message, or false with theErrorMessage set. Every failure,
        /// including platform errors rethrown as ErrorMessageException, ends in the single catch
        /// block.
        /// </summary>
        protected override bool TELNEREXOnCustomFormExecute(BoundEntity theBoundEntity, object[] theValues, string theCustomData, out object theServerData, out string theSuccessMessage, out ErrorMessage theErrorMessage)
        {
            TICK v_TICK;
            
            string p_ID_RGD;
            string p_ID_ACCOUNT;

            EVEN v_EVEN=null;


            string v_TESTO_TXC=null;

            FILE v_FILE1 = null;
            FILE v_FILE2 = null;
            FILE v_FILE3 = null;

			try
            {
                // Assigns the out parameters up front so each later return path has them set;
                // theErrorMessage is assigned by the Read call.
                theSuccessMessage = null; theServerData = null;

                // Takes only the text before the first '|'. For "abc|xyz" the id is "abc", and a
                // string with no '|' is used whole. A null theCustomData throws here and is
                // reported as a failure.
                p_ID_RGD 		= theCustomData.Split('|')[0];
				// The account id is kept as a string because it is written to the EVEN field
				// IDACCCMS_UID below.
				p_ID_ACCOUNT 	= Convert.ToString(SessionManager.GetAccountId(Session));
                

                // Entities are obtained from the endpoint named by the request's host header,
                // under the session's account id; the FILE, EVEN and FPTR entities below are
                // obtained the same way.
                v_TICK = (TICK)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(TICK), SessionManager.GetAccountId(Session));

                v_TICK.ID_RGD = p_ID_RGD;
                // The TICK must be read before any file is stored, so a missing TICK fails before
                // anything is created.
                if (!v_TICK.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                
                foreach (object value in theValues)
                {
                    // Each element of theValues must be an object[] holding the field name at [0]
                    // and the value at [1]. Any other shape throws and the method returns false.
                    string FieldName = ((object[])value)[0].ToString();
                    // A null value becomes "", so an empty file field skips file creation and an
                    // empty text field gives an empty text.
                    string FieldValue = (((object[])value)[1] == null) ? "" : ((object[])value)[1].ToString();
                    switch (FieldName)
                    {
                        case "CUSTOM_TESTO":
                            // If the same name appears more than once, the last value wins. If the
                            // field is absent, the text stays null.
                            v_TESTO_TXC=FieldValue;
                            break;
                        case"CUSTOM_FILE_1":
							if (FieldValue!= null && FieldValue!="")
							{
								// Expects the value as three ';'-separated parts. For
								// "report.pdf;data:application/pdf;base64,QUJD", fileName is
								// "report.pdf", Remove(0, 5) yields "application/pdf", and
								// Remove(0, 7) yields "QUJD". Fewer parts, shorter prefixes or
								// invalid Base64 all throw and make the method return false.
								string dataUrl = FieldValue.Split(';')[0];
								string fileName = System.IO.Path.GetFileName(FieldValue.Split(';')[0]);
								string mimeType = FieldValue.Split(';')[1].Remove(0, 5);
								string base64 = FieldValue.Split(';')[2].Remove(0, 7);
								byte[] fileBytes = Convert.FromBase64String(base64);
								string fileExtension = Path.GetExtension(FieldValue.Split(';')[0]);
		
								// The FILE record is created right away, before the EVEN exists. A
								// repeated CUSTOM_FILE_1 entry creates another FILE, but only the
								// last one assigned here gets linked below.
								v_FILE1 = (FILE)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FILE), SessionManager.GetAccountId(Session));	
								if (!v_FILE1.Create(fileBytes, fileName, DateTime.Now, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
							}                           
                            break;
                        case "CUSTOM_FILE_2":
							if (FieldValue!= null && FieldValue!="")
							{
								string dataUrl = FieldValue.Split(';')[0];
								string fileName = System.IO.Path.GetFileName(FieldValue.Split(';')[0]);
								string mimeType = FieldValue.Split(';')[1].Remove(0, 5);
								string base64 = FieldValue.Split(';')[2].Remove(0, 7);
								byte[] fileBytes = Convert.FromBase64String(base64);
								string fileExtension = Path.GetExtension(FieldValue.Split(';')[0]);
		
								// Same parsing and creation as CUSTOM_FILE_1, stored in v_FILE2
								// for linking.
								v_FILE2 = (FILE)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FILE), SessionManager.GetAccountId(Session));	
								if (!v_FILE2.Create(fileBytes, fileName, DateTime.Now, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
							}
							
                            break;
                        case "CUSTOM_FILE_3":
							if (FieldValue!= null && FieldValue!="")
							{
								string dataUrl = FieldValue.Split(';')[0];
								string fileName = System.IO.Path.GetFileName(FieldValue.Split(';')[0]);
								string mimeType = FieldValue.Split(';')[1].Remove(0, 5);
								string base64 = FieldValue.Split(';')[2].Remove(0, 7);
								byte[] fileBytes = Convert.FromBase64String(base64);
								string fileExtension = Path.GetExtension(FieldValue.Split(';')[0]);
						
								// Same parsing and creation as CUSTOM_FILE_1, stored in v_FILE3
								// for linking.
								v_FILE3 = (FILE)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FILE), SessionManager.GetAccountId(Session));	
								if (!v_FILE3.Create(fileBytes, fileName, DateTime.Now, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
							}
							
                            break;
                    }

                   
                }

                // The EVEN is built only after all values are processed, so the text and files are
                // known when it is created.
                v_EVEN = (EVEN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(EVEN), SessionManager.GetAccountId(Session));

                v_EVEN.ID_RGD = null;
                 // Date fields are cleared through BindingFigures.SetFieldValue rather than
                 // through properties, and are set to null.
                 v_EVEN.BindingFigures.SetFieldValue("REGDATA__DTR", null);
                v_EVEN.INSMINUT_ING = 0;
                v_EVEN.TESTO_TXC = v_TESTO_TXC;
                v_EVEN.BindingFigures.SetFieldValue("DTINIATT_DTC", null);
                // The event type depends on the TICK's status: "COMPL" gives "Riapertura", and any
                // other status gives "Aggiornamento".
                v_EVEN.TIPOEVEN_TXC = ((v_TICK.GetNativeStatusCode() == "COMPL") ? "Riapertura" : "Aggiornamento");
                v_EVEN.OWNER_OWN = null;                
                v_EVEN.IDACCCMS_UID = p_ID_ACCOUNT;
                v_EVEN.BindingFigures.SetFieldValue("STDTRILA_DTC", null);
                v_EVEN.BindingFigures.SetFieldValue("STDTSCAD_DTC", null);
                v_EVEN.STDURMIN_ING = 0;
                v_EVEN.STDURMAX_ING = 0;
                // Links the new EVEN to the TICK read at the start.
                v_EVEN.IDTICKET_UID = v_TICK.ID_RGD;
                v_EVEN.IDEVER_UID = null;

                v_EVEN.IDNRIL_UID = null;
                v_EVEN.IDTASK_UID = null;
                


                if (v_EVEN.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) { throw new ErrorMessageException(theErrorMessage); }

                // Reads v_EVEN.ID_RGD after the Create call above, so the three linking blocks
                // must stay after EVEN creation. Only file fields that actually produced a FILE
                // get a link.
                if (v_FILE1!= null)
                {
                    FPTR v_FPTR = null;
                    v_FPTR = (FPTR)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPTR), SessionManager.GetAccountId(Session));

                    v_FPTR.ID_RGD = null;
                    v_FPTR.INDEX_ING = 0;
                    v_FPTR.NOTE_TXG = null;
                    v_FPTR.CMPONOME_TXC = null;
                    v_FPTR.IDFILE_UID = v_FILE1.ID_RGD;
                    // Points the link at the EVEN; IDFILE_UID above points it at the stored file.
                    v_FPTR.IDENTITY_UID = v_EVEN.ID_RGD;
                    v_FPTR.RUOLO_TXC = "ALEV";


                    if (v_FPTR.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) { throw new ErrorMessageException(theErrorMessage); }
                }
                // Same link as for v_FILE1, for the second file.
                if (v_FILE2 != null)
                {
                    FPTR v_FPTR = null;
                    v_FPTR = (FPTR)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPTR), SessionManager.GetAccountId(Session));

                    v_FPTR.ID_RGD = null;
                    v_FPTR.INDEX_ING = 0;
                    v_FPTR.NOTE_TXG = null;
                    v_FPTR.CMPONOME_TXC = null;
                    v_FPTR.IDFILE_UID = v_FILE2.ID_RGD;
                    v_FPTR.IDENTITY_UID = v_EVEN.ID_RGD;
                    v_FPTR.RUOLO_TXC = "ALEV";


                    if (v_FPTR.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) { throw new ErrorMessageException(theErrorMessage); }
                }
                // Same link as for v_FILE3's slot, for the third file.
                if (v_FILE3 != null)
                {
                    FPTR v_FPTR = null;
                    v_FPTR = (FPTR)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPTR), SessionManager.GetAccountId(Session));

                    v_FPTR.ID_RGD = null;
                    v_FPTR.INDEX_ING = 0;
                    v_FPTR.NOTE_TXG = null;
                    v_FPTR.CMPONOME_TXC = null;
                    v_FPTR.IDFILE_UID = v_FILE3.ID_RGD;
                    v_FPTR.IDENTITY_UID = v_EVEN.ID_RGD;
                    v_FPTR.RUOLO_TXC = "ALEV";


                    if (v_FPTR.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) { throw new ErrorMessageException(theErrorMessage); }
                }
                // The status is set last, after the EVEN and all links exist. If this step fails,
                // the method returns false even though those records were created.
                if(v_EVEN.SetNativeStatus("COMPL", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success) { throw new ErrorMessageException(theErrorMessage); }
                

                theSuccessMessage = "Evento creato con successo!";
                theErrorMessage = null;
                return (true);
            }
            catch (Exception ex)
            {
                // Wraps whatever was thrown into a new ErrorMessage and clears the other outputs,
                // so callers see false with no success text.
                theErrorMessage = new ErrorMessage(ex);
                theSuccessMessage = null;
                theServerData = null;
                return (false);
            }
        }   

 
     
        #endregion
    }
}
