/*
 * Stores and reads one user's login data in the session object each method is given, under fixed
 * string keys. CreateSession writes the connection object and the user, site and server strings at
 * login, and the getters read them back. A missing key gives an empty string, null or a null
 * connection, and RemoveSession clears the login keys at logout. A second group keeps two one-time
 * values: a URL saved before login and a copy of an earlier request. Each Go method removes its
 * key before redirecting or transferring. The class keeps no state of its own; every method is
 * static.
 */
using Beltevan.SDK.Web.Platform.Client;
using System;
using System.Web;
using System.Web.UI;

namespace Beltevan.SDK.Web.Platform.Client
{
    public class SessionManager
    {
        /*
         This must be called on login:  store all user information into the session. 
        */
        public static void CreateSession(HttpSessionStateBase theSession, Connection theConnection, string theUserId, 
            string theWindowsUsername, string theBeltevanUsername, string theUserFullName, string theSiteInfo, string theServerInfo)
        {
            
            // Each key is added in turn. The connection is stored as the object itself, and
            // GetConnection later casts it back to Connection.
            theSession.Add("BELTEVAN_CONNECTION", theConnection);
            theSession.Add("BELTEVAN_USER_WINDOWSUSERNAME", theWindowsUsername);
            theSession.Add("BELTEVAN_USER_USERNAME", theBeltevanUsername);
            theSession.Add("BELTEVAN_USER_FULLNAME", theUserFullName);
            theSession.Add("BELTEVAN_USER_ID", theUserId);
            theSession.Add("BELTEVAN_SITE_INFO", theSiteInfo);
            theSession.Add("BELTEVAN_SERVER_INFO", theServerInfo);


        }

        public static string GetUserFullName(HttpSessionStateBase theSession)
        {
            // A missing name key reads back as an empty string, as in the two getters below, while
            // GetUserId, GetSiteInfo and GetServerInfo return null for a missing key.
            if (theSession["BELTEVAN_USER_FULLNAME"] != null)
            {
                return theSession["BELTEVAN_USER_FULLNAME"].ToString();
            }
            else
            {
                return "";
            }
           
        }
        public static string GetUserWindowsUserName(HttpSessionStateBase theSession)
        {
            if (theSession["BELTEVAN_USER_WINDOWSUSERNAME"] != null)
            {
                return theSession["BELTEVAN_USER_WINDOWSUSERNAME"].ToString();
            }
            else
            {
                return "";
            }

        }
        public static string GetUserName(HttpSessionStateBase theSession)
        {
            if (theSession["BELTEVAN_USER_USERNAME"] != null)
            {
                return theSession["BELTEVAN_USER_USERNAME"].ToString();
            }
            else
            {
                return "";
            }

        }
        public static string GetUserId(HttpSessionStateBase theSession)
        {
            if (theSession["BELTEVAN_USER_ID"] != null)
            {
                return theSession["BELTEVAN_USER_ID"].ToString();
            }
            else
            {
                return null;
            }

        }
        public static string GetSiteInfo(HttpSessionStateBase theSession)
        {
            if (theSession["BELTEVAN_SITE_INFO"] != null)
            {
                return theSession["BELTEVAN_SITE_INFO"].ToString();
            }
            else
            {
                return null;
            }

        }

        public static string GetServerInfo(HttpSessionStateBase theSession)
        {
            if (theSession["BELTEVAN_SERVER_INFO"] != null)
            {
                return theSession["BELTEVAN_SERVER_INFO"].ToString();
            }
            else
            {
                return null;
            }

        }

        /*
         This should be called to retrieve the object that manage connection to the BeltevanSQL Server
        */
        public static Connection GetConnection(HttpSessionStateBase theSession)
        {
            // This is a direct cast: a missing key yields null, and a value of another type throws
            // InvalidCastException.
            return (Connection)theSession["BELTEVAN_CONNECTION"];
        }

        public static void RemoveSession(HttpSessionStateBase theSession)
        {
            // This removes the connection, the four user keys and the saved pre-login URL;
            // BELTEVAN_SITE_INFO, BELTEVAN_SERVER_INFO, the internal referrer and the OTP-renew
            // key are not touched here.
            theSession.Remove("BELTEVAN_CONNECTION");
            theSession.Remove("BELTEVAN_USER_WINDOWSUSERNAME");
            theSession.Remove("BELTEVAN_USER_USERNAME");
            theSession.Remove("BELTEVAN_USER_FULLNAME");
            theSession.Remove("BELTEVAN_USER_ID");
            theSession.Remove("TELNEREX_URL_BEFORE_LOGIN");
        }


