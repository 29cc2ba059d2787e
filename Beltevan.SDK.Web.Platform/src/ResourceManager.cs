/*
 * Turns workflow status data into display strings for web pages: CSS icon classes, CSS colour
 * classes and status labels. Status records come from the STTO entity and labels from the SALI
 * entity. GetBoundEntity fetches both from the session's connection, or from the endpoint named by
 * the current request when the session has no connection. Icon and colour lookups take two steps:
 * a session-based method reads the stored value, then a separate mapping method turns it into a
 * class name. Unknown ids and values give an empty string, or -1 for the colour value, rather than
 * null or an exception.
 */
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Web.Platform.Client;
using System.Web;


namespace Beltevan.SDK.Web.Platform
{
    public class ResourceManager
    {
        /// <summary>
        /// Static, so one field is shared by every session and request in the process. It holds
        /// whichever STTO was loaded most recently by any caller, not a per-session value.
        /// </summary>
        private static STTO ourSTTOCache;
        /// <summary>
        /// Shared static field like the STTO one; it holds the SALI loaded by the most recent
        /// GetSALI call from any session.
        /// </summary>
        private static SALI ourSALICache;

        /// <summary>
        /// The finally block runs whether or not the read above throws, so the cached field is
        /// always reloaded from this session's connection (a Portal session has none: the request's
        /// site) before it is returned.
        /// </summary>
        private static STTO GetSTTO(HttpSessionStateBase theSession)
        {
            // On the first call the field is still null, so the property read throws and the empty
            // catch swallows it. The value read is never used; the returned entity always comes
            // from the finally assignment.
            try { var aux = ourSTTOCache.ATTIVO_SNG; } catch { } finally  { ourSTTOCache = (STTO)GetBoundEntity(theSession, typeof(STTO)); }
            return ourSTTOCache;
        }

        /// <summary>
        /// Same pattern as GetSTTO: the finally block always reloads the field from the current
        /// session's connection.
        /// </summary>
        private static SALI GetSALI(HttpSessionStateBase theSession)
        {
            // The discarded read of NOME_TXG plays the same role as the ATTIVO_SNG read in
            // GetSTTO.
            try { var aux = ourSALICache.NOME_TXG; } catch { } finally { ourSALICache = (SALI)GetBoundEntity(theSession, typeof(SALI)); }
            return ourSALICache;
        }

        /// <summary>
        /// Returns the entity as the base BoundEntity type, so GetSTTO and GetSALI cast it to the
        /// type they asked for.
        /// </summary>
        private static Beltevan.SDK.Core.Platform.Data.BoundEntity GetBoundEntity(HttpSessionStateBase theSession, System.Type theType)
        {
            // GetConnection is called twice, once to test for null and once to use the result. The
            // fallback reads HttpContext.Current.Request, so it needs an active HTTP request.
            return SessionManager.GetConnection(theSession) != null ? SessionManager.GetConnection(theSession).GetBoundEntity(theType)
                : Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(HttpContext.Current.Request), theType);
        }


        /// <summary>
        /// Returns an empty string when the status id is unknown or the status has no icon name, so
        /// callers can emit the class attribute without a null check.
        /// </summary>
        public static string GetWorkflowStatusIconClass(HttpSessionStateBase theSession, string theStatus)
        {
            // The lookup takes the status id as a string; a null result means no status record has
            // that id.
            var aStatus = GetSTTO(theSession).InstanceGetById(theStatus);
            if (aStatus == null)
                return "";

            // Covers a record that exists but stores no icon name, which the string overload would
            // also map to an empty string.
            if (aStatus.ICONA_TXG == null)
                return "";

            // For example, a stored icon name of "edit" returns "telnerex-icon-pencil" through the
            // overload below.
            return GetWorkflowStatusIconClass(aStatus.ICONA_TXG);
        }

