/*
 * Binds an ASP.NET session to a backend connection chosen by the request's host header.
 * ConnectSession and ConnectSmartSession find the server and custom assembly in the
 * EndpointConfigurationsSection and log a new Connection in. They then set the endpoint name, read
 * the connection info and the active session's user, and store all of it through
 * SessionManager.CreateSession. DisconnectSession logs out and removes the stored session.
 * TryValidate asks the active session whether a right is granted. Every failure comes back as
 * false plus a message rather than an exception, except where a call below throws.
 */
using System;
using System.Configuration;
using System.Web;
using System.Security.Principal;
using Beltevan.SRV.Core;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Web.Platform.Client;
using static Beltevan.SDK.Core.Platform.ClientBase;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Web.Platform
{
    public class Multiplexer
    {
        /// <summary>
        /// True only if the session entry holds a Connection whose Login succeeded and that has not
        /// been logged out.
        /// </summary>
        public static bool SessionIsConnected(HttpSessionStateBase theSession)
        {
            if (theSession["BELTEVAN_CONNECTION"] == null)
            {
                return false;
            }

            Connection theConnection = (Connection)theSession["BELTEVAN_CONNECTION"];
            if (!theConnection.IsConnected)
            {
                return false;
            }

            return true;
        }

        public static bool ConnectSession(HttpRequestBase theRequest, HttpSessionStateBase theSession, string theUserName, string thePassword, bool theWindowsEmergency, out string theWarningMessage, out string theErrorMessage)
        {
            // Url.Host carries no port, and the comparison with each configured HostHeader ignores
            // case; the first match wins.
            string theHostHeader = theRequest.Url.Host;

            //Read endpoint server and custom assembly from web.config
            string theServer = null;
            string theCustomAssembly = null;
            theWarningMessage = null;
            foreach (EndpointConfiguration theEndpointConfiguration in ((EndpointConfigurationsSection)ConfigurationManager.GetSection("EndpointConfigurationsSection")).EndpointConfigurations)
            {
                if (theEndpointConfiguration.HostHeader.ToLower() == theHostHeader.ToLower())
                {
                    theServer = theEndpointConfiguration.Server;
                    theCustomAssembly = theEndpointConfiguration.CustomAssembly;
                    break;
                }
            }
            // With no matching entry, the method returns false before any Connection or domain is
            // created.
            if (theServer == null)
            {
                theErrorMessage = "Nessun server configurato per il dominio in uso";
                return false;
            }
            
            Connection theConnection = new Connection();
            if (theUserName.Contains(@"\"))
            {
                if (theWindowsEmergency)
                {
                    // A failed Login has already unloaded its own domain, so nothing is left to
                    // clean up here.
                    if (!theConnection.Login(theUserName, thePassword, theServer, AuthenticationModes.WindowsEmergency, theCustomAssembly, out theWarningMessage, out theErrorMessage))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!theConnection.Login(theUserName, thePassword, theServer, AuthenticationModes.Windows, theCustomAssembly, out theWarningMessage, out theErrorMessage))
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (!theConnection.Login(theUserName, thePassword, theServer, AuthenticationModes.Beltevan, theCustomAssembly, out theWarningMessage, out theErrorMessage))
                {
                    return false;
                }
            }

            BoundApplication theBoundApplication = theConnection.GetBoundApplication();
            string theServerEndpointName = new Uri(theServer).PathAndQuery.Replace("/", "");
            theBoundApplication.SetEndpointName(theServerEndpointName);

            ErrorMessage theStorageError = null;
            string theSiteInfo = null;
            string theServerInfo = null;
            if (!theBoundApplication.GetConnectionInfo(out theSiteInfo, out theServerInfo, out theStorageError))
            {
                // The message from DisconnectSession is overwritten by the storage error, which is
                // the one returned.
                DisconnectSession(theSession, out theErrorMessage);
                theErrorMessage = theStorageError.Message;
                return false;
            }

            // The active session supplies the id of the logged-in user, whose record is then read.
            SESS theSESS = (SESS)theConnection.GetBoundEntity(typeof(SESS));
            SESS theActiveSESS = theSESS.InstanceActiveSession;

            USER theUSER = (USER)theConnection.GetBoundEntity(typeof(USER));
            theUSER.ID_RGD = theActiveSESS.IDUSER_UID;
            if (!theUSER.Read(out theStorageError))
            {
                DisconnectSession(theSession, out theErrorMessage);
                theErrorMessage = theStorageError.Message;
                return false;
            }

            // A null TRUSTED_TXG is stored as an empty string; the other user fields are passed as
            // read.
            SessionManager.CreateSession(theSession, theConnection, theUSER.ID_RGD, theUSER.TRUSTED_TXG == null ? "" : theUSER.TRUSTED_TXG, theUSER.USERNAME_TXG, theUSER.FULLNAME_TXG, theSiteInfo, theServerInfo);
            return true;
        }

        /// <summary>
        /// Follows the same flow as ConnectSession, with the token id and PIN passed as user name
        /// and password in PIN mode. A warning from Login is not returned to the caller.
        /// </summary>
        public static bool ConnectSmartSession(HttpRequestBase theRequest, HttpSessionStateBase theSession, string theTokenId, string thePIN, out string theErrorMessage)
        {
            string theHostHeader = theRequest.Url.Host;

            //Read endpoint server and custom assembly from web.config
            string theServer = null;
            string theCustomAssembly = null;
            foreach (EndpointConfiguration theEndpointConfiguration in ((EndpointConfigurationsSection)ConfigurationManager.GetSection("EndpointConfigurationsSection")).EndpointConfigurations)
            {
                if (theEndpointConfiguration.HostHeader.ToLower() == theHostHeader.ToLower())
                {
                    theServer = theEndpointConfiguration.Server;
                    theCustomAssembly = theEndpointConfiguration.CustomAssembly;
                    break;
                }
            }
            if (theServer == null)
            {
                theErrorMessage = "Nessun server configurato per il dominio in uso";
                return false;
            }

            String theWarningMessage;
            Connection theConnection = new Connection();
            theWarningMessage = null;
            if (!theConnection.Login(theTokenId, thePIN, theServer, AuthenticationModes.PIN, theCustomAssembly, out theWarningMessage, out theErrorMessage))
            {
                return false;
            }

            BoundApplication theBoundApplication = theConnection.GetBoundApplication();
            string theServerEndpointName = new Uri(theServer).PathAndQuery.Replace("/", "");
            theBoundApplication.SetEndpointName(theServerEndpointName);

            ErrorMessage theStorageError = null;
            string theSiteInfo = null;
            string theServerInfo = null;
            if (!theBoundApplication.GetConnectionInfo(out theSiteInfo, out theServerInfo, out theStorageError))
            {
                DisconnectSession(theSession, out theErrorMessage);
                theErrorMessage = theStorageError.Message;
                return false;
            }

            SESS theSESS = (SESS)theConnection.GetBoundEntity(typeof(SESS));
            SESS theActiveSESS = theSESS.InstanceActiveSession;

            USER theUSER = (USER)theConnection.GetBoundEntity(typeof(USER));
            theUSER.ID_RGD = theActiveSESS.IDUSER_UID;
            if (!theUSER.Read(out theStorageError))
            {
                DisconnectSession(theSession, out theErrorMessage);
                theErrorMessage = theStorageError.Message;
                return false;
            }

            SessionManager.CreateSession(theSession, theConnection, theUSER.ID_RGD, theUSER.TRUSTED_TXG == null ? "" : theUSER.TRUSTED_TXG, theUSER.USERNAME_TXG, theUSER.FULLNAME_TXG, theSiteInfo, theServerInfo);
            return true;
        }

        /// <summary>
        /// Without a stored connection, this returns true with an empty message. Otherwise the
        /// session entry is removed even if Logout fails, and Logout's result is returned.
        /// </summary>
        public static bool DisconnectSession(HttpSessionStateBase theSession, out string theErrorMessage)
        {
            Connection theConnection = SessionManager.GetConnection(theSession);
            if (theConnection != null)
            {
                bool theResult = theConnection.Logout(out theErrorMessage);
                SessionManager.RemoveSession(theSession);
                return theResult;
            }

            theErrorMessage = "";
            return true;
        }

        /// <summary>
        /// Needs a connected session; with no stored connection, the chained call throws.
        /// </summary>
        public static bool TryValidate(HttpSessionStateBase theSession, string theObjectCode, string theRightCode)
        {
            SESS theSESS = (SESS)SessionManager.GetConnection(theSession).GetBoundEntity(typeof(SESS));
            SESS theActiveSESS = theSESS.InstanceActiveSession;
            return theActiveSESS.InstanceTryValidate(theObjectCode, theRightCode);
        }
    }
}
