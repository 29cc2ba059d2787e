/*
 * Represents a language record with optional links to an INFO and a GRUP record, identified by its
 * CODICE_TXG code. Both lookups run the GETCULTUREBYCODICE query with a code and accept the answer
 * only when exactly one row comes back. GetCulture then loads the full entity; GetCultureId
 * returns just the key.
 */
using Beltevan.SDK.Core.Modules.CMS.Queries;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    /// <summary>Beltevan - Classe CMS_CULT - CULT - Lingue
    /// </summary>
    [TableBinding("MDL_CMS_CULT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-CULT")]

    public class CULT:BoundEntity
    {
		/// <summary>Id Informativa Privacy</summary>
        [FieldBinding("IDINFO___UID", null, true, true, "Id Informativa Privacy")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(INFO))]
        [PartNumber("AN2376ID")]
        public string IDINFO_UID;
        
		/// <summary>Id Gruppo dei Contatti</summary>
        [FieldBinding("IDGRUP___UID", null, true, true, "Id Gruppo dei Contatti")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(GRUP))]
        [PartNumber("AN3376ID")]
        public string IDGRUP_UID;
        
		/// <summary>Codice</summary>
        [FieldBinding("CODICE___TXG", null, false, true, "Codice")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("GN7366ID")]
        public string CODICE_TXG;
        
        /// <summary>
        /// Static lookup that returns true with theCULT null when no single match exists, so
        /// callers must check theCULT as well as the return value.
        /// </summary>
        public static bool GetCulture(string theCultureCode, out CULT theCULT, out ErrorMessage theErrorMessage)
        {
            try
            {
                theCULT = null;

                GETCULTUREBYCODICE aGETCULTUREBYCODICE = new GETCULTUREBYCODICE();
                aGETCULTUREBYCODICE.INPUT_CODICE.Value = theCultureCode;
                DataTable aDataTable;
                if (!SqlServerDriver.ReadCustomTable(aGETCULTUREBYCODICE, out aDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Zero rows and several rows are both treated as not found rather than as errors.
                if (aDataTable.Rows.Count == 1)
                {
                    theCULT = new CULT();
                    theCULT.ID_RGD = aDataTable.Rows[0]["ID_______RGD"].ToString();
                    // The query supplies only the key; Read then loads every field of the matched
                    // record.
                    if (!theCULT.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theCULT = null;
                return false;
            }
        }

        /// <summary>
        /// Uses no instance state despite being an instance method; unlike GetCulture, a missing
        /// code is reported as a failure.
        /// </summary>
        public bool GetCultureId( string theCultureCode, out string theId, out ErrorMessage theErrorMessage)
        {
            try
            {
                GETCULTUREBYCODICE aGETCULTUREBYCODICE = new GETCULTUREBYCODICE();
                aGETCULTUREBYCODICE.INPUT_CODICE.Value = theCultureCode;
                DataTable aDataTable;
                if (!SqlServerDriver.ReadCustomTable(aGETCULTUREBYCODICE, out aDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Both zero and multiple matches return false with the same message, so an
                // ambiguous code cannot pick an arbitrary row.
                if(aDataTable.Rows.Count != 1)
                {
                    theErrorMessage = new ErrorMessage("Culture non disponibile");
                    theId = null;
                    return false;
                }

                // The key is taken from the ID_______RGD column of the single row and returned as
                // a string.
                theId = aDataTable.Rows[0]["ID_______RGD"].ToString();

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theId = null;
                return false;
            }
        }

    }
}
