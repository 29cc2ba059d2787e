/*
 * Copies a page range out of one PDF into a new PDF by running the Ghostscript console program as
 * a hidden child process. The Ghostscript folder comes from the GHOSTSCRIPT_PATH parameter read
 * through PARM. The 64-bit executable is preferred, with the 32-bit name as fallback. The run gets
 * up to ten minutes, and a non-zero exit code is treated as failure; every error ends in a thrown
 * exception.
 */
using Beltevan.SDK.Core.Modules.APP.Classes;
using System;
using System.Diagnostics;
using System.IO;

namespace Beltevan.SDK.Core.Platform
{
    public class PdfProcessor
    {
        public static void TELNEREXExtractPages(string theInputPdfFile, int theStartPage, int theEndPage, string theOutputPdfFile)
        {
            try
            {
                string aGhostScriptPath = null;
                ErrorMessage aErroMessage;
                // A failed lookup is rethrown as an ErrorMessageException carrying its message; a
                // lookup that succeeds but yields null is a separate configuration error.
                if (!PARM.StaticGetValore("GHOSTSCRIPT_PATH", out aGhostScriptPath, out aErroMessage))
                {
                    throw new ErrorMessageException(aErroMessage);
                }
                if (aGhostScriptPath == null)
                {
                    throw new Exception("GhostScript non correttamente configurato!");
                }


                string aGhostScriptFullPath = Path.Combine(aGhostScriptPath, "gswin64c.exe");
                if (!File.Exists(aGhostScriptFullPath))
                {
                    aGhostScriptFullPath = Path.Combine(aGhostScriptPath, "gswin32c.exe");
                }

                try
                {
                    // Null paths become empty strings, and double quotes are stripped so that each
                    // path stays inside the quotes placed around it on the command line.
                    string aSafeOutputPdfFile = (theOutputPdfFile ?? "").Replace("\"", "");
                    string aSafeInputPdfFile = (theInputPdfFile ?? "").Replace("\"", "");
                    Process process = new Process();
                    // pdfwrite rewrites pages FirstPage through LastPage (1-based, inclusive) into
                    // OutputFile; NOPAUSE and BATCH let Ghostscript run without prompts and exit
                    // when done.
                    System.Diagnostics.ProcessStartInfo aProcessStartInfo = new System.Diagnostics.ProcessStartInfo(aGhostScriptFullPath, "-dNOPAUSE -dBATCH -sDEVICE=pdfwrite -dSAFER -dFirstPage=" + theStartPage.ToString() + " -dLastPage=" + theEndPage.ToString() + " -sOutputFile=\"" + aSafeOutputPdfFile + "\" \"" + aSafeInputPdfFile + "\"");
                    aProcessStartInfo.UseShellExecute = false;
                    aProcessStartInfo.WorkingDirectory = aGhostScriptPath;
                    aProcessStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    aProcessStartInfo.CreateNoWindow = true;
                    process.StartInfo = aProcessStartInfo;
                    aProcessStartInfo.RedirectStandardOutput = true;
                    process.Start();
                    // Reading starts asynchronously so the redirected output pipe is drained; no
                    // OutputDataReceived handler is attached, so the text is discarded.
                    process.BeginOutputReadLine();
                    process.WaitForExit(10 * 60 * 1000); // 10 minuti
                    if (process.ExitCode != 0)
                    {
                        throw new Exception("Errore inaspettato durante l'estrazione del documento. Exitcode=" + process.ExitCode);
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
