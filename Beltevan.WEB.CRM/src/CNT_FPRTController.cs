/*
 * Configures the web form for an FPRT record. The form is bound to FPRT, given a new-or-existing
 * title, and its IMDAPAGA_IMP field is coloured by sign. The MODPAGAM_TXC combo is filled from the
 * entity's own list method, and a single datalist of INCA rows is defined with its add and delete
 * buttons hidden.
 */
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.Mvc;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CNT_FPRTController : ControllerFormBase
    {
        public ActionResult CNT_FPRT()
        {
            return View();
        }

        /// <summary>
        /// Only the title and field formatting handlers are registered, and no buttons are
        /// declared.
        /// </summary>
        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition1 = new FormDefinition();
            myFormDefinition1.TELNEREXEntityType                     = typeof(FPRT);
            myFormDefinition1.TELNEREXOnRetrieveFormTitleFunction    = new FormDefinition.TELNEREXOnRetrieveFormTitleFunctionHandler(myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction) ;
            myFormDefinition1.TELNEREXOnFormattingBoundFieldsFunction= new FormDefinition.TELNEREXOnFormattingBoundFieldsFunctionHandler(myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction);

            return myFormDefinition1;
        }

        protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            ComboFieldDefinition myComboFieldDefinition = null;

            // Prepara la combo box desiderata
            if (theFieldName == "MODPAGAM_TXC")
            {
                myComboFieldDefinition = new ComboFieldDefinition();
                myComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = new ComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunctionHandler(UIGetListaModalitaPagamento);
            }

            return myComboFieldDefinition;
        }
      
        // Le form OnRetrieve
        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // The title reads no record; it only distinguishes a new entity from an existing one.
            if (theBoundEntity.RequireCreate())
            {
                return "Nuova Rata Fattura passiva";
            }

            return "Rata Fattura passiva";
        }

        public void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {
            FPRT myFPRT = (FPRT)theBoundEntity;
            // The amount is read once before the loop, and only IMDAPAGA_IMP is formatted.
            decimal ImportoRata = myFPRT.IMDAPAGA_IMP ;

            foreach (formField FormField in theFormFields)
            {
                string boundFieldName = FormField.boundFieldName ;

                switch(boundFieldName)
                {
                    case "IMDAPAGA_IMP":
                        // Any positive amount shows as danger, while zero or a negative amount
                        // shows as success. For example, 150.00 gives danger and 0 gives success.
                        if (ImportoRata > decimal.Zero)
                        {   
                            FormField.status = "danger";
                        }
                        else
                        {
                            FormField.status = "success";
                        }
                        break;
                }
            }
              
        }

        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            DatalistDefinition myDatalistDefinition = null;
                  
            // Only datalist_inca is defined. Other names return null.
            switch (theDataListName)

            {
                case "datalist_inca":
                    myDatalistDefinition = new DatalistDefinition();
                    myDatalistDefinition.MSTDBViewName = "CNT_FPRT_INCA_LIST";
                    myDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDRATAFP_UID";
                    myDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                    // Rows are filtered by IDRATAFP_UID = @ID. Unlike the FPRG lists, no target
                    // form name is set here.
                    myDatalistDefinition.TELNEREXOffsetWhereClause = "IDRATAFP_UID = @ID";
                    // Both the add and delete buttons are turned off for this list.
                    myDatalistDefinition.TELNEREXShowAddButton = false;
                    myDatalistDefinition.TELNEREXShowDeleteButton = false;
                    break;
            }
            
            return myDatalistDefinition;
        }

     
        // Le form OnSomething
        private bool UIGetListaModalitaPagamento(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Delegates to the bound FPRT. Any exception becomes an ErrorMessage, with null
                // items and default and a false return.
                FPRT myFPRT = (FPRT)theBoundEntity;
                return myFPRT.UIGetListaModalitaPagamento(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
    
}
