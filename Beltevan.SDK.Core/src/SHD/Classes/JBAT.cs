/*
 * Holds one batch job record and runs it. The job's script text is written to a `.bat` file in a
 * caller-supplied folder and started as a child process, under stored credentials when a username
 * is set. The method then waits for the process and deletes the file. Any failure, including a
 * timeout or a non-zero exit code, comes back as a false result with an ErrorMessage rather than
 * as an exception. JOBB.Execute calls Esegui after it has read the record and checked that the job
 * is active.
 */
namespace Beltevan.SDK.Core.Modules.SHD.Classes
{
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Core.Modules.SHD.Queues;
    using System;

    [TableBinding("ERP_SHD_JBAT", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-SHD-JBAT")]
    public class JBAT : BoundEntity
    {
        /// <summary>
        /// Copied unchanged into QueueItem.Priority when JOBB.Enque builds queue items from rows of
        /// this table.
        /// </summary>
        [FieldBinding("PRIORITA_ING", null, true, true, "Priorità")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("UN9396CD")]
        public long PRIORITA_ING;

        /// <summary>
        /// When null, JOBB.Enque queues the job with no further check. Otherwise it passes this
        /// text to SqlServerDriver.ReadCustomTable and queues the job only if the result has at
        /// least one row.
        /// </summary>
        [FieldBinding("CONDSQL__SQL", null, true, true, "Condizione SQL")]
        [FieldRuleString("SQL", false)]
        [PartNumber("VN0396CD")]
        public string CONDSQL_SQL;

        [FieldBinding("USERNAME_TXG", null, true, true, "Username")]
        [FieldRuleString("TXG", false)]
        [PartNumber("VN1396CD")]
        public string USERNAME_TXG;

        [FieldBinding("PASSWORD_TXE", null, true, true, "Password")]
        [FieldRuleString("TXE", 0, 255, null, false, null)]
        [PartNumber("VN2396CD")]
        public string PASSWORD_TXE;

        /// <summary>
        /// Parsed by JOBB.Enque as name=value pairs separated by ';', and only when CONDSQL_SQL is
        /// also set.
        /// </summary>
        [FieldBinding("PARAMSQL_SQL", null, true, true, "Parametri SQL")]
        [FieldRuleString("SQL", false)]
        [PartNumber("VN3396CD")]
        public string PARAMSQL_SQL;

        /// <summary>
        /// Written to the batch file with a single WriteLine, so a multi-line script keeps its own
        /// line breaks.
        /// </summary>
        [FieldBinding("SCRIPT___TXX", null, true, true, "Script batch")]
        [FieldRuleString("TXX", true)]
        [PartNumber("VN4396CD")]
        public string SCRIPT_TXX;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("VN5396CD")]
        public string NOME_TXG;

        /// <summary>
        /// Used as the child process's working directory, so relative paths inside the script
        /// resolve against it.
        /// </summary>
        [FieldBinding("RUNDIR___TXG", null, true, true, "Running folder")]
        [FieldRuleString("TXG", false)]
        [PartNumber("VN6396CD")]
        public string RUNDIR_TXG;

        /// <summary>
        /// JOBB.Execute refuses to run the job when this is false, returning a LogicalViolation
        /// message instead.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("CN8396DD")]
        public bool ATTIVO_SNG;

        /// <summary>
        /// Passed to the process only when USERNAME_TXG is non-null; otherwise it is ignored.
        /// </summary>
        [FieldBinding("DOMAIN___TXG", null, true, true, "Domain")]
        [FieldRuleString("TXG", false)]
        [PartNumber("CN9396DD")]
        public string DOMAIN_TXG;

        /// <summary>
        /// Returns true only when the script ran, exited within the wait limit and returned exit
        /// code 0. Any exception from file handling or ExecProcess is caught and returned as
        /// theErrorMessage with false.
        /// </summary>
        public bool Esegui(string theTempFolder, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // The file name comes from the record id in upper case; for example, id "ab12" in
                // folder C:\Temp gives C:\Temp\AB12.bat.
                var fileName = System.IO.Path.Combine(theTempFolder, this.ID_RGD.ToUpper() + ".bat");

                // The script is written only when no file of that name exists; an existing file is
                // left as it is and that file is what runs.
                if (!System.IO.File.Exists(fileName))
                {
                    using (System.IO.StreamWriter sw = System.IO.File.CreateText(fileName))
                    {
                        sw.WriteLine(this.SCRIPT_TXX);
                    }
                }

                try
                {
                    ExecProcess(fileName, null, true);
                }
                catch (System.Exception ex1)
                {
                    throw ex1;
                }
                finally
                {
                    // Runs whether the process succeeded or threw, so each call that reaches this
                    // point leaves no batch file behind. The next call then writes SCRIPT_TXX
                    // afresh.
                    if (System.IO.File.Exists(fileName))
                    {
                        System.IO.File.Delete(fileName);
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Starts the file and waits for it, throwing on timeout or a non-zero exit code; Esegui
        /// turns these exceptions into an ErrorMessage.
        /// </summary>
        private void ExecProcess(string theFileName, string theArguments, bool theWaitForExit)
        {
            try
            {
                string UserName = this.USERNAME_TXG;
                string password = this.PASSWORD_TXE;
                string domain = this.DOMAIN_TXG;

                var processInfo = new System.Diagnostics.ProcessStartInfo();
                processInfo.FileName = theFileName;

                // Process start with UserName/Password set requires UseShellExecute to be false.
                processInfo.UseShellExecute = false;
                processInfo.WorkingDirectory = this.RUNDIR_TXG;

                // With a null username the process runs under the current account, and the
                // password and domain fields are not read into the start info.
                if (UserName != null)
                {
                    System.Security.SecureString ss = new System.Security.SecureString();
                    var passwordString = password;
                    foreach (char c in passwordString)
                    {
                        ss.AppendChar(c);
                    }

                    processInfo.Password = ss;
                    processInfo.Domain = domain;

                    processInfo.UserName = UserName;
                    processInfo.Verb = "runas";
                }

                var process = new System.Diagnostics.Process() { StartInfo = processInfo };

                process.Start();
                // 600000 ms is a ten-minute limit; WaitForExit returns after that even if the
                // process is still running.
                process.WaitForExit(600000);

                // Still running after the wait means the limit was reached.
                if (!process.HasExited)
                {
                    throw new System.Exception("Timeout expired executing proces");
                }

                // Any non-zero exit code counts as failure; a batch file's exit code is normally
                // that of its last command or of an explicit exit.
                if (process.ExitCode != 0)
                {
                    throw new System.Exception("Unexpected error executing process");
                }
            }
            catch (System.Exception ex1)
            {
                throw ex1;
            }
        }
    }	// Class definition
}		// Namespace declaration
