/*
 * Maps one row of table MDL_PSW_KBAS through attribute-bound public fields and adds the checks and
 * side effects that the base entity's hooks run around create, update and delete. Before a create
 * or update, both hooks read the entry and exit VERS rows and reject an entry version above the
 * exit version. They then either fill a zero NUMERO_ING from the PSW_GETLASTKBNUMBER procedure or
 * reject a number already held by another row. Before a delete, the dependent KTXT, KBKB, KBVE and
 * KBFU rows are removed inside the caller's transaction. The remaining methods read a row by
 * number, list linked FPTR files, build a summary line and supply PROF choices for a UI list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.IO.Compression;
using System.Drawing.Imaging;
using System.Linq.Expressions;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Management;
using System.ServiceModel;
using System.Security.Cryptography;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.CMS.Classes;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    /// <summary>
    /// Every method here wraps its body in a try whose catch takes any Exception. An
    /// ErrorMessageException thrown after a failed read therefore comes back to the caller as a
    /// false return with an ErrorMessage, never as an exception.
    /// </summary>
    [TableBinding("MDL_PSW_KBAS", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-KBAS")]
    public class KBAS : BoundEntity
    {
        #region FIELDS BINDINGS

        /// <summary>
        /// Exit version of the pair. It may be null, and then OnBeforeCreate and OnBeforeUpdate
        /// skip the version-order check entirely.
        /// </summary>
        [FieldBinding("IDVERSUS_UID", null, true, true, "Id Versione di Uscita")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(VERS))]
        [PartNumber("UN8376HD")]
        public string IDVERSUS_UID;

        /// <summary>
        /// Entry version, read by the create and update hooks. When both IDs are set, its
        /// major.minor must not exceed that of IDVERSUS_UID.
        /// </summary>
        [FieldBinding("IDVERSEN_UID", null, true, true, "Id Versione di Entrata")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(VERS))]
        [PartNumber("UN7376HD")]
        public string IDVERSEN_UID;

        [FieldBinding("IDKSTA___UID", null, true, true, "Id Stato di Knowledge Base")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(KSTA))]
        [PartNumber("RN6376BD")]
        public string IDKSTA_UID;

        /// <summary>
        /// GetSummary reads the PROJ row with this ID to append its name. If that read fails, the
        /// whole summary fails.
        /// </summary>
        [FieldBinding("IDPROGET_UID", null, false, false, "Id Progetto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PROJ))]
        [PartNumber("RN4376BD")]
        public string IDPROGET_UID;

        /// <summary>
        /// KTXT.OnBeforeCreate follows this ID to the KTIP row whose TTXT texts supply a default
        /// body for new texts.
        /// </summary>
        [FieldBinding("IDKTIP___UID", null, true, true, "Id Tipo di Knowledge Base")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(KTIP))]
        [PartNumber("RN5376BD")]
        public string IDKTIP_UID;

        [FieldBinding("IDPROF___UID", null, true, true, "Id Profilo documentazione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PROF))]
        [PartNumber("RN8396ED")]
        public string IDPROF_UID;

        /// <summary>
        /// GETDATE() is the SQL Server current date-and-time function, given here as the binding's
        /// default.
        /// </summary>
        [FieldBinding("DATA_____DTC", "GETDATE()", true, true, "Data")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("RN7376BD")]
        public DateTime? DATA_DTC;

        /// <summary>
        /// Zero means "assign automatically": the create and update hooks replace it with the
        /// PSW_GETLASTKBNUMBER result. Any other value must not already be held by another row.
        /// GetSummary shows it and ReadByNumber searches by it.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, true, true, "Numero")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("RN1376BD")]
        public long NUMERO_ING;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("MN7376HD")]
        public string TESTO_TXX;

        [FieldBinding("DATACMST_DTC", null, true, false, "Data Cambio Stato")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("RN3376BD")]
        public DateTime? DATACMST_DTC;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("MN6376HD")]
        public string NOME_TXG;

        [FieldBinding("ABSTRACT_TXX", null, true, true, "Abstract")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("UN5376HD")]
        public string ABSTRACT_TXX;

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Builds the display line from this row's number and name plus the name of its project,
        /// which is read within the caller's transaction. Example: NUMERO_ING 42, NOME_TXG "Setup"
        /// and project name "Alpha" give "N. 000042 - Setup (Alpha)". The "000000" format pads to
        /// six digits and prints longer numbers in full.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                // Lettura del progetto
                PROJ aP = new PROJ();
                aP.ID_RGD = this.IDPROGET_UID;
                if (!aP.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                }

                // Il summary comprende il numero e il nome del KB e il nome del progetto
                theSummaryText = "N. " + this.NUMERO_ING.ToString("000000") + " - " + this.NOME_TXG + " (" + aP.NOME_TXG + ")";

                // On success theErrorMessage keeps whatever the PROJ read left in it.
                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                theSummaryText = "";
                return false;
            }
        }

        #endregion

        #region VERSIONS TOOLS

        /// <summary>
        /// Runs before a new row is written. It validates the version pair, settles NUMERO_ING, and
        /// then hands over to the base hook, whose result becomes this one's. A validation failure
        /// is reported by returning false with a message, without throwing, and that return is what
        /// stops the create.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Leggo le versioni e verifico che la versione di entrata non sia maggiore di quella di uscita
                VERS versioneDiEntrata = null;
                VERS versioneDiUscita = null;

                // A null ID skips the read and leaves that version null, which disables the order
                // check below.
                if (this.IDVERSEN_UID != null)
                {
                    versioneDiEntrata = new VERS();
                    versioneDiEntrata.ID_RGD = this.IDVERSEN_UID;
                    if (!versioneDiEntrata.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                    }
                }

                if (this.IDVERSUS_UID != null)
                {
                    versioneDiUscita = new VERS();
                    versioneDiUscita.ID_RGD = this.IDVERSUS_UID;
                    if (!versioneDiUscita.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                    }
                }

                if (versioneDiEntrata != null && versioneDiUscita != null)
                {
                    // Packs major and minor into one comparable number. Entry 2.5 gives 2000000005
                    // and exit 2.10 gives 2000000010, so the pair passes. Entry 3.0 (3000000000)
                    // against exit 2.999 (2000000999) is rejected. This ordering holds only while
                    // MINOR_ING stays below 1000000000.
                    long majMin1 = versioneDiEntrata.MAJOR_ING * 1000000000 + versioneDiEntrata.MINOR_ING;
                    long majMin2 = versioneDiUscita.MAJOR_ING * 1000000000 + versioneDiUscita.MINOR_ING;
                    // Equal versions pass; only a strictly greater entry version is refused.
                    if (majMin1 > majMin2)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! La Versione di Entrata non può essere maggiore della Versione di uscita e viceversa.");
                        return false;
                    }
                }

                // Attribuisco il numero al KB se è zero.Calcolo il Numero di KB
                if (this.NUMERO_ING == 0)
                {
                    long theLastKBNumber = 0;
                    // The procedure's first cell is copied into NUMERO_ING as returned, with no
                    // further arithmetic here.
                    if (!GetLastKBNumber(theSqlTransaction, out theLastKBNumber, out theErrorMessage))
                    {
                        throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                    }
                    this.NUMERO_ING = theLastKBNumber;
                }
                else
                {
                    KBAS aKBAS = new KBAS();
                    DataTable i_oDT_KBAS = new DataTable();
                    // Rows are read with an empty parent reference and each number is compared.
                    // Unlike the update hook, no row is excluded, so any stored row with the same
                    // number refuses the create.
                    if (!aKBAS.Read(new BoundEntity.ParentReference(null, null), i_oDT_KBAS, theSqlTransaction, out theErrorMessage))
                    {
                        throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow aRow in i_oDT_KBAS.Rows)
                    {
                        aKBAS = new KBAS();
                        aKBAS.LoadFromDataRow(aRow);

                        if (aKBAS.NUMERO_ING == this.NUMERO_ING)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare il KB con questo Numero perché ne esiste già uno uguale. Se si vuole attribuire un Numero in automatico occorre impostare il campo Numero a zero.");
                            return false;
                        }

                    }
                }

                // Reached only after both checks pass; the base hook's result is the final answer.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);

            }
            catch (Exception Ex)
            {
                theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(Ex);
                return false;
            }
        }

        /// <summary>
        /// Applies the same version and number checks as OnBeforeCreate before an existing row is
        /// rewritten. A zero number is renumbered here too, so setting the number to zero on update
        /// reassigns it from the procedure.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Leggo le versioni e verifico che la versione di entrata non sia maggiore di quella di uscita
                VERS versioneDiEntrata = null;
                VERS versioneDiUscita = null;

                if (this.IDVERSEN_UID != null)
                {
                    versioneDiEntrata = new VERS();
                    versioneDiEntrata.ID_RGD = this.IDVERSEN_UID;
                    if (!versioneDiEntrata.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                    }
                }

                if (this.IDVERSUS_UID != null)
                {
                    versioneDiUscita = new VERS();
                    versioneDiUscita.ID_RGD = this.IDVERSUS_UID;
                    if (!versioneDiUscita.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                    }
                }

                if (versioneDiEntrata != null && versioneDiUscita != null)
                {
                    long majMin1 = versioneDiEntrata.MAJOR_ING * 1000000000 + versioneDiEntrata.MINOR_ING;
                    long majMin2 = versioneDiUscita.MAJOR_ING * 1000000000 + versioneDiUscita.MINOR_ING;
                    if (majMin1 > majMin2)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! La Versione di Entrata non può essere maggiore della Versione di uscita e viceversa.");
                        return false;
                    }
                }

                // Attribuisco il numero al KB se è zero. Calcolo il Numero di KB
                if (this.NUMERO_ING == 0)
                {
                    long theLastKBNumber = 0;
                    if (!GetLastKBNumber(theSqlTransaction, out theLastKBNumber, out theErrorMessage))
                    {
                        throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                    }
                    this.NUMERO_ING = theLastKBNumber;
                }
                else
                {
                    KBAS aKBAS = new KBAS();
                    DataTable i_oDT_KBAS = new DataTable();
                    if (!aKBAS.Read(new BoundEntity.ParentReference(null, null), i_oDT_KBAS, theSqlTransaction, out theErrorMessage))
                    {
                        throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow aRow in i_oDT_KBAS.Rows)
                    {
                        aKBAS = new KBAS();
                        aKBAS.LoadFromDataRow(aRow);

                        // The record's own row is skipped by a case-insensitive ID match, so
                        // keeping an unchanged number is not treated as a duplicate.
                        if ((aKBAS.ID_RGD.ToLower() != this.ID_RGD.ToLower()) && aKBAS.NUMERO_ING == this.NUMERO_ING)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile aggiornare il KB con questo Numero perché ne esiste già uno uguale. Se si vuole attribuire un Numero in automatico occorre impostare il campo Numero a zero.");
                            return false;
                        }
                    }
                }

                // Reached only after both checks pass; the base hook decides the final result.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception Ex)
            {
                theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(Ex);
                return false;
            }
        }

        /// <summary>
        /// Removes the child rows that point at this record through IDKBAS___UID, in the order
        /// KTXT, KBKB, KBVE, KBFU, all within the caller's transaction. The first delete that fails
        /// throws, and the catch turns it into false. The deletes after it are then not attempted.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                KTXT aKTXT = new KTXT();
                if(!aKTXT.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDKBAS___UID"), out theErrorMessage))
                {
                    throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                }

                KBKB aKBKB = new KBKB();
                if(!aKBKB.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDKBAS___UID"), out theErrorMessage))
                {
                    throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                }

                KBVE aKBVE = new KBVE();
                if (!aKBVE.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDKBAS___UID"), out theErrorMessage))
                {
                    throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                }

                KBFU aKBFU = new KBFU();
                if (!aKBFU.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDKBAS___UID"), out theErrorMessage))
                {
                    throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                }

                // Returns true once all four deletes have succeeded.
                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(Ex);
                return false;
            }
        }

        /// <summary>
        /// Runs PSW_GETLASTKBNUMBER in the given transaction with no parameters and returns the
        /// first column of its first row. An empty result makes Rows[0] throw. A cell that is not a
        /// boxed long, such as DBNull or an int, makes the unboxing cast throw. Both cases end in
        /// the catch with 0 and false.
        /// </summary>
        private bool GetLastKBNumber(SqlTransaction theSqlTransaction, out long theLastKBNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable dt = null;

                // Legge il numero di KB
                if (!SqlServerDriver.ReadCustomTable(
                                                        "PSW_GETLASTKBNUMBER",
                                                        new List<SqlParameter>(),
                                                        theSqlTransaction,
                                                        out dt,
                                                        out theErrorMessage))
                {
                    throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                }

                theLastKBNumber = (long)dt.Rows[0][0];

                return true;

            }
            catch (Exception Ex)
            {
                theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(Ex);
                theLastKBNumber = 0;
                return false;
            }
        }

        #endregion

        #region PUBLIC TOOLS
        public bool GetFilesRisorse(out List<FPTR> theFiles, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> Params = new List<SqlParameter>();
                Params.Add(new SqlParameter("@ID_KB", this.ID_RGD));
                DataTable theDataTable = new DataTable();

                if (!SqlServerDriver.ReadCustomTable(
                                                        "PSW_GETFILESRISORSEKB",
                                                        Params,
                                                        out theDataTable,
                                                        out theErrorMessage
                    ))
                {
                    throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                }

                theFiles = new List<FPTR>();
                for (int i = 0; i < theDataTable.Rows.Count; i++)
                {
                    FPTR aFPTR = new FPTR();
                    aFPTR.LoadFromDataRow(theDataTable.Rows[i]);
                    theFiles.Add(aFPTR);
                }

                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                theFiles = null;
                return false;
            }
        }

        public bool ReadByNumber(long theKBNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> Params = new List<SqlParameter>();
                Params.Add(new SqlParameter("@NUMERO", theKBNumber));
                DataTable theDataTable = new DataTable();

                if (!SqlServerDriver.ReadCustomTable(
                                                        "PSW_GETKBBYCODICE",
                                                        Params,
                                                        out theDataTable,
                                                        out theErrorMessage
                    ))
                {
                    throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                }

                // Only a result of exactly one row is loaded. Zero or several rows still return
                // true and leave every field as it was, so a true return does not by itself mean a
                // row was found.
                if (theDataTable.Rows.Count == 1)
                {
                    LoadFromDataRow(theDataTable.Rows[0]);
                }


                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                return false;
            }
        }
        #endregion

        #region UI TOOLS

        /// <summary>
        /// Builds one pair of ID_RGD and NOME_TXG for each PROF row read with an empty parent
        /// reference, in read order, for a UI list. theDefaultValue is null on every path.
        /// </summary>
        public bool UIGetListaProfili(object theCustomData, SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaProfili, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDefaultValue = null;
                theErrorMessage = null;

                theListaProfili = new List<KeyValuePair<object, string>>();

                PROF aPROF = new PROF();
                DataTable dt = new DataTable();

                // Legge tutto
                if (!aPROF.Read(new BoundEntity.ParentReference(null, null), dt, out theErrorMessage))
                {
                    throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow dr in dt.Rows)
                {
                    aPROF = new PROF();
                    aPROF.LoadFromDataRow(dr);

                    theListaProfili.Add(new KeyValuePair<object, string>(aPROF.ID_RGD, aPROF.NOME_TXG));
                }

                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                theListaProfili = null;
                theDefaultValue = null;
                return false;
            }
        }

        #endregion
    }

}
