/*
 * Maps the MDL_PSW_VERS table, where each row is a numbered version (major, minor, revision) of a
 * PROJ, with verification and validation fields. Before insert, it fills a default name and builds
 * a model number from the PROJ and the three numbers. It then creates a MODL and a PART that
 * points to it, and stores both the model number and the MODL id on the row. After insert, a
 * stored procedure finds the project's previous version, and that version's FILE rows are copied
 * onto the new one with fresh FPTR pointers. Deleting a version removes its FILE rows first, then
 * the PARTs that refer to its MODL, then the MODL itself. Every step uses the caller's
 * SqlTransaction, and failures are thrown as ErrorMessageException, then caught and returned as
 * false with an ErrorMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_VERS", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-VERS")]
    public class VERS : BoundEntity
    {
        [FieldBinding("IDPROGET_UID", null, false, false, "Id Progetto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PROJ))]
        [PartNumber("SN9366WD")]
        public string IDPROGET_UID;

        /// <summary>
        /// OnBeforeCreate overwrites this with the id of the MODL it creates. OnAfterDelete relies
        /// on it to find the PARTs and the MODL to remove.
        /// </summary>
        [FieldBinding("IDMODNUM_UID", null, false, false, "Id Model Number")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(MODL))]
        [PartNumber("XN3366WD")]
        public string IDMODNUM_UID;

        [FieldBinding("MINOR____ING", null, false, true, "Minor")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ON4366AD")]
        public long MINOR_ING;

        [FieldBinding("VERUTENT_TXG", null, true, true, "Verificatore")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("ZN0366GD")]
        public string VERUTENT_TXG;

        [FieldBinding("VALOSSER_TXX", null, true, true, "Osservazioni della Validazione")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("ZN8366GD")]
        public string VALOSSER_TXX;

        [FieldBinding("VERESITO_TXG", null, true, true, "Esito della Verifica")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("ZN2366GD")]
        public string VERESITO_TXG;

        [FieldBinding("VERDATA__DTC", null, true, true, "Data della Verifica")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("ZN1366GD")]
        public DateTime? VERDATA_DTC;

        [FieldBinding("VALESITO_TXG", null, true, true, "Esito della Validazione")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("ZN7366GD")]
        public string VALESITO_TXG;

        /// <summary>
        /// OnBeforeCreate overwrites any incoming value with "&lt;project model
        /// number&gt;-&lt;major&gt;-&lt;minor&gt;-&lt;revision&gt;".
        /// </summary>
        [FieldBinding("MODELNUM_TXC", null, false, false, "Model Number")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("ON0366AD")]
        public string MODELNUM_TXC;

        [FieldBinding("MAJOR____ING", null, false, true, "Major")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ON3366AD")]
        public long MAJOR_ING;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("ON2366AD")]
        public string NOME_TXG;

        [FieldBinding("VALDATA__DTC", null, true, true, "Data della Validazione")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("ZN6366GD")]
        public DateTime? VALDATA_DTC;

        [FieldBinding("ISPUBLIC_SNG", null, true, true, "Pubblica")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("ON5366AD")]
        public bool ISPUBLIC_SNG;

        [FieldBinding("DTRILASC_DTC", null, true, true, "Data di Rilascio della Distribuzione")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("BN9366HD")]
        public DateTime? DTRILASC_DTC;

        [FieldBinding("VEROSSER_TXX", null, true, true, "Osservazioni della Verifica")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("ZN3366GD")]
        public string VEROSSER_TXX;

        [FieldBinding("VALUTENT_TXG", null, true, true, "Utente della Validazione")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("ZN5366GD")]
        public string VALUTENT_TXG;

        /// <summary>
        /// The binding carries GETDATE() as the default value for this column.
        /// </summary>
        [FieldBinding("ISSUEDT__DTR", "GETDATE()", false, false, "Data di Creazione")]
        [FieldRuleDate("DTR", true, 0L)]
        [PartNumber("ON1366AD")]
        public DateTime? ISSUEDT_DTR;

        [FieldBinding("VALTESTO_TXX", null, true, true, "Testo della Validazione")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("ZN4366GD")]
        public string VALTESTO_TXX;

        [FieldBinding("VERTESTO_TXX", null, true, true, "Testo della Verifica")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("YN9366GD")]
        public string VERTESTO_TXX;

        /// <summary>
        /// Revision is the third number in both the default name and the model number.
        /// </summary>
        [FieldBinding("REVISION_ING", null, false, true, "Revision")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("PN1396CD")]
        public long REVISION_ING;

        // === Metodi di BoundEntity ===

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The project's name is needed for the summary. If the read fails, the error is
                // thrown and caught, so the summary comes back null with a false result.
                PROJ theSpacePROJ = new PROJ();

                theSpacePROJ.ID_RGD = IDPROGET_UID;
                if (!theSpacePROJ.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // For example, name "Versione 1.2.0 Alpha" with project "Alpha" gives "Versione
                // 1.2.0 Alpha (Progetto: Alpha)".
                theSummaryText = NOME_TXG + " (Progetto: " + theSpacePROJ.NOME_TXG + ")";

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theDataTable = null;
                List<SqlParameter> theSqlParameters = new List<SqlParameter>();
                theSqlParameters.Add(new SqlParameter("@ID_PROGETTO", IDPROGET_UID));
                theSqlParameters.Add(new SqlParameter("@ID_ULTIMA_VERSIONE", ID_RGD));

                // The stored procedure PSW_GETVERSIONEPRECEDENTE takes the project id and this
                // version's id. The rows it returns are read as VERS.
                if (!SqlServerDriver.ReadCustomTable("PSW_GETVERSIONEPRECEDENTE", theSqlParameters, theSqlTransaction, out theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Files are copied only when exactly one row comes back. With zero rows, as for a
                // project's first version, or with several rows, nothing is copied and the base
                // hook runs.
                if (theDataTable.Rows.Count == 1)
                {
                    VERS theLastVersion = new VERS();
                    theLastVersion.LoadFromDataRow(theDataTable.Rows[0]);

                    // FILE here resolves to PSW.Classes.FILE, because the enclosing namespace
                    // takes precedence over the DMS using directive. That is why the DMS type is
                    // written out in full below.
                    FILE theFILE = new FILE();
                    DataTable theFILEDataTable = new DataTable(); ;

                    // Loads every PSW FILE row whose IDVERS___UID is the previous version.
                    if (!theFILE.Read(new ParentReference(theLastVersion, "IDVERS___UID"), theFILEDataTable, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow theFILERow in theFILEDataTable.Rows)
                    {
                        theFILE = new FILE();
                        theFILE.LoadFromDataRow(theFILERow);

                        FPTR theFPTR = new FPTR();
                        DMS.Classes.FILE theDMSFILE = new DMS.Classes.FILE();

                        // The old file's FILEID_FLG holds an FPTR id. Reading that FPTR gives
                        // IDFILE_UID, the DMS file it points to, and that DMS file is then read by
                        // that id.
                        theFPTR.ID_RGD = theFILE.FILEID_FLG;
                        if (!theFPTR.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        theDMSFILE.ID_RGD = theFPTR.IDFILE_UID;
                        if (!theDMSFILE.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        FPTR theFPTRInsert = null;
                        // Prepare builds a new FPTR for this version's FILEID___FLG field,
                        // pointing at the same DMS file. The copy therefore gets its own pointer
                        // instead of sharing the old one.
                        if (!DMS.Classes.FPTR.Prepare(theSqlTransaction, this, "FILEID___FLG", theDMSFILE.ID_RGD, out theFPTRInsert, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // ID_RGD is null, so Create inserts a new row. The descriptive and version
                        // fields are copied, while PARTNUMB_TXC and IDPARTNM_UID are cleared
                        // rather than carried over. IDVERS_UID ties the copy to this version.
                        PSW.Classes.FILE theFILEInsert = new PSW.Classes.FILE()
                        {
                            ID_RGD = null,

                            VERMAJOR_NMC = theFILE.VERMAJOR_NMC,
                            VERMINOR_NMC = theFILE.VERMINOR_NMC,
                            VERRLEAS_NMC = theFILE.VERRLEAS_NMC,
                            DESCRIZN_NOT = theFILE.DESCRIZN_NOT,
                            PUBBLICO_SNG = theFILE.PUBBLICO_SNG,
                            ARCHITET_TXG = theFILE.ARCHITET_TXG,
                            UPGRCODE_TXG = theFILE.UPGRCODE_TXG,
                            TITOLO_TXG = theFILE.TITOLO_TXG,
                            TIPOLOGI_TXG = theFILE.TIPOLOGI_TXG,
                            PARTNUMB_TXC = null,
                            IDPARTNM_UID = null,
                            FILEID_FLG = theFPTRInsert.ID_RGD,
                            IDVERS_UID = this.ID_RGD
                        };
                        // A failed copy throws at once. Files after it are left uncopied, and the
                        // hook returns false.
                        if (theFILEInsert.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The default name applies only when none was given. For example, major 1, minor
                // 2, revision 0 under project "Alpha" gives "Versione 1.2.0 Alpha". If OwnerEntity
                // is not a PROJ, the cast yields null, the access throws, and the hook returns
                // false.
                if (this.NOME_TXG == null)
                    this.NOME_TXG = "Versione " + this.MAJOR_ING.ToString() + "." + this.MINOR_ING.ToString() + "." + this.REVISION_ING.ToString() + " " +
                        (OwnerEntity as PROJ).NOME_TXG;

                // For example, a project model number "ABC" with version 1.2.0 gives the prefix
                // "ABC-1-2" and the model number "ABC-1-2-0".
                string thePrefix = (OwnerEntity as PROJ).MODELNUM_TXC + "-" + this.MAJOR_ING.ToString() + "-" + this.MINOR_ING.ToString();
                string theModelNumber = thePrefix + "-" + this.REVISION_ING.ToString();
                MODL theNewMODL = new MODL();

                theNewMODL.MODLNUMB_TXC = theModelNumber;
                theNewMODL.NOME_TXG = this.NOME_TXG;
                // The MODL is created first, so its ID_RGD exists for the PART's IDMODREF_UID and
                // for this version's IDMODNUM_UID.
                if (theNewMODL.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                // The PART takes the project's model number and model id, and refers to the new
                // MODL through REFMODID_TXC and IDMODREF_UID. OnAfterDelete finds it again through
                // IDMODREF_UID. It is flagged phantom, not abstract and not checked.
                PART theNewPART = new PART()
                {
                    MODLNMID_TXC = (OwnerEntity as PROJ).MODELNUM_TXC,
                    NOME_TXG = this.NOME_TXG,
                    ISABSTRA_SNG = false,
                    ISPHANTO_SNG = true,
                    ISCHECKE_SNG = false,
                    REFMODID_TXC = theModelNumber,
                    IDMODNUM_UID = (OwnerEntity as PROJ).IDMODNUM_UID,
                    IDMODREF_UID = theNewMODL.ID_RGD
                };
                if (theNewPART.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                // These two fields are set only after the MODL and PART were both created, so the
                // inserted row carries the generated model number and MODL id.
                this.MODELNUM_TXC = theModelNumber;
                this.IDMODNUM_UID = theNewMODL.ID_RGD;

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                FILE theFILE = new FILE();

                // Deletes every PSW FILE row whose IDVERS___UID is this version. A failure here
                // stops the version's delete.
                if (!theFILE.Delete(theSqlTransaction, new ParentReference(this, "IDVERS___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The MODL is not read. Its ID_RGD alone is enough to act as the parent reference
                // and as the delete target.
                MODL theMODL = new MODL();
                theMODL.ID_RGD = this.IDMODNUM_UID;

                PART thePART = new PART();
                // The PART rows are removed first, because they refer to the MODL through
                // IDMODREF_UID.
                if (!thePART.Delete(theSqlTransaction, new ParentReference(theMODL, "IDMODREF_UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The outcome of the MODL delete becomes the hook's result.
                bool theResult = theMODL.Delete(theSqlTransaction, null, out theErrorMessage);

                return theResult;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Metodo che restituisce la Lista degli Esiti
        /// </summary>
        public bool UIGetListaEsiti(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaEsiti, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theDefaultValue = null;

                // Returns three choices with the same key and display text. The blank entry comes
                // first, so no result can be chosen, and the default value stays null.
                theListaEsiti = new List<KeyValuePair<object, string>>();
                theListaEsiti.Add(new KeyValuePair<object, string>("", ""));
                theListaEsiti.Add(new KeyValuePair<object, string>("Positivo", "Positivo"));
                theListaEsiti.Add(new KeyValuePair<object, string>("Negativo", "Negativo"));

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);

                theListaEsiti = null;
                theDefaultValue = null;

                return false;
            }
        }
    }
}
