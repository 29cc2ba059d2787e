/*
 * Maps a request's host name to the site and endpoint it belongs to, using a process-wide table
 * keyed by lowercased host header. GetRequestMapper fills the table lazily, under a lock, on the
 * first request: it reads each endpoint's site list and adds one RequestMapper per host header.
 * The public getters, each with an HttpRequest overload that only wraps the request, read one
 * field from the matched mapper. They return null, or false for the HTTPS flag, when the host is
 * unknown. Once filled successfully, the table stays as it is for the life of the process.
 */
using System;
using System.Web;
using System.Collections;
using Beltevan.SDK.Core.Modules.CMS.Classes;

namespace Beltevan.SDK.Web.Platform
{
    public class HostHeaderManager
    {
        private static string OverrideUriHost(Uri theUri)
        {
            return theUri.Host.ToLower();
        }

        public static string GetSiteId(HttpRequest theRequest)
        {
            return GetSiteId(new HttpRequestWrapper(theRequest));
        }

        public static string GetSiteId(HttpRequestBase theRequest)
        {
            RequestMapper theRequestMapper = GetRequestMapper(theRequest);
            if (theRequestMapper != null)
            {
                // Site id, site name and endpoint name are all returned lowercased, whatever their
                // stored case.
                return theRequestMapper.SiteId.ToLower();
            }
            return null;
        }

        public static string GetSiteName(HttpRequest theRequest)
        {
            return GetSiteName(new HttpRequestWrapper(theRequest));
        }

        public static string GetSiteName(HttpRequestBase theRequest)
        {
            RequestMapper theRequestMapper = GetRequestMapper(theRequest);
            if (theRequestMapper != null)
            {
                return theRequestMapper.SiteName.ToLower();
            }
            return null;
        }

        public static string GetEndPointName(HttpRequest theRequest)
        {
            return GetEndPointName(new HttpRequestWrapper(theRequest));
        }

        public static string GetEndPointName(HttpRequestBase theRequest)
        {
            RequestMapper theRequestMapper = GetRequestMapper(theRequest);
            if (theRequestMapper != null)
            {
                return theRequestMapper.EndPointName.ToLower();
            }
            return null;
        }

        public static bool GetHttpsIsRequired(HttpRequest theRequest)
        {
            return GetHttpsIsRequired(new HttpRequestWrapper(theRequest));
        }

        public static bool GetHttpsIsRequired(HttpRequestBase theRequest)
        {
            RequestMapper theRequestMapper = GetRequestMapper(theRequest);
            if (theRequestMapper != null)
            {
                // An unknown host yields false, so no HTTPS requirement applies to it.
                return theRequestMapper.HttpsIsRequired;
            }
            return false;
        }

        /// <summary>
        /// Keys are trimmed, lowercased host headers and values are RequestMapper objects; the
        /// field stays null until the first lookup.
        /// </summary>
        private static Hashtable ourCache = null;
        private static object ourCacheLock = new object();

        private static RequestMapper GetRequestMapper(HttpRequestBase theRequest)
        {
            // Both building and reading happen inside the lock. Concurrent first requests
            // therefore build the table once, and every later lookup is serialized as well.
            lock (ourCacheLock)
            {
                if (ourCache == null)
                {
                    // The cache is assigned before filling; if a site list read fails it is dropped
                    // again, so the next request builds it anew.
                    ourCache = new Hashtable();
                    Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage = null;
                    // Each endpoint name is used both to fetch that endpoint's SITW list and as
                    // the endpoint name stored in its mappers.
                    foreach (string theEndPointName in Beltevan.SRV.Core.Endpoints.GetHostHeaders())
                    {
                        System.Collections.Generic.List<SITW> theSITWList = null;
                        if (!((SITW)Beltevan.SRV.Core.Endpoints.GetBoundEntity(theEndPointName, typeof(Beltevan.SDK.Core.Modules.CMS.Classes.SITW), null)).GetSitesList(out theSITWList, out theErrorMessage))
                        {
                            // A failed list read also makes this request look like an unknown
                            // host.
                            ourCache = null;
                            return null;
                        }
                        foreach (SITW theSITW in theSITWList)
                        {
                            if (theSITW.HOSTHEAD_TXG != null)
                            {
                                // A site may list several host headers separated by ';', spaces
                                // around them and empty entries ignored. A host name configured
                                // twice, in any letter case, stays with the first site that lists it.
                                foreach (string theHostHeader in theSITW.HOSTHEAD_TXG.Split(';'))
                                {
                                    string theHost = theHostHeader.Trim().ToLower();
                                    if (theHost != "" && !ourCache.Contains(theHost))
                                        ourCache.Add(theHost, new RequestMapper(theSITW, theEndPointName));
                                }
                            }
                        }
                    }
                }

                if (ourCache.Contains(OverrideUriHost(theRequest.Url).ToLower()))
                {
                    return (RequestMapper)ourCache[OverrideUriHost(theRequest.Url).ToLower()];
                }
            }

            return null;
        }

        /// <summary>
        /// An immutable snapshot of one site taken when the table is built; later changes to the
        /// site record do not reach it.
        /// </summary>
        private class RequestMapper
        {
            string ourSiteName;
            string ourSiteId;
            string ourEndPointName;
            bool ourHttpsIsRequired;
            public string EndPointName { get { return ourEndPointName; } }
            public string SiteName { get { return ourSiteName; } }
            public string SiteId { get { return ourSiteId; } }
            public bool HttpsIsRequired { get { return ourHttpsIsRequired; } }

            public RequestMapper(Beltevan.SDK.Core.Modules.CMS.Classes.SITW theSITW, string theEndPointName)
            {
                // Values are copied from the SITW as they are, and the lowercasing happens in the
                // public getters.
                ourSiteId = theSITW.ID_RGD;
                ourSiteName = theSITW.NOME_TXG;
                ourEndPointName = theEndPointName;
                ourHttpsIsRequired = theSITW.FORCESSL_SNG;
            }
        }
    }
}
