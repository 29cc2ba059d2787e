/*
 * Represents a record stored in table MDL_CNT_INFS that belongs to a parent NCNT record, with one
 * public field per column and attributes that attach a column name, a label and a string, numeric
 * or date rule to each field. Before a create or an update, the entity checks that it names either
 * a company or a natural person, and never both. The UIGet methods share one signature and fill
 * key/description lists for choice fields, taking keys and texts from the Fattura_PA converter and
 * info methods. Every method reports failure by returning false with an ErrorMessage rather than
 * letting an exception escape.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data.SqlClient;
using MCSF = Beltevan.SDK.Core.Platform;
using MCSC = Beltevan.SDK.Core.Modules.CNT.Classes;
using M_Fattura_PA_V_1_2_1_IscrizioneREA = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.IscrizioneREA;
using M_Fattura_PA_Documento = Taldaro.SDK.Core.Fattura_PA.Documento;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Binds the class to table MDL_CNT_INFS and gives it a model number; each field below carries
    /// the same kind of column binding and part number.
    /// </summary>
    [MCSF.Data.TableBinding("MDL_CNT_INFS", false, true, false)]
    [MCSF.Data.ModelNumber("MSTMDL-PRJ-ERP-CNT-INFS")]
    public class INFS : MCSF.Data.BoundEntity
    {
        /// <summary>
        /// Key of the owning NCNT record, declared as its parent through ParentBinding; unlike the
        /// province fields below, its UID rule passes false as the second argument.
        /// </summary>
        [MCSF.Data.FieldBinding("IDNCNT___UID", null, true, true, "Id Conto")]
        [MCSF.Data.FieldRuleString("UID", false, null)]
        [MCSF.Data.ParentBinding(typeof(MCSC.NCNT))]
        [MCSF.Data.PartNumber("DN3376GD")]
        public string IDNCNT_UID;

        /// <summary>
        /// Three separate province references (registered office, REA office, professional
        /// register) all point at PRVN, so each holds its own UID and they are not kept in step.
        /// </summary>
        [MCSF.Data.FieldBinding("SEDEPROV_UID", null, true, true, "Provincia della Sede")]
        [MCSF.Data.FieldRuleString("UID", true, null)]
        [MCSF.Data.ParentBinding(typeof(Modules.DDB.Classes.PRVN))]
        [MCSF.Data.PartNumber("WN9376ED")]
        public string SEDEPROV_UID;

        [MCSF.Data.FieldBinding("REAUFFPR_UID", null, true, true, "Provincia Ufficio Iscrizione REA")]
        [MCSF.Data.FieldRuleString("UID", true, null)]
        [MCSF.Data.ParentBinding(typeof(Modules.DDB.Classes.PRVN))]
        [MCSF.Data.PartNumber("XN0376ED")]
        public string REAUFFPR_UID;

        [MCSF.Data.FieldBinding("APPROVIN_UID", null, true, true, "Albo Professionale Provincia")]
        [MCSF.Data.FieldRuleString("UID", false, null)]
        [MCSF.Data.ParentBinding(typeof(Modules.DDB.Classes.PRVN))]
        [MCSF.Data.PartNumber("DN5376FD")]
        public string APPROVIN_UID;

        [MCSF.Data.FieldBinding("FAX______FAX", null, true, true, "Numero di Fax")]
        [MCSF.Data.FieldRuleString("FAX", false, null)]
        [MCSF.Data.PartNumber("EN0376FD")]
        public string FAX_FAX;

        /// <summary>
        /// The two-character rule matches the codes produced by ConvertiSocioUnico in
        /// UIGetListaTipiSocioUnico.
        /// </summary>
        [MCSF.Data.FieldBinding("REASOCUN_TXC", null, true, true, "Socio Unico Iscrizione REA")]
        [MCSF.Data.FieldRuleString(2, 2, null, true, null)]
        [MCSF.Data.PartNumber("SN2366AD")]
        public string REASOCUN_TXC;

        [MCSF.Data.FieldBinding("IDFISIVA_IVA", null, true, true, "ID Fiscale IVA")]
        [MCSF.Data.FieldRuleString("IVA", false, null)]
        [MCSF.Data.PartNumber("QN9366AD")]
        public string IDFISIVA_IVA;

        /// <summary>
        /// The four-character rule is the one the keys from UIGetListaModalitaPagamento are offered
        /// for.
        /// </summary>
        [MCSF.Data.FieldBinding("MODPAGAM_TXC", null, true, true, "Modalità Pagamento")]
        [MCSF.Data.FieldRuleString(4, 4, null, false, null)]
        [MCSF.Data.PartNumber("DN2376GD")]
        public string MODPAGAM_TXC;

        [MCSF.Data.FieldBinding("PFNOME___NOM", null, true, true, "Nome della Persona Fisica")]
        [MCSF.Data.FieldRuleString("NOM", false, null)]
        [MCSF.Data.PartNumber("CN4376FD")]
        public string PFNOME_NOM;

        [MCSF.Data.FieldBinding("RIFAMMIN_TXC", null, true, true, "Riferimento Amministrazione")]
        [MCSF.Data.FieldRuleString(0, 20, null, false, null)]
        [MCSF.Data.PartNumber("EN1376FD")]
        public string RIFAMMIN_TXC;

        [MCSF.Data.FieldBinding("EMAIL____EML", null, true, true, "E-mail")]
        [MCSF.Data.FieldRuleString("EML", false, null)]
        [MCSF.Data.PartNumber("RN1366AD")]
        public string EMAIL_EML;

        /// <summary>
        /// The initializer gives the value zero with six decimal places, numerically equal to the
        /// decimal default, so an untouched record carries a zero share capital rather than no
        /// value.
        /// </summary>
        [MCSF.Data.FieldBinding("REACAPSC_IMP", null, true, true, "Capitale Sociale Iscrizione REA")]
        [MCSF.Data.FieldRuleNumeric("IMP", 0.00)]
        [MCSF.Data.PartNumber("SN1366AD")]
        public decimal REACAPSC_IMP = 0.000000m;

        /// <summary>
        /// Filled from the two keys offered by UIGetListaInfoStatiLiquidazione.
        /// </summary>
        [MCSF.Data.FieldBinding("REASTLIQ_TXC", null, true, true, "Stato Liquidazione Iscrizione REA")]
        [MCSF.Data.FieldRuleString(2, 2, null, true, null)]
        [MCSF.Data.PartNumber("SN3366AD")]
        public string REASTLIQ_TXC;

        [MCSF.Data.FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio Validità")]
        [MCSF.Data.FieldRuleDate((long)0, (long)3155378112000000000, false, true, 0)]
        [MCSF.Data.PartNumber("QN5366AD")]
        public DateTime? DATAINIZ_DTC;

        /// <summary>
        /// Only "IT" is offered by UIGetListaIdNazioni, which fits this two-character rule.
        /// </summary>
        [MCSF.Data.FieldBinding("IDPAESE__TXC", null, true, true, "ID Nazione")]
        [MCSF.Data.FieldRuleString(2, 2, null, true, null)]
        [MCSF.Data.PartNumber("QN7366AD")]
        public string IDPAESE_TXC;

        [MCSF.Data.FieldBinding("INFOPAGA_TXC", null, true, true, "Informazioni sul Pagamento")]
        [MCSF.Data.FieldRuleString(0, 900, null, false, null)]
        [MCSF.Data.PartNumber("WN0366QD")]
        public string INFOPAGA_TXC;

        [MCSF.Data.FieldBinding("SEDCOMUN_CIT", null, true, true, "Comune della Sede")]
        [MCSF.Data.FieldRuleString("CIT", true, null)]
        [MCSF.Data.PartNumber("RN6366AD")]
        public string SEDCOMUN_CIT;

        [MCSF.Data.FieldBinding("PFTITOLO_TXC", null, true, true, "Titolo della Persona Fisica")]
        [MCSF.Data.FieldRuleString(0, 50, null, false, null)]
        [MCSF.Data.PartNumber("CN6376FD")]
        public string PFTITOLO_TXC;

        [MCSF.Data.FieldBinding("PFCOGNOM_COG", null, true, true, "Cognome della Persona Fisica")]
        [MCSF.Data.FieldRuleString("COG", false, null)]
        [MCSF.Data.PartNumber("CN5376FD")]
        public string PFCOGNOM_COG;

        [MCSF.Data.FieldBinding("CODEORI__TXC", null, true, true, "Codice EORI")]
        [MCSF.Data.FieldRuleString(13, 17, null, false, null)]
        [MCSF.Data.PartNumber("CN7376FD")]
        public string CODEORI_TXC;

        [MCSF.Data.FieldBinding("TELEFONO_TEL", null, true, true, "Telefono")]
        [MCSF.Data.FieldRuleString("TEL", false, null)]
        [MCSF.Data.PartNumber("RN0366AD")]
        public string TELEFONO_TEL;

        [MCSF.Data.FieldBinding("APDATAIS_DTC", null, true, true, "Albo Professionale Data Iscrizione")]
        [MCSF.Data.FieldRuleDate((long)0, (long)3155378112000000000, false, false, 0)]
        [MCSF.Data.PartNumber("DN4376FD")]
        public DateTime? APDATAIS_DTC;

        [MCSF.Data.FieldBinding("SEDCAP___CAP", null, true, true, "CAP della Sede")]
        [MCSF.Data.FieldRuleString("CAP", true, null)]
        [MCSF.Data.PartNumber("RN5366AD")]
        public string SEDCAP_CAP;

        /// <summary>
        /// Filled from the keys built by UIGetListaRegimiFiscali.
        /// </summary>
        [MCSF.Data.FieldBinding("REGIMEFS_TXC", null, true, true, "Regime Fiscale della Società")]
        [MCSF.Data.FieldRuleString(4, 4, null, true, null)]
        [MCSF.Data.PartNumber("RN3366AD")]
        public string REGIMEFS_TXC;

        /// <summary>
        /// Unlike the other fields, this binding passes the SQL Server expression GETDATE() as its
        /// second argument instead of null, and false for the two flags the other fields set to
        /// true.
        /// </summary>
        [MCSF.Data.FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data di Creazione Record")]
        [MCSF.Data.FieldRuleDate("DTR", true, 0)]
        [MCSF.Data.PartNumber("QN4366AD")]
        public DateTime? REGDATA_DTR;

        [MCSF.Data.FieldBinding("REANUMIS_REA", null, true, true, "Numero Iscrizione REA")]
        [MCSF.Data.FieldRuleString("REA", true, null)]
        [MCSF.Data.PartNumber("SN0366AD")]
        public string REANUMIS_REA;

        [MCSF.Data.FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine Validità")]
        [MCSF.Data.FieldRuleDate((long)0, (long)3155378112000000000, false, true, 0)]
        [MCSF.Data.PartNumber("QN6366AD")]
        public DateTime? DATAFINE_DTC;

        /// <summary>
        /// Company name; OnBeforeCreate and OnBeforeUpdate treat it as the alternative to the PF
        /// name, surname and title fields.
        /// </summary>
        [MCSF.Data.FieldBinding("DENOMSOC_DNM", null, true, true, "Denominazione Società")]
        [MCSF.Data.FieldRuleString("DNM", false, null)]
        [MCSF.Data.PartNumber("RN2366AD")]
        public string DENOMSOC_DNM;

        [MCSF.Data.FieldBinding("SEDNAZIO_NZE", null, true, true, "Nazione della Sede")]
        [MCSF.Data.FieldRuleString("NZE", true, null)]
        [MCSF.Data.PartNumber("RN8366AD")]
        public string SEDNAZIO_NZE;

        [MCSF.Data.FieldBinding("SEDINDIR_IND", null, true, true, "Indirizzo della Sede")]
        [MCSF.Data.FieldRuleString("IND", true, null)]
        [MCSF.Data.PartNumber("RN4366AD")]
        public string SEDINDIR_IND;

        [MCSF.Data.FieldBinding("IDCODFIS_CFS", null, true, true, "ID Codice Fiscale")]
        [MCSF.Data.FieldRuleString("CFS", true, null)]
        [MCSF.Data.PartNumber("QN8366AD")]
        public string IDCODFIS_CFS;

        [MCSF.Data.FieldBinding("APNOME___TXC", null, true, true, "Albo Professionale Nome")]
        [MCSF.Data.FieldRuleString(0, 60, null, false, null)]
        [MCSF.Data.PartNumber("DN2376FD")]
        public string APNOME_TXC;

        [MCSF.Data.FieldBinding("APNUMISC_TXC", null, true, true, "Albo Professionale Numero Iscrizione")]
        [MCSF.Data.FieldRuleString(0, 60, null, false, null)]
        [MCSF.Data.PartNumber("DN3376FD")]
        public string APNUMISC_TXC;

        /// <summary>
        /// The recipient code rule allows six or seven characters, so a value of any other length
        /// fails this rule.
        /// </summary>
        [MCSF.Data.FieldBinding("PACODDES_TXC", null, true, true, "Fatturazione Codice Destinatario")]
        [MCSF.Data.FieldRuleString(6, 7, null, false, null)]
        [MCSF.Data.PartNumber("SN2386XD")]
        public string PACODDES_TXC;

        [MCSF.Data.FieldBinding("PAPECDES_EML", null, true, true, "Fatturazione PEC Destinatario")]
        [MCSF.Data.FieldRuleString("EML", false, null)]
        [MCSF.Data.PartNumber("SN3386XD")]
        public string PAPECDES_EML;

        /// <summary>
        /// Accepts exactly two shapes: company name set and all three person fields null, or
        /// company name null and both surname and first name set (title optional). For example,
        /// name "Mario", surname "Rossi", no company passes; company "ACME" plus title "Dott."
        /// fails. The checks test only for null, so an empty string counts as filled in.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out MCSF.ErrorMessage theErrorMessage)
        {
            try
            {
                // With a company name present, any one person field being set is enough to reject
                // the record, including the title alone.
                if (this.DENOMSOC_DNM != null)
                {
                    if (this.PFCOGNOM_COG != null ||
                        this.PFNOME_NOM != null ||
                        this.PFTITOLO_TXC != null)
                    {
                        theErrorMessage = new MCSF.ErrorMessage("Attenzione! Il campo 'DENOMINAZIONE' è alternativo ai campi 'NOME', 'COGNOME' e 'TITOLO'. Compilare correttamente i campi indicati.");
                        return false;
                    }
                }
                else
                {
                    // Without a company name, both surname and first name are required; the title
                    // is not checked here and may be null.
                    if (this.PFCOGNOM_COG == null ||
                        this.PFNOME_NOM == null)
                    {
                        theErrorMessage = new MCSF.ErrorMessage("Attenzione! E' obbligatorio compilare il campo 'DENOMINAZIONE' oppure in alternativa i campi 'NOME' e 'COGNOME'. Compilare correttamente i campi indicati.");
                        return false;
                    }
                }

                // The base class runs only after these checks pass, and its result and message are
                // passed back unchanged.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Any exception thrown by the checks or by the base call becomes a false result
                // carrying the exception, so the caller never sees a throw.
                theErrorMessage = new MCSF.ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Applies the same company-or-person rule as OnBeforeCreate, written out again, so a
        /// change to the rule or its messages has to be made in both methods.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out MCSF.ErrorMessage theErrorMessage)
        {
            try
            {
                if (this.DENOMSOC_DNM != null)
                {
                    if (this.PFCOGNOM_COG != null ||
                        this.PFNOME_NOM != null ||
                        this.PFTITOLO_TXC != null)
                    {
                        theErrorMessage = new MCSF.ErrorMessage("Attenzione! Il campo 'DENOMINAZIONE' è alternativo ai campi 'NOME', 'COGNOME' e 'TITOLO'. Compilare correttamente i campi indicati.");
                        return false;
                    }
                }
                else
                {
                    if (this.PFCOGNOM_COG == null ||
                        this.PFNOME_NOM == null)
                    {
                        theErrorMessage = new MCSF.ErrorMessage("Attenzione! E' obbligatorio compilare il campo 'DENOMINAZIONE' oppure in alternativa i campi 'NOME' e 'COGNOME'. Compilare correttamente i campi indicati.");
                        return false;
                    }
                }

                // As on create, the base update logic runs only once the name rule is satisfied.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new MCSF.ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Builds the fiscal regime choices from every value returned by
        /// GetAllRegimiFiscaliDocumento, keyed by the converted code and labelled with its
        /// description. theCustomData and theParentKeys are not read, and no default is proposed.
        /// </summary>
        public bool UIGetListaRegimiFiscali(
                object theCustomData,
                SortedList theParentKeys,
                out List<KeyValuePair<object, string>> theListaRegimiFiscali,
                out object theDefaultValue,
                out MCSF.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaRegimiFiscali = new List<KeyValuePair<object, string>>();

                // The collection is turned into an array before the loop, and the list keeps the
                // order in which GetAllRegimiFiscaliDocumento returns the values.
                foreach (M_Fattura_PA_Documento.RegimiFiscali r in M_Fattura_PA_Documento.GetAllRegimiFiscaliDocumento().ToArray())
                {
                    // The key stored is the converted string code, not the enum value, so the
                    // field receives text.
                    string key = M_Fattura_PA_Documento.ConvertiRegimeFiscale(r);
                    string val = M_Fattura_PA_Documento.InfoRegimeFiscale(r);
                    theListaRegimiFiscali.Add(new KeyValuePair<object, string>(key, val));
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new MCSF.ErrorMessage(ex);
                // On failure the list is set to null rather than left empty, so callers must check
                // the return value before using it.
                theListaRegimiFiscali = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Offers a single country choice whose key and label are both "IT"; theCustomData and
        /// theParentKeys are not used.
        /// </summary>
        public bool UIGetListaIdNazioni(
                object theCustomData,
                SortedList theParentKeys,
                out List<KeyValuePair<object, string>> theListaIdNazioni,
                out object theDefaultValue,
                out MCSF.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaIdNazioni = new List<KeyValuePair<object, string>>();

                // The only entry added, so a value for IDPAESE_TXC other than "IT" cannot be
                // picked from this list.
                theListaIdNazioni.Add(new KeyValuePair<object, string>("IT", "IT"));

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new MCSF.ErrorMessage(ex);
                theListaIdNazioni = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Offers the two sole-shareholder codes, SU and SM, keyed by their XML code so each key has
        /// the two characters the field requires.
        /// </summary>
        public bool UIGetListaTipiSocioUnico(
                object theCustomData,
                SortedList theParentKeys,
                out List<KeyValuePair<object, string>> theListaTipiSocioUnico,
                out object theDefaultValue,
                out MCSF.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipiSocioUnico = new List<KeyValuePair<object, string>>();

                // SocioUnico is added first and PiuSoci second, which sets the order in the list;
                // key and label come from the converter and info methods of the same enum value.
                theListaTipiSocioUnico.Add(new KeyValuePair<object, string>(M_Fattura_PA_V_1_2_1_IscrizioneREA.ConvertiSocioUnico(M_Fattura_PA_V_1_2_1_IscrizioneREA.SociUnici.SocioUnico), M_Fattura_PA_V_1_2_1_IscrizioneREA.InfoSocioUnico(M_Fattura_PA_V_1_2_1_IscrizioneREA.SociUnici.SocioUnico)));
                theListaTipiSocioUnico.Add(new KeyValuePair<object, string>(M_Fattura_PA_V_1_2_1_IscrizioneREA.ConvertiSocioUnico(M_Fattura_PA_V_1_2_1_IscrizioneREA.SociUnici.PiuSoci), M_Fattura_PA_V_1_2_1_IscrizioneREA.InfoSocioUnico(M_Fattura_PA_V_1_2_1_IscrizioneREA.SociUnici.PiuSoci)));

                return true;
            }
            catch (Exception ex)
            {
                // As in the other list methods, the failure path nulls both outputs and returns
                // false with the exception wrapped.
                theErrorMessage = new MCSF.ErrorMessage(ex);
                theListaTipiSocioUnico = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Offers the two liquidation states, LS and LN, keyed by their XML code so each key fits
        /// the two-character field.
        /// </summary>
        public bool UIGetListaInfoStatiLiquidazione(
                object theCustomData,
                SortedList theParentKeys,
                out List<KeyValuePair<object, string>> theListaInfoStatiLiquidazione,
                out object theDefaultValue,
                out MCSF.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaInfoStatiLiquidazione = new List<KeyValuePair<object, string>>();

                // InLiquidazione comes first, then NonInLiquidazione; each key is the converted
                // code and each label its description.
                theListaInfoStatiLiquidazione.Add(new KeyValuePair<object, string>(M_Fattura_PA_V_1_2_1_IscrizioneREA.ConvertiStatoLiquidazione(M_Fattura_PA_V_1_2_1_IscrizioneREA.StatiLiquidazione.InLiquidazione), M_Fattura_PA_V_1_2_1_IscrizioneREA.InfoStatoLiquidazione(M_Fattura_PA_V_1_2_1_IscrizioneREA.StatiLiquidazione.InLiquidazione)));
                theListaInfoStatiLiquidazione.Add(new KeyValuePair<object, string>(M_Fattura_PA_V_1_2_1_IscrizioneREA.ConvertiStatoLiquidazione(M_Fattura_PA_V_1_2_1_IscrizioneREA.StatiLiquidazione.NonInLiquidazione), M_Fattura_PA_V_1_2_1_IscrizioneREA.InfoStatoLiquidazione(M_Fattura_PA_V_1_2_1_IscrizioneREA.StatiLiquidazione.NonInLiquidazione)));

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new MCSF.ErrorMessage(ex);
                theListaInfoStatiLiquidazione = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Builds the payment method choices from every value returned by
        /// GetAllModalitaPagamentiDocumento, following the same pattern as UIGetListaRegimiFiscali:
        /// converted code as key, description as label, no default value.
        /// </summary>
        public bool UIGetListaModalitaPagamento(
                object theCustomData,
                SortedList theParentKeys,
                out List<KeyValuePair<object, string>> theListaModalitaPagamento,
                out object theDefaultValue,
                out MCSF.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaModalitaPagamento = new List<KeyValuePair<object, string>>();

                // Entries follow the order of the returned collection; nothing here removes
                // duplicates, so repeated values would give repeated keys.
                foreach (M_Fattura_PA_Documento.ModalitaPagamenti mp in M_Fattura_PA_Documento.GetAllModalitaPagamentiDocumento().ToArray())
                {
                    string key = M_Fattura_PA_Documento.ConvertiModalitaPagamenti(mp);
                    string val = M_Fattura_PA_Documento.InfoModalitaPagamenti(mp);
                    theListaModalitaPagamento.Add(new KeyValuePair<object, string>(key, val));
                }

                return true;
            }
            catch (Exception ex)
            {
                // On any exception, the list and default are set to null and false is returned, so
                // the caller must not read the list after a failure.
                theErrorMessage = new MCSF.ErrorMessage(ex);
                theListaModalitaPagamento = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
