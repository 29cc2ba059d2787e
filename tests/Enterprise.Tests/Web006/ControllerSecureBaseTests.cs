/*
 * Checks the session gate that ControllerSecureBase runs before an action. Without a session it
 * swaps the action's result for a redirect to Login/Login and keeps the requested path in the
 * session. A result that is already that login redirect stays as it is. Enter builds the request
 * and context, then calls the protected hook through Page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Web.Mvc;
using System.Web.Routing;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.Web006
{
    /// <summary>
    /// Portal pages that need a session send a visitor without one to the login page, keeping the
    /// page asked for so the login can return to it.
    /// </summary>
    public class ControllerSecureBaseTests
    {
        /// <summary>
        /// Exists only to reach the protected OnActionExecuting from the tests.
        /// </summary>
        private class Page : ControllerSecureBase
        {
            public void Enter(ActionExecutingContext theContext)
            {
                OnActionExecuting(theContext);
            }
        }

        /// <summary>
        /// theResult is put in the context before the hook runs, so a test can pass a result that
        /// is already chosen, or null for none.
        /// </summary>
        private static ActionExecutingContext Enter(Page thePage, ActionResult theResult)
        {
            // The path of this URL, /CRM/TICKZ, is what the first test expects to find in the
            // session.
            new TestContext { TheRequest = { TheUrl = new Uri("https://crm.example/CRM/TICKZ") } }.With(thePage);
            // The portal data in the view bag counts as loaded, so no site configuration is read.
            thePage.ViewData["CRMVersion"] = "1";
            ActionExecutingContext aContext = new ActionExecutingContext(thePage.ControllerContext, new FakeDescriptor(), new Dictionary<string, object>());
            aContext.Result = theResult;
            thePage.Enter(aContext);
            return aContext;
        }

        /// <summary>
        /// Just enough of an ActionDescriptor to build the context: an action name, no controller
        /// descriptor, no parameters.
        /// </summary>
        private class FakeDescriptor : ActionDescriptor
        {
            public override string ActionName { get { return "TICKZ"; } }
            public override ControllerDescriptor ControllerDescriptor { get { return null; } }
            public override object Execute(ControllerContext theContext, IDictionary<string, object> theParameters) { return null; }
            public override ParameterDescriptor[] GetParameters() { return new ParameterDescriptor[0]; }
        }

        [Fact]
        public void WithoutASessionTheVisitorIsSentToLoginAndThePageIsKept()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            Page aPage = new Page();

            ActionExecutingContext aContext = Enter(aPage, null);

            RedirectToRouteResult aRedirect = Assert.IsType<RedirectToRouteResult>(aContext.Result);
            Assert.Equal("Login", aRedirect.RouteValues["action"]);
            Assert.Equal("Login", aRedirect.RouteValues["controller"]);
            // Only the path is kept, without scheme and host.
            Assert.Equal("/CRM/TICKZ", aPage.ControllerContext.HttpContext.Session["TELNEREX_URL_BEFORE_LOGIN"]);
        }

        [Fact]
        public void TheLoginRedirectItselfIsLeftAlone()
        {
            Page aPage = new Page();
            // Same route values the gate would produce itself, with an empty id.
            RedirectToRouteResult aLoginRedirect = new RedirectToRouteResult(new RouteValueDictionary(new { action = "Login", controller = "Login", id = "" }));

            ActionExecutingContext aContext = Enter(aPage, aLoginRedirect);

            // Same instance, so the gate did not replace it with a new redirect.
            Assert.Same(aLoginRedirect, aContext.Result);
            // No return page is stored when the result is already the login redirect.
            Assert.Null(aPage.ControllerContext.HttpContext.Session["TELNEREX_URL_BEFORE_LOGIN"]);
        }
    }
}
