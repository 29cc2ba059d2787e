/*
 * Models a subscription record bound to the MDL_CRM_SOTT table and drives its attribution. A
 * subscription must reference exactly one of a package or a package upgrade when it is created.
 * Deleting it first removes its SOTA and SOTB child rows in the caller's transaction.
 * AttribuisciSottoscrizione opens its own transaction, checks the six contractor fields, fixes the
 * attribution date once, fills in missing expiry dates on the SOTA and SOTB children, then calls
 * CreaContrattoSottoscrizioneDigitale to build, sign and store an XML contract. Any failure during
 * attribution becomes an ErrorMessage and rolls back every write made by that call.
 */
using System;
using System.Xml;
using System.Data;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Modules.SUP.Classes;

using Taldaro.Logger.Core;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    /// <summary>
    /// The two attributes tie the class to its table and model number. The public fields below are
    /// the bound columns, each mapped to a column name whose padding underscores the field name
    /// drops, such as IDPAUP___UID to IDPAUP_UID.
    /// </summary>
    [TableBinding("MDL_CRM_SOTT")]
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-SOTT")]
    public class SOTT : BoundEntity
    {

        #region Member fields

        [FieldBinding("IDLICENZ_UID", null, true, true, "Id Licenza")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(LICN))]
        [PartNumber("ZN2376BD")]
        public string IDLICENZ_UID;

        /// <summary>
        /// Key of the SUPP record read while building the contract; that record's model supplies
        /// the Product ModelNumber. Together with IDPACK_UID it selects the package part number
        /// through a custom query.
        /// </summary>
        [FieldBinding("IDPIASUP_UID", null, false, false, "Id Piano di Supporto")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(SUPP))]
        [PartNumber("NN2366YD")]
        public string IDPIASUP_UID;

        /// <summary>
        /// Exactly one of this field and IDPACK_UID must be non-null when the record is created.
        /// When it is set and the package and support plan pair is not, the upgrade's PART record
        /// gives the contract's Package PartNumber.
        /// </summary>
        [FieldBinding("IDPAUP___UID", null, false, false, "Id Upgrade Package")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(PAUP))]
        [PartNumber("NN5366YD")]
        public string IDPAUP_UID;

        /// <summary>
        /// Key of the SERL record whose SERLNUMB_TXC becomes the Subscription SerialNumber
        /// attribute. SERL rows whose IDSERREF_UID refers to that record produce the Attivita and
        /// Benefit elements.
        /// </summary>
        [FieldBinding("IDSERNUM_UID", null, false, false, "Id Serial Number")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(SERL))]
        [PartNumber("NN3366YD")]
        public string IDSERNUM_UID;

        [FieldBinding("IDRIGAOR_UID", null, false, false, "Id Riga Ordine")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(ORRG))]
        [PartNumber("MN9366SD")]
        public string IDRIGAOR_UID;

        /// <summary>
        /// Key of the UTEN record whose NOME_TXG and TERMS_TXX fill the contract's Type element.
        /// </summary>
        [FieldBinding("UTENID___UID", null, false, false, "Tipo utenza")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.UTEN))]
        [PartNumber("SN2366HD")]
        public string UTENID_UID;

        /// <summary>
        /// Package key; see the rule on IDPAUP_UID. Only null counts as missing, so an empty string
        /// passes the creation check as a set value.
        /// </summary>
        [FieldBinding("IDPACK___UID", null, false, false, "Id Package")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(PACK))]
        [PartNumber("NN4366YD")]
        public string IDPACK_UID;

        /// <summary>
        /// Written unchanged as the Requestor Id attribute of the contract.
        /// </summary>
        [FieldBinding("REQCODE__TXG", null, false, false, "Codice Cliente Richiedente")]
        [FieldRuleString("TXG", true)]
        [PartNumber("TN7366HD")]
        public string REQCODE_TXG;

        [FieldBinding("CANCDATE_DTG", null, true, false, "Data annullamento")]
        [FieldRuleDate("DTG", false)]
        [PartNumber("SN3366HD")]
        public DateTime? CANCDATE_DTG;

        /// <summary>
        /// Receives the full signed XML contract text produced by
        /// CreaContrattoSottoscrizioneDigitale.
        /// </summary>
        [FieldBinding("DIGICNTR_TXX", null, true, false, "Contratto digitale")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN6366HD")]
        public string DIGICNTR_TXX;

        /// <summary>
        /// One of the six contractor fields that AttribuisciSottoscrizione requires to be non-null
        /// and non-empty. Each of the six is copied into an attribute of the Contractor element.
        /// </summary>
        [FieldBinding("CNTRNAME_TXG", null, true, true, "Nome Intestatario")]
        [FieldRuleString("TXG", false)]
        [PartNumber("TN1366HD")]
        public string CNTRNAME_TXG;

        [FieldBinding("CNTRZIP__CAP", null, true, true, "CAP Intestatario")]
        [FieldRuleString("CAP", false)]
        [PartNumber("TN3366HD")]
        public string CNTRZIP_CAP;

        /// <summary>
        /// Support plan terms, carried in the contract as Base64 of their UTF-16 bytes inside the
        /// Product element.
        /// </summary>
        [FieldBinding("SUPPTERM_TXX", null, false, false, "Termini del Piano di Supporto")]
        [FieldRuleString("TXX", true)]
        [PartNumber("TN5366HD")]
        public string SUPPTERM_TXX;

        [FieldBinding("CNTRADDR_IND", null, true, true, "Indirizzo Intestatario")]
        [FieldRuleString("IND", false)]
        [PartNumber("SN8366HD")]
        public string CNTRADDR_IND;

        /// <summary>
        /// Written unchanged as the Requestor FullName attribute.
        /// </summary>
        [FieldBinding("REQNAME__TXG", null, false, false, "Nome Richiedente")]
        [FieldRuleString("TXG", true)]
        [PartNumber("TN8366HD")]
        public string REQNAME_TXG;

        [FieldBinding("UTENTERM_TXX", null, false, false, "Termini licenza Utenza")]
        [FieldRuleString("TXX", true)]
        [PartNumber("UN1366HD")]
        public string UTENTERM_TXX;

        /// <summary>
        /// Set at most once, by AttribuisciSottoscrizione; once non-null it is not overwritten
        /// there. The child expiry dates and the contract IssueDate are derived from it.
        /// </summary>
        [FieldBinding("DATAATTR_DTC", null, true, true, "Data di Attribuzione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("SN4366HD")]
        public DateTime? DATAATTR_DTC;

        /// <summary>
        /// Written as the Package Name attribute of the contract.
        /// </summary>
        [FieldBinding("PACKNAME_TXG", null, false, false, "Nome Package")]
        [FieldRuleString("TXG", true)]
        [PartNumber("TN9366HD")]
        public string PACKNAME_TXG;

        [FieldBinding("NOTE_____TXC", null, true, true, "Note")]
        [FieldRuleString(0, 900)]
        [PartNumber("TN4366HD")]
        public string NOTE_TXC;

        [FieldBinding("CNTREML__EML", null, true, true, "Email Intestatario")]
        [FieldRuleString("EML", false)]
        [PartNumber("TN0366HD")]
        public string CNTREML_EML;

        [FieldBinding("CNTRNAT__NZE", null, true, true, "Nazione Intestatario")]
        [FieldRuleString("NZE", false)]
        [PartNumber("TN2366HD")]
        public string CNTRNAT_NZE;

        /// <summary>
        /// Package terms, written as Base64 of their UTF-16 bytes as the text of the Package
        /// element.
        /// </summary>
        [FieldBinding("PACKTERM_TXX", null, false, false, "Termini di licenza del Package")]
        [FieldRuleString("TXX", true)]
        [PartNumber("UN0366HD")]
        public string PACKTERM_TXX;

        [FieldBinding("DIGICERT_FLG", null, true, false, "Certificato digitale")]
        [FieldRuleString("FLG", false)]
        [PartNumber("SN5366HD")]
        public string DIGICERT_FLG;

        [FieldBinding("CNTRCITY_CIT", null, true, true, "Città Intestatario")]
        [FieldRuleString("CIT", false)]
        [PartNumber("SN9366HD")]
        public string CNTRCITY_CIT;

        #endregion

        #region Overridable members

        /// <summary>
        /// Enforces that exactly one of IDPACK_UID and IDPAUP_UID is non-null before the base
        /// creation checks run. Both null and both set are rejected with a message. Any exception
        /// is reported through theErrorMessage instead of propagating.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Se package e upgrade sono entrambi vuoti è errore
                if (this.IDPACK_UID == null && this.IDPAUP_UID == null)
                {
                    theErrorMessage = new ErrorMessage(
                        "ATTENZIONE! Per creare la Sottoscrizione è obbligatorio indicare un Package oppure un Upgrade di Package.");
                    return false;
                }

                // Se package e upgrade sono entrambi valorizzati è errore
                if (this.IDPACK_UID != null && this.IDPAUP_UID != null)
                {
                    theErrorMessage = new ErrorMessage(
                        "ATTENZIONE! Per creare la Sottoscrizione è obbligatorio indicare solo una Package oppure solo un Upgrade di Package.");
                    return false;
                }

                // Only reached when exactly one reference is set, so the base checks never see an
                // invalid pair.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Clears the SOTA and SOTB rows whose IDSOTTOS_UID references this subscription, inside
        /// the caller's transaction, so no children are left pointing at it. A failed child delete
        /// is thrown and caught below, so the method returns false with that error.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage tmpErrorMessage = null;

                SOTA theSOTA = new SOTA();
                if (!theSOTA.Delete(theSqlTransaction, new ParentReference(this,
                    "IDSOTTOS_UID"), out tmpErrorMessage))
                    throw new ErrorMessageException(tmpErrorMessage);



                // Runs only after the SOTA delete succeeded. Both deletes share the caller's
                // transaction, so undoing a partial result is left to whoever owns that
                // transaction.
                SOTB theSOTB = new SOTB();
                if (!theSOTB.Delete(theSqlTransaction, new ParentReference(this,
                    "IDSOTTOS_UID"), out tmpErrorMessage))
                    throw new ErrorMessageException(tmpErrorMessage);


                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Attribusce una sottoscrizione e modifica i termini di rinnovo delle sue tipologie di servizio e delle sue attività
        /// </summary>
        public bool AttribuisciSottoscrizione(DateTime? theAttibuitionDate, string theSerialNumberLicence, string theSNKFileName, out ErrorMessage theErrorMessage)
        {
            // The method owns this transaction. Every read and write below, including those in
            // CreaContrattoSottoscrizioneDigitale, runs inside it. It is committed only at the
            // end, or rolled back in the catch.
            SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

            try
            {
                // All six contractor fields must be non-null and non-empty because they go
                // straight into the signed Contractor element; whitespace-only values pass.
                // Throwing here sends control to the catch, which rolls back and rewraps the
                // message.
                if (this.CNTRNAME_TXG == null || this.CNTRNAME_TXG == "" ||
                    this.CNTREML_EML == null || this.CNTREML_EML == "" ||
                    this.CNTRADDR_IND == null || this.CNTRADDR_IND == "" ||
                    this.CNTRZIP_CAP == null || this.CNTRZIP_CAP == "" ||
                    this.CNTRCITY_CIT == null || this.CNTRCITY_CIT == "" ||
                    this.CNTRNAT_NZE == null || this.CNTRNAT_NZE == "")
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Impossibile emettere la Sottoscrizione. Si prega di riempire prima i campi relativi all'Intestatario della stessa.");
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The attribution date is fixed only the first time. On a later call with
                // DATAATTR_DTC already set, theAttibuitionDate is ignored and the stored date is
                // reused.
                if (this.DATAATTR_DTC == null)
                {
                    DateTime? serverDate;
                    // The server date is fetched even when a date was passed in. A failure to get
                    // it aborts the attribution in either case.
                    if (!SqlServerDriver.GetServerDate(out serverDate, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    if (theAttibuitionDate == null)
                        this.DATAATTR_DTC = serverDate;
                    else
                        this.DATAATTR_DTC = theAttibuitionDate;

                    // Update succeeds only when it returns 0. The date must be saved before the
                    // children are processed because their expiry dates are computed from it.
                    if (Update(theSqlTransaction, out theErrorMessage) != 0)
                        throw new ErrorMessageException(theErrorMessage);
                }


                // Children of both kinds are found through their IDSOTTOS_UID link to this
                // subscription and read inside the same transaction.
                SOTA theSOTA = new SOTA();
                DataTable theSOTAs = new DataTable();
                if (!theSOTA.Read(new ParentReference(this, "IDSOTTOS_UID"), theSOTAs, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                SOTB theSOTB = new SOTB();
                DataTable theSOTBs = new DataTable();
                if (!theSOTB.Read(new ParentReference(this, "IDSOTTOS_UID"), theSOTBs, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                // Each row is loaded into a fresh SOTA so that its Update writes that row only.
                // Only rows with no expiry date are changed, so repeating an attribution leaves
                // already-dated rows as they are.
                foreach (DataRow theRow in theSOTAs.Rows)
                {
                    theSOTA = new SOTA();
                    theSOTA.LoadFromDataRow(theRow);



                    if (theSOTA.DATASCAD_DTC == null)
                    {
                        // The expiry is the attribution date plus DURATA_ING years after the cast
                        // to int; a DURATA_ING of 3 puts the expiry three years after attribution.
                        // DATAATTR_DTC.Value is never null here because the block above fills it.
                        theSOTA.DATASCAD_DTC = this.DATAATTR_DTC.Value.AddYears((int)theSOTA.DURATA_ING);
                        if (theSOTA.Update(theSqlTransaction, out theErrorMessage) != 0)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // Same rule as the SOTA loop, applied to the SOTB rows.
                foreach (DataRow theRow in theSOTBs.Rows)
                {
                    theSOTB = new SOTB();
                    theSOTB.LoadFromDataRow(theRow);



                    if (theSOTB.DATASCAD_DTC == null)
                    {
                        theSOTB.DATASCAD_DTC = this.DATAATTR_DTC.Value.AddYears((int)theSOTB.DURATA_ING);
                        if (theSOTB.Update(theSqlTransaction, out theErrorMessage) != 0)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // The contract is built last so that its IssueDate uses the final attribution
                // date. It is saved in this same transaction, so a signing or key-file failure
                // also undoes the date and expiry updates.
                if (!CreaContrattoSottoscrizioneDigitale(theSerialNumberLicence, theSNKFileName, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                SqlServerDriver.CommitTransaction(theSqlTransaction);
                return true;
            }
            catch (Exception ex)
            {
                // Rollback covers every earlier write in this call. The error is rebuilt from the
                // exception, so any ErrorMessage set before a throw is replaced by one wrapping
                // that exception.
                SqlServerDriver.RollbackTransaction(theSqlTransaction);

                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Crea il contratto digitale firmato della sottoscrizione e lo salva
        /// </summary>
        private bool CreaContrattoSottoscrizioneDigitale(string theSerialNumberLicence, string theSNKFileName, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Reads the related records, builds the contract XML, signs its Data part and saves
            // the result in DIGICNTR_TXX. Everything runs in the caller's transaction and nothing
            // is committed here.
            try
            {
                // The serial record supplies the SerialNumber attribute and is the reference used
                // later to find related serials.
                SERL theSerlRef = new SERL();
                theSerlRef.ID_RGD = this.IDSERNUM_UID;
                if (!theSerlRef.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);



                SUPP the_SUPP = new SUPP();
                the_SUPP.ID_RGD = this.IDPIASUP_UID;
                if (!the_SUPP.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The support plan's model record supplies the Product ModelNumber.
                MODL the_MODL_SUPP = new MODL();
                the_MODL_SUPP.ID_RGD = the_SUPP.IDMODNUM_UID;
                if (!the_MODL_SUPP.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                //------------------ Inizio della strutturazione xml del contratto digitale -------------------
                Beltevan.SDK.Core.Modules.COM.Classes.UTEN theUten = new Beltevan.SDK.Core.Modules.COM.Classes.UTEN();
                theUten.ID_RGD = this.UTENID_UID;
                if (!theUten.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // May come back null when no part number is found; the Package PartNumber
                // attribute then becomes an empty string.
                string tmpPartNumberPackageUpgrade = null;
                if (!this.GetPartNumberPackageUpgrade(theSqlTransaction, out tmpPartNumberPackageUpgrade, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);



                // The document starts as an empty root element. The Data subtree is built detached
                // and is attached to the root only just before signing.
                XmlDocument theDom = new XmlDocument();
                theDom.LoadXml("" +
                    "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" + Environment.NewLine +
                    "<TaldaroLicence>" +
                    "</TaldaroLicence>");

                XmlNode theDatas = theDom.CreateElement("Data");

                XmlNode theSubscription = theDom.CreateElement("Subscription");
                XmlNode theContractor = theDom.CreateElement("Contractor");
                XmlNode theRequestor = theDom.CreateElement("Requestor");
                XmlNode theType = theDom.CreateElement("Type");
                XmlNode theProduct = theDom.CreateElement("Product");
                XmlNode thePackage = theDom.CreateElement("Package");


                // Inside Subscription the children come in this order: Contractor, Requestor,
                // Type, Product, Package, then every Attivita element, then every Benefit element,
                // since each is appended in turn.
                theDatas.AppendChild(theSubscription);
                theSubscription.AppendChild(theContractor);
                theSubscription.AppendChild(theRequestor);
                theSubscription.AppendChild(theType);
                theSubscription.AppendChild(theProduct);
                theSubscription.AppendChild(thePackage);


                theSubscription.Attributes.Append(theDom.CreateAttribute("SerialNumberLicence"));
                theSubscription.Attributes.Append(theDom.CreateAttribute("SerialNumber"));
                theSubscription.Attributes.Append(theDom.CreateAttribute("IssueDate"));

                theSubscription.Attributes["SerialNumberLicence"].Value = theSerialNumberLicence;
                theSubscription.Attributes["SerialNumber"].Value = theSerlRef.SERLNUMB_TXC;
                // The "s" format writes a sortable date and time with a T separator and no time
                // zone.
                theSubscription.Attributes["IssueDate"].Value =
                    this.DATAATTR_DTC.Value.ToString("s");



                theContractor.Attributes.Append(theDom.CreateAttribute("Name"));
                theContractor.Attributes.Append(theDom.CreateAttribute("Email"));
                theContractor.Attributes.Append(theDom.CreateAttribute("Address"));
                theContractor.Attributes.Append(theDom.CreateAttribute("ZipCode"));
                theContractor.Attributes.Append(theDom.CreateAttribute("City"));
                theContractor.Attributes.Append(theDom.CreateAttribute("Nation"));

                theContractor.Attributes["Name"].Value = this.CNTRNAME_TXG;
                theContractor.Attributes["Email"].Value = this.CNTREML_EML;
                theContractor.Attributes["Address"].Value = this.CNTRADDR_IND;
                theContractor.Attributes["ZipCode"].Value = this.CNTRZIP_CAP;
                theContractor.Attributes["City"].Value = this.CNTRCITY_CIT;
                theContractor.Attributes["Nation"].Value = this.CNTRNAT_NZE;



                theRequestor.Attributes.Append(theDom.CreateAttribute("Id"));
                theRequestor.Attributes.Append(theDom.CreateAttribute("FullName"));

                theRequestor.Attributes["Id"].Value = this.REQCODE_TXG;
                theRequestor.Attributes["FullName"].Value = this.REQNAME_TXG;

                theType.Attributes.Append(theDom.CreateAttribute("Name"));
                theType.Attributes["Name"].Value = theUten.NOME_TXG;
                // Terms texts are carried as Base64 of their UTF-16 little-endian bytes, so any
                // characters survive inside the XML. A null terms string makes GetBytes throw, and
                // the whole contract then fails.
                theType.InnerText = Convert.ToBase64String(new UnicodeEncoding().
                    GetBytes(theUten.TERMS_TXX));

                theProduct.Attributes.Append(theDom.CreateAttribute("ModelNumber"));
                theProduct.Attributes["ModelNumber"].Value = the_MODL_SUPP.MODLNUMB_TXC;
                theProduct.InnerText = Convert.ToBase64String(new UnicodeEncoding().
                    GetBytes(this.SUPPTERM_TXX));

                thePackage.Attributes.Append(theDom.CreateAttribute("Name"));
                thePackage.Attributes.Append(theDom.CreateAttribute("PartNumber"));
                thePackage.Attributes["Name"].Value = this.PACKNAME_TXG;
                thePackage.Attributes["PartNumber"].Value = tmpPartNumberPackageUpgrade == null ? "" : tmpPartNumberPackageUpgrade;
                thePackage.InnerText = Convert.ToBase64String(new UnicodeEncoding().
                    GetBytes(this.PACKTERM_TXX));



                SERL theSerlParent = new SERL();
                DataTable theSerlParents = new DataTable();
                // Finds the SERL rows whose IDSERREF_UID points at the subscription's serial. Only
                // this one level is read; links from those rows onward are not followed.
                if (!theSerlParent.Read(new ParentReference(theSerlRef, "IDSERREF_UID"), theSerlParents, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Caricamento gerarchico dei predecessori
                foreach (DataRow theRow in theSerlParents.Rows)
                {
                    theSerlParent = new SERL();
                    // The row values are loaded and then the record is read again by its key
                    // through the transaction before its fields are used.
                    theSerlParent.LoadFromDataRow(theRow);

                    if (!theSerlParent.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);




                    string tmpParentPartNumberPackage = null;
                    string tmpParentPartNumberPackageCode = null;
                    string tmpParentNamePackage = null;
                    string tmpParentTermsPackage = null;
                    string tmpParentDurationPackage = null;

                    SOTA theParentSota = new SOTA();
                    DataTable theParentSotas = new DataTable();
                    if (!theParentSota.Read(new ParentReference(theSerlParent, "IDSERNUM_UID"), theParentSotas, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Questo mi ragguppa a misura le attivita come elementi xml di tipo Attivita 
                    if (theParentSotas.Rows.Count == 1)
                    {
                        tmpParentPartNumberPackageCode = theParentSotas.Rows[0]["IDPNPAAT_UID"].ToString();
                        tmpParentNamePackage = theParentSotas.Rows[0]["ATTINAME_TXG"].ToString();
                        tmpParentTermsPackage = theParentSotas.Rows[0]["TERMERAT_TXX"].ToString();
                    }

                    // A non-null code here means exactly one SOTA row was found; that code, even
                    // if empty, is used as the PART key.
                    if (tmpParentPartNumberPackageCode != null)
                    {
                        PART theParentPart = new PART();
                        theParentPart.ID_RGD = tmpParentPartNumberPackageCode;
                        if (!theParentPart.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        tmpParentPartNumberPackage = theParentPart.PARTNUMB_TXC;




                        PAAT theParentPaat = new PAAT();
                        DataTable theParentPaats = new DataTable();
                        if (!theParentPaat.Read(new ParentReference(theParentPart, "IDPARTNM_UID"), theParentPaats, theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // Duration is filled only from a single matching PAAT row, with its
                        // QUANTITA_ING written as text through ToString.
                        if (theParentPaats.Rows.Count == 1)
                        {
                            PAAT theParentPaat2 = new PAAT();
                            theParentPaat2.LoadFromDataRow(theParentPaats.Rows[0]);
                            tmpParentDurationPackage = theParentPaat2.QUANTITA_ING.ToString();
                        }
                    }



                    // Every related serial yields one Attivita element, even with no matching SOTA
                    // row, and it always carries that serial's SerialNumber.
                    XmlNode theParentActivity = theDom.CreateElement("Attivita");
                    theParentActivity.Attributes.Append(theDom.CreateAttribute("PartNumber"));
                    theParentActivity.Attributes.Append(theDom.CreateAttribute("SerialNumber"));
                    theParentActivity.Attributes.Append(theDom.CreateAttribute("Name"));
                    theParentActivity.Attributes.Append(theDom.CreateAttribute("Duration"));
                    theParentActivity.Attributes["PartNumber"].Value = tmpParentPartNumberPackage == null ? "" : tmpParentPartNumberPackage;
                    theParentActivity.Attributes["SerialNumber"].Value = theSerlParent.SERLNUMB_TXC;
                    theParentActivity.Attributes["Name"].Value = tmpParentNamePackage == null ? "" : tmpParentNamePackage;
                    theParentActivity.Attributes["Duration"].Value = tmpParentDurationPackage == null ? "" : tmpParentDurationPackage;
                    theParentActivity.InnerText = Convert.ToBase64String(new UnicodeEncoding().
                        GetBytes(tmpParentTermsPackage == null ? "" : tmpParentTermsPackage));



                    theSubscription.AppendChild(theParentActivity);
                }



                // Questo mi crea a blocchi le beneficiali come elementi xml di tipo Benefit

                SERL theSerlParent2 = new SERL();
                // The same related serials are read a second time to produce Benefit elements,
                // which is why all Attivita elements come before any Benefit element.
                DataTable theSerlParents2 = new DataTable();
                if (!theSerlParent2.Read(new ParentReference(theSerlRef, "IDSERREF_UID"), theSerlParents2, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Caricamento gerarchico dei predecessori
                foreach (DataRow theRow in theSerlParents2.Rows)
                {
                    theSerlParent2 = new SERL();
                    theSerlParent2.LoadFromDataRow(theRow);

                    if (!theSerlParent2.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    string tmpParentPartNumberPackage2 = null;
                    string tmpParentPartNumberPackageCode2 = null;
                    string tmpParentNamePackage2 = null;
                    string tmpParentTermsPackage2 = null;
                    string tmpParentDurationPackage2 = null;

                    SOTB theParentSotb = new SOTB();
                    DataTable theParentSotbs = new DataTable();
                    if (!theParentSotb.Read(new ParentReference(theSerlParent2, "IDSERNUM_UID"), theParentSotbs, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Same one-row rule as for SOTA, using the SOTB columns IDPNPABE_UID,
                    // BENENAME_TXG and TERMERBE_TXG.
                    if (theParentSotbs.Rows.Count == 1)
                    {
                        tmpParentPartNumberPackageCode2 = theParentSotbs.Rows[0]["IDPNPABE_UID"].ToString();
                        tmpParentNamePackage2 = theParentSotbs.Rows[0]["BENENAME_TXG"].ToString();
                        tmpParentTermsPackage2 = theParentSotbs.Rows[0]["TERMERBE_TXG"].ToString();
                    }

                    if (tmpParentPartNumberPackageCode2 != null)
                    {
                        PART theParentPart = new PART();
                        theParentPart.ID_RGD = tmpParentPartNumberPackageCode2;
                        if (!theParentPart.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        tmpParentPartNumberPackage2 = theParentPart.PARTNUMB_TXC;




                        PABE theParentPabe = new PABE();
                        DataTable theParentPabes = new DataTable();
                        if (!theParentPabe.Read(new ParentReference(theParentPart, "IDPARTNM_UID"), theParentPabes, theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // Duration comes only from a single matching PABE row.
                        if (theParentPabes.Rows.Count == 1)
                        {
                            PABE theParentPabe2 = new PABE();
                            theParentPabe2.LoadFromDataRow(theParentPabes.Rows[0]);
                            tmpParentDurationPackage2 = theParentPabe2.QUANTITA_ING.ToString();
                        }
                    }



                    // Built like Attivita, with the same four attributes and Base64 terms text,
                    // under the element name Benefit.
                    XmlNode theParentActivity = theDom.CreateElement("Benefit");
                    theParentActivity.Attributes.Append(theDom.CreateAttribute("PartNumber"));
                    theParentActivity.Attributes.Append(theDom.CreateAttribute("SerialNumber"));
                    theParentActivity.Attributes.Append(theDom.CreateAttribute("Name"));
                    theParentActivity.Attributes.Append(theDom.CreateAttribute("Duration"));
                    theParentActivity.Attributes["PartNumber"].Value = tmpParentPartNumberPackage2 == null ? "" : tmpParentPartNumberPackage2;
                    theParentActivity.Attributes["SerialNumber"].Value = theSerlParent2.SERLNUMB_TXC;
                    theParentActivity.Attributes["Name"].Value = tmpParentNamePackage2 == null ? "" : tmpParentNamePackage2;
                    theParentActivity.Attributes["Duration"].Value = tmpParentDurationPackage2 == null ? "" : tmpParentDurationPackage2;
                    theParentActivity.InnerText = Convert.ToBase64String(new UnicodeEncoding().
                        GetBytes(tmpParentTermsPackage2 == null ? "" : tmpParentTermsPackage2));



                    theSubscription.AppendChild(theParentActivity);
                }


                // Data is attached before signing and nothing is added to it afterwards, so the
                // signed text matches the Data element stored in the contract.
                theDom.DocumentElement.AppendChild(theDatas);

                XmlNode theFirma = theDom.CreateElement("Sign");

                // The signature covers Data's OuterXml as a string. A verifier must serialise the
                // Data element the same way and hash its UTF-16 bytes. The Sign element sits
                // beside Data under the root.
                theFirma.InnerText = SignByStrongNamePrivateKey(theSNKFileName, theDatas.OuterXml);
                theDom.DocumentElement.AppendChild(theFirma);
                //------------------ Fine della strutturazione xml del contratto digitale ---------------------


                this.DIGICNTR_TXX = theDom.OuterXml;
                // Stores the whole document through the caller's transaction; committing is left
                // to AttribuisciSottoscrizione.
                if (Update(theSqlTransaction, out theErrorMessage) != 0)
                    throw new ErrorMessageException(theErrorMessage);


                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Restituisce il part number del package o dell'upgrade di package della sottoscrizione
        /// </summary>
        private bool GetPartNumberPackageUpgrade(SqlTransaction theSqlTransaction, out string thePartNumber, out ErrorMessage theErrorMessage)
        {
            // Picks the source of the part number from which references are set. Package plus
            // support plan goes through both models and a custom query. An upgrade goes through
            // its PART record. Any other combination returns true with a null part number.
            try
            {
                thePartNumber = null;
                theErrorMessage = null;


                if (this.IDPACK_UID != null || this.IDPAUP_UID != null)
                {
                    // A package without a support plan falls through to the upgrade branch, which
                    // does nothing when IDPAUP_UID is null, so the result stays null.
                    if (this.IDPACK_UID != null && this.IDPIASUP_UID != null)
                    {
                        PACK thePack = new PACK();
                        thePack.ID_RGD = this.IDPACK_UID;
                        if (!thePack.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        MODL theModelPackage = new MODL();
                        theModelPackage.ID_RGD = thePack.IDMODNUM_UID;
                        if (!theModelPackage.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);


                        SUPP theSupp = new SUPP();
                        theSupp.ID_RGD = this.IDPIASUP_UID;
                        if (!theSupp.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        MODL theModelSupp = new MODL();
                        theModelSupp.ID_RGD = theSupp.IDMODNUM_UID;
                        if (!theModelSupp.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);



                        // The query takes the support plan's model key and the package's model
                        // key. Its part number is used only when it returns exactly one row; no
                        // row or several rows leave the result null.
                        Beltevan.SDK.Core.Modules.CRM.Queries.GETPARTNUMBERSUPPPACK theSuppPackageQuery = new Beltevan.SDK.Core.Modules.CRM.Queries.GETPARTNUMBERSUPPPACK();
                        theSuppPackageQuery.INPUT_ID_MODEL_SUPP.Value = theModelSupp.ID_RGD;
                        theSuppPackageQuery.INPUT_ID_MODEL_PACKAGE.Value = theModelPackage.ID_RGD;
                        DataTable tmp = null;

                        if (!SqlServerDriver.ReadCustomTable(theSuppPackageQuery, theSqlTransaction, out tmp, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if (tmp.Rows.Count == 1)
                            thePartNumber = tmp.Rows[0]["PARTNUMB_TXC"].ToString();
                    }
                    else if (this.IDPAUP_UID != null)
                    {
                        // Upgrade path: the PAUP record's IDPARTNM_UID names the PART whose
                        // PARTNUMB_TXC is returned.
                        PAUP thePaup = new PAUP();
                        thePaup.ID_RGD = this.IDPAUP_UID;
                        if (!thePaup.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);


                        PART thePart = new PART();
                        thePart.ID_RGD = thePaup.IDPARTNM_UID;
                        if (!thePart.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        thePartNumber = thePart.PARTNUMB_TXC;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // On failure the out part number is reset to null, so callers never see a partly
                // resolved value.
                thePartNumber = null;
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #endregion

        #region Private methods

		/// <summary>
		/// Convenience overload that loads the key file bytes and signs with them. Errors from
		/// reading or signing are rethrown to CreaContrattoSottoscrizioneDigitale, which turns them
		/// into an ErrorMessage.
		/// </summary>
		private static string SignByStrongNamePrivateKey(string theSNKFileName, string theClearText)
		{
			try
			{
				return SignByStrongNamePrivateKey(ExtractPublicAndPrivateKeysFromSNKFile(theSNKFileName), theClearText);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		private static string SignByStrongNamePrivateKey(byte[] theSNK, string theUnsignedText)
        {			
			try
			{
				
				// FigureParams turns the raw key file bytes into RSA parameters. These must
				// include the private part for SignData to produce a signature.
				RSAParameters rsaParams  = Taldaro.Licence.Core.RSAUtility.FigureParams(theSNK);
				// The size given here is replaced by the key that ImportParameters loads, so the
				// signature length follows the imported key: a 1024-bit key gives 128 bytes, which
				// Base64 writes as 172 characters.
				RSACryptoServiceProvider rsaCrypto = new RSACryptoServiceProvider(1024 ); 
				
				
				rsaCrypto.ImportParameters(rsaParams);
				
				// The text is hashed as UTF-16 little-endian bytes, the same encoding used for the
				// terms inside the contract.
				byte[] TaskBytes = new UnicodeEncoding().GetBytes(theUnsignedText);
				byte[] SignedBytes;
                
                // SignData hashes the bytes with SHA-1 and signs the hash with the private key
                // using PKCS#1 v1.5 padding.
                SignedBytes = rsaCrypto.SignData(TaskBytes, new SHA1CryptoServiceProvider());
				return Convert.ToBase64String(SignedBytes);
			}
			catch (Exception ex)
			{
				throw ex;
			}
        }

		/// <summary>
		/// Reads the whole key file into memory in one call. The length is cast to int, so the file
		/// size must fit in that range.
		/// </summary>
		private static byte[] ExtractPublicAndPrivateKeysFromSNKFile(string theFileName)
		{
			try
			{
            	FileStream file = new FileStream(theFileName, FileMode.Open, FileAccess.Read);
            	BinaryReader binReader = new BinaryReader(file);
            	byte[] snk = binReader.ReadBytes((int)file.Length);
            	file.Close();
            	binReader.Close();

				return snk;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}      
		
		#endregion
    }
}
