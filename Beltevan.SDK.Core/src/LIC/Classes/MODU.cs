/*
 * Keeps a module record in step with its models, parts, suites and market rows. On create, it
 * reads the PLAN named by IDPIALIC_UID and that plan's MODL. It then creates a new MODL for the
 * module and a phantom PART linking the two models, and stores the new model's id in IDMODNUM_UID.
 * After an update it refreshes the price list of every SUIT that holds the module. A delete is
 * refused while other modules depend on it or suites contain it; otherwise its MOME rows go first,
 * and afterwards its PART rows and its MODL are removed. Every method catches exceptions and
 * reports them as an ErrorMessage with a false result.
 */
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.LIC.Classes
{
    [TableBinding("MDL_LIC_MODU", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-LIC-MODU")]    // Modello dinamico MODULO

    public class MODU : BoundEntity
    {
        // - - - - - - - - - - - - - - - - - - - - - - - -
        //	COLONNE
        // - - - - - - - - - - - - - - - - - - - - - - - -

        [FieldBinding("UNITAMIS_UID", null, true, true, "Unità di Misura")]
        [ParentBinding(typeof(UNMI))]
        [PartNumber("MN1366BD")]
        [FieldRuleString("UID", true, null)]
        public string UNITAMIS_UID;

        /// <summary>
        /// Callers do not need to fill this. OnBeforeCreate overwrites it with the id of the MODL
        /// it creates, and OnAfterDelete and GetModelAndPartNumber read it back to find that model.
        /// </summary>
        [FieldBinding("IDMODNUM_UID", null, false, false, "Id Model Number")]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.PDM.Classes.MODL))]
        [PartNumber("DN7366YD")]
        [FieldRuleString("UID", true, null)]
        public string IDMODNUM_UID;

        /// <summary>
        /// Must point at an existing PLAN before create, because OnBeforeCreate reads that plan and
        /// aborts if the read fails.
        /// </summary>
        [FieldBinding("IDPIALIC_UID", null, false, false, "Id Piano di Licenza")]
        [ParentBinding(typeof(PLAN))]
        [PartNumber("DN8366YD")]
        [FieldRuleString("UID", true, null)]
        public string IDPIALIC_UID;

        [FieldBinding("NOME_____TXG", null, false, true, "Nome")]
        [PartNumber("FN3366BD")]
        [FieldRuleString("TXG", true, null)]
        public string NOME_TXG;

        [FieldBinding("INDICE___ING", null, true, true, "Indice")]
        [PartNumber("GN5366DD")]
        [FieldRuleNumeric("ING", 0d)]
        public long INDICE_ING;

        /// <summary>
        /// Used as the suffix of the module's model number, in the default name and in the summary.
        /// For example, code "BASE" under a plan model "P1" gives the model number "P1-M-BASE".
        /// </summary>
        [FieldBinding("CODICE___TXC", null, false, true, "Codice")]
        [PartNumber("FN5366BD")]
        [FieldRuleString(3, 8, null, true, null)]
        public string CODICE_TXC;

        /// <summary>
        /// Starts at zero, so a new module has no cost unless one is set.
        /// </summary>
        [FieldBinding("COSTO____IMP", null, true, true, "Costo complessivo del Modulo")]
        [PartNumber("KN0366CD")]
        [FieldRuleNumeric("IMP", 0d)]
        public decimal COSTO_IMP = 0.000000M;

        [FieldBinding("PREZZO___IMP", null, true, true, "Prezzo")]
        [PartNumber("IN8366BD")]
        [FieldRuleNumeric("IMP", 0d)]
        public decimal PREZZO_IMP = 0.000000M;

        // - - - - - - - - - - - - - - - - - - - - - - - -
        //	EVENTI
        // - - - - - - - - - - - - - - - - - - - - - - - -

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // With code "BASE" and name "Core", the summary reads "BASE - Core". A null part
                // is concatenated as an empty string rather than throwing.
                theSummaryText = CODICE_TXC + " - " + NOME_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }

        }

        /// <summary>
        /// The steps run in a fixed order: read the plan, read its model, create the module's
        /// model, create the phantom part, and only then set IDMODNUM_UID. A failure at any step
        /// throws, is caught below, and cancels the create by returning false.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //LETTURA Piano di Licenza e del suo Modello
                PLAN thePiaLic = new PLAN();

                thePiaLic.ID_RGD = IDPIALIC_UID;

                if (!thePiaLic.Read(theSqlTransaction, out theErrorMessage))
                {
                    // Failures are rethrown so that the single catch block builds the returned
                    // message.
                    throw new ErrorMessageException(theErrorMessage);
                }

                Beltevan.SDK.Core.Modules.PDM.Classes.MODL theModelPiaLic = new Beltevan.SDK.Core.Modules.PDM.Classes.MODL();
                // The plan's own model supplies the prefix of the new model number and becomes the
                // origin model of the phantom part.
                theModelPiaLic.ID_RGD = thePiaLic.IDMODNUM_UID;

                if (!theModelPiaLic.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //COSTRUZIONE MODEL NUMBER E DEL NOME PER IL NUOVO MODELLO
                if (NOME_TXG == null)
                {
                    // This name is built only when none was given. Plan name "Pro" with code
                    // "BASE" gives "Modulo BASE Pro".
                    NOME_TXG = "Modulo " + CODICE_TXC + " " + thePiaLic.NOME_TXG;
                }

                // The plan model number "P1" plus code "BASE" gives "P1-M-BASE".
                string theMODLNUMB_TXC = theModelPiaLic.MODLNUMB_TXC + "-M-" + CODICE_TXC;

                Beltevan.SDK.Core.Modules.PDM.Classes.MODL theModelModu = new Beltevan.SDK.Core.Modules.PDM.Classes.MODL();
                theModelModu.MODLNUMB_TXC = theMODLNUMB_TXC;
                theModelModu.NOME_TXG = NOME_TXG;

                // The model is created before the part because the part takes this model's ID_RGD
                // as its IDMODREF_UID.
                if (theModelModu.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //SINCRONIZZAZIONE DEL NUMERO DI MODELLO CON I PART NUMBER
                // Creo il part number di fantomatico
                PART thePart = new PART();

                // The part links the plan's model (MODLNMID_TXC, IDMODNUM_UID) to the module's
                // model (REFMODID_TXC, IDMODREF_UID). GetModelAndPartNumber later finds it by
                // IDMODREF_UID, IDMODNUM_UID and ISPHANTO_SNG.
                thePart.MODLNMID_TXC = theModelPiaLic.MODLNUMB_TXC; //numero di modello originario del piano di licenza
                thePart.NOME_TXG = NOME_TXG;
                thePart.ISPHANTO_SNG = true;
                thePart.ISABSTRA_SNG = false;
                thePart.ISCHECKE_SNG = false;
                thePart.REFMODID_TXC = theModelModu.MODLNUMB_TXC; //numero di modello del modulo
                thePart.IDMODNUM_UID = theModelPiaLic.ID_RGD; //numero di modello originario del piano di licenza
                thePart.IDMODREF_UID = theModelModu.ID_RGD;

                if (thePart.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // This is set only after both creations succeed, so a failed create leaves the
                // field as the caller set it.
                IDMODNUM_UID = theModelModu.ID_RGD;

                return true;
            }
            catch (Exception theException)
            {
                // Covers both the ErrorMessageException raised above and any other exception.
                theErrorMessage = new ErrorMessage(theException);

                return false;
            }
        }

        /// <summary>
        /// Every successful update recalculates the price lists of the suites containing this
        /// module. theNeedReload is passed through unchanged.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!AggiornaListini(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Two checks must pass before anything is deleted: no module may depend on this one, and
        /// no SUMO row may reference it. Only then are its MOME rows removed and the base hook run.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                //verifico se il modulo è utilizzato come dipendenza di altri moduli
                var theSPParameters = new System.Collections.Generic.List<SqlParameter> { new SqlParameter("@ID_MODULO", ID_RGD) };
                var theDataSPResult = new System.Data.DataTable();

                // Lettura stored procedure
                if (!SqlServerDriver.ReadCustomTable("LIC_GETMODULOINMODULO", theSPParameters, theSqlTransaction, out theDataSPResult, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Returns false directly so the count reaches the caller. For example, 2 dependent
                // rows give "... presente in n. 2 dipendenze di Moduli."
                if (theDataSPResult.Rows.Count > 0)
                {
                    theErrorMessage = new ErrorMessage("ATTENZIONE! Il Modulo che si vuole eliminare è presente in n. " + theDataSPResult.Rows.Count + " dipendenze di Moduli.");
                    return false;
                }
                else
                {
                    // Verifico se ci sono suite associate al modulo
                    SUMO theMOSUI = new SUMO();
                    DataTable theSuiteMerati = new DataTable();
                    // Reads the SUMO rows whose IDMODULO_UID equals this module's ID_RGD.
                    if (!theMOSUI.Read(new ParentReference(this, "IDMODULO_UID"), theSuiteMerati, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSuiteMerati.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Il Modulo che si vuole eliminare è presente in n. " + theSuiteMerati.Rows.Count + " Suite.");
                        return false;
                    }

                    MOME theMOMER = new MOME();
                    // The MOME rows are removed only after both checks pass, so a refused delete
                    // leaves them in place.
                    if (!theMOMER.Delete(theSqlTransaction, new ParentReference(this, "IDMODULO_UID"), out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // The base hook runs last, after this class's own checks and cleanup.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                return false;
            }
        }

        /// <summary>
        /// Rebuilds a reference to the module's model from IDMODNUM_UID without reading it. PART
        /// rows whose IDMODREF_UID points at that model are deleted before the model itself.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //CANCELLAZIONE PART NUMBER PRINCIPALE INCLUSO
                Beltevan.SDK.Core.Modules.PDM.Classes.MODL theModelModu = new Beltevan.SDK.Core.Modules.PDM.Classes.MODL(); 
                theModelModu.ID_RGD = IDMODNUM_UID;

                PART thePart = new PART();
                if (!thePart.Delete(theSqlTransaction, new ParentReference(theModelModu, "IDMODREF_UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //CANCELLAZIONE DEL NUMERO DI MODELLO
                return theModelModu.Delete(theSqlTransaction, null, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                return false;
            }
        }

        // - - - - - - - - - - - - - - - - - - - - - - - -
        //	FUNZIONI AGGIUNTIVE
        // - - - - - - - - - - - - - - - - - - - - - - - -
        private bool AggiornaListini(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // For each suite id returned by LIC_GETSUITEMODULI, the suite is read, its price list
            // is recalculated and the suite is saved, all within the caller's transaction.
            try
            {
                //ricavo elenco delle suite dove è presente il modulo
                DataTable theDataSPResult = null;
                var theSPParameters = new System.Collections.Generic.List<SqlParameter> { new SqlParameter("@ID_MODULO", ID_RGD) };

                // Lettura stored procedure
                if (!SqlServerDriver.ReadCustomTable("LIC_GETSUITEMODULI", theSPParameters, theSqlTransaction, out theDataSPResult, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The first failing suite stops the loop. Suites already updated stay changed in
                // the transaction, and the caller's handling of that transaction decides whether
                // they persist.
                foreach (var theRow in theDataSPResult.Rows)
                {
                    // Lettura dati suite
                    var theID_RGD = ((DataRow)theRow)["ID_______RGD"].ToString();
                    SUIT theSuite = new SUIT { ID_RGD = theID_RGD };

                    if (!theSuite.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    if (!theSuite.AggiornaListino(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    // The recalculated price list is saved only if Update reports Success.
                    if (theSuite.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) { throw new ErrorMessageException(theErrorMessage); }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                return false;
            }
        }

        /// <summary>
        /// Returns true with both outputs null when IDMODNUM_UID is null. When the phantom part is
        /// not matched exactly once, the model number is returned but the part number stays null.
        /// These reads take no transaction.
        /// </summary>
        public bool GetModelAndPartNumber(out string theModelNumber, out string thePartNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theModelNumber = null;
                thePartNumber = null;

                // Se il paso non è stato indicato, esco senza alcun valore di ritorno
                if (IDMODNUM_UID != null)
                {
                    // Lettura dell'Anagrafica del modello
                    Beltevan.SDK.Core.Modules.PDM.Classes.MODL theModelModu = new Beltevan.SDK.Core.Modules.PDM.Classes.MODL();
                    theModelModu.ID_RGD = IDMODNUM_UID;
                    // A missing model aborts with false rather than returning a partial result.
                    if (!theModelModu.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    theModelNumber = theModelModu.MODLNUMB_TXC;

                    // Lettura dell'Anagrafica del piano di licenza
                    PLAN thePiaLice = new PLAN();
                    thePiaLice.ID_RGD = IDPIALIC_UID;
                    if (!thePiaLice.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    //PART NUMBER CHE RIGUARDA IL MODULO
                    PART thePart = new PART();
                    DataTable theParts = new DataTable();
                    if (!thePart.Read(new ParentReference(theModelModu, "IDMODREF_UID"), theParts, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    // Keeps only phantom parts whose origin model is the plan's model. Single
                    // quotes are doubled so the id stays one literal in the filter, for example
                    // O'X becomes 'O''X'. A null id is replaced by an empty string.
                    DataRow[] theRowsArray = theParts.Select("IDMODNUM_UID = '" + (thePiaLice.IDMODNUM_UID ?? string.Empty).Replace("'", "''") + "' AND ISPHANTO_SNG = 1");

                    // Zero or several matches leave thePartNumber null.
                    if (theRowsArray.Length == 1)
                    {
                        thePart = new PART();

                        // The matching row is loaded into a fresh PART only to read its
                        // PARTNUMB_TXC.
                        thePart.LoadFromDataRow(theRowsArray[0]);

                        thePartNumber = thePart.PARTNUMB_TXC;
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                // Return
                theModelNumber = null;
                thePartNumber = null;
                return false;
            }
        }
    }
}
