namespace Beltevan.SDK.Web.Platform.MVC.Client
{
    /// <summary>
    /// Base of the resources controller of a client web application; it adds nothing to the
    /// client base controller.
    /// </summary>
    public class ControllerResourceBase : ControllerBase
    {
    }
}
