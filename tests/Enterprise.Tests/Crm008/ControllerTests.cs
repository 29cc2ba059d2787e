using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Beltevan.WEB.CRM.Controllers;
using Xunit;

namespace Enterprise.Tests.Crm008
{
    public class ControllerTests
    {
        public ControllerTests() { Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT"); }

        class TestRequest : HttpRequestBase
        {
            public NameValueCollection TheForm = new NameValueCollection();
            public Stream TheBody = new MemoryStream();
            public override NameValueCollection Form => TheForm;
            public override Stream InputStream => TheBody;
            public override string UserHostAddress => "127.0.0.1";
            public override string UserAgent => "xunit";
        }

        class TestContext : HttpContextBase
        {
            public TestRequest TheRequest = new TestRequest();
            public override HttpRequestBase Request => TheRequest;
        }

        static T With<T>(T theController, TestContext theContext) where T : Controller
        {
            theController.ControllerContext = new ControllerContext(theContext, new RouteData(), theController);
            return theController;
        }

        [Fact]
        public void CambioPasswordRifiutaConfermaDiversaPrimaDellAccesso()
        {
            var aContext = new TestContext();
            aContext.TheRequest.TheForm.Add("txtUsername", "mario");
            aContext.TheRequest.TheForm.Add("txtPassword", "vecchia");
            aContext.TheRequest.TheForm.Add("txtNewPassword", "Nuova.2024");
            aContext.TheRequest.TheForm.Add("txtConfirmPassword", "Nuova.2025");
            var aController = With(new LoginAndChangePasswordController(), aContext);

            var aResult = Assert.IsType<ViewResult>(aController.Login((Guid?)null));

            Assert.Equal("La nuova password e quella di conferma non corrispondono", aResult.ViewData["ErrorMessage"]);
            Assert.Equal("mario", aResult.ViewData["Username"]);
        }

        [Theory]
        [InlineData("non-base64!")]
        [InlineData("PFJpY2hpZXN0YS8+")]
        public void AttivazioneLicenzaRispondeErroreInTestoSuRichiestaNonValida(string theBody)
        {
            var aContext = new TestContext();
            aContext.TheRequest.TheBody = new MemoryStream(Encoding.ASCII.GetBytes(theBody));
            var aController = With(new CRM_LICNController(), aContext);

            var aResult = Assert.IsType<ContentResult>(aController.Activate());

            Assert.StartsWith("ERROR:", aResult.Content);
        }
    }
}
