/*
 * Serves the SEG_CONTA page and describes, for the form base class, how CONTA records are shown
 * there. The form definition sets CONTA as the entity type and registers a title callback. The
 * datalist definition maps each of three list names to a database view, a target form and a filter
 * that ties rows to the parent record through an @ID parameter. The title callback tells new
 * records from existing ones and picks the title from the record's TIPO_TXC value.
 */
using static Beltevan.SDK.Core.Modules.SEG.Classes.CONT;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System.Web;
using System.Web.Mvc;

namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Controller per il file Views/SEG_CONTA/SEG_CONTA.cshtml
    /// </summary>
    public class SEG_CONTAController : ControllerFormBase
    {
        #region Azioni

        /// <summary>
        /// Pagina SEG_CONTA
        /// </summary>
        /// <returns></returns>
        public ActionResult SEG_CONTA()
        {
            // With no view name given, MVC looks for a view named after the action, SEG_CONTA.
            return View();
        }

        #endregion

        /// <summary>
        /// Metodo che restituisce le proprietà della form.
        /// </summary>
        /// <returns>FormDefinition</returns>
        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition = new FormDefinition();

            myFormDefinition.TELNEREXEntityType = typeof(CONTA);
            // The handler is stored, not called here; it gets the bound entity and returns the
            // title text.
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = new FormDefinition.TELNEREXOnRetrieveFormTitleFunctionHandler(myFormDefinition_TELNEREXOnRetrieveFormTitleFunction);
            return myFormDefinition;
        }

        /// <summary>
        /// Metodo che restituisce le proprietà della datalist.
        /// </summary>
        /// <returns>DatalistDefinition</returns>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            // Stays null for any list name not matched below, so an unknown name returns null.
            DatalistDefinition myDatalistDefinition = null;

            switch (theDataListName)
            {

                case "datalist_CNTT":
                    myDatalistDefinition = new DatalistDefinition();
                    myDatalistDefinition.MSTDBViewName = "SEG_CNTT_CNAP_LIST";
                    myDatalistDefinition.TELNEREXTargetFormName = "DDB_CNTT";
                    myDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDRECORD_UID";

                    // The parameter name must match the placeholder in the where clause below, so
                    // the parent record id can fill @ID.
                    myDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                    myDatalistDefinition.TELNEREXOffsetWhereClause = "ID_RECORD = @ID";
                    break;

                case "datalist1":
                    myDatalistDefinition = new DatalistDefinition();
                    myDatalistDefinition.MSTDBViewName = "SEG_INDI_INDA_LIST";
                    myDatalistDefinition.TELNEREXTargetFormName = "DDB_INDI";
                    myDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDRECORD_UID";

                    myDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                    myDatalistDefinition.TELNEREXOffsetWhereClause = "ID_RECORD = @ID";
                    break;

                case "datalist2":
                    myDatalistDefinition = new DatalistDefinition();
                    myDatalistDefinition.MSTDBViewName = "SEG_RAPP1_LIST";
                    myDatalistDefinition.TELNEREXTargetFormName = "SEG_RAPP";
                    myDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDAZIEND_UID";

                    myDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                    // Unlike the other two lists, this one filters on ID_CONTATTO and passes
                    // IDAZIEND_UID as the parent field name.
                    myDatalistDefinition.TELNEREXOffsetWhereClause = "ID_CONTATTO = @ID";
                    break;

            }

            return myDatalistDefinition;
        }

        /// <summary>
        /// Metodo che gestisce il titolo dei record di questo tipo
        /// </summary>
        public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // A record not yet created gets a fixed title, and the cast below runs only for
            // existing records.
            if (theBoundEntity.RequireCreate())
            {
                return "Nuovo Contatto";
            }
            else
            {
                // The cast relies on the bound entity being a CONTA, the entity type set in the
                // form definition; any other type throws InvalidCastException.
                CONTA myRecord = (CONTA)theBoundEntity;
                // When TIPO_TXC is "A" the title is the AZNDNOME_DNM value; any other value, null
                // included, gives "Contatto".
                if (myRecord.TIPO_TXC == "A")
                    return myRecord.AZNDNOME_DNM;
                else
                    return "Contatto";
            }
        }
    }
}
