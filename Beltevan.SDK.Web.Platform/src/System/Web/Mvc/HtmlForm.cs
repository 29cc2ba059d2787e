/*
 * Disposable helpers for using blocks in Razor views. Each stores the ViewContext and, on Dispose,
 * writes closing markup to the view's writer, so that markup follows whatever the block rendered.
 * The form variants first add a hidden save-button row before closing the form. HtmlForm adds a
 * workflow panel ahead of that row, and checks a right through the site's session. The frame, div
 * and smart-form variants only close tags. HtmlTabPages also removes the highest tab-page index
 * key from TempData.
 */
using System;

namespace System.Web.Mvc
{
    /// <summary>
    /// Closes a workflow-enabled form: the workflow panel, the save buttons, then &lt;/form&gt;.
    /// </summary>
    public class HtmlForm : IDisposable
    {
        readonly ViewContext _viewContext;

        public HtmlForm(ViewContext viewContext)
        {
            _viewContext = viewContext;
        }

        public void Dispose()
        {
            // The panel's elements are emitted empty; only their classes and the onclick handler
            // names tie them to page script.
            var theText = "";

            theText += @"<div class=""bd-callout bd-callout-danger telnerex-workflow"">";
            theText += @"<h4></h4>";
            theText += @"<p class=""telnerex-workflowdescription""></p>";
            theText += @"<div class=""row"">";
            theText += @"<div class=""col-md-6"">";
            theText += @"<span class=""telnerex-workflowdate""></span> | <button title=""Vedi cronologia"" class=""btn btn-link px-0 pt-0 ml-0"" onclick=""TELNEREXOpenThreadForm(this)"">cronologia</button>";
            theText += @"</div>";
            theText += @"<div class=""col-md-6 text-right"">";
            theText += @"<p class=""mb-0 telnerex-workflownote""></p>";
            theText += @"<strong><span class=""telnerex-workflowuser""></span></strong>";
            theText += @"</div>";
            theText += @"</div>";
            theText += @"<p class=""telnerex-workflowincharge"">Fase del procedimento assegnata a: <span class=""telnerex-workflowinchargetype""></span>&nbsp;<strong><span class=""telnerex-workflowinchargename""></span></strong>";
            // The change-assignee button is emitted only when the site's session passes the
            // WKF_CHANGEINCHARGE/SHOW right check (a Portal page has no Client connection).
            if (((Beltevan.SDK.Core.Modules.SEC.Classes.SESS)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(_viewContext.HttpContext.Request),
                typeof(Beltevan.SDK.Core.Modules.SEC.Classes.SESS), Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(_viewContext.HttpContext.Session))).InstanceTryValidate("WKF_CHANGEINCHARGE", "SHOW"))
            {
                theText += @" | <button title=""Cambia assegnatario"" class=""btn btn-link px-0 pt-0 ml-0"" telnerex-controller=""WKF_SREC"" onclick=""TELNEREXOpenTransitionForm(this)"">cambia</button>";
            }
            theText += @"</p>";
            theText += @"<div class=""mt-3 telnerex-workflowtransitions"">";
            theText += @"</div>";
            theText += @"</div>";

            theText += @"<div class=""row mb-2 justify-content-end"">";
            theText += @"<div class=""col-md-6 text-right"">";
            // Both save buttons start hidden with display:none.
            theText += @"<button type=""button"" class=""btn btn-primary telnerex-button-ok"" onclick=""TELNEREXFormOkClicked(this)"" style=""display:none;"">Salva e chiudi</button>";
            theText += @"<button type=""button"" class=""btn btn-primary telnerex-button-apply ml-2"" onclick=""TELNEREXFormApplyClicked(this)"" style=""display:none;"">Salva</button>";
            theText += @"</div>";
            theText += @"</div>";

            theText += @"</form>";