        /// <summary>
        /// Maps a stored icon name to its CSS icon class. A null or unlisted name matches no case
        /// and yields an empty string.
        /// </summary>
        public static string GetWorkflowStatusIconClass(string theIconName)
        {
            // C# string switches compare case-sensitively, so "Edit" or "edit " matches no case
            // and falls through to the empty result.
            switch (theIconName)
            {
                case "at":
                    return "telnerex-icon-symbol_at";
                case "attachment1":
                    return "telnerex-icon-paperclip";
                case "attachment2":
                    return "telnerex-icon-paperclip2";
                case "bank":
                    return "telnerex-icon-central_bank";
                case "build":
                    return "telnerex-icon-wrench";
                case "building":
                    return "telnerex-icon-office_building";
                case "chart":
                    return "telnerex-icon-chart_column";
                case "chat":
                    return "telnerex-icon-message";
                case "check":
                    return "telnerex-icon-check";
                case "clock":
                    return "telnerex-icon-clock";
                case "checked1":
                    return "telnerex-icon-checkbox";
                case "checked2":
                    return "telnerex-icon-ok";
                case "computer":
                    return "telnerex-icon-laptop";
                case "delete":
                    return "telnerex-icon-garbage_can";
                case "dictionary":
                    return "telnerex-icon-dictionary";
                case "document1":
                    return "telnerex-icon-document_text";
                case "document2":
                    return "telnerex-icon-document_empty";
                case "door_open":
                    return "telnerex-icon-door_open";
                case "doublecheck":
                    return "telnerex-icon-checks";
                case "edit":
                    return "telnerex-icon-pencil";
                case "euro":
                    return "telnerex-icon-currency_euro";
                case "eye_scan":
                    return "telnerex-icon-eye_scan";
                case "favorite1":
                    return "telnerex-icon-heart";
                case "favorite2":
                    return "telnerex-icon-document_heart";
                case "folder":
                    return "telnerex-icon-folder";
                case "forbidden1":
                    return "telnerex-icon-error";
                case "forbidden2":
                    return "telnerex-icon-sign_forbidden";
                case "gear":
                    return "telnerex-icon-gearwheel";
                case "group":
                    return "telnerex-icon-users3";
                case "handshake":
                    return "telnerex-icon-handshake";
                case "hourglass":
                    return "telnerex-icon-hourglass";
                case "information":
                    return "telnerex-icon-information";
                case "key":
                    return "telnerex-icon-key";
                case "livetv":
                    return "telnerex-icon-tv";
                case "locked":
                    return "telnerex-icon-lock";
                case "mail1":
                    return "telnerex-icon-mail";
                case "mail2":
                    return "telnerex-icon-mail2";
                case "mailopen":
                    return "telnerex-icon-mail_open";
                case "notification":
                    return "telnerex-icon-bell";
                case "ok":
                   return "telnerex-icon-emoticon_smile";
                case "photo":
                    return "telnerex-icon-photo_landscape";
                case "pause":
                    return "telnerex-icon-media_pause";
                case "play":
                    return "telnerex-icon-media_play";
                case "problem":
                    return "telnerex-icon-sign_warning";
                case "question":
                    return "telnerex-icon-question";
                case "receipt":
                    return "telnerex-icon-receipt";
                // Shares its class with "clock", so both names render the same icon.
                case "schedule":
                    return "telnerex-icon-clock";
                case "security1":
                    return "telnerex-icon-wax_seal";
                case "security2":
                    return "telnerex-icon-contract";
                case "security3":
                    return "telnerex-icon-scroll";
                case "security4":
                    return "telnerex-icon-shield";
                case "star1":
                    return "telnerex-icon-star2";
                case "star3":
                    return "telnerex-icon-start";
                case "uncheck":
                    return "telnerex-icon-checkbox_unchecked";
                case "unlocked":
                    return "telnerex-icon-lock_open";
                case "user":
                    return "telnerex-icon-user";
                case "web":
                    return "telnerex-icon-earth";
                case "arrow_junction":
                    return "telnerex-icon-arrow_junction";
                case "arrow_up":
                    return "telnerex-icon-arrow_up";
                case "trafficlight_green":
                    return "telnerex-icon-trafficlight_green";
                case "arrow_merge2":
                    return "telnerex-icon-arrow_merge2";
                case "sticky_note_text":
                    return "telnerex-icon-sticky_note_text";
            }
            // Reached for any name not listed above, and for null.
            return "";
        }

        /// <summary>
        /// Returns -1 when the status id is not found, which matches no entry in
        /// GetWorkflowStatusColorClass.
        /// </summary>
        public static long GetWorkflowStatusColor(HttpSessionStateBase theSession, string theStatus)
        {
            // The status is looked up by id the same way as in the icon method, through the
            // reloaded STTO.
            var aStatus = GetSTTO(theSession).InstanceGetById(theStatus);
            if (aStatus == null)
                return -1;
            // The stored colour is returned unchanged; callers pass it to
            // GetWorkflowStatusColorClass to get the CSS class.
            return aStatus.COLORE_ING;
        }

        /// <summary>
        /// Matches the stored colour value exactly; any value not listed, including -1, yields an
        /// empty string.
        /// </summary>
        public static string GetWorkflowStatusColorClass(long theColore)
        {
            // Each case is one exact integer, with no range matching. For example, 31436 returns
            // "telnerex-status-normal3", while 31437 falls through to the empty string.
            switch (theColore)
            {
                case 16574522: return ("telnerex-status-pending1");
                case 16763904: return ("telnerex-status-pending2");
                case 5697536: return ("telnerex-status-normal1");
                case 3001599: return ("telnerex-status-normal2");
                case 31436: return ("telnerex-status-normal3");
                case 16757506: return ("telnerex-status-warning1");
                case 13259008: return ("telnerex-status-warning2");
                case 9294474: return ("telnerex-status-ok1");
                case 4633009: return ("telnerex-status-ok2");
                case 6126173: return ("telnerex-status-ok3");
                case 12696523:return ("telnerex-status-incative1");
                case 10397613: return ("telnerex-status-inactive2");
                case 16726072: return ("telnerex-status-critical1");
            }
            // Reached for every unlisted value, including -1 from GetWorkflowStatusColor.
            return "";
        }

        /// <summary>
        /// Looks up the status label by status id and model number; a missing alias becomes an
        /// empty string rather than null.
        /// </summary>
        public static string GetWorkflowStatusText(HttpSessionStateBase theSession, string theStatusId, string theModelNumber)
        {
            // The alias lookup takes both the status id and the model number, so the same status
            // id can resolve differently under different model numbers.
            var anAlias = GetSALI(theSession).InstanceGetAlias(theStatusId,theModelNumber);
            if (anAlias != null)
                return anAlias;
            // A null alias becomes an empty string, so callers can write the result straight into
            // markup.
            return "";
        }
    }
}
