using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web.Mvc;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;

namespace Beltevan.SDK.Web.Platform.UI
{
    /// <summary>
    /// Base of the CRM views (pageBaseType in Views/Web.config): a Razor page with the HtmlBeltevan
    /// member beside Html.
    /// </summary>
    public abstract class ViewPage<TModel> : WebViewPage<TModel>
    {
        private HtmlBeltevanHelper ourHtmlBeltevan;

        /// <summary>
        /// The form layout helper of this page.
        /// </summary>
        public HtmlBeltevanHelper HtmlBeltevan
        {
            get
            {
                if (ourHtmlBeltevan == null)
                {
                    ourHtmlBeltevan = new HtmlBeltevanHelper(Html, () => Output);
                }
                return ourHtmlBeltevan;
            }
        }
    }

    /// <summary>
    /// Writes a whole form from its controller's definition hooks: the entity's fields (captions from
    /// their FieldBinding, control kind from the type suffix, combos and links from the controller),
    /// the custom form's fields, the buttons and the alerts. Values, lists and actions come from the
    /// client script through the controller's JSON actions.
    /// </summary>
    public class HtmlBeltevanHelper
    {
        private readonly HtmlHelper ourHtml;
        private readonly Func<TextWriter> ourOutput;

        /// <summary>
        /// theOutput gives the page's current writer (a section writes to its own).
        /// </summary>
        public HtmlBeltevanHelper(HtmlHelper theHtml, Func<TextWriter> theOutput)
        {
            ourHtml = theHtml;
            ourOutput = theOutput;
        }

        /// <summary>
        /// Writes the form of the current controller, whose full type name is given; the record id is
        /// the route's id, the owner record the query's "parent", the custom data the query's "data".
        /// </summary>
        public void TELNEREXCreateFormLayout(string theControllerTypeName)
        {
            ViewContext aViewContext = ourHtml.ViewContext;
            ControllerFormBase aController = aViewContext.Controller as ControllerFormBase;
            if (aController == null || aController.GetType().FullName != theControllerTypeName)
            {
                throw new InvalidOperationException("La vista non appartiene al controller " + theControllerTypeName);
            }

            string aName = aController.GetType().Name;
            aName = aName.Substring(0, aName.Length - "Controller".Length);
            string aRecordId = aViewContext.RouteData.Values["id"] == null ? null : aViewContext.RouteData.Values["id"].ToString();
            string aParentRecordId = aViewContext.HttpContext.Request.QueryString["parent"];
            string aCustomData = aViewContext.HttpContext.Request.QueryString["data"];
            string aTitle = ourHtml.ViewData["Title"] == null ? "" : ourHtml.ViewData["Title"].ToString();

            // The emitters write to ViewContext.Writer: point it at the page's current writer.
            TextWriter aWriter = aViewContext.Writer;
            aViewContext.Writer = ourOutput();
            try
            {
                if (aController is ControllerCustomFormBase)
                {
                    using (ourHtml.TELNEREXCustomForm(aName, aTitle, aRecordId ?? aViewContext.HttpContext.Request.QueryString["id"]))
                    {
                        CustomFormDefinition aDefinition = ((ControllerCustomFormBase)aController).TELNEREXOnRetrieveCustomFormDefinition(aCustomData);
                        WriteAlerts(aDefinition.TELNEREXAlertDeclarations);
                        List<CustomFieldDefinition> aFields = (List<CustomFieldDefinition>)Probe(aController, "TELNEREXOnRetrieveCustomFields", aCustomData, aParentRecordId, aRecordId);
                        Write("<div class=\"row telnerex-fields\">");
                        foreach (CustomFieldDefinition aField in aFields ?? new List<CustomFieldDefinition>())
                        {
                            bool aIsCombo = Probe(aController, "GetComboFieldDefinition", aField.FieldName, aCustomData) != null;
                            bool aIsLink = Probe(aController, "GetLinkFieldDefinition", aField.FieldName, aCustomData, aParentRecordId, aRecordId) != null;
                            WriteField(aField.FieldName.Replace("CUSTOM_", "").Replace("_", " "), aField.FieldName, aIsCombo, aIsLink, false);
                        }
                        Write("</div>");
                        WriteButtons(aDefinition.TELNEREXButtonDeclarations);
                    }
                }
                else
                {
                    FormDefinition aDefinition = (FormDefinition)Call(aController, "TELNEREXOnRetrieveFormDefinition", aParentRecordId, aRecordId);
                    using (ourHtml.TELNEREXForm(aName, aTitle))
                    {
                        WriteAlerts(aDefinition.TELNEREXAlertDeclarations);
                        Write("<div class=\"row telnerex-fields\">");
                        foreach (FieldBinding aField in BindingFigures.GetFieldDefinitions(aDefinition.TELNEREXEntityType))
                        {
                            bool aIsCombo = Probe(aController, "GetComboFieldDefinition", aField.FieldName, aParentRecordId, aRecordId) != null;
                            bool aIsLink = Probe(aController, "GetLinkFieldDefinition", aField.FieldName, null, aParentRecordId, aRecordId) != null;
                            WriteField(aField.FieldDescription ?? aField.FieldName, aField.FieldName, aIsCombo, aIsLink, IsFilePointer(aDefinition.TELNEREXEntityType, aField.FieldName));
                        }
                        Write("</div>");
                        WriteButtons(aDefinition.TELNEREXButtonDeclarations);
                    }
                }
            }
            finally
            {
                aViewContext.Writer = aWriter;
            }
        }

