/*
 * Stores an outgoing invoice record bound to MDL_CNT_FATT and carries it through its life:
 * creation checks, date and number assignment on emission, generation of the electronic-invoice
 * XML and HTML files, PDF publication, reading of delivery receipts, ledger annotation and removal
 * of child records. The create, update and delete hooks run checks before saving. They also copy
 * the seller data, either from the active INFS record or, for TD17, TD18 and TD19, from the
 * supplier behind the linked FPAS record. EmissioneFattura first commits date and number in its
 * own transaction, then builds the files through FATT_V_1_2 or FATT_V_1_2_1 (chosen from
 * DATA_DTC), links them through FPTR records and saves again. MettiInBozza undoes an emission. It,
 * EmissioneFattura and deletion all stop once DTPATRAS_DTC or IDPAXMLT_UID is set. Most methods
 * catch every exception and report it as false plus an ErrorMessage instead of throwing.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.DDB.Classes;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Each public field below maps to the column named first in its FieldBinding. Calls in this
    /// class that take a column name pass that bound name, not the C# field name, for example
    /// "IDPAXML__UID" with two underscores in FPTR.Prepare and "FATTIVID_UID" in the
    /// ParentReference used for child records.
    /// </summary>
    [TableBinding("MDL_CNT_FATT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FATT")]
    public class FATT : BoundEntity
    {

        #region Campi Versione 1.2

        /// <summary>
        /// The CPAP* fields are filled only by the INFS copy in
        /// GetDatiCedentePrestatoreFronIntestazioneFiscale. The supplier copy used for TD17, TD18
        /// and TD19 sets all of them to null.
        /// </summary>
        [FieldBinding("CPAPDTIS_DTC", null, true, false, "Albo Professionale Data Iscrizione")]
        [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        [PartNumber("DN8376FD")]
        public DateTime? CPAPDTIS_DTC;

        [FieldBinding("CPAPNMIS_TXC", null, true, false, "Albo Professionale Numero Iscrizione")]
        [FieldRuleString(0, 60, null, false, null)]
        [PartNumber("DN7376FD")]
        public string CPAPNMIS_TXC;

        [FieldBinding("CPAPNOME_TXC", null, true, false, "Albo Professionale Nome")]
        [FieldRuleString(0, 60, null, false, null)]
        [PartNumber("DN6376FD")]
        public string CPAPNOME_TXC;

        [FieldBinding("CPAPPROV_PRV", null, true, false, "Albo Professionale Provincia")]
        [FieldRuleString("PRV", false, null)]
        [PartNumber("DN9376FD")]
        public string CPAPPROV_PRV;

        /// <summary>
        /// Copied from INFS.REACAPSC_IMP on the INFS path; the supplier path sets it to 0, never
        /// null, as it is a non-nullable decimal.
        /// </summary>
        [FieldBinding("CPCAPSOC_IMP", null, true, false, "Capitale Sociale Iscrizione REA")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0d)]
        [PartNumber("UN0366AD")]
        public decimal CPCAPSOC_IMP = 0.000000M;

        /// <summary>
        /// On both seller paths this is copied straight from the source record, from
        /// INFS.CODEORI_TXC or from the supplier contact's CODEORI_TXC.
        /// </summary>
        [FieldBinding("CPCOEORI_TXC", null, true, false, "Codice EORI")]
        [FieldRuleString(13, 17, null, false, null)]
        [PartNumber("CN8376FD")]
        public string CPCOEORI_TXC;

        [FieldBinding("CPCOGNOM_COG", null, true, false, "Cognome Persona Fisica")]
        [FieldRuleString("COG", false, null)]
        [PartNumber("CN9376FD")]
        public string CPCOGNOM_COG;

        [FieldBinding("CPDENSOC_DNM", null, true, false, "Denominazione Società")]
        [FieldRuleString("DNM", false, null)]
        [PartNumber("TN1366AD")]
        public string CPDENSOC_DNM;

        /// <summary>
        /// CPDTINIZ_DTC and CPDTFINE_DTC come only from INFS; the supplier path clears both.
        /// </summary>
        [FieldBinding("CPDTFINE_DTC", null, true, false, "Data Fine Validità")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [PartNumber("SN5366AD")]
        public DateTime? CPDTFINE_DTC;

        [FieldBinding("CPDTINIZ_DTC", null, true, false, "Data Inizio Validità")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [PartNumber("SN4366AD")]
        public DateTime? CPDTINIZ_DTC;

        [FieldBinding("CPEMAIL__EML", null, true, false, "E-mail")]
        [FieldRuleString("EML", false, null)]
        [PartNumber("TN0366AD")]
        public string CPEMAIL_EML;

        [FieldBinding("CPFAX____FAX", null, true, false, "Numero di Fax del Cedente/Prestatore")]
        [FieldRuleString("FAX", false, null)]
        [PartNumber("EN2376FD")]
        public string CPFAX_FAX;

        /// <summary>
        /// Part of both generated file names through GetXmlPAFileName and GetHtmlPAFileName, so it
        /// must have a value before emission. ValidazioneDatiFatturaElettronica reports it when
        /// null.
        /// </summary>
        [FieldBinding("CPIDCFIS_CFS", null, true, false, "ID Codice Fiscale")]
        [FieldRuleString("CFS", false, null)]
        [PartNumber("SN7366AD")]
        public string CPIDCFIS_CFS;

        /// <summary>
        /// GeneraAutofatturaFromFatturaPassiva rejects a self-invoice when this value, copied from
        /// the supplier's contact, is null, empty or "IT".
        /// </summary>
        [FieldBinding("CPIDPAES_TXC", null, true, false, "ID Paese")]
        [FieldRuleString(2, 2, null, true, null)]
        [PartNumber("SN6366AD")]
        public string CPIDPAES_TXC;

        [FieldBinding("CPIDPIVA_IVA", null, true, false, "ID Fiscale IVA")]
        [FieldRuleString("IVA", false, null)]
        [PartNumber("SN8366AD")]
        public string CPIDPIVA_IVA;

        [FieldBinding("CPNOME___NOM", null, true, false, "Nome Persona Fisica")]
        [FieldRuleString("NOM", false, null)]
        [PartNumber("DN0376FD")]
        public string CPNOME_NOM;

        [FieldBinding("CPRIFAMM_TXC", null, true, false, "Riferimento Amministrazione del Cedente/Prestatore")]
        [FieldRuleString(0, 20, null, false, null)]
        [PartNumber("EN3376FD")]
        public string CPRIFAMM_TXC;

        /// <summary>
        /// When this has a value, ValidazioneDatiFatturaElettronica also requires CPREAUFF_PRV,
        /// CPSOCUNI_TXC and CPSTALIQ_TXC.
        /// </summary>
        [FieldBinding("CPREANUM_REA", null, true, false, "Numero Iscrizione REA")]
        [FieldRuleString("REA", false, null)]
        [PartNumber("TN9366AD")]
        public string CPREANUM_REA;

        /// <summary>
        /// Holds the SIGLA_TXC of the PRVN read through INFS.REAUFFPR_UID; the supplier path clears
        /// it.
        /// </summary>
        [FieldBinding("CPREAUFF_PRV", null, true, false, "Ufficio Iscrizione REA")]
        [FieldRuleString("PRV", false, null)]
        [PartNumber("TN8366AD")]
        public string CPREAUFF_PRV;

        /// <summary>
        /// On the supplier path this comes from FORN.REGIMEFS_TXC. A supplier without it stops the
        /// copy with an error before any field is changed.
        /// </summary>
        [FieldBinding("CPREGFIS_TXC", null, true, false, "Regime Fiscale della Società")]
        [FieldRuleString(4, 4, null, true, null)]
        [PartNumber("TN2366AD")]
        public string CPREGFIS_TXC;

        [FieldBinding("CPSEDCAP_CAP", null, true, false, "CAP della Sede")]
        [FieldRuleString("CAP", false, null)]
        [PartNumber("TN4366AD")]
        public string CPSEDCAP_CAP;

        [FieldBinding("CPSEDCOM_CIT", null, true, false, "Comune della Sede")]
        [FieldRuleString("CIT", false, null)]
        [PartNumber("TN5366AD")]
        public string CPSEDCOM_CIT;

        [FieldBinding("CPSEDIND_IND", null, true, false, "Indirizzo della Sede")]
        [FieldRuleString("IND", false, null)]
        [PartNumber("TN3366AD")]
        public string CPSEDIND_IND;

        [FieldBinding("CPSEDNAZ_NZE", null, true, false, "Nazione della Sede")]
        [FieldRuleString("NZE", false, null)]
        [PartNumber("TN7366AD")]
        public string CPSEDNAZ_NZE;

        /// <summary>
        /// CPSEDPRO_PRV and CPREAUFF_PRV hold a province SIGLA_TXC read through a PRVN id, not the
        /// id itself.
        /// </summary>
        [FieldBinding("CPSEDPRO_PRV", null, true, false, "Provincia della Sede")]
        [FieldRuleString("PRV", false, null)]
        [PartNumber("TN6366AD")]
        public string CPSEDPRO_PRV;

        [FieldBinding("CPSOCUNI_TXC", null, true, false, "Socio Unico Iscrizione REA")]
        [FieldRuleString(2, 2, null, false, null)]
        [PartNumber("UN1366AD")]
        public string CPSOCUNI_TXC;

        [FieldBinding("CPSTALIQ_TXC", null, true, false, "Stato Liquidazione Iscrizione REA")]
        [FieldRuleString(2, 2, null, false, null)]
        [PartNumber("UN2366AD")]
        public string CPSTALIQ_TXC;

        [FieldBinding("CPTELEFO_TEL", null, true, false, "Telefono")]
        [FieldRuleString("TEL", false, null)]
        [PartNumber("SN9366AD")]
        public string CPTELEFO_TEL;

        [FieldBinding("CPTITOLO_TXC", null, true, false, "Titolo Persona Fisica")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("DN1376FD")]
        public string CPTITOLO_TXC;

        /// <summary>
        /// Set by GeneraAutofatturaFromFatturaPassiva to a text naming the purchase invoice number
        /// and date; elsewhere it is left to the caller.
        /// </summary>
        [FieldBinding("CAUSALE__TXX", null, true, true, "Causale")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("IN8396AD")]
        public string CAUSALE_TXX;

        /// <summary>
        /// The CLIE* and CL* customer fields are filled by GetDatiCessionarioCommittenteFromCliente
        /// from the CUST record and its CONT contact. In this class only the self-invoice generator
        /// calls that method.
        /// </summary>
        [FieldBinding("CLIEINDI_IND", null, true, false, "Indirizzo Cliente")]
        [FieldRuleString("IND", false, null)]
        [PartNumber("PN4356YD")]
        public string CLIEINDI_IND;

        [FieldBinding("CLIECAP__CAP", null, true, false, "CAP Cliente")]
        [FieldRuleString("CAP", false, null)]
        [PartNumber("PN7356YD")]
        public string CLIECAP_CAP;

        [FieldBinding("CLIECITT_CIT", null, true, false, "Città Cliente")]
        [FieldRuleString("CIT", false, null)]
        [PartNumber("PN5356YD")]
        public string CLIECITT_CIT;

        [FieldBinding("CLIEPROV_TXC", null, true, false, "Provincia Cliente")]
        [FieldRuleString(2, 2, null, false, null)]
        [PartNumber("PN6356YD")]
        public string CLIEPROV_TXC;

        [FieldBinding("CLIENAZI_NZE", null, true, false, "Nazione Cliente")]
        [FieldRuleString("NZE", false, null)]
        [PartNumber("PN8356YD")]
        public string CLIENAZI_NZE;

        [FieldBinding("CLIECFIS_CFS", null, true, false, "Codice Fiscale Cliente")]
        [FieldRuleString("CFS", false, null)]
        [PartNumber("QN0356YD")]
        public string CLIECFIS_CFS;

        [FieldBinding("CLIEPIVA_IVA", null, true, false, "Partita Iva Cliente")]
        [FieldRuleString("IVA", false, null)]
        [PartNumber("PN9356YD")]
        public string CLIEPIVA_IVA;

        /// <summary>
        /// Copied from CUST.CLIECDIN_ING; defaults to 0 when never filled.
        /// </summary>
        [FieldBinding("CLIECDIN_ING", null, true, false, "Codice Cliente Interno")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("KN8366GD")]
        public long CLIECDIN_ING;

        [FieldBinding("CODCLIEN_TXG", null, false, false, "Codice Cliente")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("YN7356YD")]
        public string CODCLIEN_TXG;

        [FieldBinding("CLIDPAES_TXC", null, true, false, "ID Paese del Cliente (Codice della Nazione)")]
        [FieldRuleString(2, 2, null, false, null)]
        [PartNumber("EN5376FD")]
        public string CLIDPAES_TXC;

        /// <summary>
        /// ValidazioneDatiFatturaElettronica checks this code. It must be 6 characters when
        /// CLPUBAMM_SNG is true and 7 otherwise, and the value "0000000" goes together with a
        /// CLPECDES_EML address.
        /// </summary>
        [FieldBinding("CLCODDES_TXC", null, true, false, "Cliente Codice Destinatario")]
        [FieldRuleString(6, 7, null, false, null)]
        [PartNumber("IN1376FD")]
        public string CLCODDES_TXC;

        [FieldBinding("CLCOEORI_TXC", null, true, false, "Codice EORI del Cliente")]
        [FieldRuleString(13, 17, null, false, null)]
        [PartNumber("EN7376FD")]
        public string CLCOEORI_TXC;

        /// <summary>
        /// Required when CLCODDES_TXC is "0000000" and not allowed with any other code, per
        /// ValidazioneDatiFatturaElettronica.
        /// </summary>
        [FieldBinding("CLPECDES_EML", null, true, false, "Cliente PEC Destinatario")]
        [FieldRuleString("EML", false, null)]
        [PartNumber("IN2376FD")]
        public string CLPECDES_EML;

        /// <summary>
        /// Chooses the expected length of CLCODDES_TXC in ValidazioneDatiFatturaElettronica, 6 when
        /// true and 7 when false.
        /// </summary>
        [FieldBinding("CLPUBAMM_SNG", null, true, false, "Cliente Pubblica Amministrazione")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("IN0376FD")]
        public bool CLPUBAMM_SNG;

        /// <summary>
        /// Set from the receipt's DataOraRicezione in AggiornaDatiRicevutaMancataConsegna. Once it
        /// has a value, MettiInBozza, EmissioneFattura and VerificaCancellazioneFattura all refuse
        /// to go on.
        /// </summary>
        [FieldBinding("DTPATRAS_DTC", null, true, true, "Data di Trasmissione all'Agenzia delle Entrate della Fattura PA")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [PartNumber("GN9376GD")]
        public DateTime? DTPATRAS_DTC;

        /// <summary>
        /// Set from DataOraConsegna when a delivery receipt ("RC") is attached. It is cleared when
        /// the receipt pointer is removed.
        /// </summary>
        [FieldBinding("DTPACONS_DTC", null, true, false, "Data di Consegna dell'Agenzia delle Entrate al Committente della Fattura PA")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [PartNumber("HN0376GD")]
        public DateTime? DTPACONS_DTC;

        /// <summary>
        /// DTPAMDIS_DTC and PADESCMC_TXX are set only from a non-delivery receipt ("MC"). Both are
        /// cleared when the receipt pointer is removed.
        /// </summary>
        [FieldBinding("DTPAMDIS_DTC", null, true, false, "Data di Messa a Disposizione per Mancata Consegna dell'Agenzia delle Entrate al Committente della Fattura PA")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [PartNumber("WN1376ND")]
        public DateTime? DTPAMDIS_DTC;

        [FieldBinding("PADESCMC_TXX", null, true, false, "Descrizione della Mancata Consegna dell'Agenzia delle Entrate al Committente della Fattura PA")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("WN2376ND")]
        public string PADESCMC_TXX;

        [FieldBinding("CLIENOME_TXG", null, true, false, "Nome del Cliente")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("CN9376CD")]
        public string CLIENOME_TXG;

        /// <summary>
        /// Drives much more than the printed date. It selects the electronic-invoice standard in
        /// StaticGetFatturaPAFronDll, the codes GetTipiImplementati allows, the neighbour checks on
        /// emission, and the year in file and ledger document names. Null together with NUMERO_ING
        /// 0 means no emission has happened.
        /// </summary>
        [FieldBinding("DATA_____DTC", null, true, true, "Data Fattura Attiva")]
        [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        [PartNumber("QN1356YD")]
        public DateTime? DATA_DTC;

        /// <summary>
        /// GeneraAutofatturaFromFatturaPassiva sets this to null before Create so the new record
        /// does not carry the source instance's value.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", false, 0)]
        [PartNumber("PN1356YD")]
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// Reset to false on every emission and draft reset. EmissioneFattura sets it true only
        /// when the PDF is published.
        /// </summary>
        [FieldBinding("DOCALXML_SNG", null, true, false, "Documento principale Allegato nel File XML")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("TN4376GD")]
        public bool DOCALXML_SNG;

        /// <summary>
        /// Holds the FPTR id for the PDF made by PubblicaFatturaPdf. It is cleared together with
        /// the XML and HTML links.
        /// </summary>
        [FieldBinding("DOCFILID_FLG", null, true, true, "Id File Documento")]
        [FieldRuleString("FLG", false, null)]
        [PartNumber("QN5356YD")]
        public string DOCFILID_FLG;

        /// <summary>
        /// When INFOPAGA_TXC is empty at creation, OnBeforeCreate copies the payment text of the
        /// COMM record referenced here.
        /// </summary>
        [FieldBinding("CODICOMM_UID", null, true, true, "Codice Commessa")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(COMM))]
        [PartNumber("HN7366CD")]
        public string CODICOMM_UID;

        /// <summary>
        /// Read by VerificaCreazioneFattura, TELNEREX_Annota, UIGetCommesseCliente and
        /// GetDatiCessionarioCommittenteFromCliente to reach the CUST record and its contact.
        /// </summary>
        [FieldBinding("CLIENTID_UID", null, false, true, "Id Cliente")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CUST))]
        [PartNumber("UN4366FD")]
        public string CLIENTID_UID;

        /// <summary>
        /// Sent to the numbering and neighbour queries, as DBNull when null, so numbers and order
        /// are checked within one section. TELNEREX_Annota also appends the section's CODICE_TXC to
        /// the ledger document number.
        /// </summary>
        [FieldBinding("IDSEZN___UID", null, false, true, "Id Sezionale")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(SEZN))]
        [PartNumber("IN4396GD")]
        public string IDSEZN_UID;

        /// <summary>
        /// Required for TD17, TD18 and TD19. GetDatiCedentePrestatoreFromFornitoreFatturaPassiva
        /// reads the FPAS record it points to in order to reach the supplier.
        /// </summary>
        [FieldBinding("IDAUFPAS_UID", null, true, true, "Id Fattura Passiva per Autofattura")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(FPAS))]
        [PartNumber("IN7396GD")]
        public string IDAUFPAS_UID;

        /// <summary>
        /// Set by EmissioneFattura to the FPTR of the generated XML. TELNEREX_Annota needs it
        /// before annotating. AggiornaDatiRicevutaMancataConsegna processes receipts only when it
        /// is set and compares the receipt's file name with the FILE behind it.
        /// </summary>
        [FieldBinding("IDPAXML__UID", null, true, false, "Id File Fattura PA in formato XML")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(DMS.Classes.FPTR))]
        [PartNumber("DN5376GD")]
        public string IDPAXML_UID;

        [FieldBinding("IDPAHTML_UID", null, true, false, "Id File Fattura PA in formato HTML")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(DMS.Classes.FPTR))]
        [PartNumber("DN6376GD")]
        public string IDPAHTML_UID;

        /// <summary>
        /// Only ever cleared in this class, by MettiInBozza and EmissioneFattura; nothing here
        /// assigns a signed file.
        /// </summary>
        [FieldBinding("IDPAP7M__UID", null, true, true, "Id File Fattura PA firmato in formato P7M")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(DMS.Classes.FPTR))]
        [PartNumber("DN7376GD")]
        public string IDPAP7M_UID;

        /// <summary>
        /// Changing this on an emitted invoice makes the next update parse the referenced receipt
        /// file. Setting it back to null clears the delivery fields.
        /// </summary>
        [FieldBinding("IDPAXMLT_UID", null, true, true, "Id File Ricevuta di Trasmissione Fattura PA in formato XML")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(DMS.Classes.FPTR))]
        [PartNumber("GN8376GD")]
        public string IDPAXMLT_UID;

        /// <summary>
        /// INFOMESS_TXC and INFOPAGA_TXC are limited by their rules to texts of up to 900
        /// characters.
        /// </summary>
        [FieldBinding("INFOMESS_TXC", null, true, true, "Messaggio al Cliente")]
        [FieldRuleString(0, 900, null, false, null)]
        [PartNumber("RN2356YD")]
        public string INFOMESS_TXC;

        /// <summary>
        /// Filled at creation from the COMM record or from INFS when still empty. The supplier path
        /// always sets it to null.
        /// </summary>
        [FieldBinding("INFOPAGA_TXC", null, true, true, "Informazioni Pagamento")]
        [FieldRuleString(0, 900, null, false, null)]
        [PartNumber("RN1356YD")]
        public string INFOPAGA_TXC;

        /// <summary>
        /// Must be one of the codes GetTipiImplementati returns for the current DATA_DTC, or
        /// Validate fails. This class treats TD04 and TD08 as credit notes and TD17, TD18 and TD19
        /// as self-invoices.
        /// </summary>
        [FieldBinding("TIPODOCM_TXC", null, false, true, "Tipo Documento")]
        [FieldRuleString(4, 4, null, true, null)]
        [PartNumber("YN0366AD")]
        public string TIPODOCM_TXC;

        /// <summary>
        /// Assigned together with NUMERO_ING from a query that takes no inputs, so it does not
        /// depend on date or section. It is reset to 0 along with the number.
        /// </summary>
        [FieldBinding("PRGINVIO_ING", null, false, false, "Numero Progressivo Invio Fattura Elettronica")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("IN6396GD")]
        public long PRGINVIO_ING;

        /// <summary>
        /// 0 means no number has been assigned yet. PubblicaFatturaPdf treats it as a draft, and
        /// EmissioneFattura draws a new number whenever it is 0.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, true, false, "Numero")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("WN1366QD")]
        public long NUMERO_ING;

        #endregion

        #region Campi Versione 1.3

        /// <summary>
        /// IMPTOTAL_IMP, IMPONIBI_IMP, IVA_IMP, NONIMPON_IMP and IMDAIMPU_IMP are recomputed from
        /// the FARG rows by AggiornaImportiDerivati.
        /// </summary>
        [FieldBinding("IMPTOTAL_IMP", null, true, false, "Importo Totale Fattura Attiva")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0d)]
        [PartNumber("QN6356YD")]
        public decimal IMPTOTAL_IMP = 0.000000M;

        /// <summary>
        /// Sum of the rows' IMDAIMPU_IMP. TELNEREX_Annota refuses to run while it is above 0,
        /// except for TD18.
        /// </summary>
        [FieldBinding("IMDAIMPU_IMP", null, true, false, "Importo da Imputare")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0d)]
        [PartNumber("BN2376CD")]
        public decimal IMDAIMPU_IMP = 0.000000M;

        [FieldBinding("IMPONIBI_IMP", null, true, false, "Imponibile Fattura Attiva")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0d)]
        [PartNumber("QN3356YD")]
        public decimal IMPONIBI_IMP = 0.000000M;

        [FieldBinding("IVA______IMP", null, true, false, "IVA Fattura Attiva")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0d)]
        [PartNumber("QN4356YD")]
        public decimal IVA_IMP = 0.000000M;

        [FieldBinding("NONIMPON_IMP", null, true, false, "Non Imponibile Fattura Attiva")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0d)]
        [PartNumber("XN9366AD")]
        public decimal NONIMPON_IMP = 0.000000M;

        #endregion

        /// <summary>
        /// Builds a one-line description from the type label, the number padded to six digits, the
        /// short date when present, and the total. Number 42 gives "&lt;label&gt; N. 000042 del
        /// &lt;date&gt; - Importo: &lt;total&gt;", and without a date the " del &lt;date&gt;" part
        /// is dropped. Date and amount use the current culture's formatting, and the amount keeps
        /// the decimal's stored scale.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                // The label comes from the string code. An unknown or null TIPODOCM_TXC depends on
                // how InfoTipoDocumento handles it, and any exception becomes the returned error.
                string aTipoDocumento = Taldaro.SDK.Core.Fattura_PA.Documento.InfoTipoDocumento(this.TIPODOCM_TXC);
                theSummaryText += aTipoDocumento + " N. " + this.NUMERO_ING.ToString("000000");
                if(this.DATA_DTC.HasValue)
                {
                    theSummaryText += " del " + this.DATA_DTC.Value.ToShortDateString() + " - Importo: " + this.IMPTOTAL_IMP.ToString();
                }
                else
                {
                    theSummaryText += " - Importo: " + this.IMPTOTAL_IMP.ToString();
                }
                    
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

        #region "Metodi Placeholder"

        /// <summary>
        /// Returns an emitted but not yet transmitted invoice to draft. It clears the links to the
        /// generated XML, HTML and signed files and the PDF, and clears date, number and send
        /// progressive unless another invoice follows this one. Everything is saved in a
        /// transaction of its own; any failure rolls it back and comes back as false with the
        /// message.
        /// </summary>
        public bool MettiInBozza(out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // The same two guards as in EmissioneFattura and VerificaCancellazioneFattura: a
                // transmission date or a receipt file blocks the change.
                if (this.DTPATRAS_DTC.HasValue == true)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non si può modificare una Fattura che sia già stata Trasmessa all'Agenzia delle Entrate.");
                    return false;
                }

                if (this.IDPAXMLT_UID != null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non si può modificare una Fattura che contiene un File di Trasmissione Ricevuta da parte dell'Agenzia delle Entrate.");
                    return false;
                }

                // Starts as true, so an invoice that never had date or number simply stays without
                // them.
                bool lAzzeraNumerazione = true;
                SqlTransaction lSqlTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    // VerificaCancellazioneFattura reads any row of this query as a later invoice
                    // with date and number. When one exists, date and number are kept: invoice 5
                    // stays number 5 if number 6 exists, so emitting it again goes through the
                    // neighbour checks instead of drawing a new number.
                    if (this.DATA_DTC != null && this.NUMERO_ING != 0 && this.DTPATRAS_DTC == null)
                    {
                        DataTable lDataTable = null;
                        Queries.FINDFATTURAATTIVASUCCESSIVA lGETMAXEMMISSIONE = new Queries.FINDFATTURAATTIVASUCCESSIVA();
                        lGETMAXEMMISSIONE.INPUT_DATA_FATTURA.Value = this.DATA_DTC;
                        lGETMAXEMMISSIONE.INPUT_NUMERO_FATTURA.Value = this.NUMERO_ING;
                        // A null section is sent as DBNull.Value because an ADO.NET parameter
                        // whose value is plain null is not passed as SQL NULL.
                        lGETMAXEMMISSIONE.INPUT_ID_SEZIONALE.Value = this.IDSEZN_UID != null ? (object)this.IDSEZN_UID : DBNull.Value;

                        if (SqlServerDriver.ReadCustomTable(lGETMAXEMMISSIONE, lSqlTransaction, out lDataTable, out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        if (lDataTable.Rows.Count > 0)
                        {
                           lAzzeraNumerazione = false;
                        }
                    }
                    
                    // The send progressive is reset with the number, so the next emission draws a
                    // fresh one.
                    if (lAzzeraNumerazione)
                    {
                        this.DATA_DTC = null;
                        this.NUMERO_ING = 0;
                        this.PRGINVIO_ING = 0;
                    }

                    // Only the pointer fields change. The FPTR and FILE records they referred to
                    // are not deleted here.
                    if(this.IDPAXML_UID != null)
                        this.IDPAXML_UID = null;
                    if(this.IDPAHTML_UID != null)
                        this.IDPAHTML_UID = null;
                    if(this.IDPAP7M_UID != null)
                        this.IDPAP7M_UID = null;

                    this.DOCALXML_SNG = false;

                    if (this.DOCFILID_FLG != null)
                        this.DOCFILID_FLG = null;

                    //Aggiorno il databound object nel database
                    if (this.Update(lSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        // Update runs inside the method's own transaction. On failure its message
                        // becomes the exception's payload, and the catch below rolls back.
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The commit happens only after the update succeeded, so the draft reset is
                    // all or nothing.
                    SqlServerDriver.CommitTransaction(lSqlTransaction);
                }
                catch (Exception ex)
                {
                    // The bare throw keeps the original exception for the outer catch, which turns
                    // it into the returned ErrorMessage.
                    SqlServerDriver.RollbackTransaction(lSqlTransaction);
                    throw;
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
        /// Issues the invoice in two phases. Inside one transaction it checks TD04 reversals, fixes
        /// or assigns date, number and send progressive against the section's neighbouring
        /// invoices, clears old file links and saves. After that commit it builds and validates the
        /// XML and HTML, stores them as FILE records linked through FPTR, publishes the PDF when
        /// theAllegaDocumentoPrincipale is true, and saves again without a transaction.
        /// </summary>
        public bool EmissioneFattura(bool theAllegaDocumentoPrincipale, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (this.DTPATRAS_DTC.HasValue == true)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non si può modificare una Fattura che sia già stata Trasmessa all'Agenzia delle Entrate.");
                    return false;
                }

                if (this.IDPAXMLT_UID != null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non si può modificare una Fattura che contiene un File di Trasmissione Ricevuta da parte dell'Agenzia delle Entrate.");
                    return false;
                }

                SqlTransaction lSqlTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    // For TD04 the GETLISTSTORNINOTACREDITOATTIVA query on this invoice id must
                    // return at least one row. Per the message, these are reversals entered
                    // through the invoice rows; TD08 is not checked.
                    if (this.TIPODOCM_TXC == "TD04") 
                    {
                        DataTable lDataTable = null;
                        
                        if (SqlServerDriver.ReadCustomTable(new Queries.GETLISTSTORNINOTACREDITOATTIVA() { INPUT_ID_FATTURA_ATTIVA = { Value = this.ID_RGD } }, lSqlTransaction, out lDataTable, out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if(lDataTable.Rows.Count == 0)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Non è possibile emettere la Nota di Credito perché non è stato compilato nessuno Storno attraverso le Righe della Fattura.");
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // Three cases follow. With date and number both set, as after MettiInBozza
                    // kept them, only the fit between neighbours is checked. With a date but no
                    // number, a new number is drawn and checked against the previous invoice. With
                    // neither, the server date is taken and a number drawn. A number without a
                    // date is refused.
                    if (this.DATA_DTC != null && this.NUMERO_ING != 0)
                    {
                        DataTable lDataTableAttRisNum = null;
                        Queries.FINDFATTURAATTIVASUCCESSIVA lGETMAXEMMISSIONE = new Queries.FINDFATTURAATTIVASUCCESSIVA();
                        lGETMAXEMMISSIONE.INPUT_DATA_FATTURA.Value = this.DATA_DTC;
                        lGETMAXEMMISSIONE.INPUT_NUMERO_FATTURA.Value = this.NUMERO_ING;
                        lGETMAXEMMISSIONE.INPUT_ID_SEZIONALE.Value = this.IDSEZN_UID != null ? (object)this.IDSEZN_UID : DBNull.Value;

                        if (SqlServerDriver.ReadCustomTable(lGETMAXEMMISSIONE, lSqlTransaction, out lDataTableAttRisNum, out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        DataTable lDataTablePrec = null;
                        Queries.FINDFATTURAATTIVAPRECEDENTE lGETFATTURAPRECEDENTE = new Queries.FINDFATTURAATTIVAPRECEDENTE();
                        lGETFATTURAPRECEDENTE.INPUT_DATA_FATTURA.Value = this.DATA_DTC;
                        lGETFATTURAPRECEDENTE.INPUT_NUMERO_FATTURA.Value = this.NUMERO_ING;
                        lGETFATTURAPRECEDENTE.INPUT_ID_SEZIONALE.Value = this.IDSEZN_UID != null ? (object)this.IDSEZN_UID : DBNull.Value;

                        if (SqlServerDriver.ReadCustomTable(lGETFATTURAPRECEDENTE, lSqlTransaction, out lDataTablePrec, out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // The check runs only when exactly one row comes back. Year, month and day
                        // are compared in turn, which amounts to rejecting any calendar date after
                        // the next invoice's date while ignoring time. With the next invoice on
                        // the 10th of the same month, a date on the 12th fails on the day test.
                        if (lDataTableAttRisNum.Rows.Count == 1)
                        {
                            DateTime lDataNumero = (DateTime)lDataTableAttRisNum.Rows[0]["DATA_____DTC"];
                            int lAnnoAttuale = lDataNumero.Year;
                            int lMeseAttuale = lDataNumero.Month;
                            int lGiornoAttuale = lDataNumero.Day;

                            if (this.DATA_DTC.Value.Year > lAnnoAttuale)
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! La Data immessa non è valida. Esiste una Fattura successiva con Anno minore.");
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            if (this.DATA_DTC.Value.Year == lAnnoAttuale)
                            {
                                 if(this.DATA_DTC.Value.Month > lMeseAttuale)
                                {
                                    theErrorMessage = new ErrorMessage("Attenzione! La Data immessa non è valida. Esiste una Fattura successiva con Mese minore.");
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }

                            if (this.DATA_DTC.Value.Year == lAnnoAttuale)
                            {
                                if(this.DATA_DTC.Value.Month == lMeseAttuale)
                                {
                                    if (this.DATA_DTC.Value.Day > lGiornoAttuale)
                                    {
                                        theErrorMessage = new ErrorMessage("Attenzione! La Data immessa non è valida. Esiste una Fattura successiva con Giorno minore.");
                                        throw new ErrorMessageException(theErrorMessage);
                                    }
                                }
                            }
                        }

                        // Mirror check against the previous invoice: this date may not fall before
                        // its date. With the previous invoice on the 15th of a month, the 14th of
                        // that month fails, while the 15th passes.
                        if (lDataTablePrec.Rows.Count == 1)
                        {
                            DateTime lDataNumeroPrec = (DateTime)lDataTablePrec.Rows[0]["DATA_____DTC"];
                            int lAnnoPrec = lDataNumeroPrec.Year;
                            int lMesePrec = lDataNumeroPrec.Month;
                            int lGiornoPrec = lDataNumeroPrec.Day;

                            if (this.DATA_DTC.Value.Year < lAnnoPrec)
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! La Data immessa non è valida. Esiste una Fattura precedente con Anno maggiore.");
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            if (this.DATA_DTC.Value.Year == lAnnoPrec)
                            {
                                if (this.DATA_DTC.Value.Month < lMesePrec)
                                {
                                    theErrorMessage = new ErrorMessage("Attenzione! La Data immessa non è valida. Esiste una Fattura precedente con Mese maggiore.");
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }

                            if (this.DATA_DTC.Value.Year == lAnnoPrec)
                            {
                                if (this.DATA_DTC.Value.Month == lMesePrec)
                                {
                                    if (this.DATA_DTC.Value.Day < lGiornoPrec)
                                    {
                                        theErrorMessage = new ErrorMessage("Attenzione! La Data immessa non è valida. Esiste una Fattura precedente con Giorno maggiore.");
                                        throw new ErrorMessageException(theErrorMessage);
                                    }
                                }
                            }
                        }
                    }
                    else if (this.DATA_DTC != null && this.NUMERO_ING == 0)
                    {
                        // The number query uses the date and section; the send-progressive query
                        // takes no inputs. Both run in the emission transaction, so they see this
                        // transaction's state.
                        DataTable lDataTableAttRisNum = null;
                        Queries.FINDFATTURAATTIVANUMEROVALIDO lGETMAXEMMISSIONE = new Queries.FINDFATTURAATTIVANUMEROVALIDO();
                        lGETMAXEMMISSIONE.INPUT_DATA_FATTURA.Value = this.DATA_DTC;
                        lGETMAXEMMISSIONE.INPUT_ID_SEZIONALE.Value = this.IDSEZN_UID != null ? (object)this.IDSEZN_UID : DBNull.Value;

                        if (SqlServerDriver.ReadCustomTable(lGETMAXEMMISSIONE, lSqlTransaction, out lDataTableAttRisNum, out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        DataTable lDataTableAttRisProgr = null;
                        if (SqlServerDriver.ReadCustomTable(new Queries.FINDFATTURAATTIVAPROGRINVIOVAL(), lSqlTransaction, out lDataTableAttRisProgr, out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // Rows[0] is read without a count check, so an empty result throws and the
                        // catch rolls back. The (long) unboxing requires bigint columns, since
                        // unboxing a boxed int to long throws InvalidCastException.
                        this.NUMERO_ING = (long)lDataTableAttRisNum.Rows[0]["NUMERO_VALIDO"];
                        this.PRGINVIO_ING = (long)lDataTableAttRisProgr.Rows[0]["PROGRINVIO_VALIDO"];

                        // Only the previous invoice is checked in this branch, using the number
                        // just drawn.
                        DataTable lDataTablePrec = null;
                        Queries.FINDFATTURAATTIVAPRECEDENTE lGETFATTURAPRECEDENTE = new Queries.FINDFATTURAATTIVAPRECEDENTE();
                        lGETFATTURAPRECEDENTE.INPUT_DATA_FATTURA.Value = this.DATA_DTC;
                        lGETFATTURAPRECEDENTE.INPUT_NUMERO_FATTURA.Value = this.NUMERO_ING;
                        lGETFATTURAPRECEDENTE.INPUT_ID_SEZIONALE.Value = this.IDSEZN_UID != null ? (object)this.IDSEZN_UID : DBNull.Value;

                        if (SqlServerDriver.ReadCustomTable(lGETFATTURAPRECEDENTE, lSqlTransaction, out lDataTablePrec, out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (lDataTablePrec.Rows.Count == 1)
                        {
                            DateTime lDataNumeroPrec = (DateTime)lDataTablePrec.Rows[0]["DATA_____DTC"];
                            int lAnnoPrec = lDataNumeroPrec.Year;
                            int lMesePrec = lDataNumeroPrec.Month;
                            int lGiornoPrec = lDataNumeroPrec.Day;

                            if (this.DATA_DTC.Value.Year < lAnnoPrec)
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! La Data immessa non è valida. Esiste una Fattura precedente con Anno maggiore.");
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            if (this.DATA_DTC.Value.Year == lAnnoPrec)
                            {
                                if (this.DATA_DTC.Value.Month < lMesePrec)
                                {
                                    theErrorMessage = new ErrorMessage("Attenzione! La Data immessa non è valida. Esiste una Fattura precedente con Mese maggiore.");
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }

                            if (this.DATA_DTC.Value.Year == lAnnoPrec)
                            {
                                if (this.DATA_DTC.Value.Month == lMesePrec)
                                {
                                    if (this.DATA_DTC.Value.Day < lGiornoPrec)
                                    {
                                        theErrorMessage = new ErrorMessage("Attenzione! La Data immessa non è valida. Esiste una Fattura precedente con Giorno maggiore.");
                                        throw new ErrorMessageException(theErrorMessage);
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        // A number without a date cannot be placed in the sequence, so emission
                        // stops here and the transaction is rolled back.
                        if(this.DATA_DTC == null && this.NUMERO_ING != 0)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! In presenza di un Numero di Fattura già predisposto dal Sistema occorre obbligatoriamente indicare una Data per la Fattura.");
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        if (this.DATA_DTC == null && this.NUMERO_ING == 0)
                        {
                            // The date comes from the database server within the same transaction,
                            // matching the server-date checks in VerificaCreazioneFattura and
                            // VerificaModificaFattura. This branch runs no neighbour check.
                            DateTime? lDate = null;
                            if (SqlServerDriver.GetServerDate(out lDate, lSqlTransaction, out theErrorMessage) == false)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            this.DATA_DTC = lDate;
                            DataTable lDataTableAttRisNum = null;
                            Queries.FINDFATTURAATTIVANUMEROVALIDO lGETMAXEMMISSIONE = new Queries.FINDFATTURAATTIVANUMEROVALIDO();
                            lGETMAXEMMISSIONE.INPUT_DATA_FATTURA.Value = this.DATA_DTC;
                            lGETMAXEMMISSIONE.INPUT_ID_SEZIONALE.Value = this.IDSEZN_UID != null ? (object)this.IDSEZN_UID : DBNull.Value;

                            if (SqlServerDriver.ReadCustomTable(lGETMAXEMMISSIONE, lSqlTransaction, out lDataTableAttRisNum, out theErrorMessage) == false)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            DataTable lDataTableAttRisProgr = null;
                            if (SqlServerDriver.ReadCustomTable(new Queries.FINDFATTURAATTIVAPROGRINVIOVAL(), lSqlTransaction, out lDataTableAttRisProgr, out theErrorMessage) == false)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            this.NUMERO_ING = (long)lDataTableAttRisNum.Rows[0]["NUMERO_VALIDO"];
                            this.PRGINVIO_ING = (long)lDataTableAttRisProgr.Rows[0]["PROGRINVIO_VALIDO"];
                        }
                    }
                    
                    // Old links are dropped before new files exist, so the saved record points at
                    // no generated file until the second phase completes.
                    if (this.IDPAXML_UID != null)
                        this.IDPAXML_UID = null;
                    if (this.IDPAHTML_UID != null)
                        this.IDPAHTML_UID = null;
                    if (this.IDPAP7M_UID != null)
                        this.IDPAP7M_UID = null;

                    this.DOCALXML_SNG = false;

                    if (this.DOCFILID_FLG != null)
                        this.DOCFILID_FLG = null;

                    //Aggiorno il databound object nel database
                    if (this.Update(lSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The commit comes before any file is built. If a later step fails, the date,
                    // number and cleared links saved here remain, and the method returns false.
                    SqlServerDriver.CommitTransaction(lSqlTransaction);
                }
                catch (Exception ex)
                {
                    SqlServerDriver.RollbackTransaction(lSqlTransaction);
                    throw;
                }

                // Text and document outputs of the builder. Both validation strings are checked
                // before any byte is stored.
                string aXmlString = null;
                string aHtmlString = null;
                XmlDocument aXmlDocument = null;

                string lErroreValidazioneLogica = null;
                string lErroreValidazioneFormale = null;

                // The builder is chosen from DATA_DTC. It reports logical errors and errors from
                // the formal validation of the produced XML as separate strings rather than
                // failing.
                if (StaticGetFatturaPAFronDll(this, theAllegaDocumentoPrincipale, out aXmlDocument, out aHtmlString, out lErroreValidazioneLogica, out lErroreValidazioneFormale, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Logical errors are checked first. When both kinds exist, only the logical
                // message is returned, and no file is created in either case.
                if(lErroreValidazioneLogica != null && lErroreValidazioneLogica != "")
                {
                    string lMessaggio = "ERRORI RISCONTRATI NELLA VALIDAZIONE LOGICA:" + System.Environment.NewLine;
                    lMessaggio = lMessaggio + lErroreValidazioneLogica;
                    theErrorMessage = new ErrorMessage(lMessaggio);
                    return false;
                }
                if (lErroreValidazioneFormale != null && lErroreValidazioneFormale != "")
                {
                    string lMessaggio = "Attenzione! Errore di Validazione. Il Testo XML compilato non è stato validato ed ha restituito il seguente errore:" + System.Environment.NewLine;
                    lMessaggio = lMessaggio + lErroreValidazioneFormale;
                    theErrorMessage = new ErrorMessage(lMessaggio);
                    return false;
                }

                // Both documents are stored as UTF-8 bytes, the XML taken from OuterXml as text.
                byte[] aXmlFileContent = System.Text.Encoding.UTF8.GetBytes(aXmlDocument.OuterXml);
                byte[] aHtmlFileContent = System.Text.Encoding.UTF8.GetBytes(aHtmlString);

                // Both names come from CPIDCFIS_CFS, the two-digit year and the number, differing
                // only in extension.
                string lXmlPAFileName = this.GetXmlPAFileName();
                string lHtmlPAFileName = this.GetHtmlPAFileName();
                // Every path that reaches this point has assigned DATA_DTC, and the stored files
                // take it as their date.
                DateTime? lDataCreazione = this.DATA_DTC;

                DMS.Classes.FILE aXmlFile = new DMS.Classes.FILE();
                if (aXmlFile.Create(aXmlFileContent, lXmlPAFileName, lDataCreazione.Value, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DMS.Classes.FILE aHtmlFile = new DMS.Classes.FILE();
                if (aHtmlFile.Create(aHtmlFileContent, lHtmlPAFileName, lDataCreazione.Value, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DMS.Classes.FPTR aXmlFptr = null;
                // The third argument is the bound column name "IDPAXML__UID", with two
                // underscores, not the field name. The FPTR id returned is what the field then
                // stores.
                if (DMS.Classes.FPTR.Prepare(null, this, "IDPAXML__UID", aXmlFile.ID_RGD, out aXmlFptr, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DMS.Classes.FPTR aHtmlFptr = null;
                if (DMS.Classes.FPTR.Prepare(null, this, "IDPAHTML_UID", aHtmlFile.ID_RGD, out aHtmlFptr, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                // These links exist only in memory until the Update at the end of the method.
                this.IDPAXML_UID = aXmlFptr.ID_RGD;
                this.IDPAHTML_UID = aHtmlFptr.ID_RGD;
                
                // PubblicaFatturaPdf sets DOCFILID_FLG in memory only, so the final Update, made
                // without a transaction, is what saves it together with the XML and HTML links.
                if(theAllegaDocumentoPrincipale == true)
                {                
                    this.DOCALXML_SNG = true;

                    if (this.PubblicaFatturaPdf(out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }                
                }

                //Aggiorno il databound object nel database
                if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Reaching here means files were created, linked and saved. Validation texts that
                // were non-empty have already returned false above.
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Writes the SCGI ledger entries for an emitted invoice inside one transaction. It first
        /// checks that earlier invoices are annotated, that this one is not yet, and that the full
        /// amount is imputed. It then loads the configuration active at DATA_DTC. With no active
        /// configuration nothing is written, and the method still commits and returns true.
        /// </summary>
        public bool TELNEREX_Annota(out ErrorMessage theErrorMessage)
        {
            try
            {
                // Holds errors from inner calls; theErrorMessage is set only at the end, or from
                // the caught exception.
                ErrorMessage lErrorMessage = null;
                SqlTransaction lTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    // Built before the emission check, so DATA_DTC must have a value or .Value
                    // throws, and that exception becomes the returned error.
                    string lNomeFattura = this.NUMERO_ING.ToString() + " del " + this.DATA_DTC.Value.ToString("dd/MM/yyyy");
                    if (this.IDPAXML_UID == null)
                        throw new ErrorMessageException(new ErrorMessage("Non è possibile annotare la fattura n. " + lNomeFattura + " perchè non è ancora stata emessa", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    DataTable lFattureDaAnnotare = null;
                    // Both RAG queries return one boolean in the first cell. Here true means
                    // earlier invoices are still not annotated.
                    if (!SqlServerDriver.ReadCustomTable(new RAG.Queries.FATTATTIVAPRECNONANNOTATE() { INPUT_IDFATT = { Value = this.ID_RGD } }, lTransaction, out lFattureDaAnnotare, out lErrorMessage))
                        throw new ErrorMessageException(lErrorMessage);
                    if ((bool)lFattureDaAnnotare.Rows[0][0] == true)
                        throw new ErrorMessageException(new ErrorMessage("Sono presenti fatture precedenti alla fattura n. " + lNomeFattura + " ancora da annotare", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    lFattureDaAnnotare = null;
                    // Here true means SCGI entries already exist for this invoice, so annotating
                    // twice is refused.
                    if (!SqlServerDriver.ReadCustomTable(new RAG.Queries.FATTATTIVAANNOTATA() { INPUT_IDFATT = { Value = this.ID_RGD } }, lTransaction, out lFattureDaAnnotare, out lErrorMessage))
                        throw new ErrorMessageException(lErrorMessage);
                    if ((bool)lFattureDaAnnotare.Rows[0][0] == true)
                        throw new ErrorMessageException(new ErrorMessage("La fattura n. " + lNomeFattura + " risulta già annotata", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    // TD18 is exempt because its branch below writes only a VAT entry and no
                    // revenue entries. A negative IMDAIMPU_IMP passes this test.
                    if (this.TIPODOCM_TXC != "TD18" && this.IMDAIMPU_IMP > 0)
                        throw new ErrorMessageException(new ErrorMessage("Prima di annotare la fattura n. " + lNomeFattura + " imputare l'intero importo sulle voci di ricavo", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    RAG.Classes.CFGI lConfigurazioneAttiva = new RAG.Classes.CFGI();
                    // The new CFGI instance is only the call target. The out value replaces it,
                    // and a null result skips all writing.
                    if (!lConfigurazioneAttiva.TELNEREX_GetConfigurazioneAttiva(lTransaction, this.DATA_DTC, out lConfigurazioneAttiva, out lErrorMessage))
                        throw new ErrorMessageException(lErrorMessage);
                    if (lConfigurazioneAttiva != null)
                    {
                        CUST lCliente = new CUST();
                        lCliente.ID_RGD = this.CLIENTID_UID;
                        if (!lCliente.Read(lTransaction, out lErrorMessage))
                            throw new ErrorMessageException(lErrorMessage);

                        RAG.Classes.COGI lContoCliente = new RAG.Classes.COGI();
                        if (!lContoCliente.TELNEREX_GetContoCliente(lTransaction, lConfigurazioneAttiva, lCliente, out lContoCliente, out lErrorMessage))
                            throw new ErrorMessageException(lErrorMessage);

                        // The document number is NUMERO_ING "/" year, plus "/" CODICE_TXC with a
                        // section. Number 42 in section A gives "42/<year>/A".
                        string lNumeroDocumentoScrittura = this.NUMERO_ING.ToString() + "/" + this.DATA_DTC.Value.Year.ToString();
                        if (this.IDSEZN_UID != null)
                        {
                            SEZN lSezionale = new SEZN();
                            lSezionale.ID_RGD = this.IDSEZN_UID;
                            if (!lSezionale.Read(lTransaction, out lErrorMessage))
                                throw new ErrorMessageException(lErrorMessage);

                            lNumeroDocumentoScrittura += "/" + lSezionale.CODICE_TXC;
                        }

                        if (this.TIPODOCM_TXC != "TD18")
                        {

                            // Customer entry on the account from TELNEREX_GetContoCliente. The
                            // whole IMPTOTAL_IMP goes to DARE_IMP for invoices and to AVERE_IMP
                            // for TD04 and TD08.
                            RAG.Classes.SCGI lClienteMerceScrittura = new RAG.Classes.SCGI();
                            lClienteMerceScrittura.DATA_DTG = this.DATA_DTC;
                            lClienteMerceScrittura.DARE_IMP = (this.TIPODOCM_TXC == "TD04" || this.TIPODOCM_TXC == "TD08") ? 0 : this.IMPTOTAL_IMP;
                            lClienteMerceScrittura.AVERE_IMP = (this.TIPODOCM_TXC == "TD04" || this.TIPODOCM_TXC == "TD08") ? this.IMPTOTAL_IMP : 0;
                            lClienteMerceScrittura.DATADOC_DTG = this.DATA_DTC;
                            lClienteMerceScrittura.NUMDOC_TXG = lNumeroDocumentoScrittura;
                            lClienteMerceScrittura.DESCRIZ_TXG = (this.TIPODOCM_TXC == "TD04" || this.TIPODOCM_TXC == "TD08") ? "NOTA DI CREDITO VENDITA" : "FATTURA VENDITA";
                            lClienteMerceScrittura.IDCOGI_UID = lContoCliente.ID_RGD;
                            lClienteMerceScrittura.IDFATT_UID = this.ID_RGD;
                            if (lClienteMerceScrittura.Create(lTransaction, out lErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(lErrorMessage);


                            // VAT entry on the configuration's IDCOGIIV_UID account, with the
                            // customer account as counterpart. Its sides are the reverse of the
                            // customer entry: an invoice with total 122 and VAT 22 gives DARE_IMP
                            // 122 to the customer and AVERE_IMP 22 here.
                            RAG.Classes.SCGI lClienteIVAScrittura = new RAG.Classes.SCGI();
                            lClienteIVAScrittura.DATA_DTG = this.DATA_DTC;
                            lClienteIVAScrittura.AVERE_IMP = (this.TIPODOCM_TXC == "TD04" || this.TIPODOCM_TXC == "TD08") ? 0 : this.IVA_IMP;
                            lClienteIVAScrittura.DARE_IMP = (this.TIPODOCM_TXC == "TD04" || this.TIPODOCM_TXC == "TD08") ? this.IVA_IMP : 0;
                            lClienteIVAScrittura.DATADOC_DTG = this.DATA_DTC;
                            lClienteIVAScrittura.NUMDOC_TXG = lNumeroDocumentoScrittura;
                            lClienteIVAScrittura.DESCRIZ_TXG = (this.TIPODOCM_TXC == "TD04" || this.TIPODOCM_TXC == "TD08") ? "NOTA DI CREDITO VENDITA" : "FATTURA VENDITA";
                            lClienteIVAScrittura.IDCOGI_UID = lConfigurazioneAttiva.IDCOGIIV_UID;
                            lClienteIVAScrittura.IDCOGICP_UID = lContoCliente.ID_RGD;
                            lClienteIVAScrittura.IDFATT_UID = this.ID_RGD;
                            if (lClienteIVAScrittura.Create(lTransaction, out lErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(lErrorMessage);

                            // One entry per imputation row, on the account resolved from its CONTO
                            // text and on the side opposite the customer. In the example, rows
                            // summing to 100 bring that side to 122. A CONTO with no account
                            // aborts and rolls back everything written so far.
                            DataTable lDatiRuoloImportoConto = null;
                            if (!SqlServerDriver.ReadCustomTable(new RAG.Queries.GETIMPUTAZFATTCONTI() { INPUT_FATTID = { Value = this.ID_RGD } }, lTransaction, out lDatiRuoloImportoConto, out lErrorMessage))
                                throw new ErrorMessageException(lErrorMessage);

                            foreach (DataRow lDatoRuoloImportoConto in lDatiRuoloImportoConto.Rows)
                            {
                                string lConto = lDatoRuoloImportoConto["CONTO"].ToString();
                                decimal lImporto = (decimal)lDatoRuoloImportoConto["IMPORTO"];

                                RAG.Classes.COGI lContoGestionale = new RAG.Classes.COGI();
                                if (!lContoGestionale.TELNEREX_GetContoGestionale(lTransaction, lConfigurazioneAttiva, lConto, out lContoGestionale, out lErrorMessage))
                                    throw new ErrorMessageException(lErrorMessage);
                                if (lContoGestionale == null)
                                    throw new ErrorMessageException(new ErrorMessage("Il conto gestionale \"" + lConto + "\" non è disponibile", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                                RAG.Classes.SCGI lContoScrittura = new RAG.Classes.SCGI();
                                lContoScrittura.DATA_DTG = this.DATA_DTC;
                                lContoScrittura.AVERE_IMP = (this.TIPODOCM_TXC == "TD04" || this.TIPODOCM_TXC == "TD08") ? 0 : lImporto;
                                lContoScrittura.DARE_IMP = (this.TIPODOCM_TXC == "TD04" || this.TIPODOCM_TXC == "TD08") ? lImporto : 0;
                                lContoScrittura.DATADOC_DTG = this.DATA_DTC;
                                // Reuses the customer entry's document number, so every entry of
                                // one annotation shares it.
                                lContoScrittura.NUMDOC_TXG = lClienteMerceScrittura.NUMDOC_TXG;
                                lContoScrittura.DESCRIZ_TXG = (this.TIPODOCM_TXC == "TD04" || this.TIPODOCM_TXC == "TD08") ? "NOTA DI CREDITO VENDITA" : "FATTURA VENDITA";
                                lContoScrittura.IDCOGI_UID = lContoGestionale.ID_RGD;
                                lContoScrittura.IDCOGICP_UID = lContoCliente.ID_RGD;
                                lContoScrittura.IDFATT_UID = this.ID_RGD;
                                if (lContoScrittura.Create(lTransaction, out lErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(lErrorMessage);
                            }
                        }
                        else
                        {
                            // TD18 gets only a VAT entry. AVERE_IMP is IVA_IMP, DARE_IMP keeps the
                            // new SCGI's default, and the description is "AUTOFATTURA".
                            RAG.Classes.SCGI lClienteIVAScrittura = new RAG.Classes.SCGI();
                            lClienteIVAScrittura.DATA_DTG = this.DATA_DTC;
                            lClienteIVAScrittura.AVERE_IMP = this.IVA_IMP;
                            lClienteIVAScrittura.DATADOC_DTG = this.DATA_DTC;
                            lClienteIVAScrittura.NUMDOC_TXG = lNumeroDocumentoScrittura;
                            lClienteIVAScrittura.DESCRIZ_TXG = "AUTOFATTURA";
                            lClienteIVAScrittura.IDCOGI_UID = lConfigurazioneAttiva.IDCOGIIV_UID;
                            lClienteIVAScrittura.IDCOGICP_UID = lContoCliente.ID_RGD;
                            lClienteIVAScrittura.IDFATT_UID = this.ID_RGD;
                            if (lClienteIVAScrittura.Create(lTransaction, out lErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(lErrorMessage);
                        }
                    }

                    SqlServerDriver.CommitTransaction(lTransaction);
                }
                catch (Exception ex)
                {
                    // Everything written in this call is rolled back. The same exception object is
                    // then passed to the outer catch, which returns it as the error.
                    SqlServerDriver.RollbackTransaction(lTransaction);
                    throw ex;
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Accepts the record only if TIPODOCM_TXC equals, as text, one of the enum names allowed
        /// for DATA_DTC, and then runs the base checks. A null or unknown code fails with the
        /// period message, as does a date moved into a standard that lacks the code.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<Taldaro.SDK.Core.Fattura_PA.Documento.Tipo> aTipi = GetTipiImplementati();
                bool aImplementato = false;
                foreach (Taldaro.SDK.Core.Fattura_PA.Documento.Tipo aTipo in aTipi)
                {
                    if (this.TIPODOCM_TXC == aTipo.ToString())
                    {
                        aImplementato = true;
                        break;
                    }
                }

                if (aImplementato == false)
                {
                    theErrorMessage = new ErrorMessage("Il tipo indicato non è compatibile con il periodo di emissione della fattura.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // The base result and message are returned as they are, so field-rule failures
                // surface from here.
                return base.Validate(theSqlTransaction, out theErrorMessage);

            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the creation checks, fills INFOPAGA_TXC from the COMM record when empty, then
        /// copies the seller data. The order matters: the INFS copy fills INFOPAGA_TXC only while
        /// it is still null, so a COMM value wins. The self-invoice copy always sets INFOPAGA_TXC
        /// to null.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if(VerificaCreazioneFattura(theSqlTransaction,out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // A COMM with a null INFOPAGA_TXC leaves the field empty, so the INFS value can
                // still fill it below.
                if(this.INFOPAGA_TXC == null && this.CODICOMM_UID != null)
                {
                    COMM lCommessa = new COMM();
                    lCommessa.ID_RGD = this.CODICOMM_UID;
                    if (lCommessa.Read(theSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if(lCommessa.INFOPAGA_TXC != null)
                    {
                        this.INFOPAGA_TXC = lCommessa.INFOPAGA_TXC;
                    }
                }
                
                // The caller's transaction is passed on, so ImportaDatiCedentePrestatore neither
                // commits nor rolls back here.
                if (ImportaDatiCedentePrestatore(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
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
        /// Checks the date, then processes any added, replaced or removed receipt file. The receipt
        /// step may set DTPATRAS_DTC and the delivery fields on this object before it is written.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (VerificaModificaFattura(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (AggiornaDatiRicevutaMancataConsegna(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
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
        /// Refuses transmitted or followed invoices. It then removes the child records first, each
        /// FARG loaded and deleted one by one and all FART records in one call by parent reference,
        /// before the base delete runs. All of it uses the caller's transaction.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Eseguo delle Validazioni
                if (VerificaCancellazioneFattura(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                FARG lFargData = new FARG();
                DataTable aFARGDT = new DataTable();
                
                if (lFargData.Read(new ParentReference(this, "FATTIVID_UID"), aFARGDT, theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow lFargRow in aFARGDT.Rows)
                {
                    FARG lFarg = new FARG();
                    // Each row is loaded into its own FARG so Delete acts on that specific record
                    // with an empty causal.
                    lFarg.LoadFromDataRow(lFargRow);
                    if (lFarg.Delete(theSqlTransaction, null, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                FART lFartData = new FART();
                if (lFartData.Delete(theSqlTransaction, new ParentReference(this, "FATTIVID_UID"), out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Runs only after every child deletion succeeded.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #region "Funzioni di UI"

        /// <summary>
        /// Fills a code/label list with every type allowed for the current DATA_DTC. The key is the
        /// enum name, which is also what Validate compares against TIPODOCM_TXC. No default is
        /// proposed.
        /// </summary>
        public bool UIGetListaTipiDocumento(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, string>> theListaTipiDocumento, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipiDocumento = new List<KeyValuePair<Object, string>>();

                List<Taldaro.SDK.Core.Fattura_PA.Documento.Tipo> aTipi = GetTipiImplementati();

                foreach (Taldaro.SDK.Core.Fattura_PA.Documento.Tipo aTipo in aTipi)
                {
                    theListaTipiDocumento.Add(new KeyValuePair<object, string>(aTipo.ToString(), Taldaro.SDK.Core.Fattura_PA.Documento.InfoTipoDocumento(aTipo)));
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaTipiDocumento = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Same list restricted to TD17, TD18 and TD19. A code missing from the standard for
        /// DATA_DTC does not appear even if listed here.
        /// </summary>
        public bool UIGetListaTipiDocumentoAutofattura(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiDocumento, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipiDocumento = new List<KeyValuePair<object, string>>();

                List<Taldaro.SDK.Core.Fattura_PA.Documento.Tipo> aTipi = GetTipiImplementati();

                foreach (Taldaro.SDK.Core.Fattura_PA.Documento.Tipo aTipo in aTipi)
                {
                    if(aTipo == Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD17 || aTipo == Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD18 || aTipo == Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD19)
                        theListaTipiDocumento.Add(new KeyValuePair<object, string>(aTipo.ToString(), Taldaro.SDK.Core.Fattura_PA.Documento.InfoTipoDocumento(aTipo)));
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaTipiDocumento = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Starts from the types of the standard in force for DATA_DTC and drops seven codes.
        /// Validate and both pickers share this list, so changing the removals changes what can be
        /// offered and saved. List.Remove ignores codes not present.
        /// </summary>
        private List<Taldaro.SDK.Core.Fattura_PA.Documento.Tipo> GetTipiImplementati()
        {
            List<Taldaro.SDK.Core.Fattura_PA.Documento.Tipo> aTipi = Taldaro.SDK.Core.Fattura_PA.Documento.GetTipiDocumento(Taldaro.SDK.Core.Fattura_PA.Documento.GetStandard(this.DATA_DTC, null));
            aTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD10);
            aTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD11);
            aTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD12);
            aTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD22);
            aTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD23);
            aTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD26);
            aTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD27);

            return aTipi;
        }

        /// <summary>
        /// Lists the COMM records of the customer's contact as "code (name)" entries. Without a
        /// customer the list is empty. When the COMM already on the invoice is not among them, it
        /// is appended so the current value is still listed.
        /// </summary>
        public bool UIGetCommesseCliente(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, string>> theListaCommesseCliente, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaCommesseCliente = new List<KeyValuePair<Object, string>>();

                if (this.CLIENTID_UID == null)
                    return true;

                CUST aCliente = new CUST();
                aCliente.ID_RGD = this.CLIENTID_UID;
                if (aCliente.Read(out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                SEG.Classes.CONT aContatto = new SEG.Classes.CONT();
                aContatto.ID_RGD = aCliente.IDCONTAT_UID;
                if (aContatto.Read(out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DataTable lDataTableCommesse = null;
                if (SqlServerDriver.ReadCustomTable(new Queries.LISTCODICECOMMESSA() { INPUT_ID_CONTATTO_SEGRETER = { Value = aContatto.ID_RGD } }, out lDataTableCommesse, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                //Cerco tra le commesse del cliente quella già associata alla fattura
                bool lCommessaTrovata = false;
                foreach (DataRow lDataRow in lDataTableCommesse.Rows)
                {
                    string lId_RGD = lDataRow["ID_______RGD"].ToString();
                    string lNomeCommessa = lDataRow["CODICOMM_TXG"].ToString() + " (" + lDataRow["NOME_____TXG"].ToString() + ")";

                    theListaCommesseCliente.Add(new KeyValuePair<object, string>(lId_RGD, lNomeCommessa));
                    // Ids are compared ignoring case, so a stored id in different case still
                    // counts as found.
                    if (this.CODICOMM_UID != null && this.CODICOMM_UID.ToLower() == lId_RGD.ToLower())
                    {
                        lCommessaTrovata = true;
                    }
                }
                if (this.CODICOMM_UID != null && lCommessaTrovata == false)
                {
                    COMM aCommessa = new COMM();
                    aCommessa.ID_RGD = this.CODICOMM_UID;
                    if (aCommessa.Read(out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    theListaCommesseCliente.Add(new KeyValuePair<object, string>(this.CODICOMM_UID, aCommessa.CODICOMM_TXG + " (" + aCommessa.NOME_TXG + ")"));
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaCommesseCliente = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// For a saved record, lists only its current section, or nothing when it has none. For a
        /// new record, lists the active SEZN rows whose TIPIDOC_TXG is empty or contains the chosen
        /// type code. A single match becomes the default value.
        /// </summary>
        public bool UIGetListaSezionali(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, string>> theListaSezionali, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaSezionali = new List<KeyValuePair<Object, string>>();

                SEZN aSezionaleTmp = null;

                //Verifico se il record é giá stato inserito
                if (this.RequireCreate() == false)
                {
                    //Leggo il record
                    if (this.IDSEZN_UID == null)
                    {
                        return true;
                    }
                    aSezionaleTmp = new SEZN();
                    aSezionaleTmp.ID_RGD = this.IDSEZN_UID;
                    if (aSezionaleTmp.Read(out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    theListaSezionali.Add(new KeyValuePair<object, string>(aSezionaleTmp.ID_RGD, aSezionaleTmp.CODICE_TXC + " (" + aSezionaleTmp.NOME_TXG + ")"));
                    return true;
                }

                // The type code is taken from theParentKeys; without it the list stays empty and
                // the method still returns true.
                if (theParentKeys == null || theParentKeys["TIPODOCM_TXC"] == null )
                {
                    //Sono state perse le coordinate Padre
                    return true;
                }

                string lTipoDoc = theParentKeys["TIPODOCM_TXC"].ToString();

                DataTable aDataTableCODICAUS = new DataTable();
                aSezionaleTmp = new SEZN();
                // A ParentReference with null parent and column reads SEZN rows without a parent
                // filter, as used for the full list here.
                if (aSezionaleTmp.Read(new ParentReference(null, null), aDataTableCODICAUS, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                
                foreach (DataRow lDataRow in aDataTableCODICAUS.Rows)
                {
                    aSezionaleTmp = new SEZN();
                    aSezionaleTmp.LoadFromDataRow(lDataRow);

                    if (aSezionaleTmp.ATTIVO_SNG == false)
                        continue;
                    // An empty TIPIDOC_TXG accepts every type. Otherwise a case-sensitive
                    // substring test decides: "TD01,TD04" contains "TD04", so a TD04 invoice sees
                    // that section.
                    if(aSezionaleTmp.TIPIDOC_TXG == null || aSezionaleTmp.TIPIDOC_TXG == "")
                    {
                        theListaSezionali.Add(new KeyValuePair<object, string>(aSezionaleTmp.ID_RGD, aSezionaleTmp.CODICE_TXC + " (" + aSezionaleTmp.NOME_TXG + ")"));
                    }
                    else if(aSezionaleTmp.TIPIDOC_TXG.Contains(lTipoDoc))
                    {
                        theListaSezionali.Add(new KeyValuePair<object, string>(aSezionaleTmp.ID_RGD, aSezionaleTmp.CODICE_TXC + " (" + aSezionaleTmp.NOME_TXG + ")"));
                    }
                }

                // Only an unambiguous single section is preselected; with two or more,
                // theDefaultValue stays null.
                if(theListaSezionali.Count == 1)
                {
                    theDefaultValue = theListaSezionali[0].Key.ToString();
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaSezionali = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Looks up the CUST whose VAT number equals the active INFS record's IDFISIVA_IVA. Only an
        /// exact single match is returned. Zero or several matches give a null customer with a true
        /// result, which GeneraAutofatturaFromFatturaPassiva turns into an error.
        /// </summary>
        private bool GetClienteFromIntestazioneFiscale(SqlTransaction theSqlTransaction, out CUST theCliente, out ErrorMessage theErrorMessage)
        {
            try
            {
                theCliente = null;

                //Leggo la sede attiva
                DataTable lDataTableAttiva = null;    
                if (SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.CNT.Queries.INTESTAZIONEFISCALEATTIVA(), theSqlTransaction, out lDataTableAttiva, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                INFS aIntFis = new INFS();
                // The active-heading query must return a row; an empty result throws, and the
                // method returns false.
                aIntFis.ID_RGD = lDataTableAttiva.Rows[0]["ID_______RGD"].ToString();
                if (aIntFis.Read(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Leggo il cliente dell'azienda stessa
                DataTable lDataTableCliente = null;
                if (SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.CNT.Queries.GETCLIENTEBYPARTITAIVA() { INPUT_PARTITAIVA = { Value = aIntFis.IDFISIVA_IVA } }, theSqlTransaction, out lDataTableCliente, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (lDataTableCliente.Rows.Count == 1)
                {
                    theCliente = new CUST();
                    theCliente.LoadFromDataRow(lDataTableCliente.Rows[0]);
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theCliente = null;
                return false;
            }

        }
            
        #endregion
        #region "Funzioni logiche"

        /// <summary>
        /// Creation checks. A date may not be after the server's current time, nor two or more
        /// calendar years before it. Self-invoice types also need an IDAUFPAS_UID and a customer
        /// whose contact's VAT number equals that of the active INFS record.
        /// </summary>
        private bool VerificaCreazioneFattura(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (this.DATA_DTC.HasValue)
                {
                    DateTime? aNow = null;
                    if (SqlServerDriver.GetServerDate(out aNow, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // The comparison is against the full server timestamp: a date earlier today
                    // passes, while tomorrow's date fails.
                    if (this.DATA_DTC.Value > aNow.Value)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Il sistema per definizione non accetta Fatture con Date successive alla Data odierna.");
                        return false;
                    }

                    // With server year Y, any date in year Y-1 passes and any date in Y-2 or
                    // earlier fails, whatever the month.
                    if (this.DATA_DTC.Value.Year <= aNow.Value.Year - 2)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Il sistema non può accettare Date con annualità inferiore di più di un anno rispetto alla Data odierna.");
                        return false;
                    }
                }

                // Only TD17, TD18 and TD19 get these checks; other types need no linked purchase
                // invoice.
                if (this.TIPODOCM_TXC == "TD17" || this.TIPODOCM_TXC == "TD18" || this.TIPODOCM_TXC == "TD19")
                {
                    if(this.IDAUFPAS_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Per proseguire occorre indicare la Fattura Passiva di riferimento per generare l'Autofattura.");
                        return false;
                    }

                    CUST aCliente = new CUST();
                    aCliente.ID_RGD = this.CLIENTID_UID;
                    if (aCliente.Read(theSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    SEG.Classes.CONT aContatto = new SEG.Classes.CONT();
                    aContatto.ID_RGD = aCliente.IDCONTAT_UID;
                    if (aContatto.Read(theSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if(aContatto.IVAPART_IVA == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Per proseguire occorre valorizzare la Partita Iva del Cliente.");
                        return false;
                    }

                    DataTable lDataTableINFS = null;
                    if (SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.CNT.Queries.INTESTAZIONEFISCALEATTIVA(), theSqlTransaction, out lDataTableINFS, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    INFS aIntestazioneFiscale = new INFS();
                    aIntestazioneFiscale.ID_RGD = lDataTableINFS.Rows[0]["ID_______RGD"].ToString();
                    if (aIntestazioneFiscale.Read(theSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // Plain string equality, so case or spacing differences fail. The customer
                    // must therefore be the company itself, as picked by
                    // GetClienteFromIntestazioneFiscale.
                    if(aIntestazioneFiscale.IDFISIVA_IVA != aContatto.IVAPART_IVA)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! La Partita Iva del Cliente e quella presente nei dati relativi all'Intestazione Fiscale non sono uguali.");
                        return false;
                    }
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
        /// Same two date checks as at creation. They run before each update and also apply to the
        /// saves done by MettiInBozza and EmissioneFattura.
        /// </summary>
        private bool VerificaModificaFattura(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (this.DATA_DTC.HasValue)
                {
                    DateTime? aNow = null;
                    if (SqlServerDriver.GetServerDate(out aNow, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (this.DATA_DTC.Value > aNow.Value)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Il sistema per definizione non accetta Fatture con Date successive alla Data odierna.");
                        return false;
                    }

                    if (this.DATA_DTC.Value.Year <= aNow.Value.Year - 2)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Il sistema non può accettare Date con annualità inferiore di più di un anno rispetto alla Data odierna.");
                        return false;
                    }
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
        /// Deletion is refused after transmission, with a receipt file, or when a later invoice
        /// with date and number exists in the same section. A draft without date or number can
        /// always be deleted once the first two checks pass.
        /// </summary>
        public bool VerificaCancellazioneFattura(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (this.DTPATRAS_DTC.HasValue == true)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non si può eliminare una Fattura che sia già stata Trasmessa all'Agenzia delle Entrate.");
                    return false;
                }

                if (this.IDPAXMLT_UID != null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non si può eliminare una Fattura che contiene un File di Trasmissione Ricevuta da parte dell'Agenzia delle Entrate.");
                    return false;
                }

                if (this.DATA_DTC != null && this.NUMERO_ING != 0 && this.DTPATRAS_DTC == null)
                {
                    DataTable lDataTable = null;
                    Queries.FINDFATTURAATTIVASUCCESSIVA lGETMAXEMMISSIONE = new Queries.FINDFATTURAATTIVASUCCESSIVA();
                    lGETMAXEMMISSIONE.INPUT_DATA_FATTURA.Value = this.DATA_DTC;
                    lGETMAXEMMISSIONE.INPUT_NUMERO_FATTURA.Value = this.NUMERO_ING;
                    lGETMAXEMMISSIONE.INPUT_ID_SEZIONALE.Value = this.IDSEZN_UID != null ? (object)this.IDSEZN_UID : DBNull.Value;

                    if (SqlServerDriver.ReadCustomTable(lGETMAXEMMISSIONE, theSqlTransaction, out lDataTable, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (lDataTable.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non si può eliminare una Fattura che è seguita da almeno un'altra con Data e Numero assegnati.");
                        return false;
                    }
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
        /// Runs only on emitted invoices. When IDPAXMLT_UID changes to a new file, it loads that
        /// file, decides from its name whether it is a delivery ("RC") or non-delivery ("MC")
        /// receipt, and checks that the receipt names the XML file sent. It then copies the
        /// receipt's dates. When the pointer is removed, the delivery fields are cleared.
        /// </summary>
        public bool AggiornaDatiRicevutaMancataConsegna(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                if(this.IDPAXML_UID != null)
                {
                    // The stored copy supplies the previous IDPAXMLT_UID, so parsing runs only
                    // when the pointer changed. Saving again with the same receipt does nothing
                    // here.
                    FATT aFatturaTMP = new FATT();
                    aFatturaTMP.ID_RGD = this.ID_RGD;
                    if (aFatturaTMP.Read(out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (this.IDPAXMLT_UID != null && this.IDPAXMLT_UID != aFatturaTMP.IDPAXMLT_UID)
                    {
                        //La Ricevuta di Trasmissione è stata aggiunta o sostituita
                        DMS.Classes.FPTR aFptr = new DMS.Classes.FPTR();
                        aFptr.ID_RGD = this.IDPAXMLT_UID;
                        if (aFptr.Read(out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        DMS.Classes.FILE aFile = new DMS.Classes.FILE();
                        aFile.ID_RGD = aFptr.IDFILE_UID;
                        if (aFile.Read(out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // Only the last three characters are tested, case-insensitively, so
                        // "x.XML" passes. A name shorter than three characters throws inside
                        // Substring.
                        if (aFile.NOME_TXG.Substring(aFile.NOME_TXG.Length - 3).ToLower() != "xml")
                            throw new Exception("Attenzione! Il file non è di tipo XML");
                        
                        byte[] aXmlContent = null;
                        if (aFile.Open(out aXmlContent, out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        XmlDocument lDocumentoXML = new XmlDocument();
                        // With no resolver, the parser fetches no external DTDs or entities while
                        // loading the receipt.
                        lDocumentoXML.XmlResolver = null;
                        MemoryStream lMemoryStream = new MemoryStream(aXmlContent);
                        lDocumentoXML.Load(lMemoryStream);

                        // The two characters starting at index 20, the 21st and 22nd, pick the
                        // receipt type. A shorter name throws, and any other pair ends in the
                        // final error below.
                        string lTipo = aFile.NOME_TXG.Substring(20, 2);
                        if (lTipo == "RC")
                        {
                            //E' un File di Ricevuta Consegna
                            Taldaro.SDK.Core.Fattura_PA.V_1_2.RicevutaConsegna lRicevutaConsegna = new Taldaro.SDK.Core.Fattura_PA.V_1_2.RicevutaConsegna();
                            string lErrorMessage = null;
                            if (lRicevutaConsegna.GetRicevutaConsegnaFromXml(lDocumentoXML, out lErrorMessage) == false)
                            {
                                throw new System.Exception(lErrorMessage);
                            }

                            //Confronto se il Nome del File di Ricevuta Ricevuto coincide con quello inviato
                            string lNomeFileRicevuto = lRicevutaConsegna.NomeFile;

                            DMS.Classes.FPTR lFptrInviato = new DMS.Classes.FPTR();
                            lFptrInviato.ID_RGD = this.IDPAXML_UID;
                            if (lFptrInviato.Read(out theErrorMessage) == false)
                            {                                    
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            DMS.Classes.FILE lFileInviato = new DMS.Classes.FILE();
                            lFileInviato.ID_RGD = lFptrInviato.IDFILE_UID;
                            if (lFileInviato.Read(out theErrorMessage) == false)
                            {                                    
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            // The name inside the receipt must match the sent file's stored name,
                            // ignoring case; a mismatch stops the update.
                            if (lNomeFileRicevuto.ToLower() == lFileInviato.NOME_TXG.ToLower())
                            {
                                //Leggo la data di trasmissione
                                DateTime lDataOraRice = lRicevutaConsegna.DataOraRicezione;
                                // From here on DTPATRAS_DTC has a value, so the invoice can no
                                // longer be reset, re-emitted or deleted.
                                this.DTPATRAS_DTC = lRicevutaConsegna.DataOraRicezione;

                                //Leggo la data di consegna
                                DateTime lDataOraCons = lRicevutaConsegna.DataOraConsegna;
                                this.DTPACONS_DTC = lRicevutaConsegna.DataOraConsegna;
                            }
                            else
                            {
                                throw new Exception("Errore: il Nome del File di Ricevuta Consegna non è compatibile con il Nome del File XML trasmesso all'Agenzia delle Entrate.");
                            }
                        }
                        else if (lTipo == "MC")
                        {
                            //E' un File di Mancata Consegna
                            Taldaro.SDK.Core.Fattura_PA.V_1_2.MancataConsegna lMancataConsegna = new Taldaro.SDK.Core.Fattura_PA.V_1_2.MancataConsegna();
                            string lErrorMessage = null;
                            if (lMancataConsegna.GetMancataConsegnaFromXml(lDocumentoXML, out lErrorMessage) == false)
                            {
                                throw new System.Exception(lErrorMessage);
                            }

                            //Confronto se il Nome del File di Mancata Consegna coincide con quello inviato
                            string lNomeFileMancata = lMancataConsegna.NomeFile;

                            DMS.Classes.FPTR lFptrInviato = new DMS.Classes.FPTR();
                            lFptrInviato.ID_RGD = this.IDPAXML_UID;
                            if (lFptrInviato.Read(out theErrorMessage) == false)
                            {                                    
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            DMS.Classes.FILE lFileInviato = new DMS.Classes.FILE();
                            lFileInviato.ID_RGD = lFptrInviato.IDFILE_UID;
                            if (lFileInviato.Read(out theErrorMessage) == false)
                            {                                    
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            if (lNomeFileMancata.ToLower() == lFileInviato.NOME_TXG.ToLower())
                            {
                                //Leggo la data di trasmissione
                                DateTime lDataOraRice = lMancataConsegna.DataOraRicezione;
                                this.DTPATRAS_DTC = lMancataConsegna.DataOraRicezione;

                                //Leggo la data di messa a Disposizione
                                DateTime lDataOraMesaDisp = lMancataConsegna.DataMessaADisposizione;
                                this.DTPAMDIS_DTC = lMancataConsegna.DataMessaADisposizione;
                                // A receipt without a description leaves any earlier PADESCMC_TXX
                                // text unchanged.
                                if (lMancataConsegna.Descrizione != null)
                                {
                                    this.PADESCMC_TXX = lMancataConsegna.Descrizione;
                                }
                            }
                            else
                            {
                                throw new Exception("Errore: il Nome del File di Mancata Consegna non è compatibile con il Nome del File XML trasmesso all'Agenzia delle Entrate.");
                            }
                        }
                        else
                        {
                            throw new Exception("Errore: il Nome del File indica che non è di tipo 'Ricevuta Consegna' né di tipo 'Mancata Consegna'.");
                        }
                    }
                    else
                    {
                        // True only when the pointer was removed. DTPACONS_DTC, DTPAMDIS_DTC and
                        // PADESCMC_TXX are cleared, while DTPATRAS_DTC keeps its value.
                        if (this.IDPAXMLT_UID == null && this.IDPAXMLT_UID != aFatturaTMP.IDPAXMLT_UID)
                        {
                            if (this.DTPACONS_DTC.HasValue)
                            {
                                this.DTPACONS_DTC = null;
                            }
                            if (this.DTPAMDIS_DTC.HasValue)
                            {
                                this.DTPAMDIS_DTC = null;
                            }
                            if (this.PADESCMC_TXX != null)
                            {
                                this.PADESCMC_TXX = null;
                            }
                        }
                    }                    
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
        /// Recomputes the five totals from all FARG rows of this invoice and saves with UpdateRaw
        /// in the caller's transaction. Rows (100, 20, 22) and (50, 0, 11) for taxable, non-taxable
        /// and VAT give IMPONIBI_IMP 150, NONIMPON_IMP 20, IVA_IMP 33 and IMPTOTAL_IMP 203. With no
        /// rows, every total becomes 0.
        /// </summary>
        public bool AggiornaImportiDerivati(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Lista righe Fattura
                FARG lFarg = new FARG();
                DataTable lListaRighe = new DataTable();
                if (lFarg.Read(new ParentReference(this, "FATTIVID_UID"), lListaRighe, theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Totals start from zero each time, so calling this repeatedly never double
                // counts.
                this.IMPONIBI_IMP = 0;
                this.NONIMPON_IMP = 0;
                this.IVA_IMP = 0;
                this.IMPTOTAL_IMP = 0;

                this.IMDAIMPU_IMP = 0;

                foreach (DataRow lRiga in lListaRighe.Rows)
                {
                    lFarg = new FARG();
                    lFarg.LoadFromDataRow(lRiga);

                    this.IMPONIBI_IMP += lFarg.IMPONTOT_IMP;
                    this.NONIMPON_IMP += lFarg.NONIMTOT_IMP;
                    this.IVA_IMP += lFarg.IVATOTAL_IMP;
                    // The total is rebuilt per row from the three parts rather than from a row
                    // total field.
                    this.IMPTOTAL_IMP += lFarg.IMPONTOT_IMP + lFarg.NONIMTOT_IMP + lFarg.IVATOTAL_IMP;

                    this.IMDAIMPU_IMP += lFarg.IMDAIMPU_IMP;
                }

                if (this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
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
        /// Copies the seller data from the supplier for TD17, TD18 and TD19, and from INFS for
        /// every other code. With a null transaction it opens, commits or rolls back its own. With
        /// a caller's transaction it leaves both to the caller.
        /// </summary>
        public bool ImportaDatiCedentePrestatore(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                
                SqlTransaction aSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {
                    if (this.TIPODOCM_TXC == "TD17" || this.TIPODOCM_TXC == "TD18" || this.TIPODOCM_TXC == "TD19")
                    {
                        if (this.GetDatiCedentePrestatoreFromFornitoreFatturaPassiva(aSqlTransaction, out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    else
                    {
                        if (this.GetDatiCedentePrestatoreFronIntestazioneFiscale(aSqlTransaction, out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                        
                    // Only a transaction opened here is committed here.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                    }
                }
                catch (Exception ex)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                    }
                    throw;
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
        /// Copies the active INFS record into the CP* fields, resolving province ids into their
        /// SIGLA_TXC. With zero or several active rows nothing is copied, the method still returns
        /// true, and earlier seller values stay in place.
        /// </summary>
        private bool GetDatiCedentePrestatoreFronIntestazioneFiscale(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Leggo la sede attiva
                DataTable lDataTableAttiva = null;
                if (SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.CNT.Queries.INTESTAZIONEFISCALEATTIVA(), theSqlTransaction, out lDataTableAttiva, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (lDataTableAttiva.Rows.Count == 1)
                {
                    INFS aIntFis = new INFS();
                    aIntFis.ID_RGD = lDataTableAttiva.Rows[0]["ID_______RGD"].ToString();
                    if (aIntFis.Read(theSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Provincia della Sede
                    PRVN aPrvSed = new PRVN();
                    // The PRVN reads through SEDEPROV_UID and REAUFFPR_UID run without a null
                    // test, so their outcome with a null id depends on PRVN.Read. The albo
                    // province is read only when APPROVIN_UID is set.
                    aPrvSed.ID_RGD = aIntFis.SEDEPROV_UID;
                    if (aPrvSed.Read(theSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Provincia Uff.REA
                    PRVN aPrvRea = new PRVN();
                    aPrvRea.ID_RGD = aIntFis.REAUFFPR_UID;
                    if (aPrvRea.Read(theSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Provincia Uff.Albo Prof.
                    PRVN aPrvAlb = null;
                    if (aIntFis.APPROVIN_UID != null)
                    {
                        aPrvAlb = new PRVN();
                        aPrvAlb.ID_RGD = aIntFis.APPROVIN_UID;
                        if (aPrvAlb.Read(theSqlTransaction, out theErrorMessage) == false)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }


                    this.CPDTINIZ_DTC = aIntFis.DATAINIZ_DTC;
                    this.CPDTFINE_DTC = aIntFis.DATAFINE_DTC;
                    this.CPIDPAES_TXC = aIntFis.IDPAESE_TXC;
                    this.CPIDCFIS_CFS = aIntFis.IDCODFIS_CFS;
                    this.CPIDPIVA_IVA = aIntFis.IDFISIVA_IVA;
                    this.CPTELEFO_TEL = aIntFis.TELEFONO_TEL;
                    this.CPFAX_FAX = aIntFis.FAX_FAX;
                    this.CPEMAIL_EML = aIntFis.EMAIL_EML;
                    this.CPDENSOC_DNM = aIntFis.DENOMSOC_DNM;
                    this.CPRIFAMM_TXC = aIntFis.RIFAMMIN_TXC;
                    this.CPCOEORI_TXC = aIntFis.CODEORI_TXC;
                    this.CPCOGNOM_COG = aIntFis.PFCOGNOM_COG;
                    this.CPNOME_NOM = aIntFis.PFNOME_NOM;
                    this.CPTITOLO_TXC = aIntFis.PFTITOLO_TXC;
                    this.CPAPDTIS_DTC = aIntFis.APDATAIS_DTC;
                    this.CPAPNMIS_TXC = aIntFis.APNUMISC_TXC;
                    this.CPAPNOME_TXC = aIntFis.APNOME_TXC;
                    // Without an albo province, CPAPPROV_PRV keeps whatever it held before.
                    if (aPrvAlb != null)
                    {
                        this.CPAPPROV_PRV = aPrvAlb.SIGLA_TXC;
                    }
                    this.CPREGFIS_TXC = aIntFis.REGIMEFS_TXC;
                    this.CPSEDIND_IND = aIntFis.SEDINDIR_IND;
                    this.CPSEDCAP_CAP = aIntFis.SEDCAP_CAP;
                    this.CPSEDCOM_CIT = aIntFis.SEDCOMUN_CIT;
                    this.CPSEDPRO_PRV = aPrvSed.SIGLA_TXC;
                    this.CPSEDNAZ_NZE = aIntFis.SEDNAZIO_NZE;
                    this.CPREAUFF_PRV = aPrvRea.SIGLA_TXC;
                    this.CPREANUM_REA = aIntFis.REANUMIS_REA;
                    this.CPCAPSOC_IMP = aIntFis.REACAPSC_IMP;
                    this.CPSOCUNI_TXC = aIntFis.REASOCUN_TXC;
                    this.CPSTALIQ_TXC = aIntFis.REASTLIQ_TXC;
                    
                    // Fills the payment text only when empty, so a value set earlier, for example
                    // from the COMM record in OnBeforeCreate, is kept.
                    if(this.INFOPAGA_TXC == null)
                    {
                        this.INFOPAGA_TXC = aIntFis.INFOPAGA_TXC;
                    }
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
        /// Copies the seller data from the supplier (FORN) of the FPAS record referenced by
        /// IDAUFPAS_UID and from its contact. It returns false without changing any field when the
        /// supplier has no REGIMEFS_TXC, or when the contact has neither fiscal code nor VAT
        /// number.
        /// </summary>
        private bool GetDatiCedentePrestatoreFromFornitoreFatturaPassiva(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                FPAS aAutofattura = new FPAS();
                aAutofattura.ID_RGD = this.IDAUFPAS_UID;
                if (aAutofattura.Read(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                FORN aFornitore = new FORN();
                aFornitore.ID_RGD = aAutofattura.FORNID_UID;
                if (aFornitore.Read(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (aFornitore.REGIMEFS_TXC == null)
                {
                    theErrorMessage = new ErrorMessage("Per generare la Fattura è obbligatorio che il Cedente/Prestatore abbia un Regime Fiscale valorizzato.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                SEG.Classes.CONT aContatto = new SEG.Classes.CONT();
                aContatto.ID_RGD = aFornitore.IDCONTAT_UID;
                if (aContatto.Read(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Either code is enough: a contact with only CODFISC_CFS passes, even though the
                // message mentions only the VAT number.
                if (aContatto.CODFISC_CFS == null && aContatto.IVAPART_IVA == null)
                {
                    theErrorMessage = new ErrorMessage("Per generare la Fattura è obbligatorio che il Cedente/Prestatore abbia una Partita IVA.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                string lProvinciaTxg = null;
                if(aContatto.PROV1_UID != null)
                {
                    PRVN lProvincia = new PRVN();
                    lProvincia.ID_RGD = aContatto.PROV1_UID;
                    if (lProvincia.Read(theSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    lProvinciaTxg = lProvincia.SIGLA_TXC;
                }

                // Fields the supplier has no source for are set to null or 0 rather than left
                // alone, so no value from an earlier INFS copy survives.
                this.CPDTINIZ_DTC = null;
                this.CPDTFINE_DTC = null;
                this.CPIDPAES_TXC = aContatto.IDPAESE_TXC;
                this.CPIDCFIS_CFS = aContatto.CODFISC_CFS;
                this.CPIDPIVA_IVA = aContatto.IVAPART_IVA;
                this.CPTELEFO_TEL = aContatto.TELEF1_TEL;
                this.CPFAX_FAX = aContatto.FAX1_FAX;
                this.CPEMAIL_EML = aContatto.EMAIL1_EML;
                this.CPDENSOC_DNM = aContatto.AZNDNOME_DNM;
                this.CPRIFAMM_TXC = null;
                this.CPCOEORI_TXC = aContatto.CODEORI_TXC;
                this.CPCOGNOM_COG = aContatto.PERSCOGN_COG;
                this.CPNOME_NOM = aContatto.PERSNOME_NOM;
                this.CPTITOLO_TXC = aContatto.PERSTITL_TXG;
                this.CPAPDTIS_DTC = null;
                this.CPAPNMIS_TXC = null;
                this.CPAPNOME_TXC = null;
                this.CPAPPROV_PRV = null;
                this.CPREGFIS_TXC = aFornitore.REGIMEFS_TXC;
                this.CPSEDIND_IND = aContatto.INDIR1_IND;
                this.CPSEDCAP_CAP = aContatto.CAP1_CAP;
                this.CPSEDCOM_CIT = aContatto.CITTA1_CIT;
                this.CPSEDPRO_PRV = lProvinciaTxg;
                this.CPSEDNAZ_NZE = aContatto.NAZIONE1_NZE;
                this.CPREAUFF_PRV = null;
                this.CPREANUM_REA = aContatto.REA_REA;
                this.CPCAPSOC_IMP = 0;
                this.CPSOCUNI_TXC = null;
                this.CPSTALIQ_TXC = null;

                // Always cleared on this path, including any value OnBeforeCreate took from the
                // COMM record.
                this.INFOPAGA_TXC = null;

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

        }
        #endregion
        #region "Funzioni ereditate"

        /// <summary>
        /// Fills the customer fields from the CUST record and its CONT contact. The name is the
        /// company name when TIPO_TXC is "A", otherwise surname and name joined by one space. The
        /// address comes from the contact's main address.
        /// </summary>
        private bool GetDatiCessionarioCommittenteFromCliente(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Leggo il cliente
                CUST aCliente = new CUST();
                aCliente.ID_RGD = this.CLIENTID_UID;
                if (aCliente.Read(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                SEG.Classes.CONT aContatto = new SEG.Classes.CONT();
                aContatto.ID_RGD = aCliente.IDCONTAT_UID;
                if (aContatto.Read(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Compilo Dati Anagrafici in base a Azienda o a Persona fisica
                string aDenominazione = null;
                if (aContatto.TIPO_TXC == "A")
                {
                    aDenominazione = aContatto.AZNDNOME_DNM;
                }
                else
                {
                    // String concatenation treats a null part as empty, so surname "X" with a null
                    // name gives "X " with a trailing space.
                    aDenominazione = aContatto.PERSCOGN_COG + " " + aContatto.PERSNOME_NOM;
                }

                //Ottengo indirizzo
                string aAttIND = null;
                string aAttCIT = null;
                string aAttCAP = null;
                string aAttPRV = null;
                string aAttNZE = null;
                string aAttPRVNome = null;
                string aAttREG = null;

                // CLIEPROV_TXC below takes the value returned in the aAttPRV position, not the one
                // in the aAttPRVNome position.
                if (aContatto.GetIndirizzoPrincipale(null, out aAttIND, out aAttCIT, out aAttPRVNome, out aAttPRV, out aAttCAP, out aAttREG, out aAttNZE, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                this.CLIENOME_TXG = aDenominazione;
                this.CODCLIEN_TXG = aCliente.CLIECODI_TXG;
                this.CLIECDIN_ING = aCliente.CLIECDIN_ING;
                this.CLIEPIVA_IVA = aContatto.IVAPART_IVA;
                this.CLIECFIS_CFS = aContatto.CODFISC_CFS;
                this.CLIEINDI_IND = aAttIND;
                this.CLIECITT_CIT = aAttCIT;
                this.CLIEPROV_TXC = aAttPRV;
                this.CLIECAP_CAP = aAttCAP;
                this.CLIENAZI_NZE = aAttNZE;
                this.CLIDPAES_TXC = aContatto.IDPAESE_TXC;
                this.CLCOEORI_TXC = aContatto.CODEORI_TXC;
                this.CLPUBAMM_SNG = aCliente.PAPUBAMM_SNG;
                this.CLCODDES_TXC = aCliente.PACODDES_TXC;
                this.CLPECDES_EML = aCliente.PAPECDES_EML;

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Turns this instance into a new self-invoice for a purchase invoice. The caller sets
        /// TIPODOCM_TXC and IDSEZN_UID first. The customer is the company's own CUST found through
        /// INFS, seller data come from the supplier, and each FPRG row of the purchase invoice is
        /// copied as a FARG row. A null theSqlTransaction makes the method own its transaction.
        /// </summary>
        public bool GeneraAutofatturaFromFatturaPassiva(SqlTransaction theSqlTransaction, FPAS theFatturaPassiva, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if(this.TIPODOCM_TXC == null)
                {
                    theErrorMessage = new ErrorMessage("Per la creazione dell'Autofattura non è stato indicato il Tipo Documento.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                if (this.IDSEZN_UID == null)
                {
                    theErrorMessage = new ErrorMessage("Per la creazione dell'Autofattura non è stato indicato il Sezionale.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // The lookup passes no transaction and runs before the method's own transaction
                // starts.
                CUST lCliente = null;
                if (GetClienteFromIntestazioneFiscale(null, out lCliente, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (lCliente == null)
                {
                    theErrorMessage = new ErrorMessage("Per la creazione dell'Autofattura è necessario configurare un Cliente in Contabilità con Partita IVA identica a quella inserita nell'Intestazione Fiscale.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                SqlTransaction aSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {
                    DateTime? lDataEmissioneTmp = theFatturaPassiva.DATA_DTC;
                    // Clearing ID_RGD and REGDATA_DTR makes Create insert a new record even if
                    // this instance was loaded from an existing one.
                    this.ID_RGD = null;
                    this.CLIENTID_UID = lCliente.ID_RGD;
                    this.IDAUFPAS_UID = theFatturaPassiva.ID_RGD;
                    this.REGDATA_DTR = null;

                    // The self-invoice takes the purchase invoice's date, so that date also
                    // selects the standard, the allowed types and the year used in numbering.
                    this.DATA_DTC = lDataEmissioneTmp;

                    // Reads "Autofattura per Fattura n. <number> del <short date>". The .Value
                    // requires the purchase invoice to have a date; otherwise it throws and the
                    // transaction is rolled back.
                    this.CAUSALE_TXX = "Autofattura per Fattura n. " + theFatturaPassiva.NUMERO_TXG + " del " + lDataEmissioneTmp.Value.ToShortDateString();

                    if (this.GetDatiCedentePrestatoreFromFornitoreFatturaPassiva(aSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // The supplier's country code must be non-empty and not "IT". This early
                    // return rolls back only a transaction opened here and leaves a caller's
                    // transaction to the caller.
                    if (this.CPIDPAES_TXC == null || this.CPIDPAES_TXC == "" || this.CPIDPAES_TXC == "IT")
                    {
                        theErrorMessage = new ErrorMessage("Per la creazione dell'Autofattura è necessario che il Fornitore abbia un Codice ID Paese estero.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.RollbackTransaction(aSqlTransaction);
                        }
                        return false;
                    }
                    if (this.GetDatiCessionarioCommittenteFromCliente(aSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Create must succeed before the rows are written, because every row takes its
                    // FATTIVID_UID from the ID_RGD assigned by this insert.
                    if (this.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Riporto tutte le righe della Fattura Passiva come righe della Fattura di Vendita
                    FPRG lRigaPassiva = new FPRG();
                    System.Data.DataTable aRigheTMP = new System.Data.DataTable();
                    if (lRigaPassiva.Read(new BoundEntity.ParentReference(theFatturaPassiva, "FPASID___UID"), aRigheTMP, aSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow riga in aRigheTMP.Rows)
                    {
                        lRigaPassiva = new FPRG();
                        lRigaPassiva.LoadFromDataRow(riga);

                        // Each row starts from a fresh FARG with a null ID_RGD so Create inserts
                        // it.
                        FARG lRigaAttiva = new FARG();
                        lRigaAttiva.ID_RGD = null;
                        lRigaAttiva.FATTIVID_UID = this.ID_RGD;
                        lRigaAttiva.DATAINRF_DTC = lRigaPassiva.DATAINRF_DTC;
                        lRigaAttiva.DATAFNRF_DTC = lRigaPassiva.DATAFNRF_DTC;
                        lRigaAttiva.NUMLINEA_ING = lRigaPassiva.NUMERO_ING;
                        lRigaAttiva.POSGRUPP_ING = 0;
                        lRigaAttiva.POSINGRU_ING = 0;
                        lRigaAttiva.CAUSGRUP_TXG = null;
                        lRigaAttiva.CAUSALE_TXG = lRigaPassiva.ARTDESCR_TXG;
                        lRigaAttiva.IMPORUNI_IMP = lRigaPassiva.IMPUNNET_NMC;
                        // Convert.ToInt64 on a decimal rounds to the nearest integer, halves to
                        // even: 1.4 becomes 1, 2.5 becomes 2, 3.5 becomes 4. Fractional quantities
                        // therefore lose precision.
                        lRigaAttiva.QUANTITA_ING = Convert.ToInt64(lRigaPassiva.QUANTITA_NMC);
                        lRigaAttiva.CODICIVA_TXG = lRigaPassiva.CODICIVA_TXG;
                        lRigaAttiva.RATEOIVA_ALI = lRigaPassiva.RATEOIVA_ALI;
                        lRigaAttiva.DESCRIVA_TXG = lRigaPassiva.DESCRIVA_TXG;
                        lRigaAttiva.IVATOTAL_IMP = lRigaPassiva.IVATOTAL_IMP;
                        lRigaAttiva.IMPONTOT_IMP = lRigaPassiva.IMPONTOT_IMP;
                        lRigaAttiva.NONIMTOT_IMP = lRigaPassiva.NONIMTOT_IMP;
                        lRigaAttiva.UNMISURA_TXC = lRigaPassiva.UNMISURA_TXC;
                        lRigaAttiva.RITACCON_SNG = lRigaPassiva.RITACCON_SNG;
                        lRigaAttiva.NATURALN_TXC = lRigaPassiva.NATURALN_TXC;
                        // Rows with a non-zero rate get ESIGIVA_TXC "I"; zero-rate rows get null.
                        if (lRigaPassiva.RATEOIVA_ALI != 0)
                        {
                            lRigaAttiva.ESIGIVA_TXC = "I";
                        }
                        else
                        {
                            lRigaAttiva.ESIGIVA_TXC = null;
                        }
                        lRigaAttiva.SCONTO1_ALI = lRigaPassiva.SCONTO1_ALI;
                        lRigaAttiva.SCONTO2_ALI = lRigaPassiva.SCONTO2_ALI;
                        lRigaAttiva.SCONTO3_ALI = lRigaPassiva.SCONTO3_ALI;
                        lRigaAttiva.MAGGIOR1_ALI = lRigaPassiva.MAGGIOR1_ALI;
                        lRigaAttiva.MAGGIOR2_ALI = lRigaPassiva.MAGGIOR2_ALI;
                        lRigaAttiva.MAGGIOR3_ALI = lRigaPassiva.MAGGIOR3_ALI;
                        // Nothing is imputed on the new rows.
                        lRigaAttiva.IMDAIMPU_IMP = 0;
                        lRigaAttiva.RIFNORMA_TXC = null;
                        lRigaAttiva.RIFAMMIN_TXC = lRigaPassiva.RIFAMMIN_TXC;

                        if (lRigaAttiva.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    
                    // Re-reads this record inside the same transaction so the in-memory fields
                    // match the stored row after the inserts.
                    if (this.Read(aSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                    }
                }
                catch (Exception ex)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                    }
                    throw;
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
        /// Collects every missing or inconsistent field into one text, one line per problem, and
        /// returns false with a header line when anything was found. An exception returns its
        /// message text instead. The record is never changed.
        /// </summary>
        public bool ValidazioneDatiFatturaElettronica(out string theDataErrorMessage)
        {
            try
            {
                theDataErrorMessage = "";
                ErrorMessage lErrorMessage = null;

                // Codes outside TD01 to TD09 add a message here, including TD17, TD18 and TD19,
                // which Validate itself accepts.
                if (this.TIPODOCM_TXC != "TD01" && this.TIPODOCM_TXC != "TD02"
                 && this.TIPODOCM_TXC != "TD03" && this.TIPODOCM_TXC != "TD04" && this.TIPODOCM_TXC != "TD05" 
                 && this.TIPODOCM_TXC != "TD06" && this.TIPODOCM_TXC != "TD07" && this.TIPODOCM_TXC != "TD08" 
                 && this.TIPODOCM_TXC != "TD09")
                {
                    theDataErrorMessage = theDataErrorMessage + "Selezionare l'opzione esatta nel campo 'TIPO DOCUMENTO' per la Fatturazione Elettronica" + System.Environment.NewLine;
                }
                
                if (this.CLCODDES_TXC == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'CODICE DESTINATARIO' nella Tab 'Cliente'" + System.Environment.NewLine;
                }
                else
                {
                    // "0000000" needs a PEC address, and a PEC address needs "0000000". For
                    // example, "ABC1234" with a PEC adds the second message.
                    if (this.CLCODDES_TXC == "0000000" && this.CLPECDES_EML == null)
                    {
                        theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'PEC DESTINATARIO'" + System.Environment.NewLine;
                    }
                    if (this.CLCODDES_TXC != "0000000" && this.CLPECDES_EML != null)
                    {
                        theDataErrorMessage = theDataErrorMessage + "Se viene valorizzato il campo 'PEC DESTINATARIO' allora il campo 'CODICE DESTINATARIO' deve essere compilato con il valore '0000000'" + System.Environment.NewLine;
                    }

                    // Length depends on CLPUBAMM_SNG. A public-administration customer with
                    // "0000000" has length 7 and gets the 6-character message, while a private
                    // customer with "ABC1234" passes.
                    if (this.CLPUBAMM_SNG && this.CLCODDES_TXC.Length != 6)
                    {
                        theDataErrorMessage = theDataErrorMessage + "Compilare correttamente il campo 'CODICE DESTINATARIO' con 6 caratteri nella Tab 'Cliente''" + System.Environment.NewLine;
                    }
                    else if(!this.CLPUBAMM_SNG && this.CLCODDES_TXC.Length != 7)
                    {
                        theDataErrorMessage = theDataErrorMessage + "Compilare correttamente il campo 'CODICE DESTINATARIO' con 7 caratteri nella Tab 'Cliente''" + System.Environment.NewLine;
                    }
                }
                
                if (this.CPIDPAES_TXC == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'ID PAESE' nella Tab 'Cedente/Prestatore'" + System.Environment.NewLine;
                }
                if (this.CPIDCFIS_CFS == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'CODICE FISCALE' nella Tab 'Cedente/Prestatore'" + System.Environment.NewLine;
                }
                // Only the case where all three are null is reported; a name without a surname
                // passes.
                if (this.CPDENSOC_DNM == null && this.CPCOGNOM_COG == null && this.CPNOME_NOM == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'DENOMINAZIONE' o in alternativa i campi 'NOME' e 'COGNOME' nella Tab 'Cedente/Prestatore'" + System.Environment.NewLine;
                }
                if (this.CPREGFIS_TXC == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'REGIME FISCALE' nella Tab 'Cedente/Prestatore'" + System.Environment.NewLine;
                }
                if (this.CPSEDIND_IND == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'INDIRIZZO' nella Tab 'Cedente/Prestatore'" + System.Environment.NewLine;
                }
                if (this.CPSEDCAP_CAP == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'CAP' nella Tab 'Cedente/Prestatore'" + System.Environment.NewLine;
                }
                if (this.CPSEDCOM_CIT == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'COMUNE' nella Tab 'Cedente/Prestatore'" + System.Environment.NewLine;
                }
                if (this.CPSEDPRO_PRV == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'PROVINCIA' nella Tab 'Cedente/Prestatore'" + System.Environment.NewLine;
                }
                if(this.CPREANUM_REA != null)
                {
                    if (this.CPREAUFF_PRV == null)
                    {
                        theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'UFFICIO REA' nella Tab 'Cedente/Prestatore'" + System.Environment.NewLine;
                    }
                    if (this.CPSOCUNI_TXC == null)
                    {
                        theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'SOCIO UNICO' nella Tab 'Cedente/Prestatore'" + System.Environment.NewLine;
                    }
                    if (this.CPSTALIQ_TXC == null)
                    {
                        theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'STATO LIQUIDAZIONE' nella Tab 'Cedente/Prestatore'" + System.Environment.NewLine;
                    }
                }
                
                if (this.CLIDPAES_TXC == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'ID PAESE' nella Tab 'Cliente''" + System.Environment.NewLine;
                }
                if (this.CLIEINDI_IND == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'INDIRIZZO' nella Tab 'Cliente'" + System.Environment.NewLine;
                }
                if (this.CLIECAP_CAP == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'CAP' nella Tab 'Cliente'" + System.Environment.NewLine;
                }
                if (this.CLIECITT_CIT == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'COMUNE' nella Tab 'Cliente'" + System.Environment.NewLine;
                }
                if (this.CLIEPROV_TXC == null)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'PROVINCIA' nella Tab 'Cliente'" + System.Environment.NewLine;
                }

                // Rows and instalments are read without a transaction through the FATTIVID_UID
                // parent link.
                FARG lRigheFattura = new FARG();
                DataTable lDataTR = new DataTable();
                if (lRigheFattura.Read(new BoundEntity.ParentReference(this, "FATTIVID_UID"), lDataTR, out lErrorMessage) == false)
                {
                    throw new ErrorMessageException(lErrorMessage);
                }
                if (lDataTR.Rows.Count == 0)
                {
                    theDataErrorMessage = theDataErrorMessage + "Compilare almeno una RIGA della Fattura" + System.Environment.NewLine;
                }

                FART lRateFattura = new FART();
                DataTable lDataTRT = new DataTable();
                if (lRateFattura.Read(new BoundEntity.ParentReference(this, "FATTIVID_UID"), lDataTRT, out lErrorMessage) == false)
                {
                    throw new ErrorMessageException(lErrorMessage);
                }
                if (lDataTRT.Rows.Count > 0)
                {
                    //Verifico che ogni rata abbia la modalità di pagamento
                    int aRowCount = 0;
                    // Instalments are sorted by DATA_____DTC, so the number in each message counts
                    // from 1 in date order.
                    foreach (DataRow aDataRow in lDataTRT.Select("", "DATA_____DTC"))
                    {
                        FART aObjectTR = new FART();
                        aObjectTR.LoadFromDataRow(aDataRow);
                        aRowCount++;
                        if (aObjectTR.MODPAGAM_TXC == null)
                        {
                            theDataErrorMessage = theDataErrorMessage + "Compilare il campo 'MODALITA' DI PAGAMENTO' nelle RATE n. " + aRowCount.ToString() + "della Fattura" + System.Environment.NewLine;
                        }
                    }
                }
                else
                {
                    //Almeno una rata deve essere presente
                    theDataErrorMessage = theDataErrorMessage + "Compilare almeno una RATA della Fattura" + System.Environment.NewLine;
                }

                // The header is added only when at least one problem was collected, so an empty
                // text means valid.
                if (theDataErrorMessage != "")
                {
                    string lFrase = "Attenzione! Sono stati commessi i seguenti errori per la compilazione della Fattura Elettronica: " + System.Environment.NewLine;
                    theDataErrorMessage =lFrase + theDataErrorMessage;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                theDataErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds "IT" + CPIDCFIS_CFS + "_" + two-digit year + number padded to at least three
        /// digits + ".xml". Code "ABC", year ending 24 and number 7 give "ITABC_24007.xml". Number
        /// 1234 gives "ITABC_241234.xml", since PadLeft never truncates. DATA_DTC must have a
        /// value.
        /// </summary>
        public string GetXmlPAFileName()
        {
            return "IT" + this.CPIDCFIS_CFS + "_" + this.DATA_DTC.Value.ToString("yy") + this.NUMERO_ING.ToString().PadLeft(3, '0') + ".xml";
        }

        /// <summary>
        /// Same pattern with ".html", so both names stay aligned for the same invoice.
        /// </summary>
        public string GetHtmlPAFileName()
        {
            return "IT" + this.CPIDCFIS_CFS + "_" + this.DATA_DTC.Value.ToString("yy") + this.NUMERO_ING.ToString().PadLeft(3, '0') + ".html";
        }

        /// <summary>
        /// Renders the invoice through the report engine into a PDF, stores it as a FILE named
        /// after year and number, and links it through an FPTR into DOCFILID_FLG. It needs a
        /// customer, a number other than 0 and at least one FARG row. The link is set only in
        /// memory; EmissioneFattura's final Update, or the caller, must save it.
        /// </summary>
        public bool PubblicaFatturaPdf(out ErrorMessage theErrorMessage)
        {
            try
            {
                if (this.CLIENTID_UID == null)
                {
                    theErrorMessage = new ErrorMessage("Impossibile pubblicare la fattura! E' necessario prima inserire il Cliente in fattura.");
                    return false;
                }
                if(this.NUMERO_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile pubblicare il Documento principale della fattura perché ancora in stato di 'Bozza'.");
                    return false;
                }

                FARG lRigheFattura = new FARG();
                DataTable lDataTR = new DataTable();
                if (lRigheFattura.Read(new BoundEntity.ParentReference(this, "FATTIVID_UID"), lDataTR, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (lDataTR.Rows.Count == 0)
                {
                    theErrorMessage = new ErrorMessage("Impossibile pubblicare la fattura! E' necessario prima inserire almeno una riga.");
                    return false;
                }

                string lReportBindingPath = null;
                // TD04 and TD08 use the credit-note report; every other code uses the invoice
                // report.
                if(this.TIPODOCM_TXC == "TD04" || this.TIPODOCM_TXC == "TD08")
                {
                    lReportBindingPath = "CNT_NOTA_DI_CREDITO";
                }
                else
                {
                    lReportBindingPath = "CNT_FATTURA_ATTIVA";
                }
                 
                DataTable lDataTableFattura = new DataTable();
                DataTable lDataTableFARG = new DataTable();
                DataTable lDataTableFART = new DataTable();

                if (SqlServerDriver.ReadCustomTable(new Queries.REPORT_FATTURA_ATTIVA() { INPUT_TELNEREX_CNT_FATT_ID = { Value = this.ID_RGD } }, out lDataTableFattura, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (SqlServerDriver.ReadCustomTable(new Queries.REPORT_FATTURA_ATTIVA_RATE() { INPUT_TELNEREX_CNT_FATT_ID = { Value = this.ID_RGD } }, out lDataTableFART, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (SqlServerDriver.ReadCustomTable(new Queries.REPORT_FATTURA_ATTIVA_RIGHE() { INPUT_TELNEREX_CNT_FATT_ID = { Value = this.ID_RGD } }, out lDataTableFARG, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Each ReportDataSource name must match a dataset name defined in the loaded
                // report, or that dataset gets no data.
                List<Microsoft.Reporting.WinForms.ReportDataSource> lDataSources = new List<Microsoft.Reporting.WinForms.ReportDataSource>();
                lDataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("MDL_CNT_FATTURA_ATTIVA_FATT", lDataTableFattura));
                lDataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("MDL_CNT_FATTURA_ATTIVA_FART", lDataTableFART));
                lDataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("MDL_CNT_FATTURA_ATTIVA_FARG", lDataTableFARG));

                //Ottengo l'oggetto report
                Stream lReportStream = null;
                if (ReportsManager.GetReportStream(lReportBindingPath, out lReportStream, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Preparo il visualizzatore del report
                Microsoft.Reporting.WinForms.ReportViewer lReportViewer = null;
                if (ReportsManager.PrepareReportViewer(lReportStream, null, lDataSources, ref lReportViewer, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Ottengo il documento
                byte[] lDocumentContent = null;
                if (ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, lReportViewer, out lDocumentContent, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Creo un documento digitale
                DMS.Classes.FILE lNewFile = new DMS.Classes.FILE();
                // Named "FTV_" + four-digit year + "_" + number padded to five digits + ".pdf".
                // Number 42 gives "FTV_<year>_00042.pdf", and 123456 keeps all six digits.
                if (lNewFile.Create(lDocumentContent, "FTV_" + this.DATA_DTC.Value.ToString("yyyy") + "_" + this.NUMERO_ING.ToString("00000") + ".pdf", this.DATA_DTC.Value, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Lego il documento digitale a questa fattura nel campo File del documento principale
                DMS.Classes.FPTR lFptrFile = null;
                // The bound column name "DOCFILID_FLG" identifies which field the FPTR belongs to;
                // its id is then stored in that field.
                if (DMS.Classes.FPTR.Prepare(null, this, "DOCFILID_FLG", lNewFile.ID_RGD, out lFptrFile, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                this.DOCFILID_FLG = lFptrFile.ID_RGD;
                                                
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Picks the standard in force for the invoice's DATA_DTC and hands the whole job to the
        /// matching builder, FATT_V_1_2 or FATT_V_1_2_1, which fills all outputs. Any exception
        /// returns false with every output null.
        /// </summary>
        public static bool StaticGetFatturaPAFronDll(FATT theFATT, bool theAllegaDocumentoPrincipale, out XmlDocument theXmlDocument, out string theHtmlString, out string theErroreValidazioneLogica, out string theErroreValidazioneFormale, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlDocument = null;
                theHtmlString = null;
                theErroreValidazioneLogica = null;
                theErroreValidazioneFormale = null;

                Taldaro.SDK.Core.Fattura_PA.Documento lDocTMP = new Taldaro.SDK.Core.Fattura_PA.Documento();
                var lStandard = Taldaro.SDK.Core.Fattura_PA.Documento.Standard.NonRiconosciuto;
                lStandard = Taldaro.SDK.Core.Fattura_PA.Documento.GetStandard(theFATT.DATA_DTC);
                
                switch (lStandard)
                {
                    case Taldaro.SDK.Core.Fattura_PA.Documento.Standard.V_1_2:
                        {
                            return Beltevan.SDK.Core.Modules.CNT.Classes.FATT_V_1_2.StaticGetFatturaPAFronDll(theFATT, theAllegaDocumentoPrincipale, out theXmlDocument, out theHtmlString, out theErroreValidazioneLogica, out theErroreValidazioneFormale, out theErrorMessage);
                        }

                    case Taldaro.SDK.Core.Fattura_PA.Documento.Standard.V_1_2_1:
                        {
                            return Beltevan.SDK.Core.Modules.CNT.Classes.FATT_V_1_2_1.StaticGetFatturaPAFronDll(theFATT, theAllegaDocumentoPrincipale, out theXmlDocument, out theHtmlString, out theErroreValidazioneLogica, out theErroreValidazioneFormale, out theErrorMessage);
                        }
                    // Any other standard returns true with the document, HTML and both validation
                    // texts left null. In EmissioneFattura the null document then throws when
                    // read, and the error is returned as false.
                    default:
                        {
                            return true;
                        }
                }
            }

            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theXmlDocument = null;
                theHtmlString = null;
                theErroreValidazioneLogica = null;
                theErroreValidazioneFormale = null;
                return false;
            }
        }
        #endregion

    }
}
