/*
 * Keeps PRDS rows of table MDL_SEG_PRDS tied to a parent PROT through PROTID_UID, and blocks every
 * create, update and delete while that PROT has native status "ANNUL" or fails its
 * ValidatePast12HoursUpdate check. Each hook reads the PROT through the caller's SqlTransaction,
 * so the check and the write it guards share one transaction. On create, the hook also runs the
 * GETLASTINDEXNUMBERPRDS query for the same PROT and stores the value it returns in INDICE_ING.
 * UIGetValoriDestinatario is a separate path: it reads a CONT by id and splits its names, main
 * address, emails and faxes into out strings for a caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Principal;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Queries;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
    /// <summary>
    /// Each public field below is bound to one column by its FieldBinding, whose first argument is
    /// the column name, as PRES shows when it passes "PROTID___UID" to a ParentReference.
    /// </summary>
    [TableBinding("MDL_SEG_PRDS", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SEG-PRDS")]
    public class PRDS : BoundEntity
    {
        /// <summary>
        /// Key of the parent PROT. Every hook and GetLastIndexNumber look the PROT up by this
        /// value, so it must be set before Create, Update or Delete is called. It is the only UID
        /// field here whose FieldRuleString passes true.
        /// </summary>
        [FieldBinding("PROTID___UID", null, false, false, "Id Protocollo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PROT))]
        [PartNumber("DN1356XD")]
        public string PROTID_UID;

        [FieldBinding("TINVID___UID", null, true, true, "Id Tipo Mezzo Invio")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TINV))]
        [PartNumber("EN4356XD")]
        public string TINVID_UID;

        [FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [FieldRuleString("TXX", false)]
        [PartNumber("GN1356XD")]
        public string NOTE_TXX;

        [FieldBinding("EMAIL2___EML", null, false, false, "Email2")]
        [FieldRuleString("EML", false)]
        [PartNumber("EN6356XD")]
        public string EMAIL2_EML;

        [FieldBinding("DESCONID_UID", null, false, true, "Id Contatto Destinatario")]
        [FieldRuleString("UID", false)]
        [PartNumber("DN2356XD")]
        public string DESCONID_UID;

        [FieldBinding("FAX2_____FAX", null, false, false, "Fax2")]
        [FieldRuleString("FAX", false)]
        [PartNumber("EN8356XD")]
        public string FAX2_FAX;

        [FieldBinding("FAX1_____FAX", null, false, false, "Fax1")]
        [FieldRuleString("FAX", false)]
        [PartNumber("EN7356XD")]
        public string FAX1_FAX;

        [FieldBinding("INDIRIZZ_IND", null, false, false, "Indirizzo")]
        [FieldRuleString("IND", false)]
        [PartNumber("DN9356XD")]
        public string INDIRIZZ_IND;

        /// <summary>
        /// Its FieldBinding carries GETDATE(), the SQL Server current date-time function, where
        /// every other field in this class carries null.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("DN0356XD")]
        public System.DateTime? REGDATA_DTR;

        [FieldBinding("RIFERIME_TXG", null, true, true, "Riferimento")]
        [FieldRuleString("TXG", false)]
        [PartNumber("DN0366OD")]
        public string RIFERIME_TXG;

        [FieldBinding("PERSCOGN_COG", null, false, false, "Cognome Persona")]
        [FieldRuleString("COG", false)]
        [PartNumber("DN4356XD")]
        public string PERSCOGN_COG;

        [FieldBinding("PERSNOME_NOM", null, false, false, "Nome Persona")]
        [FieldRuleString("NOM", false)]
        [PartNumber("DN5356XD")]
        public string PERSNOME_NOM;

        [FieldBinding("AZNDDENM_DNM", null, false, false, "Denominazione Azienda")]
        [FieldRuleString("DNM", false)]
        [PartNumber("DN7356XD")]
        public string AZNDDENM_DNM;

        [FieldBinding("NAZIONE__NZE", null, false, false, "Nazione")]
        [FieldRuleString("NZE", false)]
        [PartNumber("EN3356XD")]
        public string NAZIONE_NZE;

        [FieldBinding("PERSTITO_TXG", null, false, false, "Titolo Persona")]
        [FieldRuleString("TXG", false)]
        [PartNumber("DN6356XD")]
        public string PERSTITO_TXG;

        [FieldBinding("CITTA____CIT", null, false, false, "Città")]
        [FieldRuleString("CIT", false)]
        [PartNumber("EN1356XD")]
        public string CITTA_CIT;

        [FieldBinding("AZNDSIGL_TXG", null, false, false, "Sigla Azienda")]
        [FieldRuleString("TXG", false)]
        [PartNumber("DN8356XD")]
        public string AZNDSIGL_TXG;

        /// <summary>
        /// Unlike the other string fields, its rule is built from the numbers 2 and 2 instead of a
        /// type code.
        /// </summary>
        [FieldBinding("PROVINC__TXC", null, false, false, "Provincia")]
        [FieldRuleString(2, 2, null, false)]
        [PartNumber("EN2356XD")]
        public string PROVINC_TXC;

        [FieldBinding("CAP______CAP", null, false, false, "CAP")]
        [FieldRuleString("CAP", false)]
        [PartNumber("EN0356XD")]
        public string CAP_CAP;

        /// <summary>
        /// Filled by OnBeforeCreate from GetLastIndexNumber. Update and Delete leave it as it was
        /// loaded.
        /// </summary>
        [FieldBinding("INDICE___ING", null, true, true, "Indice")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("EN9356XD")]
        public long INDICE_ING;

        [FieldBinding("EMAIL1___EML", null, false, false, "Email1")]
        [FieldRuleString("EML", false)]
        [PartNumber("EN5356XD")]
        public string EMAIL1_EML;

        /// <summary>
        /// Runs the shared PROT guard first and only then assigns the index. A refused PROT
        /// therefore never triggers the index query.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PROT aPROT = new PROT();
                aPROT.ID_RGD = this.PROTID_UID;
                // A failed read is thrown so that the catch below turns it into a new ErrorMessage
                // built from the exception.
                if (!aPROT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The comparison is ordinal and case-sensitive. The refusal returns directly with
                // its own LogicalViolation message, so it is not wrapped by the catch.
                if (aPROT.GetNativeStatusCode() == "ANNUL")
                {
                    theErrorMessage = new ErrorMessage("Il Protocollo è stato annullato. Non è possibile apportare modifiche.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // This check comes after the status check, so a PROT with status "ANNUL" always
                // gets the status message rather than this one.
                if (!aPROT.ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                long aLastIndex = 0;
                if (!this.GetLastIndexNumber(theSqlTransaction, out aLastIndex, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The value is stored exactly as the query returns it. Any increment has to happen
                // inside GETLASTINDEXNUMBERPRDS.
                this.INDICE_ING = aLastIndex;

                return true;
            }
            catch (Exception E)
            {
                // Any exception, including the ErrorMessageException thrown above, ends as false
                // with the exception wrapped in a fresh ErrorMessage.
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

        /// <summary>
        /// Same PROT guard as on create, but INDICE_ING is left untouched. An existing row keeps
        /// its index even if the PROT has gained other PRDS since.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PROT aPROT = new PROT();
                aPROT.ID_RGD = this.PROTID_UID;
                if (!aPROT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (aPROT.GetNativeStatusCode() == "ANNUL")
                {
                    theErrorMessage = new ErrorMessage("Il Protocollo è stato annullato. Non è possibile apportare modifiche.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                if (!aPROT.ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

        /// <summary>
        /// theCausal is received but not used. Deletion is governed only by the PROT guard.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                PROT aPROT = new PROT();
                aPROT.ID_RGD = this.PROTID_UID;
                if (!aPROT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (aPROT.GetNativeStatusCode() == "ANNUL")
                {
                    theErrorMessage = new ErrorMessage("Il Protocollo è stato annullato. Non è possibile apportare modifiche.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                if (!aPROT.ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

        /// <summary>
        /// Runs GETLASTINDEXNUMBERPRDS with the PROT key and returns the first cell of the first
        /// row. It uses the caller's transaction, so it sees rows written earlier in that
        /// transaction.
        /// </summary>
        private bool GetLastIndexNumber(SqlTransaction theSqlTransaction, out long theLastIndexNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable aResult = new DataTable();
                // The parameter is set from PROTID_UID, so a null key reaches the query as null.
                GETLASTINDEXNUMBERPRDS aGETLASTINDEXNUMBERPRDS = new GETLASTINDEXNUMBERPRDS()
                {
                    INPUT_ID_PROTOCOLLO = { Value = PROTID_UID }
                };

                if (!SqlServerDriver.ReadCustomTable(aGETLASTINDEXNUMBERPRDS, theSqlTransaction, out aResult, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // An empty result fails on Rows[0]. A cell holding DBNull or a type other than a
                // boxed long fails the unboxing cast. Either exception is caught below, and the
                // method returns false.
                theLastIndexNumber = (long)aResult.Rows[0][0];
                return true;
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                // The out value must still be assigned on failure; 0 here never reaches
                // INDICE_ING, because the caller throws on false.
                theLastIndexNumber = 0;
                return false;
            }
        }

        /// <summary>
        /// Reads the CONT whose ID_RGD is theValue and returns its display values through fourteen
        /// out strings. The read runs outside any SqlTransaction.
        /// </summary>
        public bool UIGetValoriDestinatario(string theValue, out string theAziendaNome, out string theAziendaSigla, out string thePersonaCognome,
            out string thePersonaNome, out string thePersonaTitolo, out string theIndirizzo, out string theCitta, out string theSiglaProvincia, out string theCAP,
            out string theNazione, out string theEmail1, out string theEmail2, out string theFax1, out string theFax2, out ErrorMessage theErrorMessage)
        {
            try
            {
                // A null theValue skips the CONT read entirely, so this null is the error returned
                // with success in that case.
                theErrorMessage = null;

                // Every out is assigned before any call that can throw, as C# requires. A null
                // theValue returns true with all fourteen outs still null.
                theAziendaNome = null;
                theAziendaSigla = null;
                thePersonaCognome = null;
                thePersonaNome = null;
                thePersonaTitolo = null;
                theIndirizzo = null;
                theCitta = null;
                theSiglaProvincia = null;
                theCAP = null;
                theNazione = null;
                theEmail1 = null;
                theEmail2 = null;
                theFax1 = null;
                theFax2 = null;

                if (theValue != null)
                {
                    CONT aCONT = new CONT();
                    aCONT.ID_RGD = theValue;
                    // The read overwrites theErrorMessage; on failure it is thrown and rewrapped
                    // by the catch.
                    if (!aCONT.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Only an exact "A" fills the two company outputs. Any other value, including
                    // null or "a", fills the three person outputs instead. The unused group is
                    // always null.
                    if (aCONT.TIPO_TXC == "A")
                    {
                        theAziendaNome = aCONT.AZNDNOME_DNM;
                        theAziendaSigla = aCONT.SIGLA_TXG;
                        thePersonaCognome = null;
                        thePersonaNome = null;
                        thePersonaTitolo = null;
                    }
                    else
                    {
                        theAziendaNome = null;
                        theAziendaSigla = null;
                        thePersonaCognome = aCONT.PERSCOGN_COG;
                        thePersonaNome = aCONT.PERSNOME_NOM;
                        thePersonaTitolo = aCONT.PERSTITL_TXG;
                    }
                    //EMAIL
                    string aEmail1 = null;
                    string aEmail2 = null;
                    string aEmail3 = null;
                    string aEmailPec = null;
                    // Only the first two of the four emails are passed on; aEmail3 and aEmailPec
                    // are discarded.
                    if (!aCONT.GetContattiEmailPrincipali(null, out aEmail1, out aEmail2, out aEmail3, out aEmailPec, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //FAX
                    string aMobile1 = null;
                    string aMobile2 = null;
                    string aFax1 = null;
                    string aFax2 = null;
                    // Only the two faxes are passed on; both mobile numbers are discarded.
                    if (!aCONT.GetContattiTelefoniciSecondari(null, out aMobile1, out aMobile2, out aFax1, out aFax2, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                        
                    //INDIRIZZO
                    string aIndirizzoNome = null;
                    string aIndirizzoCitta = null;
                    string aIndirizzoSiglaProvincia = null;
                    string aIndirizzoNomeProvincia = null;
                    string aIndirizzoCap = null;
                    string aIndirizzoRegione = null;
                    string aIndirizzoNazione = null;
                    // Note the argument order: the province name comes before the province code,
                    // the reverse of how the locals are declared above.
                    if (!aCONT.GetIndirizzoPrincipale(null, out aIndirizzoNome, out aIndirizzoCitta, out aIndirizzoNomeProvincia, out aIndirizzoSiglaProvincia, out aIndirizzoCap, out aIndirizzoRegione, out aIndirizzoNazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Address, email and fax outputs become "" when the CONT has no value, while
                    // name outputs stay null. For example, a company contact with no city yields
                    // theCitta "" and thePersonaNome null.
                    theIndirizzo = aIndirizzoNome != null ? aIndirizzoNome : "";
                    theCitta = aIndirizzoCitta != null ? aIndirizzoCitta : "";
                    theCAP = aIndirizzoCap != null ? aIndirizzoCap : "";
                    theNazione = aIndirizzoNazione != null ? aIndirizzoNazione : "";
                    // The province output takes the province code; the province name and the region are
                    // not used.
                    theSiglaProvincia =  aIndirizzoSiglaProvincia != null ? aIndirizzoSiglaProvincia : "";
                    theEmail1 = aEmail1 != null ? aEmail1 : "";
                    theEmail2 = aEmail2 != null ? aEmail2 : "";
                    theFax1 = aFax1 != null ? aFax1 : "";
                    theFax2 = aFax2 != null ? aFax2 : "";
                }
               // Reached with true both for a null theValue and after a full read.
               return true;
            }
            catch (Exception E)
            {
                // On failure all outs are reset to null, so a caller cannot receive values left
                // over from a partial read.
                theErrorMessage = new ErrorMessage(E);
                theAziendaNome = null;
                theAziendaSigla = null;
                thePersonaCognome = null;
                thePersonaNome = null;
                thePersonaTitolo = null;
                theIndirizzo = null;
                theCitta = null;
                theSiglaProvincia = null;
                theCAP = null;
                theNazione = null;
                theEmail1 = null;
                theEmail2 = null;
                theFax1 = null;
                theFax2 = null;
                return false;
            }
        }

    }
}