        /*
         This checks if session key relative to the url that the user was calling before the login exists
        */
        public static Boolean AfterLoginReturnToTargetUrl(HttpSessionStateBase theSession)
        {
            // This is true only when the pre-login URL exists and is not empty, which is the same
            // test GoToTargetUrlBeforeLogin makes before it redirects.
            return theSession["TELNEREX_URL_BEFORE_LOGIN"] != null && theSession["TELNEREX_URL_BEFORE_LOGIN"].ToString() != "";
        }

        /*
         This sends back to client browser the info on the url that the user was trying to reach before login
        */
        public static void GoToTargetUrlBeforeLogin(HttpSessionStateBase theSession, HttpResponse theResponse)
        {
            if (theSession["TELNEREX_URL_BEFORE_LOGIN"] != null && theSession["TELNEREX_URL_BEFORE_LOGIN"].ToString() != "")
            {
                // The URL is copied to a local and the key removed before Response.Redirect, which
                // by default ends the response with a ThreadAbortException so no later line runs;
                // the saved URL is therefore used at most once.
                string theUrl = theSession["TELNEREX_URL_BEFORE_LOGIN"].ToString();
                theSession.Remove("TELNEREX_URL_BEFORE_LOGIN"); // removing the session value
                theResponse.Redirect(theUrl);               // redirecting to the url the user want before login
            }
        }

        public static void SaveTargetUrlBeforeLogin(HttpSessionStateBase theSession, string theTargetUrl)
        {
            // Any earlier URL is removed before Add, so the session holds only the latest target.
            if (theSession["TELNEREX_URL_BEFORE_LOGIN"] != null)
            {
                theSession.Remove("TELNEREX_URL_BEFORE_LOGIN");
            }

            theSession.Add("TELNEREX_URL_BEFORE_LOGIN", theTargetUrl);
        }
        public static string GetTargetUrlBeforeLogin(HttpSessionStateBase theSession)
        {
            if (theSession["TELNEREX_URL_BEFORE_LOGIN"] != null && theSession["TELNEREX_URL_BEFORE_LOGIN"].ToString() != "")
            {
                return theSession["TELNEREX_URL_BEFORE_LOGIN"].ToString();
            }
            else
            {
                // With no saved URL, or an empty one, the site root "/" is returned, so the result
                // is never null or empty.
                return "/";
            }
        }

        public static void RemoveTargetUrlBeforeLogin(HttpSessionStateBase theSession)
        { 
            theSession.Remove("TELNEREX_URL_BEFORE_LOGIN"); 
        }

        public static void GoToInternalReferrer(HttpSessionStateBase theSession, HttpServerUtility theServer)
        {
            if (theSession["TELNEREX_URL_INTERNAL_REFERRER"] != null) // if session has an internal previous request
            {
                // A copy of the request's path, method and headers is stored in the session, so
                // this only works with in-process session state.
                Portal.ReferrerRequest theRequest = (Portal.ReferrerRequest)theSession["TELNEREX_URL_INTERNAL_REFERRER"];
                theSession.Remove("TELNEREX_URL_INTERNAL_REFERRER"); // removing the session value
                // The stored path, method and headers are replayed, with preserveForm and
                // preserveUser both true. The key was removed just before, so the replayed request
                // does not find it again.
                theServer.TransferRequest(theRequest.Path, true, theRequest.HttpMethod, theRequest.Headers, true);               // do a transfer script server side to the url

            }
        }

        public static void SaveInternalReferrer(HttpSessionStateBase theSession, HttpRequest theRequest)
        {
            if (theSession["TELNEREX_URL_INTERNAL_REFERRER"] != null)
            {
                theSession.Remove("TELNEREX_URL_INTERNAL_REFERRER");
            }

            // A ReferrerRequest built from the current request replaces any earlier one;
            // GoToInternalReferrer later reads its Path, HttpMethod and Headers.
            theSession.Add("TELNEREX_URL_INTERNAL_REFERRER", new Portal.ReferrerRequest(theRequest));
        }

        public static void SetAccountToOTPRenew(HttpSessionStateBase theSession, string theAccountId)
        {
            // Add is called here without first clearing an earlier value, unlike the two save
            // methods above.
            theSession.Add("TELNEREX_OTPRENEW_ACCOUNT_ID", theAccountId);
        }
        public static string GetAccountToOTPRenew(HttpSessionStateBase theSession)
        {
            if (theSession["TELNEREX_OTPRENEW_ACCOUNT_ID"] == null)
            { return null; }
            else
                return theSession["TELNEREX_OTPRENEW_ACCOUNT_ID"].ToString();
        }
    }
}
