/*
 * Serves as the JSON base controller for portal API actions. Before each action it puts the
 * version and company into the ViewBag, sets a JSON content type, and runs the endpoint firewall
 * rule and the per-action validation hook. It may then answer from a disk cache so that the action
 * never runs. Actions report through ManageResult, which serializes a result object to the
 * response and, when caching is enabled and allowed for the action, also writes that text to a
 * timestamped file. ManageException turns exceptions into the same JSON shape with a status
 * string. Cache reads and writes share one folder per endpoint, area, controller, action and SHA-1
 * of the request body, so the body is rewound on every read.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Configuration;
using System.Reflection;

using Microsoft.SqlServer.Server;
using Newtonsoft.Json;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.Json.Portal.API;
using Beltevan.SDK.Core.Platform.API;
using Beltevan.SDK.Web.Platform.Portal;

using Beltevan.SRV.Core;
using Beltevan.SDK.Core.Modules.CMS.Classes;

namespace Beltevan.SDK.Web.Platform.MVC.Portal.API
{
    public class ControllerBase : Controller
    {
        // -----------------------------------------------------------------------------
        // ============================= PROCEDURES ====================================
        // -----------------------------------------------------------------------------

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Any exception from the steps below, including the firewall and the validation hook,
            // is written as JSON by ManageException and the action is replaced by an empty result,
            // so base.OnActionExecuting is skipped on that path.
            try
            {
                // NOTE 16/12/2023: Added Version and Company ViewBags
                ViewBag.GlobalAppVersion = GetType().Assembly.GetName().Version.ToString();
                // GetType() is the runtime type, so version and company come from the assembly of
                // the derived controller, not of this base class; the first
                // AssemblyCompanyAttribute returned is used.
                ViewBag.GlobalAppCompany = ((AssemblyCompanyAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true)[0]).Company;
                // ------
                Response.ContentType = "application/json; charset=utf-8";

                // Runs before caching is considered, so cached output is never served to a request
                // the firewall refuses; the content type is set just before so that error replies
                // are JSON as well.
                ValidateAPIFirewallRules();

                // Hook for derived controllers, given the route action name; throwing from it
                // stops the action and the exception becomes the JSON reply.
                TELNEREXOnPerformActionValidation(ControllerContext.RouteData.Values["action"].ToString());

                // Checks if output from the cache must be used
                // When caching is activated, also POST requests must be allowed to use the cache (note that results will be cached by URL)
                if (IsCachingEnabled() &&                                   // Caching must be enabled at application level
                    IsCachingAllowed() &&                                   // Caching algorythm must be called at action level
                    IsCachingRequested() &&                                 // Caching must be requested by the client
                    GetResultFromCache())                                   // Caching must have succeedeed (actual output has been written on response output stream)
                {
                    //Avoids processing of action on request
                    filterContext.Result = new EmptyResult();
                }

                // Also reached on a cache hit, where the result is already an EmptyResult, so the
                // action body is skipped while the cached text stays in the response.
                base.OnActionExecuting(filterContext);
            }
            catch (Exception theException)
            {
                // Writes the error JSON; the empty result then keeps the action from running and
                // writing a second body.
                ManageException(theException);
                filterContext.Result = new EmptyResult();
            }
        }

        /// <summary>
        /// Rewinds the request body before reading, so each call returns the whole body:
        /// GetCachePath reads it before the action runs and again inside ManageResult, and actions
        /// read it for their parameters. The reader is not disposed, which leaves the request
        /// stream open for those later reads.
        /// </summary>
        protected string GetInputText()
        {
            StreamReader theInputStreamReader = new StreamReader(Request.InputStream);
            theInputStreamReader.BaseStream.Position = 0;
            return theInputStreamReader.ReadToEnd();
        }

        /// <summary>
        /// Writes the serialized result first, then stores that exact text when caching is on in
        /// configuration and the action allows it. Whether the client asked for cached output is
        /// not checked here, so an allowed action refreshes its cache entry on every run that was
        /// not served from cache.
        /// </summary>
        protected void ManageResult(result theResult)
        {
            string theOutput = JsonConvert.SerializeObject(theResult);
            Response.Output.Write(theOutput);

            if (IsCachingEnabled() &&
                IsCachingAllowed())
            {
                try
                {
                    StoreResultInCache(theOutput);
                }
                catch (IOException)
                {
                    // Another request stored an entry under the same name; the output is already written.
                }
            }

        }

        /// <summary>
        /// Produces the same result JSON that ManageResult writes, with data null; the three API
        /// exceptions send only a status and no message. It only writes to the response, so callers
        /// such as OnActionExecuting must stop further output themselves.
        /// </summary>
        protected void ManageException(Exception theException)
        {
            if (theException is ErrorMessageException)
                Response.Output.Write(JsonConvert.SerializeObject(new result() { status = "ERROR", data = null, errorMessage = ((ErrorMessageException)theException).ErrorMessage.Message }));
            else if (theException is APINotAuthorizedException)
                Response.Output.Write(JsonConvert.SerializeObject(new result() { status = "FORBIDDEN", data = null, errorMessage = null }));
            else if (theException is APIAnonymousNotAllowedException)
                Response.Output.Write(JsonConvert.SerializeObject(new result() { status = "AUTHREQ", data = null, errorMessage = null }));
            else if (theException is APINotFoundException)
                Response.Output.Write(JsonConvert.SerializeObject(new result() { status = "NOTFOUND", data = null, errorMessage = null }));
            else
                Response.Output.Write(JsonConvert.SerializeObject(new result() { status = "ERROR", data = null, errorMessage = theException.Message }));
        }

        /// <summary>
        /// The default lets every action cache; derived controllers override it per route action
        /// name, which turns off both the read in OnActionExecuting and the write in ManageResult.
        /// </summary>
        protected virtual bool TELNEREXOnActionAllowCaching(string theActionName)
        {
            return true;
        }

        /// <summary>
        /// Empty by default; called once per request, before the cache lookup.
        /// </summary>
        protected virtual void TELNEREXOnPerformActionValidation(string theActionName)
        {

        }

        // -----------------------------------------------------------------------------
        // ============================= FUNCTIONS =====================================
        // -----------------------------------------------------------------------------
        
        private bool IsCachingEnabled()
        {
            // A missing setting leaves caching off; the value is compared case-insensitively, so
            // "True" or "TRUE" turns it on and any other value leaves it off.
            string theValue = ConfigurationManager.AppSettings["CachingEnabled"];
            return theValue != null && theValue.ToLower() == "true";
        }

        private bool IsCachingAllowed()
        {
            return TELNEREXOnActionAllowCaching(ControllerContext.RouteData.Values["action"].ToString());
        }

        /// <summary>
        /// The client opts in with a Beltevan-Cache-Control header holding a whole number of
        /// seconds: "60" passes, while a missing header, an empty value, "0" or a non-integer such
        /// as "1.5" does not. GetResultFromCache reads the same header again as the maximum allowed
        /// age.
        /// </summary>
        private bool IsCachingRequested()
        {
            string theCacheHeader = Request.Headers["Beltevan-Cache-Control"];
            if (theCacheHeader != null &&
                theCacheHeader != "" &&
                theCacheHeader != "0")
            {
                int theSeconds = 0;
                if (int.TryParse(theCacheHeader, out theSeconds))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds Cache/endpoint/area/controller/action/SHA-1-of-body under the site root. The
        /// lowercasing covers the whole root-plus-endpoint prefix, and a missing area becomes an
        /// empty string, which Path.Combine skips. Two requests to one action share an entry only
        /// when their bodies are identical, and the query string plays no part.
        /// </summary>
        private string GetCachePath()
        {
            string theBaseFilePath = Path.Combine(Server.MapPath("/"), "Cache");
            string theArea = Convert.ToString(ControllerContext.RouteData.Values["area"]);
            string theController = ControllerContext.RouteData.Values["controller"].ToString();
            string theAction = ControllerContext.RouteData.Values["action"].ToString();
            string theInputText = GetInputText();
            return Path.Combine(Path.Combine(Path.Combine(Path.Combine(Path.Combine(theBaseFilePath, HostHeaderManager.GetEndPointName(Request)).ToLower(), theArea), theController), theAction), Utility.GetTextHashSHA1HexFormat(theInputText));
        }

        private void StoreResultInCache(string theOutput)
        {
            // Collects useful data for storing cached file
            string thePath = GetCachePath();

            // Created on the first store for this body hash.
            if (!Directory.Exists(thePath))
                Directory.CreateDirectory(thePath);

            // GetResultFromCache parses this yyyyMMddHHmmss stamp back to compute the age, so the
            // two formats must stay in step.
            thePath = Path.Combine(thePath, DateTime.Now.ToString("yyyyMMddHHmmss"));

            // Storing cached output: file is .inprog during write on disk to avoid reading in-progress files, than it is renamed to .cache (atomic operation)
            using (FileStream theStream = new FileStream(thePath + ".inprog", FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None))
            {
                using (StreamWriter theWriter = new StreamWriter(theStream, System.Text.Encoding.UTF8))
                {
                    theWriter.Write(theOutput);
                }
            }

            // Cleans up cache by deleting all previous cache files
            string[] theFileList = Directory.GetFiles(Path.GetDirectoryName(thePath), "*.cache");
            // Deletes every .cache entry except the last one in the listing. The new file is still
            // .inprog here, so after the rename below the folder holds the kept entry plus the new
            // one: with entries A, B and C listed, A and B are deleted and C stays.
            if (theFileList.Length > 1)
            {
                for (int i = 0; i < theFileList.Length - 1; i++)
                {
                    System.IO.File.Delete(theFileList[i]);
                }
            }

            // The rename makes the entry visible to GetResultFromCache, which lists only *.cache
            // files.
            System.IO.File.Move(thePath + ".inprog", thePath + ".cache");
        }

        /// <summary>
        /// Returns true only after it has written cached text to the response, which tells
        /// OnActionExecuting to skip the action. It takes the last .cache entry in the listing,
        /// rebuilds its time from the file name, and serves it when its age in seconds does not
        /// exceed the header value. With a header of 60, an entry stamped 45 seconds ago is served
        /// and one stamped 90 seconds ago is not.
        /// </summary>
        private bool GetResultFromCache()
        {
            // Collects useful data for storing cached file
            string thePath = GetCachePath();

            // If cache path does not exist just exit the method
            if (!Directory.Exists(thePath))
                return false;

            // Retrieves the latest file in the cache. If the file does not exist exits the method.
            int theSeconds = Convert.ToInt32(Request.Headers["Beltevan-Cache-Control"]);

            string[] theFileList = Directory.GetFiles(thePath, "*.cache");
            if (theFileList.Length == 0)
                return false;

            // The time is read from fixed positions of the name: characters 0–3 give the year, 4–5
            // the month and 6–7 the day, then hour, minute and second. Both the stamp and
            // DateTime.Now are local time, so the subtraction compares like with like.
            string theCacheFilename = theFileList[theFileList.Length - 1];
            string theDateTimePartOfFilename = Path.GetFileNameWithoutExtension(theCacheFilename);
            DateTime theCachedFileDateTimeUTC = new DateTime(Convert.ToInt32(theDateTimePartOfFilename.Substring(0, 4)), Convert.ToInt32(theDateTimePartOfFilename.Substring(4, 2)), Convert.ToInt32(theDateTimePartOfFilename.Substring(6, 2)), Convert.ToInt32(theDateTimePartOfFilename.Substring(8, 2)), Convert.ToInt32(theDateTimePartOfFilename.Substring(10, 2)), Convert.ToInt32(theDateTimePartOfFilename.Substring(12, 2)));

            // If the cache is not yet aged out, returns the result as is
            double theCacheAge = DateTime.Now.Subtract(theCachedFileDateTimeUTC).TotalSeconds;
            // An age equal to the header value still counts as fresh.
            if (theCacheAge > theSeconds)
                return false;

            string theRetrievedCache = null;
            using (FileStream theStream = new FileStream(theCacheFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (StreamReader theReader = new StreamReader(theStream, System.Text.Encoding.UTF8))
                {
                    theRetrievedCache = theReader.ReadToEnd();
                }
            }

            Response.Output.Write(theRetrievedCache);
            // The "#" format rounds the age to whole seconds and gives an empty string when the
            // age rounds to zero.
            Response.Headers.Add("Beltevan-Cache-Age", theCacheAge.ToString("#"));

            return true;
        }

        private void ValidateAPIFirewallRules()
        {
            // The rule path comes from routing: area Portal, controller News and action List give
            // "/Portal/News/List", and without an area the result is "/News/List".
            string theAPIPath = "/" + (ControllerContext.RouteData.Values["area"] == null ? "" : ControllerContext.RouteData.Values["area"].ToString() + "/") + ControllerContext.RouteData.Values["controller"].ToString() + "/" + ControllerContext.RouteData.Values["action"].ToString();
            bool theRequiresAuthentication = false;
            bool thePass = false;
            ErrorMessage theErrorMessage = null;
            // A false return means the rule check itself failed, and its ErrorMessage is thrown.
            // True with thePass false means the request is refused: the reply is AUTHREQ when the
            // rule wants an authenticated caller and FORBIDDEN otherwise. APIRequestContext is
            // rebuilt on each of its three uses in this call.
            if (!((FARU) Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FARU), SessionManager.GetAccountId(Session))).ApplyRuleToRequest(theAPIPath, APIRequestContext.siteId, APIRequestContext.accountId, APIRequestContext.roleIds, out thePass, out theRequiresAuthentication, out theErrorMessage))
                throw new ErrorMessageException(theErrorMessage);

            if (!thePass)
            {
                if (theRequiresAuthentication)
                    throw new APIAnonymousNotAllowedException();
                else
                    throw new APINotAuthorizedException();
            }
        }

        /// <summary>
        /// Built fresh on every access from the Session-Id request header, not from the ASP.NET
        /// session. The site id comes from the host header; account and roles come from the
        /// stateless session lookups for that id.
        /// </summary>
        public APIRequestContext APIRequestContext
        {
            get
            {
                string theSessionId = Request.Headers["Session-Id"];
                return new APIRequestContext
                {
                    siteId = HostHeaderManager.GetSiteId(Request),
                    sessionId = theSessionId,
                    accountId = SessionManager.GetStatelessAccountId(theSessionId),
                    roleCodes = SessionManager.GetStatelessRoleCodes(theSessionId),
                    roleIds = SessionManager.GetStatelessRoleIds(theSessionId)
                };
            }
        }
    }
}
