/*
 * Keeps a user's login identity in two forms: stateless sessions live in one static in-memory
 * table keyed by the upper-cased session id, with a sliding 240-minute idle timeout, while
 * stateful pages keep the same values as keys in their ASP.NET session. The stateless methods all
 * go through GetSession, so every read also refreshes or expires the entry. The stateful helpers
 * also keep the URL to return to after login, a saved internal request to replay, the account
 * awaiting OTP renewal, the chosen company and an alert flag. Each getter works only after its
 * matching create, save or set call has stored the value.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Web;

namespace Beltevan.SDK.Web.Platform.Portal
{
    /// <summary>
    /// All members are static; the stateless table is one per process, so entries are lost when the
    /// application restarts and are not shared between servers.
    /// </summary>
    public class SessionManager
    {
        #region Sessioni Stateless
        /// <summary>
        /// Keys are stored upper-cased, so session ids match case-insensitively; the list is static
        /// and shared by every request, so every access locks it.
        /// </summary>
        private static SortedList ourSessions = new SortedList();

        /// <summary>
        /// One stateless login; the object held in the table is handed out by GetSession, so
        /// callers that change its fields change the stored entry.
        /// </summary>
        private class Session
        {
            public string Id { get; set; }
            public string Accountid { get; set; }
            public string UserName { get; set; }
            public string UserFullName { get; set; }
            public string UserEmail { get; set; }
            public string RoleCodes { get; set; }
            public string RoleIds { get; set; }

            /// <summary>
            /// Time of the last successful lookup or of creation; GetSession compares it with the
            /// current time to decide expiry.
            /// </summary>
            public System.DateTime AliveTime { get; set; }
        }

        /// <summary>
        /// A session idle for 240 minutes or more is removed on lookup and treated as absent; a hit
        /// refreshes AliveTime, so the timeout is sliding.
        /// </summary>
        private static Session GetSession(string theSessionId)
        {
            lock (ourSessions)
            {
                // A null id is treated as not found rather than throwing on ToUpper.
                if (theSessionId != null && ourSessions.ContainsKey((theSessionId.ToUpper()))==true)
                {
                    Session mySession = (Session)ourSessions[theSessionId.ToUpper()];

                    // Example: AliveTime 10:00 and a lookup at 13:59 gives 239 minutes, so the
                    // entry is kept and AliveTime becomes 13:59; a lookup at 14:00 or later
                    // removes it and returns null.
                    if(System.DateTime.Now.Subtract(mySession.AliveTime).TotalMinutes < 240)
                    {
                        mySession.AliveTime = System.DateTime.Now;

                        return mySession;
                    }
                    else
                    {
                        ourSessions.Remove(theSessionId.ToUpper());
                    }
                }
            }

            return null;
        }

        public static void CreateStatelessSession(string theSessionId, string theAccountId, string theRoleCodes, string theRoleIds, string theUserFullName, string theUserName, string theUserEmail)
        {
            // The entry is fully built before the lock is taken, so the lock covers only the
            // insert.
            Session mySession = new Session();

            mySession.Id=theSessionId;
            mySession.Accountid = theAccountId;
            mySession.RoleCodes = theRoleCodes;
            mySession.RoleIds = theRoleIds;
            mySession.UserFullName = theUserFullName;
            mySession.UserName = theUserName;
            mySession.UserEmail = theUserEmail;
            mySession.AliveTime = System.DateTime.Now;

            // SortedList.Add throws on a duplicate key, so reusing a live session id (in any
            // letter case) fails here.
            lock (ourSessions)
            {
                ourSessions.Add((theSessionId.ToUpper()), mySession);
            }
        }
        /// <summary>
        /// The id must exist: the indexer returns null for an unknown or
        /// expired-but-not-yet-removed id and the next line throws.
        /// </summary>
        public static void UpdateStatelessSessionInfo(string theSessionId, string theUserFullName, string theUserEmail)
        {
            Session mySession;
            lock (ourSessions)
            {
                mySession = (Session)ourSessions[theSessionId.ToUpper()];
            }

            mySession.UserFullName = theUserFullName;
            mySession.UserEmail = theUserEmail;
        }
        /// <summary>
        /// Expiry is checked here too, so a verify call also extends an active session.
        /// </summary>
        public static bool VerifyStatelessSession(string theSessionId)
        {
            Session mySession = GetSession(theSessionId);
            // Only the stored entry's presence is tested here; the stored fields are not checked.
            bool myIsOk = (mySession != null);

            return myIsOk;
        }
        public static string GetStatelessUserFullName(string theSessionId)
        {
            Session mySession = GetSession(theSessionId);

            if (mySession != null)
            {
                return mySession.UserFullName;
            }

            // Missing or expired sessions give an empty string for display fields (name, full
            // name, email) but null for account id and roles, so callers can test the id getters
            // for null.
            return "";
        }
        public static string GetStatelessUserName(string theSessionId)
        {
            Session mySession = GetSession(theSessionId);

            if (mySession != null)
            {
                return mySession.UserName;
            }

            return "";
        }
        public static string GetStatelessUserEmail(string theSessionId)
        {
            Session mySession = GetSession(theSessionId);

            if (mySession != null)
            {
                return mySession.UserEmail;
            }

            return "";
        }
        public static string GetStatelessAccountId(string theSessionId)
        {
            Session mySession = GetSession(theSessionId);

            if (mySession != null)
            {
                return mySession.Accountid;
            }

            // Null here signals no valid login, unlike the empty string of the display getters.
            return null;
        }
        public static string GetStatelessRoleCodes(string theSessionId)
        {
            Session mySession = GetSession(theSessionId);

            if (mySession != null)
            {
                return mySession.RoleCodes;
            }

            return null;
        }
        public static string GetStatelessRoleIds(string theSessionId)
        {
            Session mySession = GetSession(theSessionId);

            if (mySession != null)
            {
                return mySession.RoleIds;
            }

            return null;
        }
        public static void RemoveStatelessSession(string theSessionId)
        {
            lock (ourSessions)
            {
                // A null or unknown id is ignored, so removing twice does no harm.
                if(theSessionId!=null && ourSessions.ContainsKey((theSessionId.ToUpper())) == true)
                {
                    ourSessions.Remove((theSessionId.ToUpper()));
                }
            }
        }

        /// <summary>
        /// Requested codes are upper-cased but stored codes are compared as given, so stored codes
        /// must already be upper-case to match.
        /// </summary>
        public static bool StateLessHasAtLeastARoleCode(string theSessionId, string theRoleCodes)
        {
            string myRoleCodes = GetStatelessRoleCodes(theSessionId);

            if (myRoleCodes!= null)
            {
                // theRoleCodes is a comma list and must not be null; spaces around commas are not
                // trimmed, so "A, B" never matches "B".
                foreach (string myRoleCode in theRoleCodes.Split(','))
                {
                    string[] myCodes = myRoleCodes.Split(',');

                    // Example: stored "ADMIN,USER" and requested "user,guest" gives "USER" on the
                    // first pass, which is in the stored list, so the result is true.
                    if (myCodes.Contains<string>(myRoleCode.ToUpper()))
                        return true;
                }
            }

            return false;
        }
        #endregion
        #region Sessioni Stateful
        /// <summary>
        /// VerifySession and HasAtLeastARoleCode both need the account id stored here to be
        /// non-null, so a null theAccountId leaves the user unauthenticated.
        /// </summary>
        public static void CreateSession(HttpSessionStateBase theSession, string theSessionId, string theAccountId, string theRoleCodes, string theRoleIds, string theUserFullName, string theUserName, string theUserEmail)
        {
            // HttpSessionStateBase.Add overwrites existing keys, so calling this again replaces
            // the previous login values.
            theSession.Add("TELNEREX_SESSION_ID", theSessionId);
            theSession.Add("TELNEREX_SESSION_ACCOUNT_ID", theAccountId);
            theSession.Add("TELNEREX_SESSION_ROLE_CODES", theRoleCodes);
            theSession.Add("TELNEREX_SESSION_ROLE_IDS", theRoleIds);
            theSession.Add("TELNEREX_SESSION_USERFULLNAME", theUserFullName);
            theSession.Add("TELNEREX_SESSION_USERNAME", theUserName);
            theSession.Add("TELNEREX_SESSION_USEREMAIL", theUserEmail);
        }
        /// <summary>
        /// Only full name and email change; session id, account id and role values stay as
        /// CreateSession stored them.
        /// </summary>
        public static void UpdateSessionInfo(HttpSessionStateBase theSession, string theUserFullName, string theUserEmail)
        {
            theSession.Add("TELNEREX_SESSION_USERFULLNAME", theUserFullName);
            theSession.Add("TELNEREX_SESSION_USEREMAIL", theUserEmail);
        }
        /// <summary>
        /// Both the session id and the account id must be present; either one alone counts as not
        /// logged in.
        /// </summary>
        public static bool VerifySession(HttpSessionStateBase theSession)
        {
            if(theSession["TELNEREX_SESSION_ID"]!=null && theSession["TELNEREX_SESSION_ACCOUNT_ID"] != null)
            {
                return true;
            }

            return false;
        }
        public static string GetUserFullName(HttpSessionStateBase theSession)
        {
            if(theSession["TELNEREX_SESSION_USERFULLNAME"]!=null)
            {
                // The stored object is returned through ToString, so a non-string value yields its
                // text form.
                return theSession["TELNEREX_SESSION_USERFULLNAME"].ToString();
            }

            return "";
        }
        public static string GetUserEmail(HttpSessionStateBase theSession)
        {
            if (theSession["TELNEREX_SESSION_USEREMAIL"] != null)
            {
                return theSession["TELNEREX_SESSION_USEREMAIL"].ToString();
            }

            return "";
        }
        public static string GetUserName(HttpSessionStateBase theSession)
        {
            if (theSession["TELNEREX_SESSION_USERNAME"] != null)
            {
                return theSession["TELNEREX_SESSION_USERNAME"].ToString();
            }

            return "";
        }
        /// <summary>
        /// Null, not an empty string, when absent, matching GetStatelessAccountId.
        /// </summary>
        public static string GetAccountId(HttpSessionStateBase theSession)
        {
            if (theSession["TELNEREX_SESSION_ACCOUNT_ID"] != null)
            {
                return theSession["TELNEREX_SESSION_ACCOUNT_ID"].ToString();
            }

            return null;
        }
        public static string GetRoleCodes(HttpSessionStateBase theSession)
        {
            if (theSession["TELNEREX_SESSION_ROLE_CODES"] != null)
            {
                // Role codes and ids are upper-cased on read, matching the upper-casing of
                // requested codes in HasAtLeastARoleCode.
                return theSession["TELNEREX_SESSION_ROLE_CODES"].ToString().ToUpper();
            }

            return null;
        }
        public static string GetRoleIds(HttpSessionStateBase theSession)
        {
            if (theSession["TELNEREX_SESSION_ROLE_IDS"] != null)
            {
                // Ids are upper-cased the same way as role codes.
                return theSession["TELNEREX_SESSION_ROLE_IDS"].ToString().ToUpper();
            }

            return null;
        }
        /// <summary>
        /// Clears the login keys together with the company, alert flag and pre-login URL keys;
        /// TELNEREX_OTPRENEW_ACCOUNT_ID and TELNEREX_URL_INTERNAL_REFERRER are left in place.
        /// </summary>
        public static void RemoveSession(HttpSessionStateBase theSession)
        {
            theSession.Remove("TELNEREX_SESSION_ID");
            theSession.Remove("TELNEREX_SESSION_ACCOUNT_ID");
            theSession.Remove("TELNEREX_SESSION_ROLE_CODES");
            theSession.Remove("TELNEREX_SESSION_ROLE_IDS");
            theSession.Remove("TELNEREX_SESSION_USERFULLNAME");
            theSession.Remove("TELNEREX_SESSION_USERNAME");
            theSession.Remove("TELNEREX_SESSION_USEREMAIL");
            theSession.Remove("TELNEREX_SESSION_COMPANY_ID");
            theSession.Remove("TELNEREX_SESSION_COMPANY_NAME");
            theSession.Remove("TELNEREX_ANAGRAFICHE_ALERT_OK");
            theSession.Remove("TELNEREX_URL_BEFORE_LOGIN");
        }

        /// <summary>
        /// Returns false without an account id even if role codes are present in the session.
        /// </summary>
        public static bool HasAtLeastARoleCode(HttpSessionStateBase theSession, string theRoleCodes)
        {
            if (theSession["TELNEREX_SESSION_ACCOUNT_ID"] != null)
            {
                string myRoleCodes = GetRoleCodes(theSession);

                if (myRoleCodes!=null)
                {
                    // theRoleCodes must not be null. Example: session codes "admin,user" read as
                    // "ADMIN,USER"; a request of "Guest,User" fails on "GUEST", then matches
                    // "USER" and returns true. Spaces around commas are kept, so " USER" would not
                    // match.
                    foreach(string myRoleCode in theRoleCodes.Split(','))
                    {
                        string[] myCodes = myRoleCodes.Split(',');
                        if (myCodes.Contains<string>(myRoleCode.ToUpper()))
                            return true;
                    }
                }
            }

            return false;
        }

        public static string GetSessionId(HttpSessionStateBase theSession)
        {
            // Throws if no session id is stored; call VerifySession first.
            return theSession["TELNEREX_SESSION_ID"].ToString();
        }
        #endregion

        public static bool AfterLoginReturnToTargetUrl(HttpSessionStateBase theSession)
        {
            // An empty stored URL counts as no target, the same test GoToTargetUrlBeforeLogin
            // uses.
            return theSession["TELNEREX_URL_BEFORE_LOGIN"]!=null && theSession["TELNEREX_URL_BEFORE_LOGIN"].ToString()!="";
        }

        public static void GoToTargetUrlBeforeLogin(HttpSessionStateBase theSession, HttpResponse theResponse)
        {
            // Without a non-empty saved URL nothing happens and the request goes on normally.
            if(theSession["TELNEREX_URL_BEFORE_LOGIN"]!=null && theSession["TELNEREX_URL_BEFORE_LOGIN"].ToString()!="")
            {
                string myTargetUrl = theSession["TELNEREX_URL_BEFORE_LOGIN"].ToString();
                // The URL is removed before redirecting because Response.Redirect ends the request
                // by default and code after it would not run.
                theSession.Remove("TELNEREX_URL_BEFORE_LOGIN");

                theResponse.Redirect(myTargetUrl);
            }
        }
        /// <summary>
        /// Any earlier target is replaced; a null theTargetUrl is read back as no target by the
        /// other URL helpers.
        /// </summary>
        public static void SaveTargetUrlBeforeLogin(HttpSessionStateBase theSession, string theTargetUrl)
        {
            if(theSession["TELNEREX_URL_BEFORE_LOGIN"]!=null)
            {
                theSession.Remove("TELNEREX_URL_BEFORE_LOGIN");
            }
            theSession.Add("TELNEREX_URL_BEFORE_LOGIN", theTargetUrl);
        }
        public static string GetTargetUrlBeforeLogin(HttpSessionStateBase theSession)
        {
            // Same null-or-empty test as AfterLoginReturnToTargetUrl, so the two agree on whether
            // a target exists.
            if(theSession["TELNEREX_URL_BEFORE_LOGIN"]!=null && theSession["TELNEREX_URL_BEFORE_LOGIN"].ToString()!="")
            {
                return theSession["TELNEREX_URL_BEFORE_LOGIN"].ToString();
            }

            // Falls back to the site root when no target was saved.
            return "/";
        }
        public static void RemoveTargetUrlBeforeLogin(HttpSessionStateBase theSession)
        {
            theSession.Remove("TELNEREX_URL_BEFORE_LOGIN");
        }
        public static void GoToInternalReferrer(HttpSessionStateBase theSession, HttpServerUtility theServer)
        {
            // The stored value is expected to be the ReferrerRequest put there by
            // SaveInternalReferrer; the cast depends on that.
            if (theSession["TELNEREX_URL_INTERNAL_REFERRER"] != null)
            {
                ReferrerRequest myHttpRequest = (ReferrerRequest)theSession["TELNEREX_URL_INTERNAL_REFERRER"];
                theSession.Remove("TELNEREX_URL_INTERNAL_REFERRER");

                // Replays the saved request's path, method and headers; the entry is removed first
                // so it is used once.
                theServer.TransferRequest(myHttpRequest.Path, true, myHttpRequest.HttpMethod, myHttpRequest.Headers, true);
            }

            return;
        }
        /// <summary>
        /// Any earlier referrer is replaced, so only the most recent request is kept for
        /// GoToInternalReferrer.
        /// </summary>
        public static void SaveInternalReferrer(HttpSessionStateBase theSession, HttpRequest theRequest)
        {
            if (theSession["TELNEREX_URL_INTERNAL_REFERRER"] != null)
            {
                theSession.Remove("TELNEREX_URL_INTERNAL_REFERRER");
            }
            // Stores a copy of the request's path, method and headers, so this requires an
            // in-process session store.
            theSession.Add("TELNEREX_URL_INTERNAL_REFERRER", new ReferrerRequest(theRequest));
        }

        /// <summary>
        /// The value stays until overwritten, since RemoveSession does not clear this key.
        /// </summary>
        public static void SetAccountToOTPRenew(HttpSessionStateBase theSession, string theAccountId)
        {
            theSession.Add("TELNEREX_OTPRENEW_ACCOUNT_ID", theAccountId);
        }
        public static string GetAccountToOTPRenew(HttpSessionStateBase theSession)
        {
            // Null means no account is waiting for an OTP renewal.
            if (theSession["TELNEREX_OTPRENEW_ACCOUNT_ID"] == null)
                return null;

            return theSession["TELNEREX_OTPRENEW_ACCOUNT_ID"].ToString();
        }

        /// <summary>
        /// Both keys are cleared by RemoveSession at logout.
        /// </summary>
        public static void SetCompany(HttpSessionStateBase theSession, string theCompanyId, string theCompanyName)
        {
            theSession.Add("TELNEREX_SESSION_COMPANY_ID", theCompanyId);
            theSession.Add("TELNEREX_SESSION_COMPANY_NAME", theCompanyName);
        }
        /// <summary>
        /// The id getter returns null when unset, while GetCompanyName returns an empty string,
        /// following the same split as the login getters.
        /// </summary>
        public static string GetCompanyId(HttpSessionStateBase theSession)
        {
            if (theSession["TELNEREX_SESSION_COMPANY_ID"] == null)
                return null;

            return theSession["TELNEREX_SESSION_COMPANY_ID"].ToString();
        }
        public static string GetCompanyName(HttpSessionStateBase theSession)
        {
            if (theSession["TELNEREX_SESSION_COMPANY_NAME"] == null)
                return "";

            return theSession["TELNEREX_SESSION_COMPANY_NAME"].ToString();
        }

        public static void SetAnagraficheAlertOk(HttpSessionStateBase theSession)
        {
            // Stores the boolean true; GetAnagraficheAlertOk hands it back as its string form,
            // "True".
            theSession.Add("TELNEREX_ANAGRAFICHE_ALERT_OK", true);
        }
        public static string GetAnagraficheAlertOk(HttpSessionStateBase theSession)
        {
            // Null means the flag was never set in this session or was cleared by RemoveSession.
            if (theSession["TELNEREX_ANAGRAFICHE_ALERT_OK"] == null)
                return null;

            return theSession["TELNEREX_ANAGRAFICHE_ALERT_OK"].ToString();
        }
    }

    /// <summary>
    /// The saved internal referrer: a copy of the request's path, method and headers, which both
    /// session managers store under the same session key and replay.
    /// </summary>
    internal class ReferrerRequest
    {
        public string Path { get; private set; }
        public string HttpMethod { get; private set; }
        public NameValueCollection Headers { get; private set; }

        public ReferrerRequest(HttpRequest theRequest)
        {
            // Path excludes the query string, so a replay through GoToInternalReferrer goes to the
            // path without the original query values.
            Path = theRequest.Path;
            HttpMethod = theRequest.HttpMethod;
            // The NameValueCollection copy constructor copies the header entries, so the stored
            // object does not hold the live request's header collection.
            Headers = new NameValueCollection(theRequest.Headers);
        }
    }
}
