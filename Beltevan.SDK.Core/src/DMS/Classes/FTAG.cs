/*
 * Holds a tag record with a name and a path, bound to a table through attributes. Its summary is
 * the name, and validation rejects a non-empty path that lacks a leading backslash or contains a
 * forward slash or two consecutive backslashes; otherwise it defers to the base validation.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_FTAG", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-FTAG")]
    public class FTAG : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("TN8376DD")]
        public string NOME_TXG;                           // TXG - Nome

        [FieldBinding("PERCORSO_TXX", null, true, true, "Percorso")]
        [FieldRuleString("TXX", true, null)]
        [PartNumber("TN9376DD")]
        public string PERCORSO_TXX;                       // TXX - Percorso



        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage) 
        {
            // The name is returned as stored, so a null name gives a null summary while success is
            // still reported.
            theSummaryText = NOME_TXG;
            theErrorMessage = null;
            return true;
        }

        protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // A null or empty path skips every path check and goes straight to the base
                // validation.
                if (PERCORSO_TXX != null && PERCORSO_TXX != "")
                {
                    if (PERCORSO_TXX.Substring(0, 1) != "\\")
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Il Percorso della TAG deve iniziare con il carattere '\\' .");
                        return false;
                    }
                    Boolean _SlashFlag = false;
                    Boolean _Slash2Flag = false;
                    // Scanning stops at the first offence, so whichever comes first picks the
                    // message: for the path \a/b\\c the slash at index 2 is reached first and the
                    // '/' error is returned.
                    for (int i = 0; i < PERCORSO_TXX.Length; i++)
                    {
                        if (PERCORSO_TXX.Substring(i, 1) == "/")
                        {
                            _SlashFlag = true;
                            break;
                        }
                        // The i + 1 < Length test keeps Substring in range when the path ends in a
                        // single backslash, as in \a\.
                        if (PERCORSO_TXX.Substring(i, 1) == "\\" && i + 1 < PERCORSO_TXX.Length && PERCORSO_TXX.Substring(i + 1, 1) == "\\")
                        {
                            _Slash2Flag = true;
                            break;
                        }
                    }
                    if (_SlashFlag)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile usare il carattere '/' nel Percorso della TAG.");
                        return false;
                    }
                    if (_Slash2Flag)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile usare il carattere '\\\\' nel Percorso della TAG.");
                        return false;
                    }
                }

                // This is reached only when the path checks pass; any exception, here or in the
                // checks, becomes an ErrorMessage and a false result.
                return base.OnAfterValidate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception _Exception)
            {
                theErrorMessage = new ErrorMessage(_Exception);
                return false;
            }
        }

    }
}
