using System;
using System.Web.Routing;
using Beltevan.WEB.CRM;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.WebHost008
{
    /// <summary>
    /// The route table the CRM web application builds at start: a request path reaches a controller
    /// and action, an empty path the Default controller, handler paths (*.axd) no controller.
    /// </summary>
    public class RouteTests
    {
        private static RouteData GetRouteData(string thePath)
        {
            RouteCollection aRoutes = new RouteCollection();

            MvcApplication.RegisterRoutes(aRoutes);

            return aRoutes.GetRouteData(new TestContext { TheRequest = { TheUrl = new Uri("http://localhost" + thePath.Substring(1)) } });
        }

        [Theory]
        [InlineData("~/Login/Login", "Login", "Login", null)]
        [InlineData("~/", "Default", "Default", null)]
        [InlineData("~/CRM_TICK/Form/42", "CRM_TICK", "Form", "42")]
        public void APathReachesItsControllerAndAction(string thePath, string theController, string theAction, string theId)
        {
            RouteData aRouteData = GetRouteData(thePath);

            Assert.Equal(theController, aRouteData.Values["controller"]);
            Assert.Equal(theAction, aRouteData.Values["action"]);
            Assert.Equal(theId, aRouteData.Values["id"] as string);
        }

        [Fact]
        public void AHandlerPathIsLeftToItsHandler()
        {
            Assert.IsType<StopRoutingHandler>(GetRouteData("~/WebResource.axd/x").RouteHandler);
        }
    }
}
