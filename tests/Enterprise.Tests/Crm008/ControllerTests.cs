/*
 * Calls two CRM controllers directly on a fake request built by TestContext. The password-change
 * login must refuse a mismatching confirmation and return its view with the error and the username
 * kept. Licence activation must answer a plain-text "ERROR:" for a malformed body.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Web.Mvc;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.Crm008
{
    public class ControllerTests
    {
        public ControllerTests() { Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT"); }

        [Fact]
        public void CambioPasswordRifiutaConfermaDiversaPrimaDellAccesso()
        {
            var aContext = new TestContext();
            aContext.TheRequest.TheForm.Add("txtUsername", "mario");
            aContext.TheRequest.TheForm.Add("txtPassword", "vecchia");
            aContext.TheRequest.TheForm.Add("txtNewPassword", "Nuova.2024");
            // The confirmation differs from the new password only in its last digit, so only the
            // mismatch check can reject it.
            aContext.TheRequest.TheForm.Add("txtConfirmPassword", "Nuova.2025");
            var aController = aContext.With(new LoginAndChangePasswordController());

            // The result must be a ViewResult, not a redirect, so the page is shown again with its
            // ViewData.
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
            var aController = aContext.With(new CRM_LICNController());

            var aResult = Assert.IsType<ContentResult>(aController.Activate());

            // Both bodies, one not base64 and one that is, must end in a ContentResult rather than
            // in an exception.
            Assert.StartsWith("ERROR:", aResult.Content);
        }
    }
}