        /// <summary>
        /// One field in a half-width cell; the control kind follows the field's type suffix.
        /// </summary>
        private void WriteField(string theCaption, string theFieldName, bool theIsCombo, bool theIsLink, bool theIsFile)
        {
            string aSuffix = theFieldName.Length > 3 ? theFieldName.Substring(theFieldName.Length - 3) : "";
            System.Web.IHtmlString aControl;

            if (theIsCombo)
                aControl = ourHtml.TELNEREXComboField(theCaption, theFieldName);
            else if (theIsLink)
                aControl = ourHtml.TELNEREXLinkField(theCaption, theFieldName);
            else if (theIsFile || aSuffix == "FLG" || theFieldName.Contains("_FILE"))
                aControl = ourHtml.TELNEREXSimpleFileField(theCaption, theFieldName);
            else if (aSuffix == "RGD" || aSuffix == "UID" || aSuffix == "OWN" || aSuffix == "COW")
            {
                // A record key with no combo or link is no value a user reads.
                Write(ourHtml.TELNEREXHiddenField(theFieldName).ToString());
                return;
            }
            else if (aSuffix == "SNG")
                aControl = ourHtml.TELNEREXCheckBoxField(theCaption, theFieldName);
            else if (aSuffix == "DTN" || aSuffix == "DTG")
                aControl = ourHtml.TELNEREXDateField(theCaption, theFieldName);
            else if (aSuffix == "DTR" || aSuffix == "DTC")
                aControl = ourHtml.TELNEREXDateField(theCaption, theFieldName, false, true);
            else if (aSuffix == "IMP")
                aControl = ourHtml.TELNEREXAmountField(theCaption, theFieldName);
            else if (aSuffix == "ING")
                aControl = ourHtml.TELNEREXIntegerField(theCaption, theFieldName);
            else if (aSuffix == "NMC" || aSuffix == "ALI")
                aControl = ourHtml.TELNEREXDecimalField(theCaption, theFieldName, 2);
            else if (aSuffix == "TXX" || aSuffix == "NOT" || aSuffix == "TXE" || theFieldName.Contains("TESTO"))
                aControl = ourHtml.TELNEREXTextMultiLineField(theCaption, theFieldName);
            else
                aControl = ourHtml.TELNEREXTextField(theCaption, theFieldName);

            Write("<div class=\"col-md-6\">" + aControl.ToString() + "</div>");
        }

        /// <summary>
        /// A field bound with the file part number holds a file (the form's save makes the file).
        /// </summary>
        private static bool IsFilePointer(Type theEntityType, string theFieldName)
        {
            foreach (FieldInfo aField in theEntityType.GetFields())
            {
                FieldBinding aBinding = (FieldBinding)Attribute.GetCustomAttribute(aField, typeof(FieldBinding));
                PartNumber aPartNumber = (PartNumber)Attribute.GetCustomAttribute(aField, typeof(PartNumber));
                if (aBinding != null && aBinding.FieldName == theFieldName)
                {
                    return aPartNumber != null && aPartNumber.PN == "YN3366JD";
                }
            }
            return false;
        }

        private void WriteAlerts(List<string> theAlertNames)
        {
            foreach (string aName in theAlertNames ?? new List<string>())
            {
                Write(ourHtml.TELNEREXAlert(aName).ToString());
            }
        }

        /// <summary>
        /// Button captions are not in the code: the name without its CMD_ prefix stands until the
        /// form's data gives a caption override.
        /// </summary>
        private void WriteButtons(List<string> theButtonNames)
        {
            if (theButtonNames == null || theButtonNames.Count == 0)
            {
                return;
            }
            Write("<div class=\"mb-3 telnerex-buttons\">");
            foreach (string aName in theButtonNames)
            {
                string aCaption = aName.StartsWith("CMD_") ? aName.Substring(4) : aName;
                Write(ourHtml.TELNEREXButton(aCaption.Substring(0, 1) + aCaption.Substring(1).ToLower(), aName).ToString());
            }
            Write("</div>");
        }

        private void Write(string theText)
        {
            ourHtml.ViewContext.Writer.Write(theText);
        }

        /// <summary>
        /// A field hook that fails without the records it reads (a form opened with no owner or
        /// custom data) leaves the layout its plain control or no fields; the form's own JSON action
        /// reports the failure to the page.
        /// </summary>
        private static object Probe(object theController, string theMethodName, params object[] theArguments)
        {
            try
            {
                return Call(theController, theMethodName, theArguments);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The controller's definition hooks are protected: called by name, as the 006 bases declare them.
        /// </summary>
        private static object Call(object theController, string theMethodName, params object[] theArguments)
        {
            foreach (MethodInfo aMethod in theController.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (aMethod.Name == theMethodName && aMethod.GetParameters().Length == theArguments.Length)
                {
                    try
                    {
                        return aMethod.Invoke(theController, theArguments);
                    }
                    catch (TargetInvocationException aException)
                    {
                        throw aException.InnerException;
                    }
                }
            }
            throw new MissingMethodException(theController.GetType().FullName, theMethodName);
        }
    }
}
