/*
 * Extends RECO with file import, a PLCY lookup and record deletion.
 * CreateFileAndFptrFromXmlNodeReferenceFile turns one file-reference XML node into an FPTR row
 * inside the caller's SqlTransaction. If a FILE with the same id is already stored it is reused;
 * otherwise a FILE is created from a Files subfolder beside the XML and its size is added to a
 * counter the caller holds. SaveFileByValore goes the other way and writes a FILE's bytes under a
 * folder named by its id. Both check the paths they build with IsPathInsideFolder before touching
 * the disk, and GarbageGhostRecord deletes the record's RLOG rows and then the record in one
 * transaction.
 */
using Beltevan.SDK.Core.Modules.ARC.Classes;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.DMS.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    public partial class RECO : BoundEntity
    {
        #region Implementation

        /// <summary>
        /// Builds a name from the dash-separated segments of a model number, choosing the layout by
        /// total length. With 23 characters it takes the last three characters of segment 0 plus
        /// segments 3 and 4, so "MSTSYS-PRJ-ERP-SEC-RLOG" gives "SYS_SEC_RLOG". With 20 characters
        /// it joins segments 2, 3 and 4 with underscores. Any other length returns true with an
        /// empty string. Fewer than five segments, or a null input, throws inside the try and
        /// returns false with a null name.
        /// </summary>
        private bool GetNomeTabellaByModelNumber(string theModelNumber, out string theNomeTabella, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                string[] lListaConFormatoModN = theModelNumber.Split('-');

                theNomeTabella = "";

                if (theModelNumber.Length == 23)
                {
                    theNomeTabella += lListaConFormatoModN[0];
                    theNomeTabella = theNomeTabella.Substring(theNomeTabella.Length - 3);
                    theNomeTabella += "_";
                    theNomeTabella += lListaConFormatoModN[3];
                    theNomeTabella += "_";
                    theNomeTabella += lListaConFormatoModN[4];
                }
                else if (theModelNumber.Length == 20)
                {
                    theNomeTabella += lListaConFormatoModN[2];
                    theNomeTabella += "_";
                    theNomeTabella += lListaConFormatoModN[3];
                    theNomeTabella += "_";
                    theNomeTabella += lListaConFormatoModN[4];
                }

                return true;
            }
            catch (Exception lException)
            {
                theErrorMessage = new ErrorMessage(lException);
                theNomeTabella = null;
                return false;
            }
        }

        private static bool IsPathInsideFolder(string theFolderPath, string thePath)
        {
            // Both sides are made absolute, so ".." parts are resolved before comparing. Trimming
            // and then appending exactly one separator stops a sibling such as C:\data2 from
            // matching the folder C:\data, and makes the folder itself count as outside. The
            // comparison ignores case.
            string lFolderFullPath = Path.GetFullPath(theFolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string lFullPath = Path.GetFullPath(thePath);
            return lFullPath.StartsWith(lFolderFullPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes theFILE's bytes to theFolderPathFiles\&lt;ID_RGD
        /// upper-cased&gt;\&lt;NOME_TXG&gt;, creating both folders as needed and overwriting any
        /// file already there. Any failure, including a name that escapes the id folder, returns
        /// false with the exception wrapped in theErrorMessage.
        /// </summary>
        private bool SaveFileByValore(string theFolderPathFiles, FILE theFILE, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (!Directory.Exists(theFolderPathFiles))
                {
                    Directory.CreateDirectory(theFolderPathFiles);
                }

                if (Directory.Exists(theFolderPathFiles))
                {
                    string lPathFolderFile = Path.Combine(theFolderPathFiles, theFILE.ID_RGD.ToString().ToUpper());
                    if (!Directory.Exists(lPathFolderFile))
                    {
                        Directory.CreateDirectory(lPathFolderFile);
                    }

                    if (Directory.Exists(lPathFolderFile))
                    {
                        byte[] lFileTMP = null;
                        if (!theFILE.Open(out lFileTMP, out theErrorMessage))
                        { throw new ErrorMessageException(theErrorMessage); }

                        string lPathFile = Path.Combine(lPathFolderFile, theFILE.NOME_TXG);
                        // Path.Combine returns NOME_TXG alone when it is rooted, and ".." segments
                        // can climb upward; either case fails this check, so nothing is written.
                        if (!IsPathInsideFolder(lPathFolderFile, lPathFile))
                        { throw new ArgumentException("Invalid file name: " + theFILE.NOME_TXG); }

                        File.WriteAllBytes(lPathFile, lFileTMP);
                    }
                }

                return true;
            }
            catch (Exception lException)
            {
                theErrorMessage = new ErrorMessage(lException);
                return false;
            }
        }

        /// <summary>
        /// Expects a reference node with an Id attribute and optional Role, Index and Note
        /// attributes, holding a File child with Id, Name, Size and Date attributes (Hash is
        /// optional). A missing required attribute or child raises an exception that ends as a
        /// false return. Ids are upper-cased before use, and rows are written through
        /// theSqlTransaction, so the caller decides whether they are committed.
        /// </summary>
        private bool CreateFileAndFptrFromXmlNodeReferenceFile(SqlTransaction theSqlTransaction, XmlNode theXmlNodeFileReference, string theIdIdentity,
                                                               string theXmlFolderPath, ref long theFILEsTotalBytesDimensions, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                string lFileReference_Id = null;
                string lFileReference_Role = null;
                long lFileReference_Index = 0;
                string lFileReference_Note = null;

                FPTR lFPTR = null;
                string lFile_Id = null;
                string lFile_Name = null;
                long lFile_Size = 0;
                DateTime lFile_Date = DateTime.MinValue;
                string lFile_Hash = null;

                lFileReference_Id = theXmlNodeFileReference.Attributes["Id"].Value.ToUpper();
                if (theXmlNodeFileReference.Attributes["Role"] != null)
                { lFileReference_Role = theXmlNodeFileReference.Attributes["Role"].Value.ToUpper(); }
                if (theXmlNodeFileReference.Attributes["Index"] != null)
                { lFileReference_Index = Convert.ToInt64(theXmlNodeFileReference.Attributes["Index"].Value); }
                if (theXmlNodeFileReference.Attributes["Note"] != null && theXmlNodeFileReference.Attributes["Note"].Value != "")
                { lFileReference_Note = theXmlNodeFileReference.Attributes["Note"].Value.ToString(); }

                XmlNode lXmlNodeFile = theXmlNodeFileReference.SelectSingleNode("File");
                lFile_Id = lXmlNodeFile.Attributes["Id"].Value.ToUpper();
                lFile_Name = lXmlNodeFile.Attributes["Name"].Value.ToString();
                lFile_Size = Convert.ToInt64(lXmlNodeFile.Attributes["Size"].Value);
                lFile_Date = Convert.ToDateTime(lXmlNodeFile.Attributes["Date"].Value);
                if (lXmlNodeFile.Attributes["Hash"] != null && lXmlNodeFile.Attributes["Hash"].Value != "")
                { lFile_Hash = lXmlNodeFile.Attributes["Hash"].Value.ToString(); }

                DataTable lDataTable_FILEs = null;
                FINDFILEBYID lFINDFILEBYID = new FINDFILEBYID();
                lFINDFILEBYID.INPUT_ID_FILE.Value = lFile_Id;
                if (!SqlServerDriver.ReadCustomTable(lFINDFILEBYID, theSqlTransaction, out lDataTable_FILEs, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                lFPTR = new FPTR();
                lFPTR.ID_RGD = lFileReference_Id;
                lFPTR.RUOLO_TXC = lFileReference_Role;
                lFPTR.NOTE_TXG = lFileReference_Note;
                lFPTR.INDEX_ING = lFileReference_Index;
                lFPTR.CMPONOME_TXC = null;

                lFPTR.IDENTITY_UID = theIdIdentity;


                // An empty result means the file is not stored yet and must be imported from disk;
                // any row means only the pointer is needed.
                if (lDataTable_FILEs.Rows.Count == 0)
                {
                    string lFilesFolderPath = Path.Combine(theXmlFolderPath, "Files");
                    string lFilePath = Path.Combine(lFilesFolderPath, lFile_Id);
                    lFilePath = Path.Combine(lFilePath, lFile_Name);
                    if (!IsPathInsideFolder(lFilesFolderPath, lFilePath))
                    { throw new ArgumentException("Invalid file reference: " + lFile_Id + " " + lFile_Name); }

                    FILE lFILE = new FILE();
                    if (!lFILE.Create(lFilePath, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }
                    // Only newly imported files add to the running total. For example, two new
                    // files of 1000 and 500 bytes raise theFILEsTotalBytesDimensions by 1500,
                    // while a reused file adds nothing.
                    theFILEsTotalBytesDimensions += lFILE.DIMENS_ING;

                    lFPTR.IDFILE_UID = lFILE.ID_RGD;
                    if (lFPTR.CreateRaw(theSqlTransaction, out theErrorMessage) != CreateResult.Success)
                    { throw new ErrorMessageException(theErrorMessage); }
                }
                else
                {
                    lFPTR.IDFILE_UID = lFile_Id;

                    if (lFPTR.CreateRaw(theSqlTransaction, out theErrorMessage) != CreateResult.Success)
                    { throw new ErrorMessageException(theErrorMessage); }
                }


                return true;
            }
            catch (Exception lException)
            {
                theErrorMessage = new ErrorMessage(lException);
                return false;
            }
        }
        #endregion

        #region Interface

        /// <summary>
        /// Fills theListaTipi with one pair per row returned by SEC_GETPOLICYARCHIVIAZIONERECORD
        /// for this record's SCHDMODN_TXG. Each key is the PLCY's ID_RGD as a string and each value
        /// is its NOME_TXG. An empty result gives an empty list and true, and theDefaultValue stays
        /// null on every path.
        /// </summary>
        public bool UIGetListaPolicyArchiviazione(object theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaTipi = new List<KeyValuePair<object, string>>();

                System.Data.DataTable lDataTable = new System.Data.DataTable();

                List<System.Data.SqlClient.SqlParameter> lListaParametriCustomSelect = new List<System.Data.SqlClient.SqlParameter>();
                lListaParametriCustomSelect.Add(new System.Data.SqlClient.SqlParameter("@MODEL_NUMBER", this.SCHDMODN_TXG));

                if (!SqlServerDriver.ReadCustomTable("SEC_GETPOLICYARCHIVIAZIONERECORD", lListaParametriCustomSelect, out lDataTable, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                foreach (System.Data.DataRow row in lDataTable.Rows)
                {
                    PLCY lPLCY = new PLCY();
                    lPLCY.LoadFromDataRow(row);
                    string lItemName = lPLCY.NOME_TXG;
                    theListaTipi.Add(new KeyValuePair<object, string>(lPLCY.ID_RGD.ToString(), lItemName));
                }

                return true;
            }
            catch (Exception lException)
            {
                theErrorMessage = new ErrorMessage(lException);
                theListaTipi = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion

        #region Save Methods

        #endregion

        #region Methods

        /// <summary>
        /// Deletes this record and every RLOG row whose IDRECORD_UID points to it. The RLOG rows
        /// are removed first, since RLOG declares RECO as its parent through that field.
        /// </summary>
        public bool GarbageGhostRecord(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                System.Data.SqlClient.SqlTransaction lSqlTransaction = theSqlTransaction;

                // Without a transaction passed in, the method opens its own and commits or rolls
                // it back itself. With one passed in, both deletes join it and committing is left
                // to the caller.
                if (theSqlTransaction == null)
                    lSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    RLOG lDeleteRLOG = new RLOG();

                    if (!lDeleteRLOG.Delete(lSqlTransaction, new BoundEntity.ParentReference(this, "IDRECORD_UID"), out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    if (!this.Delete(lSqlTransaction, null, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(lSqlTransaction);
                }
                catch (Exception lException)
                {
                    // Only a transaction this method owns is rolled back, which leaves a caller's
                    // transaction for the caller to handle. The rethrow lets the outer catch turn
                    // the exception into theErrorMessage and a false return.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(lSqlTransaction);

                    throw lException;
                }

                return true;
            }
            catch (Exception lException)
            {
                theErrorMessage = new ErrorMessage(lException);
                return false;
            }
        }

        #endregion
    }
}
