/*
 * Renders a web UI's view-side building blocks as raw HTML strings: bound input fields, data
 * lists, alerts, buttons, side menus, and containers such as forms, cards, grid rows and tab sets.
 * Most field helpers draw a number from one shared control counter to build a "telnerex-control-N"
 * id, point a label at it, tag the input with telnerex-fieldname and attach a client-side change
 * hook. Container helpers write their opening markup straight to the view writer and return a
 * wrapper object built on the same ViewContext. Some helpers pass state between calls within a
 * request: a grid cell stores its alignment in ViewData for later buttons, and a tab set stores
 * its index in TempData for the panes that follow it. The two menu builders parse an application's
 * menu XML and render only the items the session may see.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Xml;

namespace System.Web.Mvc
{
    /// <summary>
    /// Builds form, panel, menu and tab markup as raw strings. Every id comes from a process-wide
    /// static counter, so ids are unique across all requests in the application domain, not just
    /// within one page, and they keep growing until the process restarts.
    /// </summary>
    public static class HtmlHelperExtensions
    {
        /// <summary>
        /// Sequence behind the "telnerex-form-N" ids. GetFormIndex is its only reader, and both
        /// TELNEREXForm and TELNEREXPortalForm call it.
        /// </summary>
        private static long ourFormCounter = 0;
        /// <summary>
        /// Sequence behind the "telnerex-customform-N" ids. It is separate from the form counter,
        /// so a custom form and a regular form can both end in 1.
        /// </summary>
        private static long ourCustomFormCounter = 0;
        /// <summary>
        /// Sequence behind the "telnerex-smartform-N" ids.
        /// </summary>
        private static long ourSmartFormCounter = 0;

        /// <summary>
        /// Shared by every field, button, alert and checklist helper, so no two of those elements
        /// ever share a "telnerex-control-N" id.
        /// </summary>
        private static long ourControlCounter = 0;
        /// <summary>
        /// Feeds the "telnerex-datalist-N" ids of both the area and the form data lists.
        /// </summary>
        private static long ourDataListCounter = 0;
        /// <summary>
        /// Feeds the tab set ids. The value also travels through TempData to the panes, so it must
        /// keep rising for TELNEREXTabPage to pick the latest set.
        /// </summary>
        private static long ourTabPagesCounter = 0;

        /// <summary>
        /// Shared by both menu builders, so every Area collapse panel gets a fresh id whichever
        /// menu it belongs to.
        /// </summary>
        private static long ourMenuCounter = 0;

        /// <summary>
        /// Each counter has its own lock object, so a request that is taking a control id never
        /// waits on one that is taking a form id.
        /// </summary>
        private static object ourFormCounterLock = new Object();
        private static object ourCustomFormCounterLock = new Object();
        private static object ourSmartFormCounterLock = new Object();

        private static object ourControlCounterLock = new Object();
        private static object ourDataListCounterLock = new Object();
        private static object ourTabPagesCounterLock = new Object();

        private static object ourMenuCounterLock = new Object();

        /// <summary>
        /// Each counter has its own lock, so two concurrent requests never receive the same number.
        /// The increment and the read happen under the same lock, so the value returned is the one
        /// this call produced. The first call returns 1.
        /// </summary>
        private static long GetFormIndex()
        {
            long vResult = 0;

            lock (ourFormCounterLock)
            {
                ourFormCounter++;

                vResult = ourFormCounter;
            }

            return vResult;
        }
        /// <summary>
        /// Works like GetFormIndex, on the custom form counter and its own lock.
        /// </summary>
        private static long GetCustomFormIndex()
        {
            long vResult = 0;

            lock (ourCustomFormCounterLock)
            {
                ourCustomFormCounter++;

                vResult = ourCustomFormCounter;
            }

            return vResult;
        }
        /// <summary>
        /// Works like GetFormIndex, on the smart form counter.
        /// </summary>
        private static long GetSmartFormIndex()
        {
            long vResult = 0;

            lock (ourSmartFormCounterLock)
            {
                ourSmartFormCounter++;

                vResult = ourSmartFormCounter;
            }

            return vResult;
        }

        /// <summary>
        /// Works like GetFormIndex, on the control counter. This is the busiest of the counters,
        /// because nearly every element helper calls it.
        /// </summary>
        private static long GetControlIndex()
        {
            long vResult = 0;

            lock (ourControlCounterLock)
            {
                ourControlCounter++;

                vResult = ourControlCounter;
            }

            return vResult;
        }
        /// <summary>
        /// Works like GetFormIndex, on the data list counter.
        /// </summary>
        private static long GetDataListIndex()
        {
            long vResult = 0;

            lock (ourDataListCounterLock)
            {
                ourDataListCounter++;

                vResult = ourDataListCounter;
            }

            return vResult;
        }
        /// <summary>
        /// Works like GetFormIndex, on the tab set counter. TELNEREXTabPage later compares the
        /// values it produces, so their rising order matters.
        /// </summary>
        private static long GetTabPagesIndex()
        {
            long vResult = 0;

            lock (ourTabPagesCounterLock)
            {
                ourTabPagesCounter++;

                vResult = ourTabPagesCounter;
            }

            return vResult;
        }

        /// <summary>
        /// Works like GetFormIndex, on the menu counter. It is called once per rendered Area, not
        /// once per menu.
        /// </summary>
        private static long GetMenuIndex()
        {
            long vResult = 0;

            lock (ourMenuCounterLock)
            {
                ourMenuCounter++;

                vResult = ourMenuCounter;
            }

            return vResult;
        }

        /// <summary>
        /// Emits a hidden input bound to a field by its telnerex-fieldname attribute, with no label or
        /// wrapper.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXHiddenField(this HtmlHelper html, string theBoundFieldName)
        {
            // The id is drawn even though no label refers to it, so this call still advances the
            // shared control counter.
            string vControlId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            #region Controllo Testata

            string vHtml = "";

            // No value attribute is written, so the hidden input starts empty and is tied to its
            // data only through telnerex-fieldname.
            vHtml +=  "<input type=\"hidden\" class=\"telnerex-field\" id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\">";

            #endregion
            // Wrapping the text in HtmlString tells Razor that it is already markup, so it is
            // written to the page without being encoded again.
            return new System.Web.HtmlString(vHtml);
        }
        /// <summary>
        /// The select is emitted with no options. The options are filled in on the client side.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXComboField(this HtmlHelper html, string theCaption, string theBoundFieldName)
        {
            string vControlId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            #region Controllo Testata

            string vHtml = "";

            vHtml += "<div class=\"form-group\">";
            // The label's for attribute holds the select's generated id, so clicking the caption
            // focuses the select.
            vHtml += "<label for=\"" + vControlId + "\">" + theCaption + "</label>";
            // Unlike the text inputs, which hook oninput, the select reports changes through
            // onchange, which fires once a different option is picked.
            vHtml += "<select class=\"form-control telnerex-field\" id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\" onchange=\"TELNEREXFormFieldValueChange(this);\">";
            vHtml += "</select>";
            vHtml += "</div>";

            #endregion
            return new System.Web.HtmlString(vHtml);
        }
        public static System.Web.IHtmlString TELNEREXCheckBoxField(this HtmlHelper html, string theCaption, string theBoundFieldName)
        {
            // Defaults to an editable checkbox. Each shorter overload fills in one default and
            // passes the call on, so only the five-argument version draws a control id.
            return TELNEREXCheckBoxField(html, theCaption, theBoundFieldName, false);
        }
        public static System.Web.IHtmlString TELNEREXCheckBoxField(this HtmlHelper html, string theCaption, string theBoundFieldName, bool theReadOnly)
        {
            // Passing "" as the radio group selects the checkbox branch below.
            return TELNEREXCheckBoxField(html, theCaption, theBoundFieldName, theReadOnly, "");
        }
        /// <summary>
        /// A non-empty radio group turns the control into a radio button that shares its name with
        /// the rest of the group. A null or empty group gives a checkbox.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXCheckBoxField(this HtmlHelper html, string theCaption, string theBoundFieldName, bool theReadOnly, string theRadioGroup)
        {
            string vControlId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            #region Controllo Testata

            string vHtml = "";

            vHtml += "<div class=\"form-check\">";

            // theRadioGroup becomes the name attribute. The browser lets only one input with that
            // name be selected, while each input still keeps its own id and field binding.
            if (theRadioGroup != "" && theRadioGroup != null)
            {
                vHtml += "<input type=\"radio\" name=\"" + theRadioGroup + "\" class=\"form-check-input telnerex-field\" id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\" onchange=\"TELNEREXFormFieldValueChange(this);\"" + (theReadOnly ? " readonly" : "") + " onchange=\"TELNEREXFormFieldValueChange(this);\">";
            }
            else
            {
                // A checkbox gets no name attribute, so it is linked to its data only through
                // telnerex-fieldname.
                vHtml += "<input type=\"checkbox\" class=\"form-check-input telnerex-field\" id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\" onchange=\"TELNEREXFormFieldValueChange(this);\"" + (theReadOnly ? " readonly" : "") + " onchange=\"TELNEREXFormFieldValueChange(this);\">";
            }

            // The label follows the input, which is the order Bootstrap's form-check layout
            // expects for a box before its caption.
            vHtml += "<label for=\"" + vControlId + "\" class=\"form-check-label\">" + theCaption + "</label>";

            vHtml += "</div>";

            #endregion
            return new System.Web.HtmlString(vHtml);
        }
        public static System.Web.IHtmlString TELNEREXDateField(this HtmlHelper html, string theCaption, string theBoundFieldName)
        {
            // Defaults to editable. The next overload then adds the date-only default.
            return TELNEREXDateField(html, theCaption, theBoundFieldName, false);
        }
        public static System.Web.IHtmlString TELNEREXDateField(this HtmlHelper html, string theCaption, string theBoundFieldName, bool theReadOnly)
        {
            // Passing false for the time leads to the single masked date input.
            return TELNEREXDateField(html, theCaption, theBoundFieldName, theReadOnly, false);
        }
        /// <summary>
        /// Without time, this emits one masked date input. With time, it emits a date input and a
        /// time input inside one input group. In that case read-only uses disabled instead of
        /// readonly, and the time input loses its mask.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXDateField(this HtmlHelper html, string theCaption, string theBoundFieldName, bool theReadOnly, bool theShowTime)
        {
            string vControlId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            #region Controllo Testata

            string vHtml = "";

            vHtml += "<div class=\"form-group\">";
            vHtml += "<label for=\"" + vControlId + "\">" + theCaption + "</label>";
            // In the date-only branch, oninput reports each keystroke in the masked input as a
            // change.
            if (!theShowTime)
            {
                // In the mask, each 9 accepts one digit, so the field takes eight digits in groups
                // of two, two and four, with the slashes supplied by the mask.
                vHtml += "<input type=\"text\" class=\"form-control telnerex-field telnerex-date\" id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\" data-inputmask=\"'mask': '99/99/9999'\"" + (theReadOnly ? " readonly" : "") + " oninput=\"TELNEREXFormFieldValueChange(this);\">";
            }
            else
            {
                vHtml += "<div class=\"input-group\">";
                // The generated id and the field binding stay on the date part, so the label still
                // points at the input that carries the data.
                vHtml += "<input type=\"text\" class=\"form-control telnerex-field telnerex-date\" id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\" data-inputmask=\"'mask': '99/99/9999'\"" + (theReadOnly ? " disabled" : "") + " oninput=\"TELNEREXFormFieldValueChange(this);\">";
                // The time input has no id or telnerex-fieldname, so only the date input carries the
                // field binding.
                vHtml += "<input type=\"text\" class=\"form-control telnerex-field telnerex-time timepicker\"" + (theReadOnly ? " disabled" : " data-inputmask=\"'mask': '99:99:99'\"") + " oninput=\"TELNEREXFormFieldValueChange(this);\">";
                // This closes the input-group that holds the date and time parts. The outer
                // form-group is closed below, whichever branch ran.
                vHtml += "</div>";
            }
            vHtml += "</div>";

            #endregion
            return new System.Web.HtmlString(vHtml);
        }
        public static System.Web.IHtmlString TELNEREXTextField(this HtmlHelper html, string theCaption, string theBoundFieldName)
        {
            // Defaults to editable. The next overload then passes a null tooltip, which adds no
            // tooltip attributes.
            return TELNEREXTextField(html, theCaption, theBoundFieldName, false);
        }
        public static System.Web.IHtmlString TELNEREXTextField(this HtmlHelper html, string theCaption, string theBoundFieldName, bool theReadOnly)
        {
            // Passing null here takes the no-tooltip path in the final overload.
            return TELNEREXTextField(html, theCaption, theBoundFieldName, theReadOnly, null);
        }
        /// <summary>
        /// The tooltip attributes are added only for a non-null, non-empty tooltip.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXTextField(this HtmlHelper html, string theCaption, string theBoundFieldName, bool theReadOnly, string theToolTip)
        {
            string vControlId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            #region Controllo Testata

            string vHtml = "";

            vHtml += "<div class=\"form-group\">";
            vHtml += "<label for=\"" + vControlId + "\">" + theCaption + "</label>";

            // The tooltip text goes into title. data-toggle and data-placement are the attributes
            // Bootstrap's tooltip script reads, and "top" places the tip above the field.
            vHtml += "<input type=\"text\" class=\"form-control telnerex-field\" id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\"" + (theReadOnly ? " readonly" : "") + " oninput=\"TELNEREXFormFieldValueChange(this);\"" + (theToolTip != null && theToolTip != "" ? " data-toggle=\"tooltip\" data-placement=\"top\" title=\"" + theToolTip + "\"" : "") + ">";

            vHtml += "</div>";

            #endregion
            return new System.Web.HtmlString(vHtml);
        }
        /// <summary>
        /// The text box is always read-only; values are picked through the browse button.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXTextListField(this HtmlHelper html, string theCaption, string theBoundFieldName)
        {
            string vControlId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            #region Controllo Testata

            string vHtml = "";

            vHtml += "<div class=\"form-group\">";
            vHtml += "<label for=\"" + vControlId + "\">" + theCaption + "</label>";
            vHtml += "<div class=\"input-group\">";
            // The readonly attribute blocks typing, so the field's value changes only through the
            // browse button beside it, which shares the same input-group parent.
            vHtml += "<input type=\"text\" class=\"form-control telnerex-field telnerex-textlistfield\" id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\" readonly oninput=\"TELNEREXFormFieldValueChange(this);\">";
            vHtml += "<div class=\"input-group-append\">";
            // The button passes itself to TELNEREXTextListFieldBrowse, so the client handler knows
            // which field was clicked.
            vHtml += "<button class=\"btn btn-outline-secondary telnerex-browse\" type=\"button\" onclick=\"TELNEREXTextListFieldBrowse(this)\"><i class=\"telnerex-icon telnerex-icon-magnifying_glass\" title=\"Seleziona le opzioni\"></i></button>";
            vHtml += "</div>";
            vHtml += "</div>";

            vHtml += "</div>";

            #endregion
            return new System.Web.HtmlString(vHtml);
        }
        /// <summary>
        /// Passing 0 as the row count gives an auto-growing textarea, as the two-argument overload
        /// does.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXTextMultiLineField(this HtmlHelper html, string theCaption, string theBoundFieldName, int theRows)
        {
            // Forwards the row count and makes the field editable.
            return TELNEREXTextMultiLineField(html, theCaption, theBoundFieldName, theRows, false);
        }
        public static System.Web.IHtmlString TELNEREXTextMultiLineField(this HtmlHelper html, string theCaption, string theBoundFieldName)
        {
            // Passing 0 rows selects the auto-growing textarea.
            return TELNEREXTextMultiLineField(html, theCaption, theBoundFieldName, 0, false);
        }
        /// <summary>
        /// A row count of 0 emits an onkeyup expand hook instead of a rows attribute. Any other
        /// value is written as rows. For example, 4 gives rows="4".
        /// </summary>
        public static System.Web.IHtmlString TELNEREXTextMultiLineField(this HtmlHelper html, string theCaption, string theBoundFieldName, int theRows, bool theReadOnly)
        {
            string vControlId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            #region Controllo Testata

            string vHtml = "";

            vHtml += "<div class=\"form-group\">";
            vHtml += "<label for=\"" + vControlId + "\">" + theCaption + "</label>";
            // For example, 0 rows writes onkeyup="TELNEREXExpandTextArea(this);" and no rows
            // attribute, so the browser's default height applies until the hook runs. A value of 3
            // writes rows="3" and no hook.
            vHtml += "<textarea class=\"form-control telnerex-field\" id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\"" + (theReadOnly ? " readonly" : "") + " oninput=\"TELNEREXFormFieldValueChange(this);\"" + (theRows == 0 ? " onkeyup=\"TELNEREXExpandTextArea(this);\"" : " rows=\"" + theRows.ToString() + "\"") + "></textarea>";
            vHtml += "</div>";

            #endregion
            return new System.Web.HtmlString(vHtml);
        }
        public static System.Web.IHtmlString TELNEREXAmountField(this HtmlHelper html, string theCaption, string theBoundFieldName)
        {
            // Defaults to editable. The next overload then adds the two decimal digits.
            return TELNEREXAmountField(html, theCaption, theBoundFieldName, false);
        }
        public static System.Web.IHtmlString TELNEREXAmountField(this HtmlHelper html, string theCaption, string theBoundFieldName, bool theReadOnly)
        {
            // Amounts default to 2 decimal digits when none are given.
            return TELNEREXAmountField(html, theCaption, theBoundFieldName, 2, theReadOnly);
        }
        public static System.Web.IHtmlString TELNEREXAmountField(this HtmlHelper html, string theCaption, string theBoundFieldName, int theDecimalDigits)
        {
            // Forwards the chosen digits and makes the field editable.
            return TELNEREXAmountField(html, theCaption, theBoundFieldName, theDecimalDigits, false);
        }
        /// <summary>
        /// The mask uses a comma as the decimal separator and a dot for grouping, with a euro
        /// prefix. For example, with 2 digits, 1234.5 shows as "€ 1.234,50". Because digitsOptional
        /// is false, the decimals are always padded.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXAmountField(this HtmlHelper html, string theCaption, string theBoundFieldName, int theDecimalDigits, bool theReadOnly)
        {
            string vControlId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            #region Controllo Testata

            string vHtml = "";

            vHtml += "<div class=\"form-group\">";
            vHtml += "<label for=\"" + vControlId + "\">" + theCaption + "</label>";
            // theDecimalDigits is written into the mask as the digits option. For example, 3 gives
            // 'digits': 3. The options use single quotes because the data-inputmask attribute
            // itself is enclosed in double quotes.
            vHtml += "<input type=\"text\" class=\"form-control telnerex-field telnerex-amountfield\" id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\" data-inputmask=\"'alias': 'decimal', 'radixPoint': ',', 'groupSeparator': '.', 'autoGroup': true, 'digits': " + theDecimalDigits.ToString() + ", 'digitsOptional': false, 'prefix': '€ ', 'placeholder': '0'\"" + (theReadOnly ? " readonly" : "") + " oninput=\"TELNEREXFormFieldValueChange(this);\">";
            vHtml += "</div>";

            #endregion
            return new System.Web.HtmlString(vHtml);
        }
        public static System.Web.IHtmlString TELNEREXIntegerField(this HtmlHelper html, string theCaption, string theBoundFieldName)
        {
            // Defaults to editable.
            return TELNEREXIntegerField(html, theCaption, theBoundFieldName, false);
        }
        public static System.Web.IHtmlString TELNEREXIntegerField(this HtmlHelper html, string theCaption, string theBoundFieldName, bool theReadOnly)
        {
            string vControlId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            #region Controllo Testata

            string vHtml = "";

            vHtml += "<div class=\"form-group\">";
            vHtml += "<label for=\"" + vControlId + "\">" + theCaption + "</label>";
            // With autoGroup and a dot as the separator, the integer mask shows 1234567 as
            // 1.234.567. The placeholder '0' fills the empty positions.
            vHtml += "<input type=\"text\" class=\"form-control telnerex-field telnerex-integerfield\" id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\" data-inputmask=\"'alias': 'integer', 'groupSeparator': '.', 'autoGroup': true, 'placeholder': '0'\"" + (theReadOnly ? " readonly" : "") + " oninput=\"TELNEREXFormFieldValueChange(this);\">";
            vHtml += "</div>";

            #endregion
            return new System.Web.HtmlString(vHtml);
        }
        public static System.Web.IHtmlString TELNEREXDecimalField(this HtmlHelper html, string theCaption, string theBoundFieldName, int theDecimalDigits)
        {
            // Defaults to editable, with the digits passed through.
            return TELNEREXDecimalField(html, theCaption, theBoundFieldName, theDecimalDigits, false);
        }
        /// <summary>
        /// This is the same mask as the amount field, without the currency prefix.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXDecimalField(this HtmlHelper html, string theCaption, string theBoundFieldName, int theDecimalDigits, bool theReadOnly)
        {
            string vControlId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            #region Controllo Testata

            string vHtml = "";

            vHtml += "<div class=\"form-group\">";
            vHtml += "<label for=\"" + vControlId + "\">" + theCaption + "</label>";
            // For example, 3 digits with the input 1234.5 shows 1.234,500, because the decimals
            // are padded but no currency prefix is added.
            vHtml += "<input type=\"text\" class=\"form-control telnerex-field telnerex-decimalfield\" id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\" data-inputmask=\"'alias': 'decimal', 'radixPoint': ',', 'groupSeparator': '.', 'autoGroup': true, 'digits': " + theDecimalDigits.ToString() + ", 'digitsOptional': false, 'placeholder': '0'\"" + (theReadOnly ? " readonly" : "") + " oninput=\"TELNEREXFormFieldValueChange(this);\">";
            vHtml += "</div>";

            #endregion
            return new System.Web.HtmlString(vHtml);
        }
        /// <summary>
        /// The breadcrumb div finds its table through telnerex-datalist-id, which holds the same
        /// generated id as the table.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXAreaDataList(this HtmlHelper html, string theDataListName)
        {
            // Data lists draw from their own counter, so a list id and a control id can share the
            // same number without clashing.
            string vDataListId = "telnerex-datalist-" + HtmlHelperExtensions.GetDataListIndex().ToString();

            string vHtml = "";

            vHtml += "<div class=\"telnerex-datalist-container\">";

            // The breadcrumb div sits before the table inside the same container. It is emitted
            // empty.
            vHtml += "<div class=\"telnerex-datalist-breadcrumb\" telnerex-datalist-id=\"" + vDataListId + "\"></div>";

            // The table is emitted with no rows. Its content is left to client script, which can
            // find the table by the list name in telnerex-datalistname.
            vHtml += "<table class=\"table table-bordered telnerex-datalist telnerex-area-datalist\" id=\"" + vDataListId + "\" telnerex-datalistname=\"" + theDataListName + "\" width=\"100%\" cellspacing=\"0\"></table>";

            vHtml += "</div>";

            return new System.Web.HtmlString(vHtml);
        }
        public static System.Web.IHtmlString TELNEREXFormDataList(this HtmlHelper html, string theDataListName)
        {
            // A null caption means no caption label is written.
            return TELNEREXFormDataList(html, theDataListName, null);
        }
        /// <summary>
        /// The caption label is written only for a non-null, non-empty caption. The info alert is
        /// linked to the table through telnerex-datalist-id.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXFormDataList(this HtmlHelper html, string theDataListName, string theCaption)
        {
            string vDataListId = "telnerex-datalist-" + HtmlHelperExtensions.GetDataListIndex().ToString();

            string vHtml = "";

            // The mb-3 class adds a bottom margin that the area data list does not have, which
            // separates the list from the form fields below it.
            vHtml += "<div class=\"telnerex-datalist-container mb-3\">";

            if (theCaption != null && theCaption != "")
            {
                // The for attribute points at the table's generated id, which ties the caption to
                // the list that follows.
                vHtml += "<label class=\"mt-2 mb-3 telnerex-form-datalist-caption\" for=\"" + vDataListId + "\">" + theCaption + "</label>";
            }

            // The info alert is written empty and placed above the table.
            vHtml += "<div class=\"alert alert-info\" telnerex-datalist-id=\"" + vDataListId + "\" role=\"alert\"></div>";

            vHtml += "<table class=\"table table-bordered telnerex-datalist telnerex-form-datalist\" id=\"" + vDataListId + "\" telnerex-datalistname=\"" + theDataListName + "\" width=\"100%\" cellspacing=\"0\"></table>";

            vHtml += "</div>";

            return new System.Web.HtmlString(vHtml);
        }
        public static System.Web.IHtmlString TELNEREXEmptyControl(this HtmlHelper html)
        {
            // A null caption is turned into a non-breaking space by the overload below.
            return TELNEREXEmptyControl(html, null);
        }
        /// <summary>
        /// A null or empty caption gives a non-breaking space, so the slot still takes up a line.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXEmptyControl(this HtmlHelper html, string theCaption)
        {
            #region

            // Because HtmlString is not encoded again, the &nbsp; entity reaches the page as a
            // space rather than as literal text.
            return new System.Web.HtmlString("" + ((theCaption == "" || theCaption == null) ? "&nbsp;" : theCaption));

            #endregion
        }
        public static System.Web.IHtmlString TELNEREXLinkField(this HtmlHelper html, string theCaption, string theBoundFieldName)
        {
            string vControlId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            #region Controllo Testata

            string vHtml = "";

            vHtml += "<div class=\"form-group\">";
            vHtml += "<label for=\"" + vControlId + "\">" + theCaption + "</label>";
            vHtml += "<div class=\"input-group\">";
            // Clicking the read-only input itself and clicking the magnifier button both call
            // TELNEREXLinkFieldBrowse, so the whole field works as the picker.
            vHtml += "<input type=\"text\" class=\"form-control telnerex-field telnerex-linkfield\" readonly id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\" onclick=\"TELNEREXLinkFieldBrowse(this)\">";
            vHtml += "<div class=\"input-group-append\">";
            vHtml += "<button class=\"btn btn-outline-secondary telnerex-browse\" type=\"button\" onclick=\"TELNEREXLinkFieldBrowse(this)\"><i class=\"telnerex-icon telnerex-icon-magnifying_glass\" title=\"Collega un valore\"></i></button>";
            // The open and delete buttons each pass themselves to their own handler, as the browse
            // button does, so the handler can find the field through the shared input-group.
            vHtml += "<button class=\"btn btn-outline-secondary telnerex-open\" type=\"button\" onclick=\"TELNEREXLinkFieldOpen(this)\"><i class=\"telnerex-icon telnerex-icon-pencil\" title=\"Apri la scheda\"></i></button>";
            vHtml += "<button class=\"btn btn-outline-secondary telnerex-delete\" type=\"button\" onclick=\"TELNEREXLinkFieldDelete(this)\"><i class=\"telnerex-icon telnerex-icon-garbage_can\" title=\"Rimuovi il collegamento\"></i></button>";
            vHtml += "</div>";
            vHtml += "</div>";
            vHtml += "</div>";

            #endregion
            return new System.Web.HtmlString(vHtml);
        }
        public static System.Web.IHtmlString TELNEREXSimpleFileField(this HtmlHelper html, string theCaption, string theBoundFieldName)
        {
            // A null filter adds no accept attribute, so the browser's picker offers every file
            // type.
            return TELNEREXSimpleFileField(html, theCaption, theBoundFieldName, null);
        }
        public static System.Web.IHtmlString TELNEREXSimpleFileField(this HtmlHelper html, string theCaption, string theBoundFieldName, string theFilter)
        {
            string vControlId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            #region Controllo Testata

            string vHtml = "";

            vHtml += "<div class=\"form-group\">";
            vHtml += "<label for=\"" + vControlId + "\">" + theCaption + "</label>";
            vHtml += "<div class=\"input-group\">";
            // This input has no change hook, unlike most fields. It shows the bound value, and the
            // buttons beside it act on the file.
            vHtml += "<input type=\"text\" class=\"form-control telnerex-field telnerex-simplefilefield\" readonly id=\"" + vControlId + "\" telnerex-fieldname=\"" + theBoundFieldName + "\">";
            vHtml += "<div class=\"input-group-append\">";
            vHtml += "<button class=\"btn btn-outline-secondary telnerex-edit\" type=\"button\" onclick=\"TELNEREXSimpleFileFieldEdit(this)\"><i class=\"telnerex-icon telnerex-icon-pencil\" title=\"Carica in file\"></i></button>";
            vHtml += "<button class=\"btn btn-outline-secondary telnerex-open\" type=\"button\" onclick=\"TELNEREXSimpleFileFieldOpen(this)\"><i class=\"telnerex-icon telnerex-icon-magnifying_glass\" title=\"Apri il file\"></i></button>";
            vHtml += "<button class=\"btn btn-outline-secondary telnerex-download\" type=\"button\" onclick=\"TELNEREXSimpleFileFieldDownload(this)\"><i class=\"telnerex-icon telnerex-icon-cloud_download\" title=\"Scarica il file\"></i></button>";
            vHtml += "<button class=\"btn btn-outline-secondary telnerex-delete\" type=\"button\" onclick=\"TELNEREXSimpleFileFieldDelete(this)\"><i class=\"telnerex-icon telnerex-icon-garbage_can\" title=\"Elimina il file\"></i></button>";
            vHtml += "<button class=\"btn btn-outline-secondary telnerex-history\" type=\"button\" onclick=\"TELNEREXSimpleFileFieldHistory(this)\"><i class=\"telnerex-icon telnerex-icon-clock\" title=\"Visualizza versioni precedenti\"></i></button>";
            vHtml += "<button class=\"btn btn-outline-secondary telnerex-sign\" type=\"button\" onclick=\"TELNEREXSimpleFileFieldSign(this)\"><i class=\"telnerex-icon telnerex-icon-contract\" title=\"Richiedi firma elettronica\"></i></button>";
            vHtml += "</div>";
            // The file input is hidden and sits inside the input-group after the buttons.
            // theFilter becomes its accept attribute. For example, ".pdf" limits the browser's
            // picker to PDF files.
            vHtml += "<input type=\"file\" style=\"display: none;\" onchange=\"TELNEREXSimpleFileFieldSelected(this)\"" + ((theFilter != null && theFilter != "") ? " accept=\"" + theFilter + "\"" : "") + " />";
            vHtml += "</div>";
            vHtml += "</div>";

            #endregion
            return new System.Web.HtmlString(vHtml);
        }
        /// <summary>
        /// Buttons default to inline width.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXButton(this HtmlHelper html, string theCaption, string theButtonName)
        {
            return TELNEREXButton(html, theCaption, theButtonName, false);
        }
        /// <summary>
        /// When not full width, the margin side follows ViewBag.TELNEREXLastCellRightAlign, which the
        /// most recent TELNEREXGridCell sets. A button in a right-aligned cell gets ml-2, and any other
        /// button gets mr-2. For this to work, call it after the enclosing TELNEREXGridCell. If no cell
        /// has set the flag, the comparison with true fails and mr-2 is used.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXButton(this HtmlHelper html, string theCaption, string theButtonName, bool theFullWidth)
        {
            string vHtml = "";

            #region Controllo Testata

            vHtml = "";

            // Full width gives btn-block and ignores the cell alignment. true.Equals returns false
            // for a missing entry and for a non-bool entry, so reading the ViewData key never
            // throws.
            vHtml += "<button type=\"button\" id=\"" + "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString() + "\" class=\"btn btn-info telnerex-button-custom " + (!theFullWidth ? (true.Equals(html.ViewData["TELNEREXLastCellRightAlign"]) ? "ml-2" : "mr-2") : "btn-block") + "\" telnerex-buttonname=\"" + theButtonName + "\" onclick=\"TELNEREXButtonClick(this);\">" + theCaption + "</button>";

            #endregion
            return new System.Web.HtmlString(vHtml);
        }
        public static System.Web.IHtmlString TELNEREXAlert(this HtmlHelper html, string theAlertName)
        {
            // Defaults to an empty, hidden alert with no color class.
            return TELNEREXAlert(html, theAlertName, null, false, null);
        }
        /// <summary>
        /// An empty or null color adds no alert-* class. If the alert is not visible, it is hidden
        /// inline so that client script can show it later.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXAlert(this HtmlHelper html, string theAlertName, string theText, bool theVisible, string theColor)
        {
            string vHtml = "";

            vHtml = "";

            // theColor becomes a Bootstrap alert class suffix. For example, "danger" gives
            // alert-danger. The alert's id comes from the same control counter as the fields.
            vHtml += "<div class=\"telnerex-alert alert mb-3" + ((theColor != null && theColor != "") ? " alert-" + theColor : "") + "\" role=\"alert\" id=\"" + "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString() + "\" telnerex-alertname=\"" + theAlertName + "\"" + (!theVisible ? " style=\"display:none;\"" : "") + ">";

            // The text is placed inside the div as markup. With a null or empty text, the div is
            // emitted empty.
            vHtml += (theText != null && theText != "") ? theText : "";

            vHtml += "</div>";

            return new System.Web.HtmlString(vHtml);
        }
        /// <summary>
        /// The list is emitted empty and carries the field binding itself, so the items are filled
        /// in on the client side.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXCheckList(this HtmlHelper html, string theCaption, string thFieldName)
        {
            string vHtml = "";
            // The control id goes on the list rather than on an input, so the label's for
            // attribute points at the ul.
            string vParentId = "telnerex-control-" + HtmlHelperExtensions.GetControlIndex().ToString();

            vHtml = "";

            vHtml += "<div class=\"form-group\">";
            vHtml += "<label for=\"" + vParentId + "\">" + theCaption + "</label>";

            // Unlike the other fields, the binding sits on a ul element and no change hook is
            // attached here.
            vHtml += "<ul class=\"list-group telnerex-field telnerex-checklist\" id=\"" + vParentId + "\" telnerex-fieldname=\"" + thFieldName + "\"></ul>";

            vHtml += "</div>";

            return new System.Web.HtmlString(vHtml);
        }

        public static System.Web.IHtmlString TELNEREXSection(this HtmlHelper html, string theCaption)
        {
            #region

            // Only a heading is returned. Nothing is opened that later needs closing, and no
            // counter or ViewData entry is touched.
            return new System.Web.HtmlString("" + "<h5 class=\"mt-2 mb-3\">" + theCaption + "</h5>");

            #endregion
        }

        /// <summary>
        /// Builds the portal side menu from the XML menu of the application bound to the request's
        /// endpoint. "//Module" matches Module elements at any depth. An empty Roles attribute
        /// means the item is visible to everyone. Otherwise the session must hold at least one of
        /// the listed role codes. A hidden Module also hides everything inside it.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXPortalMenu(this HtmlHelper html)
        {
            string vHtml = "";

            #region

            #region

            // These two divs enclose the whole menu. They are closed at the end of the method,
            // after every Module has been processed.
            vHtml += "<div class=\"sb-sidenav-menu\">";
            vHtml += "<div class=\"nav\">";

            // HostHeaderManager derives the endpoint name from the current request, which is then
            // resolved to its bound application. That application's Menu string is the XML parsed
            // below. Empty or malformed XML makes LoadXml throw, which fails the render.
            string vConfiguratorMenuXml = Endpoints.GetBoundApplication(HostHeaderManager.GetEndPointName(html.ViewContext.HttpContext.Request)).Menu;

            XmlDocument vDocument = new XmlDocument();
            // With no resolver, the XmlDocument never fetches external DTDs or entities while it
            // loads the menu.
            vDocument.XmlResolver = null;

            vDocument.LoadXml(vConfiguratorMenuXml);

            // A Module nested inside another Module is also matched by //Module, so it is rendered
            // as its own heading and checked only against its own Roles.
            foreach (XmlNode vConfiguratorModuleXmlNode in vDocument.SelectNodes("//Module"))
            {
                // The whole Roles string is passed to HasAtLeastARoleCode, which decides how
                // several codes are split and matched.
                string vRoleCodes = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Roles"]);
                if (vRoleCodes == "" || Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(html.ViewContext.HttpContext.Session, vRoleCodes))
                {
                    string vCaption = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Name"]);
                    string vIcon = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Icon"]);
                    string vTarget = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Target"]);

                    // The Icon attribute supplies only the icon's own class, because "fas" is
                    // added here. The caption follows the icon inside the heading div.
                    vHtml += "<div class=\"sb-sidenav-menu-heading\">" + ((vIcon != "") ? "<i class=\"fas " + vIcon + " mr-1\"></i>" : "") + vCaption + "</div>";

                    // Comment nodes are skipped. Child elements other than Button and Area produce
                    // nothing.
                    foreach (XmlNode vConfiguratorModuleSubNode in vConfiguratorModuleXmlNode.ChildNodes)
                    {
                        // Skipping comments matters because a comment node's Attributes collection
                        // is null, and the next line indexes it.
                        if (vConfiguratorModuleSubNode.NodeType != XmlNodeType.Comment)
                        {
                            // vRoleCodes is reused, so each child is checked against its own Roles
                            // attribute and not against its Module's.
                            vRoleCodes = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Roles"]);

                            if (vConfiguratorModuleSubNode.Name == "Button")
                            {
                                if (vRoleCodes == "" || Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(html.ViewContext.HttpContext.Session, vRoleCodes))
                                {
                                    vCaption = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Name"]);
                                    vIcon = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Icon"]);
                                    vTarget = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Target"]);
                                    string vColor = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Color"]);
                                    string vWindow = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Window"]);

                                    // Window becomes the link's target attribute. For example,
                                    // "_blank" opens a new tab. An empty Window leaves out the
                                    // target, so the link opens in the same page.
                                    vHtml += "<a class=\"nav-link\" href=\"" + vTarget + "\"" + ((vWindow != "") ? " target=\"" + vWindow + "\"" : "") + ">";
                                    // Color becomes a badge class suffix. For example, "primary"
                                    // gives badge-primary.
                                    vHtml += "<div class=\"badge badge-" + vColor + " text-wrap\">" + ((vIcon != "") ? "<i class=\"fas " + vIcon + " mr-1\"></i>" : "") + vCaption + "</div>";
                                    vHtml += "</a>";
                                }
                            }
                            else if (vConfiguratorModuleSubNode.Name == "Area")
                            {
                                if (vRoleCodes == "" || Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(html.ViewContext.HttpContext.Session, vRoleCodes))
                                {
                                    vCaption = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Name"]);
                                    vIcon = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Icon"]);
                                    vTarget = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Target"]);

                                    // Each Area takes a new menu id, so the collapse toggle and
                                    // its panel pair up even when the same menu is rendered again.
                                    string vMenuId = "telnerex-menu-" + HtmlHelperExtensions.GetMenuIndex().ToString();

                                    // A blank Target falls back to "#", so clicking the Area only
                                    // toggles its collapse panel.
                                    vHtml += "<a class=\"nav-link collapsed\" href=\"" + (vTarget != "" ? vTarget : "#") + "\" data-toggle=\"collapse\" data-target=\"#" + vMenuId + "\" aria-expanded=\"false\" aria-controls=\"collapseLayouts\">";
                                    vHtml += "<div class=\"sb-nav-link-icon\"><i class=\"fas " + vIcon + "\"></i></div>";
                                    vHtml += vCaption;
                                    vHtml += "<div class=\"sb-sidenav-collapse-arrow\"><i class=\"fas fa-angle-down\"></i></div>";
                                    vHtml += "</a>";

                                    // data-parent="#sidenavAccordion" makes Bootstrap close the
                                    // other open panels under that parent when this one opens, so
                                    // the surrounding layout must provide an element with that id.
                                    vHtml += "<div class=\"collapse\" id=\"" + vMenuId + "\" aria-labelledby=\"headingOne\" data-parent=\"#sidenavAccordion\">";
                                    vHtml += "<nav class=\"sb-sidenav-menu-nested nav\">";

                                    // Inside an Area, only Button and Link elements are rendered,
                                    // and each one is filtered by its own Roles attribute.
                                    foreach (XmlNode vConfiguratorModuleAreaNode in vConfiguratorModuleSubNode.ChildNodes)
                                    {
                                        // This is the same comment skip as at the Module level,
                                        // and it guards the Attributes read that follows.
                                        if (vConfiguratorModuleAreaNode.NodeType != XmlNodeType.Comment)
                                        {
                                            vRoleCodes = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Roles"]);

                                            if (vConfiguratorModuleAreaNode.Name == "Button")
                                            {
                                                if (vRoleCodes == "" || Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(html.ViewContext.HttpContext.Session, vRoleCodes))
                                                {
                                                    vCaption = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Name"]);
                                                    vIcon = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Icon"]);
                                                    vTarget = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Target"]);
                                                    string vColor = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Color"]);
                                                    string vWindow = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Window"]);

                                                    vHtml += "<a class=\"nav-link\" href=\"" + vTarget + "\"" + ((vWindow != "") ? " target=\"" + vWindow + "\"" : "") + ">";
                                                    vHtml += "<div class=\"badge badge-" + vColor + " text-wrap\">" + ((vIcon != "") ? "<i class=\"fas " + vIcon + " mr-1\"></i>" : "") + vCaption + "</div>";
                                                    vHtml += "</a>";
                                                }
                                            }
                                            else if (vConfiguratorModuleAreaNode.Name == "Link")
                                            {
                                                if (vRoleCodes == "" || Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(html.ViewContext.HttpContext.Session, vRoleCodes))
                                                {
                                                    vCaption = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Name"]);
                                                    vIcon = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Icon"]);
                                                    vTarget = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Target"]);

                                                    // A Link is a plain nav-link with an optional icon.
                                                    // It has no badge, color or window target.
                                                    vHtml += "<a class=\"nav-link\" href=\"" + vTarget + "\">" + ((vIcon != "") ? "<i class=\"fas " + vIcon + "\"></i>" : "") + vCaption + "</a>";
                                                }
                                            }
                                        }
                                    }
                                    // These close the nested nav and the collapse panel opened for
                                    // this Area. A hidden Area writes neither the panel nor these
                                    // closing tags.
                                    vHtml += "</nav>";
                                    vHtml += "</div>";
                                }
                            }
                        }
                    }
                }
            }
            // This closes the nav div opened at the start of the menu.
            vHtml += "</div>";

            // This closes the sb-sidenav-menu div.
            vHtml += "</div>";

            #endregion

            #endregion

            return new System.Web.HtmlString(vHtml);
        }

        /// <summary>
        /// Builds the client side menu from the menu XML of the application bound to the session's
        /// connection. Only the direct children of the root element are walked at the top level.
        /// Visibility is checked as the "SHOW" permission on the node's SecurityObject, and an
        /// empty SecurityObject means the node is always shown.
        /// </summary>
        public static System.Web.IHtmlString TELNEREXClientMenu(this HtmlHelper html)
        {
            string vHtml = "";

            #region

            #region

            vHtml += "<div class=\"sb-sidenav-menu\">";
            vHtml += "<div class=\"nav\">";

            // The menu comes from the session's connection, not from the request's host header, so
            // this builder depends on session state.
            string vConfiguratorMenuXml = Beltevan.SDK.Web.Platform.Client.SessionManager.GetConnection(html.ViewContext.HttpContext.Session).GetBoundApplication().Menu;

            XmlDocument vDocument = new XmlDocument();
            // As in the portal menu, no resolver is set, so loading the menu never fetches
            // external DTDs or entities.
            vDocument.XmlResolver = null;

            vDocument.LoadXml(vConfiguratorMenuXml);

            // The root element holds the top-level items. Its own attributes are not read.
            XmlElement vConfiguratorModulesXmlNode = vDocument.DocumentElement;

            // Unlike the portal menu, top-level items are read by position, so Buttons, Links and
            // Modules can appear directly under the root in any mix.
            foreach (XmlNode vConfiguratorModuleXmlNode in vConfiguratorModulesXmlNode.ChildNodes)
            {
                // A hidden top-level node hides its whole subtree, including a Module's Areas and
                // their items.
                string vSecurityObject = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["SecurityObject"]);

                // TryValidate is asked for the SHOW permission on the named security object, and a
                // false result drops the node.
                if (vSecurityObject == "" || Multiplexer.TryValidate(html.ViewContext.HttpContext.Session, vSecurityObject, "SHOW"))
                {
                    if (vConfiguratorModuleXmlNode.Name == "Button")
                    {
                        string vCaption = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Name"]);
                        string vIcon = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Icon"]);
                        string vTarget = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Target"]);
                        string vColor = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Color"]);
                        string vWindow = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Window"]);

                        // A top-level Button renders the same badge link as a Button inside a
                        // Module or an Area.
                        vHtml += "<a class=\"nav-link\" href=\"" + vTarget + "\"" + ((vWindow != "") ? " target=\"" + vWindow + "\"" : "") + ">";
                        vHtml += "<div class=\"badge badge-" + vColor + " text-wrap\">" + ((vIcon != "") ? "<i class=\"fas " + vIcon + " mr-1\"></i>" : "") + vCaption + "</div>";
                        vHtml += "</a>";
                    }
                    else if (vConfiguratorModuleXmlNode.Name == "Link")
                    {
                        string vCaption = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Name"]);
                        string vIcon = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Icon"]);
                        string vTarget = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Target"]);

                        // A top-level Link wraps its icon in an sb-nav-link-icon div, while Links
                        // inside an Area place the bare icon before the caption.
                        vHtml += "<a class=\"nav-link\" href=\"" + vTarget + "\">" + ((vIcon != "") ? "<div class=\"sb-nav-link-icon\"><i class=\"fas " + vIcon + "\"></i></div>" : "") + vCaption + "</a>";
                    }
                    else if (vConfiguratorModuleXmlNode.Name == "Module")
                    {
                        string vCaption = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Name"]);
                        string vIcon = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Icon"]);
                        string vTarget = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleXmlNode.Attributes["Target"]);

                        // The heading icon gets no mr-1 spacing here, unlike the portal menu's
                        // Module heading.
                        vHtml += "<div class=\"sb-sidenav-menu-heading\">" + ((vIcon != "") ? "<i class=\"fas " + vIcon + "\"></i>" : "") + vCaption + "</div>";

                        foreach (XmlNode vConfiguratorModuleSubNode in vConfiguratorModuleXmlNode.ChildNodes)
                        {
                            // The null check on Attributes lets comment and text children pass
                            // without throwing. They get an empty SecurityObject and then match no
                            // branch, so they produce no output.
                            vSecurityObject = vConfiguratorModuleSubNode.Attributes != null ? Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["SecurityObject"]) : "";

                            if (vConfiguratorModuleSubNode.Name == "Button")
                            {
                                if (vSecurityObject == "" || Multiplexer.TryValidate(html.ViewContext.HttpContext.Session, vSecurityObject, "SHOW"))
                                {
                                    vCaption = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Name"]);
                                    vIcon = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Icon"]);
                                    vTarget = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Target"]);
                                    string vColor = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Color"]);
                                    string vWindow = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Window"]);

                                    vHtml += "<a class=\"nav-link\" href=\"" + vTarget + "\"" + ((vWindow != "") ? " target=\"" + vWindow + "\"" : "") + ">";
                                    vHtml += "<div class=\"badge badge-" + vColor + " text-wrap\">" + ((vIcon != "") ? "<i class=\"fas " + vIcon + " mr-1\"></i>" : "") + vCaption + "</div>";
                                    vHtml += "</a>";
                                }
                            }
                            else if (vConfiguratorModuleSubNode.Name == "Area")
                            {
                                if (vSecurityObject == "" || Multiplexer.TryValidate(html.ViewContext.HttpContext.Session, vSecurityObject, "SHOW"))
                                {
                                    vCaption = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Name"]);
                                    vIcon = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Icon"]);
                                    vTarget = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleSubNode.Attributes["Target"]);

                                    // Area ids come from the same menu counter as the portal menu,
                                    // so the two menus never share a collapse id.
                                    string vMenuId = "telnerex-menu-" + HtmlHelperExtensions.GetMenuIndex().ToString();

                                    // A blank Target falls back to "#", as in the portal menu, so
                                    // the link only toggles its panel.
                                    vHtml += "<a class=\"nav-link collapsed\" href=\"" + (vTarget != "" ? vTarget : "#") + "\" data-toggle=\"collapse\" data-target=\"#" + vMenuId + "\" aria-expanded=\"false\" aria-controls=\"collapseLayouts\">";
                                    vHtml += "<div class=\"sb-nav-link-icon\"><i class=\"fas " + vIcon + "\"></i></div>";
                                    vHtml += vCaption;
                                    vHtml += "<div class=\"sb-sidenav-collapse-arrow\"><i class=\"fas fa-angle-down\"></i></div>";
                                    vHtml += "</a>";

                                    // The collapse panel uses the same accordion parent as the
                                    // portal menu, so opening one Area closes the others.
                                    vHtml += "<div class=\"collapse\" id=\"" + vMenuId + "\" aria-labelledby=\"headingOne\" data-parent=\"#sidenavAccordion\">";
                                    vHtml += "<nav class=\"sb-sidenav-menu-nested nav\">";

                                    foreach (XmlNode vConfiguratorModuleAreaNode in vConfiguratorModuleSubNode.ChildNodes)
                                    {
                                        // The null check is repeated for the Area's children, so
                                        // comments inside an Area are also passed over.
                                        vSecurityObject = vConfiguratorModuleAreaNode.Attributes != null ? Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["SecurityObject"]) : "";

                                        if (vConfiguratorModuleAreaNode.Name == "Button")
                                        {
                                            if (vSecurityObject == "" || Multiplexer.TryValidate(html.ViewContext.HttpContext.Session, vSecurityObject, "SHOW"))
                                            {
                                                vCaption = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Name"]);
                                                vIcon = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Icon"]);
                                                vTarget = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Target"]);
                                                string vColor = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Color"]);
                                                string vWindow = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Window"]);

                                                vHtml += "<a class=\"nav-link\" href=\"" + vTarget + "\"" + ((vWindow != "") ? " target=\"" + vWindow + "\"" : "") + ">";
                                                vHtml += "<div class=\"badge badge-" + vColor + " text-wrap\">" + ((vIcon != "") ? "<i class=\"fas " + vIcon + " mr-1\"></i>" : "") + vCaption + "</div>";
                                                vHtml += "</a>";
                                            }
                                        }
                                        else if (vConfiguratorModuleAreaNode.Name == "Link")
                                        {
                                            if (vSecurityObject == "" || Multiplexer.TryValidate(html.ViewContext.HttpContext.Session, vSecurityObject, "SHOW"))
                                            {
                                                vCaption = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Name"]);
                                                vIcon = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Icon"]);
                                                vTarget = Utility.TELNEREX_GetXmlAttributeValue(vConfiguratorModuleAreaNode.Attributes["Target"]);

                                                // An Area's Link uses the bare icon inside the link,
                                                // with no wrapper div.
                                                vHtml += "<a class=\"nav-link\" href=\"" + vTarget + "\">" + ((vIcon != "") ? "<i class=\"fas " + vIcon + "\"></i>" : "") + vCaption + "</a>";
                                            }
                                        }
                                    }
                                    // These close the nested nav and the collapse panel of this
                                    // Area.
                                    vHtml += "</nav>";
                                    vHtml += "</div>";
                                }
                            }
                        }
                    }
                }
            }
            // This closes the nav div opened at the start of the method.
            vHtml += "</div>";

            // This closes the sb-sidenav-menu div.
            vHtml += "</div>";

            #endregion

            #endregion

            return new System.Web.HtmlString(vHtml);
        }

        /// <summary>
        /// Writes the title and the opening form tag straight to the view writer and returns the
        /// wrapper object. The caller is expected to use the result in a using block around the
        /// form body. The record id comes from the route's "id" value and is attribute-encoded.
        /// When there is no id, the telnerex-record-id attribute is omitted.
        /// </summary>
        public static HtmlForm TELNEREXForm(this HtmlHelper html, string theController, string theCaption)
        {
            HtmlForm vForm;

            string vHtml = "";

            #region Controllo Testata

            // This shares its counter with TELNEREXPortalForm, so "telnerex-form-N" ids never collide
            // between the two.
            long vFormIndex = HtmlHelperExtensions.GetFormIndex();

            vForm = new HtmlForm(html.ViewContext);

            // A missing "id" route value gives null, which leaves out the record id attribute. Any
            // other value is converted with ToString. For example, an int 42 becomes "42".
            string vRecordId = html.ViewContext.Controller.ControllerContext.RouteData.Values["id"] != null ? html.ViewContext.Controller.ControllerContext.RouteData.Values["id"].ToString() : null;

            string vFormId = "telnerex-form-" + vFormIndex.ToString();

            vHtml = "";

            vHtml += "<h4 class=\"mb-3 telnerex-form-title\">" + theCaption + "</h4>";

            // HtmlAttributeEncode turns a quote in the record id into &quot;, so the id cannot end
            // the attribute early.
            vHtml += "<form class=\"telnerex-form\" id=\"" + vFormId + "\" telnerex-controller=\"" + theController + "\"" + ((vRecordId != null) ? " telnerex-record-id=\"" + HttpUtility.HtmlAttributeEncode(vRecordId) + "\"" : "") + ">";

            // Writing to ViewContext.Writer puts the title and the opening tag at the call site in
            // the page output, ahead of the body the view renders next.
            html.ViewContext.Writer.Write(vHtml);

            #endregion

            return vForm;
        }
        public static HtmlCustomForm TELNEREXCustomForm(this HtmlHelper html, string theController, string theCaption)
        {
            // A null record id leaves out the telnerex-record-id attribute.
            return TELNEREXCustomForm(html, theController, theCaption, null);
        }
        /// <summary>
        /// Same as TELNEREXForm, except the record id is passed in rather than read from the route, and
        /// the form uses its own counter and the "telnerex-customform-" prefix.
        /// </summary>
        public static HtmlCustomForm TELNEREXCustomForm(this HtmlHelper html, string theController, string theCaption, string theRecordId)
        {
            HtmlCustomForm vForm;

            string vHtml = "";

            #region Controllo Testata

            // This counter is separate from the form counter, so "telnerex-customform-1" and
            // "telnerex-form-1" can appear on the same page.
            long vFormIndex = HtmlHelperExtensions.GetCustomFormIndex();

            vForm = new HtmlCustomForm(html.ViewContext);

            string vFormId = "telnerex-customform-" + vFormIndex.ToString();

            vHtml = "";

            vHtml += "<h4 class=\"mb-3 telnerex-form-title\">" + theCaption + "</h4>";

            // The form carries both telnerex-form and telnerex-customform, so anything that
            // matches either class applies to it.
            vHtml += "<form class=\"telnerex-form telnerex-customform\" id=\"" + vFormId + "\" telnerex-controller=\"" + theController + "\""+ ((theRecordId != null) ? " telnerex-record-id=\"" + HttpUtility.HtmlAttributeEncode(theRecordId) + "\"" : "") + ">";

            html.ViewContext.Writer.Write(vHtml);

            #endregion

            return vForm;
        }
        /// <summary>
        /// This form never carries a record id.
        /// </summary>
        public static HtmlPortalForm TELNEREXPortalForm(this HtmlHelper html, string theController, string theCaption)
        {
            HtmlPortalForm vForm;

            string vHtml = "";

            #region Controllo Testata

            long vFormIndex = HtmlHelperExtensions.GetFormIndex();

            vForm = new HtmlPortalForm(html.ViewContext);

            string vFormId = "telnerex-form-" + vFormIndex.ToString();

            vHtml = "";

            vHtml += "<h4 class=\"mb-3 telnerex-form-title\">" + theCaption + "</h4>";

            // The opening tag has only the class, id and controller attributes. No
            // telnerex-record-id is ever written.
            vHtml += "<form class=\"telnerex-form\" id=\"" + vFormId + "\" telnerex-controller=\"" + theController + "\">";

            html.ViewContext.Writer.Write(vHtml);

            #endregion

            return vForm;
        }

        /// <summary>
        /// The area div is opened here, and the caption is written as its first child.
        /// </summary>
        public static HtmlDiv TELNEREXArea(this HtmlHelper html, string theController, string theCaption)
        {
            HtmlDiv vArea;

            string vHtml = "";

            #region Controllo Testata

            vArea = new HtmlDiv(html.ViewContext);

            vHtml = "";

            // The area div carries telnerex-controller, just as the forms do, but it has no
            // generated id.
            vHtml += "<div class=\"telnerex-area\" telnerex-controller=\"" + theController + "\">";

            vHtml += "<h1 class=\"mt-4\">" + theCaption + "</h1>";

            html.ViewContext.Writer.Write(vHtml);

            #endregion

            return vArea;
        }

        /// <summary>
        /// Smart forms start on page 1 through telnerex-currentpage-index. The pages are emitted with
        /// TELNEREXSmartPage, using matching telnerex-page-index values.
        /// </summary>
        public static HtmlSmartForm TELNEREXSmartForm(this HtmlHelper html, string theController, string theTitle)
        {
            HtmlSmartForm vForm;
            string vHtml = "";

            #region Controllo Testata

            // Smart forms use their own counter and the "telnerex-smartform-" prefix.
            long vFormIndex = HtmlHelperExtensions.GetSmartFormIndex();

            vForm = new HtmlSmartForm(html.ViewContext);

            string vFormId = "telnerex-smartform-" + vFormIndex.ToString();

            vHtml = "";

            // The title uses the telnerex-smartpage-title class, not telnerex-form-title, so it is
            // styled apart from the regular form titles.
            vHtml += "<h4 class=\"mb-3 telnerex-smartpage-title\">" + theTitle + "</h4>";

            // The form lacks the telnerex-form class, so anything that selects regular forms by
            // class does not match it.
            vHtml += "<form class=\"telnerex-smartform\" id=\"" + vFormId + "\" telnerex-controller=\"" + theController + "\" telnerex-currentpage-index=\"1\">";

            html.ViewContext.Writer.Write(vHtml);

            #endregion

            return vForm;
        }
        /// <summary>
        /// thePageIndex is written as given. For example, 2 gives telnerex-page-index="2". The
        /// caller keeps the values unique within the smart form and starts them at the form's
        /// current page of 1.
        /// </summary>
        public static HtmlDiv TELNEREXSmartPage(this HtmlHelper html, int thePageIndex)
        {
            HtmlDiv vPage;
            string vHtml = "";

            #region Controllo Testata

            vPage = new HtmlDiv(html.ViewContext);

            vHtml = "";

            vHtml += "<div class=\"mt-4 telnerex-smartpage\" \" telnerex-page-index=\"" + thePageIndex.ToString() + "\">";

            html.ViewContext.Writer.Write(vHtml);

            #endregion

            return vPage;
        }

        public static HtmlFrame TELNEREXFrame(this HtmlHelper html, string theCaption, string theIcon)
        {
            // This overload gives no id and no scroll-back arrow.
            return TELNEREXFrame(html, null, theCaption, theIcon, false);
        }
        /// <summary>
        /// The id attribute is written only for a non-null, non-empty id. The scroll-back arrow is
        /// added to the header only when requested. This opens the card and card-body.
        /// </summary>
        public static HtmlFrame TELNEREXFrame(this HtmlHelper html, string theId, string theCaption, string theIcon, bool theShowScrollBack)
        {
            #region

            HtmlFrame vForm = new HtmlFrame(html.ViewContext);

            string vHtml = "";

            // An empty id is treated like null, so no id attribute is written.
            vHtml += "<div class=\"card mb-4 telnerex-frame\""+((theId != null && theId != "") ? " id=\""+theId+"\"" : "")+">";
            vHtml += "<div class=\"card-header\">";
            // theIcon is a full class list. For example, "fas fa-user" is written unchanged,
            // unlike the menu icons, which get "fas" added. float-right puts the scroll-back arrow
            // at the right edge of the header.
            vHtml += ((theShowScrollBack) ? "<span class=\"telnerex-scrollback\" telnerex-scrollbacktop=\"\" title=\"Click per tornare su\"><i class=\"fas fa-arrow-up mt-1 float-right\"></i></span>" : "") + "<i class=\"" + theIcon + " mr-2\"></i>"+theCaption;
            vHtml += "</div>";
            // After this, the card and card-body divs remain open. The header div was already
            // closed above.
            vHtml += "<div class=\"card-body\">";

            html.ViewContext.Writer.Write(vHtml);

            return vForm;


            #endregion
        }

        /// <summary>
        /// The given id is written as it is, so the caller must keep it unique on the page.
        /// </summary>
        public static HtmlDiv TELNEREXBoundForm(this HtmlHelper html, string theId)
        {
            HtmlDiv vBoundForm;
            string vHtml = "";

            #region Controllo Testata

            vBoundForm = new HtmlDiv(html.ViewContext);

            vHtml = "";

            vHtml += "<div class=\"telnerex-bound-form\" id=\""+theId+"\">";

            html.ViewContext.Writer.Write(vHtml);

            #endregion

            return vBoundForm;
        }
        public static HtmlDiv TELNEREXGridRow(this HtmlHelper html)
        {
            HtmlDiv vRow;
            string vHtml = "";

            #region Controllo Testata

            vRow = new HtmlDiv(html.ViewContext);

            vHtml = "";

            // Only the row div is opened. Cells from TELNEREXGridCell go inside it.
            vHtml += "<div class=\"row\">";

            html.ViewContext.Writer.Write(vHtml);

            #endregion

            return vRow;
        }
        public static HtmlDiv TELNEREXGridCell(this HtmlHelper html, int theColSpan)
        {
            // Defaults to left alignment and bottom alignment.
            return TELNEREXGridCell(html, theColSpan, false);
        }
        public static HtmlDiv TELNEREXGridCell(this HtmlHelper html, int theColSpan, bool theRightAlign)
        {
            // Defaults to bottom alignment, which adds mt-auto.
            return TELNEREXGridCell(html, theColSpan, theRightAlign, false);
        }
        /// <summary>
        /// The cell width is the Bootstrap md column count. For example, 6 gives col-md-6, which is
        /// half of a 12-column row. Unless top-aligned, mt-auto pushes the content to the bottom of
        /// the cell.
        /// </summary>
        public static HtmlDiv TELNEREXGridCell(this HtmlHelper html, int theColSpan, bool theRightAlign, bool theTopAlign)
        {
            HtmlDiv vCell;
            string vHtml = "";

            #region Controllo Testata

            vCell = new HtmlDiv(html.ViewContext);

            vHtml = "";

            // For example, (4, true, false) gives class="col-md-4 mt-auto mb-3 text-right".
            vHtml += "<div class=\"col-md-" + theColSpan.ToString()+((!theTopAlign)? " mt-auto" : "")+" mb-3" + ((theRightAlign) ? " text-right" : "") + "\">";

            html.ViewContext.Writer.Write(vHtml);

            // This records the alignment for buttons emitted afterward. It stays in effect until
            // the next cell is opened, including for content placed after this cell closes.
            if (theRightAlign)
            {
                html.ViewData["TELNEREXLastCellRightAlign"] = true;
            }
            else
            {
                html.ViewData["TELNEREXLastCellRightAlign"] = false;
            }

            #endregion

            return vCell;
        }
        /// <summary>
        /// theTabs is read as alternating pairs: the pane name, then the caption. For example,
        /// {"a","First","b","Second"} with index 5 gives links to "#a5" and "#b5". Only the first
        /// pair is active. A trailing unpaired element is ignored. If a name is empty, the element
        /// after it is taken as the name instead. theId is not used in the output.
        /// </summary>
        public static HtmlTabPages TELNEREXTabPages(this HtmlHelper html, string theId, string[] theTabs)
        {
            HtmlTabPages vTabPages;
            string vHtml = "";

            #region Controllo Testata

            vTabPages = new HtmlTabPages(html.ViewContext);

            // The index is drawn after the wrapper is created and before any markup. The same
            // value goes into the ul id, each link href and the TempData key.
            long vTabPagesIndex = HtmlHelperExtensions.GetTabPagesIndex();

            string vTabPagesId = "telnerex-tabpages-" + vTabPagesIndex.ToString();

            vHtml = "";

            vHtml += "<ul class=\"nav nav-tabs\" id=\"" + vTabPagesId + "\" role=\"tablist\">";

            string vTabName = "";
            // This is true only until the first complete pair is written, so the first tab alone
            // is marked active and aria-selected.
            bool vIsActive = true;

            foreach (string vTabCaption in theTabs)
            {
                // An empty vTabName means the next element is a name, and a non-empty one means
                // the next element is that name's caption.
                if (vTabName == "")
                {
                    vTabName = vTabCaption;
                }
                else
                {
                    vHtml += "<li class=\"nav-item\">";
                    // The matching pane comes from TELNEREXTabPage with the same name. Pass
                    // theIsActive as true there only for the first pair, or the active link and
                    // the visible pane will differ.
                    vHtml += "<a class=\"nav-link" + (vIsActive ? " active" : "") + "\" data-toggle=\"tab\" href=\"#" + vTabName + vTabPagesIndex.ToString() + "\" role=\"tab\" aria-controls=\"home\" aria-selected=\"" + (vIsActive ? "true" : "false") + "\">" + vTabCaption + "</a>";
                    vHtml += "</li>";

                    vTabName = "";
                    vIsActive = false;
                }
            }

            vHtml += "</ul>";

            // The content div's id is the tab list id plus "Content". For example, index 5 gives
            // telnerex-tabpages-5Content. The panes are written inside this div.
            vHtml += "<div class=\"tab-content\" id=\"" + vTabPagesId + "Content\">";

            html.ViewContext.Writer.Write(vHtml);

            // The index is published in TempData so that TELNEREXTabPage can find it. Formatting with
            // "000" turns 7 into "TELNEREX-TABPAGES-INDEX-007". Above 999, more digits are simply
            // written. Add throws if the same key is already present.
            html.ViewContext.TempData.Add("TELNEREX-TABPAGES-INDEX-"+vTabPagesIndex.ToString("000"), vTabPagesIndex);

            #endregion

            return vTabPages;
        }
        /// <summary>
        /// The pane joins the tab set with the highest index found in TempData. That means it must
        /// be emitted after its TELNEREXTabPages, and before any other tab set is opened. theId must
        /// equal the pane name given in the tab pairs, so that the id built here, for example "a5",
        /// matches the link href. If no tab set is found, the index is 0.
        /// </summary>
        public static HtmlDiv TELNEREXTabPage(this HtmlHelper html, string theId, bool theIsActive)
        {
            HtmlDiv vTabPages;
            string vHtml = "";

            #region Controllo Testata

            vTabPages = new HtmlDiv(html.ViewContext);

            long vTabPagesIndex = 0;

            // The pane scans every TempData key rather than being told its index. The counter only
            // grows, so the highest index belongs to the tab set opened most recently.
            foreach (string vKey in html.ViewContext.TempData.Keys)
            {
                if (vKey.StartsWith("TELNEREX-TABPAGES-INDEX-"))
                {
                    // The numeric suffix after the prefix is parsed, so "007" reads back as 7.
                    long vTabPagesIndexCandidate = Convert.ToInt32(vKey.Remove(0, "TELNEREX-TABPAGES-INDEX-".Length));

                    if (vTabPagesIndexCandidate > vTabPagesIndex)
                    {
                        vTabPagesIndex = vTabPagesIndexCandidate;
                    }
                }
            }

            vHtml = "";

            // For example, theId "b" with index 5 gives id="b5", which matches the link href
            // "#b5". The classes show and active make the pane visible on load under Bootstrap's
            // fade.
            vHtml += "<div class=\"tab-pane fade border border-top-0 p-3" + (theIsActive ? " show active" : "") + "\" id=\"" + theId + vTabPagesIndex.ToString() + "\" role=\"tabpanel\">";

            html.ViewContext.Writer.Write(vHtml);

            #endregion

            return vTabPages;
        }
    }
}
