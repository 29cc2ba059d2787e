/*
 * Runs a DICOM listener and a client in one process. The same ServiceStack is started on a
 * loopback port, then opens an association to that very port and AE title, sends a C-ECHO over it,
 * releases it and stops. The two handlers answer incoming stores by giving each file a new
 * MemoryStream and a success status. Start must come before EstablishAssociation, since the
 * association targets the listener just started.
 */
using System;
using System.IO;

using Taldaro.Logger.Core;

using D360V4.Service;
using D360V4.Service.TCPIP;
using D360V4.Service.MediaStorage;
using D360V4.Service.ApplicationEntity.DIMSE;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;

namespace DicomExample
{
    /// <summary>
    /// Starts a DICOM listener on 127.0.0.1, associates to it as a client, asks a C-ECHO,
    /// releases the association and stops. Usage: DicomExample.exe [port]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] theArguments)
        {
            // The port is the first argument, or 11112 when there is none; a non-numeric argument
            // makes int.Parse throw before anything starts.
            int aPort = theArguments.Length > 0 ? int.Parse(theArguments[0]) : 11112;
            Logger.Start(new ConsoleLogWriter(), LogLevels.Error);
            string anError;

            ServiceStack aStack = new ServiceStack(new PresentationAddress("127.0.0.1", aPort), "D360SCP", 30, 16384);
            // Lambdas with out parameters must spell out every parameter type, hence the explicit
            // signatures here.
            aStack.AEStoringDicomFile += (int theId, FileMetaInformation theMeta, out Stream theStream) => theStream = new MemoryStream();
            aStack.AEStoredDicomFile += (int theId, string theClass, string theInstance, Stream theStream, out ICStoreStatus theStatus) => theStatus = new StatusSuccess();
            if (!aStack.Start(out anError)) { Console.WriteLine("Start failed: " + anError); return 1; }
            Console.WriteLine("Listener D360SCP started on 127.0.0.1:" + aPort);

            ServiceStack.EstablishingResult anEstablishing;
            int anId;
            if (!aStack.EstablishAssociation(new PresentationAddress("127.0.0.1", aPort), "D360SCP",
                    Conformance.GetPresentationContextsForEchoSCU(), out anEstablishing, out anId, out anError))
            {
                Console.WriteLine("Association " + anEstablishing + ": " + anError);
                aStack.Stop(out anError);
                return 1;
            }
            Console.WriteLine("Association " + anId + " " + anEstablishing + "; associations open: " + aStack.GetAssociations().Count);

            // Only the licence exception is caught, so release and stop still run after a refused
            // echo.
            try
            {
                DIMSERequestResult aResult;
                // GetAssociation looks the association up by the id returned above; the echo waits
                // up to 10 seconds.
                aStack.GetAssociation(anId).PerformCEcho(TimeSpan.FromSeconds(10), out aResult);
                Console.WriteLine("C-ECHO: " + aResult.ResultType);
            }
            catch (Taldaro.Licence.Core.LicenceException aLicenceException)
            {
                Console.WriteLine("C-ECHO refused by the licence check: " + aLicenceException.Message);
            }

            ServiceStack.ReleasingResult aReleasing;
            aStack.ReleaseAssociation(anId, out aReleasing, out anError);
            Console.WriteLine("Release: " + aReleasing);
            aStack.Stop(out anError);
            Logger.Stop();
            Console.WriteLine("Listener stopped");
            return 0;
        }
    }
}
