using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Beltevan.SDK.Core.Platform
{
    /// <summary>
    /// Processore di barcode che sfrutta la libreria ZXing.
    /// </summary>
    public class ZXingProcessor
    {
        /// <summary>
        /// Formati disponibili per i barcode.
        /// </summary>
        public enum BarcodeFormats
        {
            /// <summary>
            /// Each value is cast to int and written to the library's Format property, so it must
            /// equal that library's own value for the same format.
            /// </summary>
            Code39 = 4,
            Code128 = 16,
            QRCode = 2048,
            DataMatrix = 32
        }

        /// <summary>
        /// Genera un barcode.
        /// </summary>
        /// <param name="theText">Testo da convertire in barcode.</param>
        /// <param name="theWidth">Larghezza in pixel.</param>
        /// <param name="theHeight">Altezza in pixel.</param>
        /// <param name="theBarcodeFormat">Formato del barcode.</param>
        /// <param name="theBitmap">Immagine di ritorno.</param>
        /// <param name="theErrorMessage">Eventuale messaggio di errore.</param>
        /// <returns>Se la generazione ha avuto successo.</returns>
        public static bool GenerateBarCode(string theText, int theWidth, int theHeight, BarcodeFormats theBarcodeFormat,
            out Bitmap theBitmap, out ErrorMessage theErrorMessage)
        {
            // Any exception from the reflection calls or from the library comes back as false with
            // an ErrorMessage instead of being thrown.
            try
            {
                //dynamic load ZXing
                Assembly zxingAssembly = GetZXingAssembly();
                // A missing or unloadable library is reported with its own message rather than an
                // exception.
                if (zxingAssembly == null)
                {
                    theErrorMessage = new ErrorMessage("Utility per la generazione dei barcode non installata");
                    theBitmap = null;
                    return false;
                }

                //get istances
                object LateBarcodeWriter = zxingAssembly.CreateInstance("ZXing.BarcodeWriter");
                object LateBarcodeWriterGeneric = zxingAssembly.CreateInstance("ZXing.BarcodeWriterGeneric");
                // The library is loaded at run time, so every property and method is reached by
                // name. A renamed member in the library will throw here and end up in the catch.
                LateBarcodeWriterGeneric.GetType().GetProperty("Format").SetValue(LateBarcodeWriter, (int)theBarcodeFormat, null);
                object LateEncodingOptions = LateBarcodeWriterGeneric.GetType().GetProperty("Options").GetValue(LateBarcodeWriter, null);
                LateEncodingOptions.GetType().GetProperty("Height").SetValue(LateEncodingOptions, theHeight, null);
                LateEncodingOptions.GetType().GetProperty("Width").SetValue(LateEncodingOptions, theWidth, null);
                object LateBitmapRenderer = zxingAssembly.CreateInstance("ZXing.Rendering.BitmapRenderer");

                //set renderer
                LateBarcodeWriter.GetType().InvokeMember("Renderer", BindingFlags.SetProperty, null, LateBarcodeWriter, new object[] { LateBitmapRenderer });

                //write image
                theBitmap = (Bitmap)LateBarcodeWriter.GetType().InvokeMember("Write", BindingFlags.InvokeMethod, null, LateBarcodeWriter, new object[] { theText });

                //return anwser
                theErrorMessage = null;
                return true;
            }
            catch (Exception LateException)
            {
                //return error
                theErrorMessage = new ErrorMessage(LateException);
                theBitmap = null;
                return false;
            }
        }

        /// <summary>
        /// Verifica se esiste ZXing.
        /// </summary>
        /// <returns>Se la utility di generazione dei barcode è installata.</returns>
        public static bool TestZXingAvailability()
        {
            //test path
            return File.Exists(GetZXingPath());
        }

        /// <summary>
        /// Restituisce il percorso di ZXing.
        /// </summary>
        /// <returns>Il percorso su disco di ZXing.</returns>
        private static string GetZXingPath()
        {
            //test context
            string LateZxingPath;
            // GetEntryAssembly is null when the entry point is not managed code, for example a
            // host that loads this library. In that case the path comes from the ZXingPath app
            // setting, and a missing setting gives null.
            Assembly LateEntryAssembly = Assembly.GetEntryAssembly();
            if (LateEntryAssembly == null)
            {
                //get from configuration
                LateZxingPath = ConfigurationManager.AppSettings["ZXingPath"];
            }
            else
            {
                //try to get from dir
                LateZxingPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                // With a managed entry point, the library is expected at
                // ThirdParty\ZXing\zxing.dll under that executable's folder.
                LateZxingPath = Path.Combine(LateZxingPath, "ThirdParty");
                LateZxingPath = Path.Combine(LateZxingPath, "ZXing");
                LateZxingPath = Path.Combine(LateZxingPath, "zxing.dll");
            }

            //return path
            return LateZxingPath;
        }

        /// <summary>
        /// Restituisce la libreria di ZXing.
        /// </summary>
        /// <returns>La libreria di ZXing.</returns>
        private static Assembly GetZXingAssembly()
        {
            // LoadFile loads from this exact path. A null, empty or missing path throws and is
            // turned into a null return.
            try
            {
                //load assembly
                return Assembly.LoadFile(GetZXingPath());
            }
            catch
            {
                return null;
            }
        }
    }
}
