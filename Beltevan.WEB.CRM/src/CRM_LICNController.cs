/*
 * Handles a POST licence activation whose body is Base64 text of a UTF-8 XML document. It reads
 * the licence serial number from the XML, loads that licence and asks it to activate using the
 * whole request. On success it reads the resulting activation record and returns that record's
 * token, Base64-encoded. Every outcome is returned as ASCII text content, and failures are
 * reported as a string starting with "ERROR:" instead of an HTTP error status.
 */
namespace Beltevan.WEB.CRM.Controllers
{
    using Beltevan.SDK.Core.Modules.CRM.Classes;
    using Beltevan.SDK.Core.Modules.SEG.Classes;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Web.Platform;
    using Beltevan.SDK.Web.Platform.MVC.Portal;
    using Beltevan.SDK.Web.Platform.Portal;
    using Beltevan.SRV.Core;
    using System;
    using System.Text;
    using System.Web;
    using System.Web.Mvc;
    using System.Xml;
    using ErrorMessage = Beltevan.SDK.Core.Platform.ErrorMessage;

    public class CRM_LICNController : Beltevan.SDK.Web.Platform.MVC.Portal.ControllerBase
    {
        [HttpPost()]
        public ActionResult Activate()
        {
            // usata dal CRM per attivare i licenziamenti della propria organizzazione
            ErrorMessage theErrorMessage;

            try
            {
                theErrorMessage = null;

                // One UTF-8 encoder is used both to decode the request bytes and to encode the
                // outgoing token, so both directions use the same text encoding.
                UTF8Encoding theResponseConverter = new();
                ASCIIEncoding theConverter = new();
                // The buffer is sized from the stream length and filled with a single Read call.
                byte[] b = new byte[(Request.InputStream.Length)];
                Request.InputStream.Read(b, 0, b.Length);
                // Base64 text is pure ASCII, so the body is first read as ASCII; only the decoded
                // bytes are treated as UTF-8.
                string thePostData = theConverter.GetString(b);

                byte[] theReceivedBytes = Convert.FromBase64String(thePostData);
                string theReceivedRequest = theResponseConverter.GetString(theReceivedBytes);

                // Estrae il numero di serie dalla richiesta   
                XmlDocument theReceivedXml = new();
                // With no resolver, external resources named in the posted XML are not fetched
                // while it loads.
                theReceivedXml.XmlResolver = null;
                theReceivedXml.LoadXml(theReceivedRequest);
                // If the Licence node or its SerialNumber attribute is absent, a
                // NullReferenceException follows, and the generic catch turns it into "ERROR:"
                // plus its message.
                string theLicenceSerialNumber = theReceivedXml.SelectSingleNode(@"/TaldaroActivationRequest/Data/Licence").Attributes["SerialNumber"].Value;

                // trova la rogdine corrispondente in base al numero di serie
                string theLicenceActivationUniqueId = null;
                // Starts as Error, so the error branch is taken unless activation explicitly
                // reports Success.
                LicenceActivationResultTypes theResult = LicenceActivationResultTypes.Error;

                // The entity is bound to the endpoint named from the request host header; the LICA
                // lookup below resolves it the same way.
                LICN theLicence = (LICN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(LICN));
                if (!theLicence.ReadLicenceBySerialNumber(theLicenceSerialNumber, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // The full decoded XML is passed on, not only the serial number. The result code
                // and the activation id come back through the out parameters.
                if (!theLicence.ActivateByRequestOnServer(theReceivedRequest, out theLicenceActivationUniqueId, out theResult, out theErrorMessage))
                    throw new Exception(theErrorMessage.Message);

                string theActivationResponseToBeReturned = null;
                if (theResult == LicenceActivationResultTypes.Success)
                {
                    LICA theActivation = (LICA)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(LICA));
                    // The id returned by the activation is the key used to read the activation
                    // record.
                    theActivation.ID_RGD = theLicenceActivationUniqueId;
                    if (!theActivation.Read(out theErrorMessage))
                        throw new Exception(theErrorMessage.Message);

                    byte[] theTokenBytes = theResponseConverter.GetBytes(theActivation.TOKEN_TXX);
                    theActivationResponseToBeReturned = Convert.ToBase64String(theTokenBytes);

                    return new ContentResult() { Content = theActivationResponseToBeReturned, ContentEncoding = Encoding.ASCII };
                }
                else
                    return new ContentResult() { Content = "ERROR:" + theResult.ToString(), ContentEncoding = Encoding.ASCII };
            }
            catch (ErrorMessageException theErrorEx)
            {
                // Only the serial-number lookup throws ErrorMessageException; every other failure
                // reaches the generic catch below.
                return new ContentResult() { Content = "ERROR:" + theErrorEx.ErrorMessage.Message, ContentEncoding = Encoding.ASCII };
            }
            catch (Exception ex)
            {
                return new ContentResult() { Content = "ERROR:" + ex.Message, ContentEncoding = Encoding.ASCII };
            }
        }
    }
}