            // All the markup is written once, after the whole string is built.
            _viewContext.Writer.Write(theText);
        }
    }

    /// <summary>
    /// The same button row and &lt;/form&gt; as HtmlForm, without the workflow panel, so no session
    /// or endpoint lookup takes place.
    /// </summary>
    public class HtmlPortalForm : IDisposable
    {
        readonly ViewContext _viewContext;

        public HtmlPortalForm(ViewContext viewContext)
        {
            _viewContext = viewContext;
        }

        public void Dispose()
        {
            var theText = "";

            theText += @"<div class=""row mb-2 justify-content-end"">";
            theText += @"<div class=""col-md-6 text-right"">";
            theText += @"<button type=""button"" class=""btn btn-primary telnerex-button-ok"" onclick=""TELNEREXFormOkClicked(this)"" style=""display:none;"">Salva e chiudi</button>";
            theText += @"<button type=""button"" class=""btn btn-primary telnerex-button-apply ml-2"" onclick=""TELNEREXFormApplyClicked(this)"" style=""display:none;"">Salva</button>";
            theText += @"</div>";
            theText += @"</div>";

            theText += @"</form>";

            _viewContext.Writer.Write(theText);
        }
    }

    /// <summary>
    /// Closes a custom form with a single hidden OK button, which uses its own click handler.
    /// </summary>
    public class HtmlCustomForm : IDisposable
    {
        readonly ViewContext _viewContext;

        public HtmlCustomForm(ViewContext viewContext)
        {
            _viewContext = viewContext;
        }

        public void Dispose()
        {
            var theText = "";

            theText += @"<div class=""row mb-2 justify-content-end"">";
            theText += @"<div class=""col-md-6 text-right"">";
            theText += @"<button type=""button"" class=""btn btn-primary telnerex-button-ok"" onclick=""TELNEREXCustomFormOkClicked(this)"" style=""display:none;"">Ok</button>";
            theText += @"</div>";
            theText += @"</div>";

            theText += @"</form>";

            _viewContext.Writer.Write(theText);
        }
    }

    /// <summary>
    /// Writes two &lt;/div&gt; tags, matching a block that opened two nested divs.
    /// </summary>
    public class HtmlFrame : IDisposable
    {
        readonly ViewContext _viewContext;

        public HtmlFrame(ViewContext viewContext)
        {
            _viewContext = viewContext;
        }

        public void Dispose()
        {
            var theText = "";

            theText += @"</div>";
            theText += @"</div>";

            _viewContext.Writer.Write(theText);
        }
    }

    /// <summary>
    /// Closes the tab-page container and releases its nesting index kept in TempData.
    /// </summary>
    public class HtmlTabPages : IDisposable
    {
        readonly ViewContext _viewContext;

        public HtmlTabPages(ViewContext viewContext)
        {
            _viewContext = viewContext;
        }

        public void Dispose()
        {
            var theText = "";

            theText += @"</div>";

            _viewContext.Writer.Write(theText);

            long theAreaIndex = 0;
            // Finds the highest numbered TELNEREX-TABPAGES-INDEX- key; e.g. keys ending 001 and 002
            // give 2, and only the 002 key is removed.
            foreach (string theKey in _viewContext.TempData.Keys)
            {
                if (theKey.StartsWith("TELNEREX-TABPAGES-INDEX-"))
                {
                    // The suffix after the prefix must be numeric, or Convert.ToInt32 throws.
                    long theKeyIndex = Convert.ToInt32(theKey.Remove(0, ("TELNEREX-TABPAGES-INDEX-").Length));
                    if (theKeyIndex > theAreaIndex)
                    {
                        theAreaIndex = theKeyIndex;
                    }
                }
            }

            // The key is removed after the loop rather than inside it, so TempData.Keys is not
            // changed while it is being enumerated. The name is rebuilt with three digits, so
            // index 2 removes the key ending "-002", and no matching key means nothing is removed.
            if (theAreaIndex > 0)
            {
                _viewContext.TempData.Remove("TELNEREX-TABPAGES-INDEX-" + theAreaIndex.ToString("000"));
            }
        }
    }

    /// <summary>
    /// Writes only &lt;/form&gt;, with no buttons.
    /// </summary>
    public class HtmlSmartForm : IDisposable
    {
        readonly ViewContext _viewContext;

        public HtmlSmartForm(ViewContext viewContext)
        {
            _viewContext = viewContext;
        }

        public void Dispose()
        {
            var theText = "";

            theText += @"</form>";

            _viewContext.Writer.Write(theText);
        }
    }

    /// <summary>
    /// Writes a single &lt;/div&gt;.
    /// </summary>
    public class HtmlDiv : IDisposable
    {
        readonly ViewContext _viewContext;

        public HtmlDiv(ViewContext viewContext)
        {
            _viewContext = viewContext;
        }

        public void Dispose()
        {
            var theText = "";

            theText += @"</div>";

            _viewContext.Writer.Write(theText);
        }
    }
}
