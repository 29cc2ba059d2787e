/*
 * Resolves and caches the workstation record for the running process. On first access to
 * ActiveWKST, it reads the host name and IP address from GETMACHINEINFO and looks up a
 * SYS_APP_WKST row by host name. It then refreshes that row or creates one, and stores the result
 * in a static field. Later calls return the cached object without touching the database until
 * TELNEREX_ResetActiveWorkstation clears it. PARW.OnBeforeCreate depends on this property for its
 * workstation id.
 */
using Beltevan.SDK.Core.Modules.APP.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Reflection;

namespace Beltevan.SDK.Core.Modules.APP.Classes
{
    [TableBinding("SYS_APP_WKST")]
    [ModelNumber("MSTSYS-PRJ-ERP-APP-WKST")]
    public class WKST : BoundEntity
    {
        [FieldBinding("HOSTNAME_TXC", null, true, false, "Hostname")]
        [FieldRuleString(0, 50, null, true)]
        [PartNumber("ON9366ND")]
        public string HOSTNAME_TXC;

        [FieldBinding("IPADDRES_TXC", null, true, false, "Indirizzo IP")]
        [FieldRuleString(0, 50, null, false)]
        [PartNumber("PN0366ND")]
        public string IPADDRES_TXC;

        [FieldBinding("VERSMAES_TXC", null, true, false, "Versione di Beltevan")]
        [FieldRuleString(0, 50, null, false)]
        [PartNumber("PN1366ND")]
        public string VERSMAES_TXC;

        [FieldBinding("LASTACCE_DTG", null, true, false, "Ultimo Accesso")]
        [FieldRuleDate("DTG", false, 0L)]
        [PartNumber("PN2366ND")]
        public DateTime? LASTACCE_DTG;

        /// <summary>
        /// Process-wide cache shared by every caller; null means not yet resolved.
        /// SetActiveWorkstation can replace it with any instance, including one never stored.
        /// </summary>
        private static WKST ourActiveWKST;

        internal static void SetActiveWorkstation(WKST theWKST)
        {
            ourActiveWKST = theWKST;
        }

        internal static void TELNEREX_ResetActiveWorkstation()
        {
            ourActiveWKST = null;
        }

        /// <summary>
        /// True only once ActiveWKST has resolved or SetActiveWorkstation has assigned a non-null
        /// value; reading it never triggers the database lookup.
        /// </summary>
        public static bool ActiveWKSTHasSet
        {
            get
            {
                return ourActiveWKST != null;
            }
        }

        /// <summary>
        /// Failures surface as exceptions, not as an ErrorMessage out parameter.
        /// </summary>
        public static WKST ActiveWKST
        {
            get
            {
                try
                {
                    // The cached instance returns immediately, so its LASTACCE_DTG and other
                    // fields reflect the first resolution, not the current time.
                    if (ourActiveWKST != null)
                    {
                        return ourActiveWKST;
                    }

                    ErrorMessage anErrorMessage = null;
                    string aHostName = null;
                    string anIPAdress = null;
                    DataTable aDataTable = null;

                    // Exactly one row is required. Zero or several rows are treated as an error,
                    // because host name and IP are taken from row 0.
                    if (!SqlServerDriver.ReadCustomTable(new GETMACHINEINFO(), out aDataTable, out anErrorMessage))
                    {
                        throw new ErrorMessageException(anErrorMessage);
                    }

                    if (aDataTable.Rows.Count != 1)
                    {
                        throw new Exception("Error reading connection properties.");
                    }

                    aHostName = aDataTable.Rows[0]["HOSTNAME_TXC"].ToString();
                    anIPAdress = aDataTable.Rows[0]["IPADDRES_TXC"].ToString();
                    aDataTable = null;

                    // The lookup is by host name only; the IP address is refreshed on the stored
                    // row but not used to find it.
                    if (!SqlServerDriver.ReadCustomTable(new FINDMACHINE
                    {
                        INPUT_HOSTNAME_TXC = { Value = aHostName }
                    }, out aDataTable, out anErrorMessage))
                    {
                        throw new ErrorMessageException(anErrorMessage);
                    }
                    
                    // The server clock, not the local clock, is used for LASTACCE_DTG, so the
                    // timestamp is consistent across workstations.
                    DateTime? aServerDate = null;
                    if (!SqlServerDriver.GetServerDate(out aServerDate, out anErrorMessage))
                    {
                        throw new ErrorMessageException(anErrorMessage);
                    }

                    WKST theNewWKST = new WKST();

                    // Esiste già una macchina registrata
                    if (aDataTable.Rows.Count == 1)
                    {
                        // The first column of the FINDMACHINE result is taken as the record id,
                        // and Read then loads the full row.
                        theNewWKST.ID_RGD = aDataTable.Rows[0][0].ToString();
                        if (!theNewWKST.Read(out anErrorMessage))
                        {
                            throw new ErrorMessageException(anErrorMessage);
                        }

                        // When there is no entry assembly, the existing row is read but left
                        // unchanged: version, access time and IP are not refreshed.
                        if (Assembly.GetEntryAssembly() != null)
                        {
                            theNewWKST.VERSMAES_TXC = Assembly.GetEntryAssembly().GetName().Version.ToString();
                            theNewWKST.LASTACCE_DTG = aServerDate;
                            theNewWKST.IPADDRES_TXC = anIPAdress;
                            if (theNewWKST.Update(out anErrorMessage) != UpdateResult.Success)
                            {
                                throw new ErrorMessageException(anErrorMessage);
                            }
                        }
                    }

                    // Non c'è ancora una macchina registrata
                    else if (aDataTable.Rows.Count == 0)
                    {
                        // Crea una macchina
                        theNewWKST.IPADDRES_TXC = anIPAdress;
                        theNewWKST.HOSTNAME_TXC = aHostName;
                        // A new row is still created without an entry assembly; VERSMAES_TXC then
                        // stays null.
                        if (Assembly.GetEntryAssembly() != null)
                        {
                            theNewWKST.VERSMAES_TXC = Assembly.GetEntryAssembly().GetName().Version.ToString();                                   
                        }

                        theNewWKST.LASTACCE_DTG = aServerDate;
                        if (theNewWKST.Create(out anErrorMessage) != CreateResult.Success)
                        {
                            throw new ErrorMessageException(anErrorMessage);
                        }
                    }
                    else
                    {
                        // Two or more rows for one host name stop resolution, and nothing is
                        // cached.
                        throw new Exception("Duplicate machine configuration found.");
                    }

                    // The cache is set only after a successful read, update or create, so any
                    // failure above leaves it null and the next access retries.
                    ourActiveWKST = theNewWKST;

                    return ourActiveWKST;
                }
                catch (Exception anEx)
                {
                    // Every failure is rethrown to the caller; nothing is cached on this path.
                    throw anEx;
                }
            }
        }
    }
}
