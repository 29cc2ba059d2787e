/*
 * Maps document class rows of SYS_DMS_CLDC onto public fields through binding attributes, and
 * overrides the base entity's summary and before-create/before-update hooks. APIList answers a
 * service request with one joined query over headings, folders, documents, their current state and
 * classes. It returns the distinct active classes whose documents sit under the requested heading
 * (and optional folder) in a state named 'PUBBLICATO'. Both before-save hooks share one rule:
 * REPAUTOM_SNG is cleared when TIPO_ING is 1. Updates are also refused for system classes, and
 * UIGetListaTipologie supplies the fixed choices for TIPO_ING.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.DMS.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.API;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    /// <summary>
    /// Each field below maps to the column named in its FieldBinding; the field names drop the
    /// underscore padding of the column names, so NOME_____TXG becomes NOME_TXG.
    /// </summary>
    [TableBinding("SYS_DMS_CLDC", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-CLDC")]
    public class CLDC : BoundEntity
    {
        /// <summary>
        /// Printed by GetSummary; APIList also sorts the returned classes by this column and copies
        /// it into each entry's name.
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("QN3366ID")]
        public string NOME_TXG;

        [FieldBinding("PRESEWIN_TXC", null, true, true, "Presentazione Windows")]
        [FieldRuleString(0, 1000, null, false, null)]
        [PartNumber("QN5366ID")]
        public string PRESEWIN_TXC;

        /// <summary>
        /// Takes one of the values offered by UIGetListaTipologie, 1 or 2; when it is 1, both
        /// before-save hooks force REPAUTOM_SNG to false.
        /// </summary>
        [FieldBinding("TIPO_____ING", null, false, true, "Tipologia")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("SN4366VD")]
        public long TIPO_ING;

        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0L)]
        [PartNumber("QN6366ID")]
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// Can stay true only when TIPO_ING is not 1; a true value on a TIPO_ING 1 class is
        /// overwritten with false before insert or update.
        /// </summary>
        [FieldBinding("REPAUTOM_SNG", null, true, true, "Generazione automatica del Report")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("MN1376HD")]
        public bool REPAUTOM_SNG;

        [FieldBinding("OCRSCONN_TXG", null, true, true, "Stringa di connessione OCR")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("KN4366MD")]
        public string OCRSCONN_TXG;

        /// <summary>
        /// APIList returns only classes whose ATTIVA___SNG column is 1.
        /// </summary>
        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("PN9366ID")]
        public bool ATTIVA_SNG;

        [FieldBinding("PRESEWEB_TXC", null, true, true, "Presentazione Web")]
        [FieldRuleString(0, 1000, null, false, null)]
        [PartNumber("QN4366ID")]
        public string PRESEWEB_TXC;

        [FieldBinding("LKSTRCON_TXG", null, true, true, "Stringa di connessione lookup")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("MN8366LD")]
        public string LKSTRCON_TXG;

        [FieldBinding("LKTABELL_TXG", null, true, true, "Procedura lookup")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("MN9366LD")]
        public string LKTABELL_TXG;

        /// <summary>
        /// When set, OnBeforeUpdate rejects every update of the row; OnBeforeCreate does not look
        /// at this flag.
        /// </summary>
        [FieldBinding("CLDISIST_SNG", null, false, false, "Classe di Sistema")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("YN8366ID")]
        public bool CLDISIST_SNG;

        [FieldBinding("OCRPROC__TXG", null, true, true, "Procedura OCR")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("KN5366MD")]
        public string OCRPROC_TXG;

        /// <summary>
        /// Returned as the class code by APIList and shown in the GetSummary text.
        /// </summary>
        [FieldBinding("CODICE___TXG", null, false, true, "Codice")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("QN0366ID")]
        public string CODICE_TXG;

        [FieldBinding("REGAUFAS_TXG", null, true, true, "Regola di Autofascicolazione")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("MN7366LD")]
        public string REGAUFAS_TXG;

        #region parametri interfaccia service

        /// <summary>
        /// One entry of the API result: code is filled from CODICE___TXG and name from NOME_____TXG
        /// of the matched class.
        /// </summary>
        [Serializable]
        public class documentClass
        {
            public string code { get; set; }
            public string name { get; set; }
        }

        /// <summary>
        /// heading must equal the full heading path built in the query's WHERE clause. folder, when
        /// non-empty, further restricts matches to folders with that code.
        /// </summary>
        [Serializable]
        public class listInputParams
        {
            public string heading { get; set; }

            public string folder { get; set; }

        }

        [Serializable]
        public class listOutput
        {
            public List<documentClass> classes { get; set; }
        }

        /// <summary>
        /// Lists the active document classes that have at least one document filed in a folder
        /// under the given heading and whose current state is named 'PUBBLICATO'. Returns false with an
        /// error message on ordinary failures; API exceptions are rethrown to the central handler.
        /// </summary>
        public bool APIList(APIRequestContext theAPIRequestContext, listInputParams theListInputParams, out listOutput theListOutput, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The output is created before the query, so a successful read with no matching
                // rows returns an empty list, not null.
                theListOutput = new listOutput();
                theListOutput.classes = new List<documentClass>();


                DataTable documentClassesTable = new DataTable();
                List<System.Data.SqlClient.SqlParameter> sqlParametersSource = new List<System.Data.SqlClient.SqlParameter>();

                // The heading is bound every time because the WHERE clause refers to @HEADING
                // unconditionally.
                sqlParametersSource.Add(SqlServerDriver.GetTypedParameter("@HEADING", theListInputParams.heading));

                string documentClassesTableSource = "";
                // The joins produce one row per filed document. DISTINCT collapses them, so a
                // class with many published documents under the heading is listed once.
                documentClassesTableSource += "SELECT DISTINCT";
                documentClassesTableSource += " SYS_DMS_CLDC.CODICE___TXG AS CLASSCODE,";
                documentClassesTableSource += " SYS_DMS_CLDC.NOME_____TXG AS CLASSNAME";
                documentClassesTableSource += " FROM";
                documentClassesTableSource += " SYS_DMS_TITL";
                documentClassesTableSource += " INNER JOIN";
                // These are all inner joins, so a class is listed only if the whole chain exists.
                // A heading with no folders, or folders with no documents in the required state,
                // yields no rows.
                documentClassesTableSource += " SYS_DMS_FASC ON SYS_DMS_TITL.ID_______RGD = SYS_DMS_FASC.IDTITOLO_UID";
                documentClassesTableSource += " INNER JOIN";
                documentClassesTableSource += " SYS_DMS_FADO ON SYS_DMS_FASC.ID_______RGD = SYS_DMS_FADO.IDFASCIC_UID";
                documentClassesTableSource += " INNER JOIN";
                documentClassesTableSource += " SYS_DMS_GSDC ON SYS_DMS_FADO.IDDOCUM__UID = SYS_DMS_GSDC.ID_______RGD";
                documentClassesTableSource += " INNER JOIN";
                documentClassesTableSource += " SYS_DMS_CLDC ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC.ID_______RGD";
                documentClassesTableSource += " INNER JOIN";
                documentClassesTableSource += " SYS_DMS_STCL ON SYS_DMS_GSDC.IDULTSTA_UID = SYS_DMS_STCL.ID_______RGD";
                documentClassesTableSource += " INNER JOIN";
                documentClassesTableSource += " SYS_DMS_STTO ON SYS_DMS_STCL.IDSTAGEN_UID  = SYS_DMS_STTO.ID_______RGD";
                documentClassesTableSource += " WHERE";
                // The stored path gets a trailing backslash, doubled backslashes are collapsed,
                // and the heading code is appended. For example, PERCORSO 'A\B' gives 'A\B\' + 'C'
                // = 'A\B\C'. PERCORSO 'A\B\' gives 'A\B\\', which collapses to 'A\B\', so it also
                // ends as 'A\B\C'.
                documentClassesTableSource += " REPLACE(SYS_DMS_TITL.PERCORSO_TXG + '\\', '\\\\', '\\') + SYS_DMS_TITL.CODICE___TXG = @HEADING";

                // Null and empty folder are treated alike: the filter is left out, and every
                // folder under the heading counts.
                if (theListInputParams.folder != null && theListInputParams.folder != "")
                {
                    sqlParametersSource.Add(new System.Data.SqlClient.SqlParameter("@FOLDER", theListInputParams.folder));
                    documentClassesTableSource += " AND";
                    documentClassesTableSource += " SYS_DMS_FASC.CODICE___TXG = @FOLDER";
                }

                // These conditions follow the optional folder filter, so the AND chain is well
                // formed whether or not that filter was added.
                documentClassesTableSource += " AND";
                documentClassesTableSource += " SYS_DMS_CLDC.ATTIVA___SNG = 1";
                documentClassesTableSource += " AND";
                // The state is matched by its literal name. Documents in any state not named
                // exactly 'PUBBLICATO' do not make their class appear.
                documentClassesTableSource += " SYS_DMS_STTO.NOME_____TXG = 'PUBBLICATO'";
                documentClassesTableSource += " ORDER BY";
                documentClassesTableSource += " SYS_DMS_CLDC.NOME_____TXG";

                // A failed read is thrown so that it leaves through the catch blocks below. There
                // it becomes a false return with a new ErrorMessage, unless the exception is an
                // APIExceptionBase.
                if (!SqlServerDriver.ReadCustomTable(documentClassesTableSource, sqlParametersSource, out documentClassesTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow theRow in documentClassesTable.Rows)
                {
                    // Values are converted with ToString, so a DBNull code or name becomes an
                    // empty string rather than null.
                    theListOutput.classes.Add(new documentClass { code = theRow["CLASSCODE"].ToString(), name = theRow["CLASSNAME"].ToString() });
                }
                return true;
            }
            catch (APIExceptionBase ex)
            {
                //rilancio l'eccezione per l'elaborazione centrale
                throw ex;
            }
            catch (Exception ex)
            {
                // Any failure not derived from APIExceptionBase, including a failed read, is
                // reported through the return value, and the output is set to null.
                theErrorMessage = new ErrorMessage(ex);
                theListOutput = null;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Testo di riepilogo della classe documentale
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theSummaryText"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Null fields concatenate as empty text. Name 'Fatture' with code 'FAT' gives
                // 'Fatture (Codice: FAT)'; with both null the text is ' (Codice: )'.
                theSummaryText = NOME_TXG + " (Codice: " + CODICE_TXG + ")";

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Gestisco il settaggio di default per la reportistica automatica (prima della insert)
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

               // Same rule as in OnBeforeUpdate, but this hook has no system-class check before
               // it.
               if (TIPO_ING == 1)
                {
                    REPAUTOM_SNG = false;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Gestisco il settaggio di default per la reportistica automatica (prima della update)
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
            
                // Checked first, so a system class is refused before any field is changed. The
                // refusal is reported by returning false with a message.
                if(CLDISIST_SNG)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Impossibile eseguire l'aggiornamento della classe documentale. La classe risulta essere di 'Sistema'");
                    return false;
                }

                if (TIPO_ING == 1)
                {
                    REPAUTOM_SNG = false;
                }
                // The error message is cleared only on the success path, because the rejection
                // branch above has already assigned it.
                theErrorMessage = null;

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #region FUNZIONI DI UI

        /// <summary>
        /// Lista delle tipologie della Classe Documentale
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaTipologie"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaTipologie(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipologie, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // No default type is proposed, so the caller receives null.
                theDefaultValue = null;

                theListaTipologie = new List<KeyValuePair<object, string>>();

                // Keys are boxed long values to match the long TIPO_ING field. Type 1 is the one
                // for which both save hooks disable automatic reports.
                theListaTipologie.Add(new KeyValuePair<object, string>(1L, "File con metadati"));

                theListaTipologie.Add(new KeyValuePair<object, string>(2L, "Record"));

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaTipologie = null;
                theDefaultValue = null;
                return false;
            }
         }

        #endregion

    }
}
