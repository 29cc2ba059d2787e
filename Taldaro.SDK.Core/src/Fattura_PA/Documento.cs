/*
 * Maps the codes of a FatturaElettronica XML invoice to enums, back to code strings and to Italian
 * display texts, and decides which of two format standards, V_1_2 or V_1_2_1, a document follows.
 * The codes are document types (TD..), the root versione attribute, fiscal regimes (RF..), payment
 * modes (MP..) and natures (N..). IsInvoiceDocument only checks that the header, the body and the
 * TipoDocumento node are present. GetInfo repeats those checks, reads versione and the document
 * Data, asks GetStandard for the standard, checks that the version and type go together under it,
 * and only then converts both strings. The Get… list methods enumerate an enum and drop the
 * members that the chosen standard does not offer. The class has no fields, so no state is carried
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Taldaro.SDK.Core.Fattura_PA
{
    /// <summary>
    /// Holds no fields. GetInfo is the only instance method, and it reads nothing from the
    /// instance, so any Documento gives the same result for the same XML. Every other member is
    /// static.
    /// </summary>
    public class Documento
    {

        /// <summary>
        /// Standard chosen by GetStandard and returned by GetInfo. NonRiconosciuto is declared
        /// last, so the zero value and default(Standard) is V_1_2, not NonRiconosciuto. For that
        /// reason GetInfo sets its outs to NonRiconosciuto explicitly instead of leaving them at
        /// the default.
        /// </summary>
        public enum Standard
        {
            V_1_2,
            V_1_2_1,
            NonRiconosciuto
        }
        /// <summary>
        /// NonRiconosciuto is pinned to 0, so an unset Tipo reads as unrecognized. The codes follow
        /// from 1 and there are no TD13–TD15 members, so from TD16 on the numeric value no longer
        /// matches the code: TD16 has the value 13. Always get the code string from
        /// ConvertiTipoDocumento, never from the number.
        /// </summary>
        public enum Tipo
        {
            NonRiconosciuto = 0,
            TD01,
            TD02,
            TD03,
            TD04,
            TD05,
            TD06,
            TD07,
            TD08,
            TD09,
            TD10,
            TD11,
            TD12,
            TD16,
            TD17,
            TD18,
            TD19,
            TD20,
            TD21,
            TD22,
            TD23,
            TD24,
            TD25,
            TD26,
            TD27
        }

        /// <summary>
        /// Member names are exactly the versione attribute strings that
        /// ConvertiStringaVersioneDocumento accepts. NonRiconosciuta = 0 makes the default an
        /// unrecognized version.
        /// </summary>
        public enum Versione
        {
            NonRiconosciuta = 0,
            FPA12, // Fattura per PA
            FPR12, // Fattura per privati (Ordinaria)
            FSM10  // Fattura semplificata per privati
        }
        /// <summary>
        /// The switch in ConvertiRegimeFiscale gives these members RF01–RF19 in declaration order.
        /// Ordinario has the value 0 and is the default, which is why the string-to-enum converter
        /// returns a nullable and uses null for unknown codes.
        /// </summary>
        public enum RegimiFiscali
        {
            Ordinario,
            ContribuentiMinimi,
            NuoveIniziativeProduttive,
            AgricolturaAttivitàConnessePesca,
            VenditaSaliTabacchi,
            CommercioFiammiferi,
            Editoria,
            GestioneServiziTelefoniaPubblica,
            RivenditaDocumentiTrasportoPubblicoSosta,
            IntrattenimentiGiochiAltreAttività,
            AgenzieViaggiTurismo,
            Agriturismo,
            VenditeDomicilio,
            RivenditaBeniUsatiOggettiArteAntiquariatoCollezione,
            AgenzieVenditeAstaOggettiArteAntiquariatoCollezione,
            IVAperCassaPA,
            IVAperCassa,
            Altro,
            Forfettario
        }
        /// <summary>
        /// ConvertiModalitaPagamenti maps these to MP01–MP23 in declaration order. Contanti is the
        /// zero value and the default. PagpPA is the only member that GetModalitaPagamentiDocumento
        /// withholds under V_1_2.
        /// </summary>
        public enum ModalitaPagamenti // https://www.agenziaentrate.gov.it/documents/.../TabellaCondizioni_e_modalitàdipagamento_v1.2b.pdf
        {
            Contanti,
            Assegno,
            AssegnoCircolare,
            ContantiPressoTesoreria,
            Bonifico,
            VagliaCambiario,
            BollettinoBancario,
            CartaDiPagamento,
            RID,
            RIDutenze,
            RIDveloce,
            Riba,
            MAV,
            QuietanzaErarioStato,
            GirocontoSuContiDiContabilitaSpeciale,
            DomiciliazioneBancaria,
            DomiciliazionePostale,
            BollettinoCCPostale,
            SEPADirectDebit,
            SEPADirectDebitCORE,
            SEPADirectDebitB2B,
            TrattenutaSuSommeGiaRiscosse,
            PagpPA
        }
        /// <summary>
        /// Holds both the generic codes (N2, N3, N6) and their dotted subcodes. GetNatureDocumento
        /// keeps only the generic ones for V_1_2 and only the subcodes for V_1_2_1. EscluseExArt15,
        /// Esenti, RegimeDelMargineIvaNonEsposta and IvaAssoltaAltroStatoUE appear under both
        /// standards.
        /// </summary>
        public enum Nature // http://www.fatturapa.gov.it/export/fatturazione/sdi/fatturapa/v1.2.1/Rappresentazione_tabellare_del_tracciato_FatturaPA_versione_1.2.1.pdf
        {
            EscluseExArt15,
            NonSoggette,
            NonSoggetteAdIva,
            NonSoggetteAltriCasi,
            NonImponibili,
            NonImponibiliEsportazioni,
            NonImponibiliCessioniIntracomunitarie,
            NonImponibiliCessioniSanMarino,
            NonImponibiliAssimilateCessioniEsportazione,
            NonImponibiliASeguitoDichiarazioniIntento,
            NonImponibiliAltreOperazioniNoPlafond,
            Esenti,
            RegimeDelMargineIvaNonEsposta,
            InversioneContabile,
            InversioneContabileCessioneRottami,
            InversioneContabileCessioneOroArgento,
            InversioneContabileSubappaltoEdile,
            InversioneContabileCessioneFabbricati,
            InversioneContabileCessioneTelefoniCellulari,
            InversioneContabileCessioneProdottiElettronici,
            InversioneContabilePrestazioniCompartoEdile,
            InversioneContabileOperazioniSettoreEnergetico,
            InversioneContabileAltriCasi,
            IvaAssoltaAltroStatoUE
        }
        /// <summary>
        /// Verifica se l'xml passato e' una Fattura PA
        /// </summary>
        /// <param name="theXmlDocument">L'XML da controllare</param>
        /// <returns>Booleano TRUE se l'XML passato e' una Fattura PA</returns>
        public static bool IsInvoiceDocument(XmlDocument theXmlDocument)
        {
            // A null theXmlDocument throws on the first member access and is caught below, so the
            // method returns false instead of throwing.
            try
            {
                // DocumentElement is null for an XmlDocument that holds no element, for example
                // one that was never loaded.
                XmlNode aRootNode = theXmlDocument.DocumentElement;
                // Prima Controllo Formale del documento
                XmlNode aHeaderNode = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader");
                // The unprefixed XPath names match only elements with no namespace URI, so the
                // header and body elements must be unqualified to be found. The // form searches
                // at any depth, and SelectSingleNode takes the first match in document order.
                XmlNode aBodyNode = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody");
                // Only the presence of this node is checked. Its text can be empty or an unknown
                // code and the method still returns true.
                XmlNode aTipoDocumento = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/TipoDocumento");
                // Each missing node gives false. All four lookups run before any test, so the
                // order of the checks decides only which one is reached first, not the result.
                if (aRootNode == null)
                {
                    return false;
                }
                if (aHeaderNode == null)
                {
                    return false;
                }
                if (aBodyNode == null)
                {
                    return false;
                }
                if (aTipoDocumento == null)
                {
                    return false;
                }
                // True means only that the four nodes exist. The versione attribute, the Data node
                // and the type value are not looked at, so GetInfo can still fail on a document
                // that passes here. GetInfo does not call this method.
                return true;
            }
            catch (Exception)
            {
                // Any exception from the lookups, such as a null document or an XPath error, is
                // reported as false and never reaches the caller.
                return false;
            }
        }

        /// <summary>
        /// Ottiene Standard, Versione, e Tipo della Fattura passata
        /// </summary>
        /// <param name="theXmlDocument">XML Della fattura di cui verificarne standard, versione e tipo</param>
        /// <param name="theStandard">Standard della Fattura</param>
        /// <param name="theVersione">Versione della Fattura</param>
        /// <param name="theTipo">Tipo della Fattura</param>
        /// <param name="theErrorMessage">Messaggio di errore</param>
        /// <returns>TRUE se le informazioni passate nell'XML sono compatibili con S.D.I.</returns>
        public bool GetInfo (XmlDocument theXmlDocument, out Standard theStandard, out Versione theVersione, out Tipo theTipo, out string theErrorMessage)
        {
            // Every failure throws into the catch at the end, which copies the exception message
            // into theErrorMessage and resets all outs. Callers therefore see false plus a message
            // and never an exception.
            try
            {
                // All outs are set before any work because C# requires out parameters to be
                // assigned on every path. The unrecognized values are what a caller reads if an
                // exception escapes before the catch reassigns them.
                theErrorMessage = null;
                theStandard = Standard.NonRiconosciuto;
                theVersione = Versione.NonRiconosciuta;
                theTipo = Tipo.NonRiconosciuto;
                XmlNode aRootNode = theXmlDocument.DocumentElement;
                // Prima Controllo Formale del documento
                XmlNode aHeaderNode = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader");
                XmlNode aBodyNode = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody");
                XmlNode aTipoDocumento = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/TipoDocumento");
                // These are the same presence checks as in IsInvoiceDocument, but each failure
                // throws a message that names the missing node, so the caller learns why the
                // document was rejected.
                if (aRootNode == null)
                {
                    throw new Exception("Nodo Root 'FatturaElettronica' mancante");
                }
                if (aHeaderNode == null)
                {
                    throw new Exception("Nodo 'FatturaElettronicaHeader' mancante");
                }
                if (aBodyNode == null)
                {
                    throw new Exception("Nodo 'FatturaElettronicaBody' mancante");
                }
                if (aTipoDocumento == null)
                {
                    throw new Exception("Nodo 'FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/TipoDocumento' mancante");
                }
                // Both values are kept as raw strings, and the checks below compare them exactly:
                // case-sensitive and untrimmed. For example, a versione of "fpa12", or a
                // TipoDocumento with surrounding whitespace in its InnerText, fails the
                // comparisons and is rejected.
                string aVersioneDocumento = aRootNode.Attributes["versione"].Value.ToString();
                string aTipoDocumentoString = aTipoDocumento.InnerText.ToString();
                // Ottengo lo standard di riferimento dal controllo della data
                DateTime aData = Convert.ToDateTime(theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Data").InnerText);
                // The Data text was parsed with Convert.ToDateTime, which uses the current
                // culture, so a missing Data node or text that does not parse throws and lands in
                // the catch. The two-argument GetStandard may also run formal validation and
                // throw, in which case its message becomes theErrorMessage.
                theStandard = GetStandard(aData, theXmlDocument);
                if (theStandard == Standard.NonRiconosciuto)
                {
                    throw new Exception(
                            Environment.NewLine + "Standard della Fattura non compatibile" + Environment.NewLine +
                            "Versione: " + aVersioneDocumento + Environment.NewLine +
                            "Tipo di Documento: " + aTipoDocumentoString + Environment.NewLine
                    );
                }
                // Poi verifico la compatibilità tra le due
                if (aVersioneDocumento == "FPA12" || aVersioneDocumento == "FPR12" || aVersioneDocumento == "FSM10")
                {
                    // Pairs allowed under V_1_2: FPA12 or FPR12 with TD01–TD06, and FSM10 with
                    // TD07–TD09. For example, FPR12 with TD16 under V_1_2 throws here, while the
                    // same pair passes under V_1_2_1. FPA12 with TD07 is rejected under both
                    // standards.
                    if (theStandard == Standard.V_1_2)
                    {
                        if (aVersioneDocumento == "FPA12" || aVersioneDocumento == "FPR12")
                        {
                            // The empty branch is the success case: a match falls through past the
                            // else and on to the conversions after the compatibility checks.
                            if (
                                    aTipoDocumentoString == "TD01" ||
                                    aTipoDocumentoString == "TD02" ||
                                    aTipoDocumentoString == "TD03" ||
                                    aTipoDocumentoString == "TD04" ||
                                    aTipoDocumentoString == "TD05" ||
                                    aTipoDocumentoString == "TD06"
                                )
                            {

                            }
                            else
                            {
                                throw new Exception(
                                        Environment.NewLine + "Versione della Fattura non compatibile con il Tipo di Documento" + Environment.NewLine +
                                        "Versione: " + aVersioneDocumento + Environment.NewLine +
                                        "Tipo di Documento: " + aTipoDocumentoString + Environment.NewLine
                                );
                            }
                        }
                        else if (aVersioneDocumento == "FSM10")
                        {
                            // FSM10 accepts the same three types, TD07–TD09, under both standards.
                            // Any other type, TD01 included, throws with the version and type in
                            // the message.
                            if (
                                    aTipoDocumentoString == "TD07" ||
                                    aTipoDocumentoString == "TD08" ||
                                    aTipoDocumentoString == "TD09"
                                )
                            {

                            }
                            else
                            {
                                throw new Exception(
                                        Environment.NewLine + "Versione della Fattura non compatibile con il Tipo di Documento" + Environment.NewLine +
                                        "Versione: " + aVersioneDocumento + Environment.NewLine +
                                        "Tipo di Documento: " + aTipoDocumentoString + Environment.NewLine
                                );
                            }
                        }
                    }
                    else if (theStandard == Standard.V_1_2_1)
                    {
                        // Under V_1_2_1 the ordinary versions accept TD01–TD06 plus TD16–TD27. No
                        // branch in this method lists TD10–TD12, so GetInfo rejects them under
                        // either standard, even though ConvertiStringaTipoDocumento maps them and
                        // GetTipiDocumento lists them for V_1_2_1.
                        if (aVersioneDocumento == "FPA12" || aVersioneDocumento == "FPR12")
                        {
                            // The stacked case labels have no body, so C# lets them share the
                            // single break. A string not listed here, null included, reaches
                            // default and throws.
                            switch (aTipoDocumentoString)
                            {
                                case "TD01":
                                case "TD02":
                                case "TD03":
                                case "TD04":
                                case "TD05":
                                case "TD06":
                                case "TD16":
                                case "TD17":
                                case "TD18":
                                case "TD19":
                                case "TD20":
                                case "TD21":
                                case "TD22":
                                case "TD23":
                                case "TD24":
                                case "TD25":
                                case "TD26":
                                case "TD27":
                                    break; // Tipo OK
                                default:
                                    throw new Exception(
                                            Environment.NewLine + "Versione della Fattura non compatibile con il Tipo di Documento" + Environment.NewLine +
                                            "Versione: " + aVersioneDocumento + Environment.NewLine +
                                            "Tipo di Documento: " + aTipoDocumentoString + Environment.NewLine
                                    );
                            }
                        }
                        else if (aVersioneDocumento == "FSM10")
                        {
                            // This is the same TD07–TD09 check as in the V_1_2 branch, repeated
                            // because this branch is chosen by the standard rather than by the
                            // version.
                            if (
                                    aTipoDocumentoString == "TD07" ||
                                    aTipoDocumentoString == "TD08" ||
                                    aTipoDocumentoString == "TD09"
                                )
                            {

                            }
                            else
                            {
                                throw new Exception(
                                        Environment.NewLine + "Versione della Fattura non compatibile con il Tipo di Documento" + Environment.NewLine +
                                        "Versione: " + aVersioneDocumento + Environment.NewLine +
                                        "Tipo di Documento: " + aTipoDocumentoString + Environment.NewLine
                                );
                            }
                        }
                    }
                    // Se arrivo qui significa che standard, versione e tipo sono compatibili
                    theVersione = ConvertiStringaVersioneDocumento(aVersioneDocumento);
                    // Both strings passed the checks for the chosen standard, so the conversion
                    // just above and this one return recognized members. The version and type outs
                    // get real values on this path only.
                    theTipo = ConvertiStringaTipoDocumento(aTipoDocumentoString);
                }
                else
                {
                    // Any versione other than FPA12, FPR12 or FSM10 ends here, missing or empty
                    // text included. The message uses the same version-and-type wording even when
                    // the type on its own would be valid.
                    throw new Exception(
                            Environment.NewLine + "Versione della Fattura non compatibile con il Tipo di Documento" + Environment.NewLine +
                            "Versione: " + aVersioneDocumento + Environment.NewLine +
                            "Tipo di Documento: " + aTipoDocumentoString + Environment.NewLine
                    );
                }
                // True means the standard was found, the version is known and the type is allowed
                // for that version under that standard.
                return true;
            }
            catch (Exception anException)
            {
                // Only the message is kept, not the exception object. The outs are reset because
                // theStandard may already hold a real value when a later check throws; without the
                // reset a caller could read a standard alongside a false result.
                theErrorMessage = anException.Message;
                theVersione = Versione.NonRiconosciuta;
                theTipo = Tipo.NonRiconosciuto;
                theStandard = Standard.NonRiconosciuto;
                return false;
            }
        }

        /// <summary>
        /// Chooses the standard from the date alone. Null, any year after the earlier threshold
        /// year, or months 10–12 of that year give V_1_2_1; anything earlier gives V_1_2. Unlike
        /// the overload below it never validates XML, so for those last three months the two
        /// overloads can return different standards.
        /// </summary>
        public static Standard GetStandard(DateTime? theData)
        {
            // A missing date defaults to the newer standard, as in the overload below.
            if (theData == null)
            {
                return Standard.V_1_2_1;
            }
            // Month > 9 selects months 10, 11 and 12 of the earlier year. For example, month 9 of
            // that year gives V_1_2 and month 10 gives V_1_2_1, and every month of a later year
            // gives V_1_2_1.
            if (theData.Value.Year >= 2021 || (theData.Value.Year == 2020 && theData.Value.Month > 9))
            {
                return Standard.V_1_2_1;
            }
            return Standard.V_1_2;
        }

        /// <summary>
        /// Uses the same year and month thresholds as the date-only overload. In months 10–12 of
        /// the earlier year, however, the answer comes from formal validation against each standard
        /// in turn rather than from the date. GetInfo calls this overload, so for those months its
        /// result depends on the XML content.
        /// </summary>
        public static Standard GetStandard(DateTime? theData, XmlDocument theXmlDocument)
        {
            if (theData == null)
            {
                return Standard.V_1_2_1;
            }
            if (theData.Value.Year >= 2021)
            {
                return Standard.V_1_2_1;
            }
            if (theData.Value.Year == 2020 && theData.Value.Month > 9) // Da ottobre a dicembre 2020 lo standard si ricava dalla validazione formale
            {
                // With no document there is nothing to validate, so the method falls back to
                // V_1_2_1, which matches the date-only overload for the same months.
                if (theXmlDocument != null)
                {
                    bool anIsOk = false;
                    string anErrorMessage = null;
                    // A false return from ValidazioneFormale is treated as failure to run the
                    // check, and its message is rethrown. A true return with anIsOk false means
                    // only that the document did not match that standard, and the next standard is
                    // tried.
                    if (V_1_2.Fattura.ValidazioneFormale(theXmlDocument, out anIsOk, out anErrorMessage) == false)
                    {
                        throw new Exception(anErrorMessage);
                    }
                    // V_1_2 is tried first, so a document that passes both validations is reported
                    // as V_1_2.
                    if (anIsOk == true)
                    {
                        return Standard.V_1_2;
                    }
                    // anIsOk and anErrorMessage are reused, so this second call overwrites
                    // whatever the first call left in them.
                    if (V_1_2_1.Fattura.ValidazioneFormale(theXmlDocument, out anIsOk, out anErrorMessage) == false)
                    {
                        throw new Exception(anErrorMessage);
                    }
                    if (anIsOk == true)
                    {
                        return Standard.V_1_2_1;
                    }
                    // When neither validation accepts the document the method throws rather than
                    // returning NonRiconosciuto. In GetInfo the catch turns this into
                    // theErrorMessage.
                    throw new Exception("Standard di riferimento non determinabile");
                }
                else
                {
                    return Standard.V_1_2_1;
                }
            }
            // Reached for dates in the earlier year up to month 9, and for any earlier year.
            return Standard.V_1_2;
        }

        /// <summary>
        /// Matches exactly and is case-sensitive. Null or any other text goes to default and gives
        /// NonRiconosciuta rather than throwing, because a switch on a null string selects default.
        /// </summary>
        public static Versione ConvertiStringaVersioneDocumento(string theVersioneDocumento)
        {
            switch (theVersioneDocumento)
            {
                case "FPA12":
                    return Versione.FPA12; // Fattura per PA
                case "FPR12":
                    return Versione.FPR12; // Fattura per privati (Ordinaria)
                case "FSM10":
                    return Versione.FSM10;  // Fattura semplificata per privati
                default:
                    return Versione.NonRiconosciuta;
            }
        }
        /// <summary>
        /// Converte una versione documento nella chiave stringa 
        /// </summary>
        /// <param name="theVersioneDocumento">la versione del documento</param>
        /// <returns>string la chiave, se la versione non è riconosciuta "Versione Documento non riconosciuta"</returns>
        public static string ConvertiVersioneDocumento(Versione theVersioneDocumento)
        {
            // NonRiconosciuta, or a cast value outside the enum, returns the fallback text rather
            // than null. This differs from ConvertiRegimeFiscale and ConvertiModalitaPagamenti, so
            // callers must compare against the three codes instead of testing for null.
            switch (theVersioneDocumento)
            {
                case Versione.FPA12:
                    return "FPA12"; // Fattura per PA
                case Versione.FPR12:
                    return "FPR12"; // Fattura per privati (Ordinaria)
                case Versione.FSM10:
                    return "FSM10";  // Fattura semplificata per privati
                default:
                    return "Versione Documento non riconosciuta";
            }
        }
        /// <summary>
        /// Ritorna la descrizione di una versione documento
        /// </summary>
        /// <param name="theVersioneDocumento">la versione del documento</param>
        /// <returns>description; se la versione non è riconosciuta ritorna "Versione Documento non riconosciuta"</returns>
        public static string InfoVersioneDocumento(Versione theVersioneDocumento)
        {
            // Returns display texts for each version, with the same fallback text as
            // ConvertiVersioneDocumento for anything unrecognized.
            switch (theVersioneDocumento)
            {
                case Versione.FPA12:
                    return "Fattura elettronica destinata a Pubblica Amministrazione in forma ordinaria 1.2"; // Fattura per PA
                case Versione.FPR12:
                    return "Fattura elettronica destinata a privati in forma ordinaria 1.2"; // Fattura per privati (Ordinaria)
                case Versione.FSM10:
                    return "Fattura elettronica destinata a privati in forma semplificata 1.0";  // Fattura semplificata per privati
                default:
                    return "Versione Documento non riconosciuta";
            }
        }

        /// <summary>
        /// Starts from every Tipo returned by Enum.GetValues, which is in ascending numeric order,
        /// so the list runs TD01 to TD27 in declaration order. The list is new on each call, so
        /// callers can change it freely.
        /// </summary>
        public static List<Tipo> GetTipiDocumento(Standard theStandard)
        {
            List<Tipo> aList = new List<Tipo>();
            foreach (Tipo aTipoDocumento in Enum.GetValues(typeof(Documento.Tipo)))
            {
                aList.Add(aTipoDocumento);
            }
            // NonRiconosciuto is removed for every standard. Standard.NonRiconosciuto matches no
            // later branch, so it gets the same 24-entry list as V_1_2_1.
            aList.Remove(Tipo.NonRiconosciuto);
            // V_1_2 keeps TD01–TD09 and TD16–TD21, which is 15 entries. This list is broader than
            // what GetInfo accepts under V_1_2, where TD16–TD21 are rejected for every version.
            if(theStandard == Standard.V_1_2)
            {
                aList.Remove(Tipo.TD10);
                aList.Remove(Tipo.TD11);
                aList.Remove(Tipo.TD12);
                aList.Remove(Tipo.TD22);
                aList.Remove(Tipo.TD23);
                aList.Remove(Tipo.TD24);
                aList.Remove(Tipo.TD25);
                aList.Remove(Tipo.TD26);
                aList.Remove(Tipo.TD27);
            }
            return aList;
        }

        /// <summary>
        /// Matches exactly and is case-sensitive. Null, lowercase text and codes TD13–TD15 give
        /// NonRiconosciuto. For every member except NonRiconosciuto this is the inverse of
        /// ConvertiTipoDocumento.
        /// </summary>
        public static Tipo ConvertiStringaTipoDocumento(string theTipoDocumento)
        {
            switch (theTipoDocumento)
            {
                case "TD01":
                    return Tipo.TD01;
                case "TD02":
                    return Tipo.TD02;
                case "TD03":
                    return Tipo.TD03;
                case "TD04":
                    return Tipo.TD04;
                case "TD05":
                    return Tipo.TD05;
                case "TD06":
                    return Tipo.TD06;
                case "TD07":
                    return Tipo.TD07;
                case "TD08":
                    return Tipo.TD08;
                case "TD09":
                    return Tipo.TD09;
                case "TD10":
                    return Tipo.TD10;
                case "TD11":
                    return Tipo.TD11;
                case "TD12":
                    return Tipo.TD12;
                case "TD16":
                    return Tipo.TD16;
                case "TD17":
                    return Tipo.TD17;
                case "TD18":
                    return Tipo.TD18;
                case "TD19":
                    return Tipo.TD19;
                case "TD20":
                    return Tipo.TD20;
                case "TD21":
                    return Tipo.TD21;
                case "TD22":
                    return Tipo.TD22;
                case "TD23":
                    return Tipo.TD23;
                case "TD24":
                    return Tipo.TD24;
                case "TD25":
                    return Tipo.TD25;
                case "TD26":
                    return Tipo.TD26;
                case "TD27":
                    return Tipo.TD27;
                default:
                    return Tipo.NonRiconosciuto;
            }
        }
        /// <summary>
        /// NonRiconosciuto, or a cast value outside the enum, returns descriptive text instead of a
        /// code. Passing that text back through ConvertiStringaTipoDocumento gives NonRiconosciuto
        /// again.
        /// </summary>
        public static string ConvertiTipoDocumento(Tipo theTipoDocumento)
        {
            switch (theTipoDocumento)
            {
                case Tipo.TD01:
                    return "TD01";
                case Tipo.TD02:
                    return "TD02";
                case Tipo.TD03:
                    return "TD03";
                case Tipo.TD04:
                    return "TD04";
                case Tipo.TD05:
                    return "TD05";
                case Tipo.TD06:
                    return "TD06";
                case Tipo.TD07:
                    return "TD07";
                case Tipo.TD08:
                    return "TD08";
                case Tipo.TD09:
                    return "TD09";
                case Tipo.TD10:
                    return "TD10";
                case Tipo.TD11:
                    return "TD11";
                case Tipo.TD12:
                    return "TD12";
                case Tipo.TD16:
                    return "TD16";
                case Tipo.TD17:
                    return "TD17";
                case Tipo.TD18:
                    return "TD18";
                case Tipo.TD19:
                    return "TD19";
                case Tipo.TD20:
                    return "TD20";
                case Tipo.TD21:
                    return "TD21";
                case Tipo.TD22:
                    return "TD22";
                case Tipo.TD23:
                    return "TD23";
                case Tipo.TD24:
                    return "TD24";
                case Tipo.TD25:
                    return "TD25";
                case Tipo.TD26:
                    return "TD26";
                case Tipo.TD27:
                    return "TD27";
                default:
                    return "Tipo Documento non riconosciuto";
            }
        }
        /// <summary>
        /// Display texts keyed by the enum. The string overload below holds a parallel table keyed
        /// by the code, so a wording change made here is not picked up there and must be repeated.
        /// </summary>
        public static string InfoTipoDocumento(Tipo theTipoDocumento)
        {
            switch (theTipoDocumento)
            {
                case Tipo.TD01:
                    return "Fattura";
                case Tipo.TD02:
                    return "Acconto / anticipo su fattura";
                case Tipo.TD03:
                    return "Acconto / anticipo su parcella";
                case Tipo.TD04:
                    return "Nota di credito";
                case Tipo.TD05:
                    return "Nota di debito";
                case Tipo.TD06:
                    return "Parcella";
                case Tipo.TD07:
                    return "Fattura semplificata";
                case Tipo.TD08:
                    return "Nota di credito semplificata";
                case Tipo.TD09:
                    return "Nota di debito semplificata";
                case Tipo.TD10:
                    return "Fattura di acquisto intracomunitario beni";
                case Tipo.TD11:
                    return "Fattura di acquisto intracomunitario servizi";
                case Tipo.TD12:
                    return "Documento riepilogativo (art. 6, d.P.R. 695/1996)";
                case Tipo.TD16:
                    return "Integrazione fattura reverse charge interno";
                case Tipo.TD17:
                    return "Integrazione/autofattura per acquisto servizi dall'estero";
                case Tipo.TD18:
                    return "Integrazione per acquisto di beni intracomunitari";
                case Tipo.TD19:
                    return "Integrazione/autofattura per acquisto di beni ex art.17 c.2 DPR 633/72";
                case Tipo.TD20:
                    return "Autofattura per regolarizzazione e integrazione delle fatture (ex art.6 c.8 e 9-bis d.lgs.471/97 o art.46 c.5 D.L. 331/93";
                case Tipo.TD21:
                    return "Autofattura per splafonamento";
                case Tipo.TD22:
                    return "Estrazione benida Deposito IVA";
                case Tipo.TD23:
                    return "Estrazione beni da Deposito IVA con versamento dell'IVA";
                case Tipo.TD24:
                    return "Fattura differita di cui all'art.21, comma 4, lett. a)";
                case Tipo.TD25:
                    return "Fattura differita di cui all'art.21, comma 4, terzo periodo lett. b)";
                case Tipo.TD26:
                    return "Cessione di beni ammortizzabili e per passaggi interni (ex art.36 DPR 633/72)";
                case Tipo.TD27:
                    return "Fattura per autoconsumo o per cessioni gratuite senza rivalsa";
                default:
                    return "Tipo Documento non riconosciuto";
            }
        }
        /// <summary>
        /// Takes the raw code so that a value read straight from the XML can be described without
        /// conversion. Null, unknown codes and codes with different case give the fallback text.
        /// </summary>
        public static string InfoTipoDocumento(string theTipoDocumento)
        {
            switch (theTipoDocumento)
            {
                case "TD01":
                    return "Fattura";
                case "TD02":
                    return "Acconto / anticipo su fattura";
                case "TD03":
                    return "Acconto / anticipo su parcella";
                case "TD04":
                    return "Nota di credito";
                case "TD05":
                    return "Nota di debito";
                case "TD06":
                    return "Parcella";
                case "TD07":
                    return "Fattura semplificata";
                case "TD08":
                    return "Nota di credito semplificata";
                case "TD09":
                    return "Nota di debito semplificata";
                case "TD10":
                    return "Fattura di acquisto intracomunitario beni";
                case "TD11":
                    return "Fattura di acquisto intracomunitario servizi";
                case "TD12":
                    return "Documento riepilogativo (art. 6, d.P.R. 695/1996)";
                case "TD16":
                    return "Integrazione fattura reverse charge interno";
                case "TD17":
                    return "Integrazione/autofattura per acquisto servizi dall'estero";
                case "TD18":
                    return "Integrazione per acquisto di beni intracomunitari";
                case "TD19":
                    return "Integrazione/autofattura per acquisto di beni ex art.17 c.2 DPR 633/72";
                case "TD20":
                    return "Autofattura per regolarizzazione e integrazione delle fatture (ex art.6 c.8 e 9-bis d.lgs.471/97 o art.46 c.5 D.L. 331/93";
                case "TD21":
                    return "Autofattura per splafonamento";
                case "TD22":
                    return "Estrazione beni da Deposito IVA";
                case "TD23":
                    return "Estrazione beni da Deposito IVA con versamento dell'IVA";
                case "TD24":
                    return "Fattura differita di cui all'art.21, comma 4, lett. a)";
                case "TD25":
                    return "Fattura differita di cui all'art.21, comma 4, terzo periodo lett. b)";
                case "TD26":
                    return "Cessione di beni ammortizzabili e per passaggi interni (ex art.36 DPR 633/72)";
                case "TD27":
                    return "Fattura per autoconsumo o per cessioni gratuite senza rivalsa";
                default:
                    return "Tipo Documento non riconosciuto";
            }
        }

        /// <summary>
        /// Returns all 19 regimes, for any standard, in declaration order, which is also RF01 to
        /// RF19 order.
        /// </summary>
        public static List<RegimiFiscali> GetAllRegimiFiscaliDocumento()
        {
            List<RegimiFiscali> aList = new List<RegimiFiscali>();
            foreach (RegimiFiscali aRegimeFiscale in Enum.GetValues(typeof(Documento.RegimiFiscali)))
            {
                aList.Add(aRegimeFiscale);
            }
            return aList;
        }

        /// <summary>
        /// Only V_1_2_1 drops NuoveIniziativeProduttive (RF03), leaving 18 entries. V_1_2 and
        /// NonRiconosciuto both get all 19.
        /// </summary>
        public static List<RegimiFiscali> GetRegimiFiscaliDocumento(Standard theStandard)
        {
            List<RegimiFiscali> aList = new List<RegimiFiscali>();
            foreach (RegimiFiscali aRegimeFiscale in Enum.GetValues(typeof(Documento.RegimiFiscali)))
            {
                aList.Add(aRegimeFiscale);
            }
            if(theStandard == Standard.V_1_2_1)
            {
                aList.Remove(RegimiFiscali.NuoveIniziativeProduttive);
            }
            return aList;
        }

        /// <summary>
        /// A value outside the enum returns null rather than text. Ordinario is the zero value, so
        /// an unset RegimiFiscali produces RF01, not null.
        /// </summary>
        public static string ConvertiRegimeFiscale(RegimiFiscali theRegimeFiscale)
        {
            switch (theRegimeFiscale)
            {
                case RegimiFiscali.Ordinario:
                    return "RF01";
                case RegimiFiscali.ContribuentiMinimi:
                    return "RF02";
                case RegimiFiscali.NuoveIniziativeProduttive:
                    return "RF03";
                case RegimiFiscali.AgricolturaAttivitàConnessePesca:
                    return "RF04";
                case RegimiFiscali.VenditaSaliTabacchi:
                    return "RF05";
                case RegimiFiscali.CommercioFiammiferi:
                    return "RF06";
                case RegimiFiscali.Editoria:
                    return "RF07";
                case RegimiFiscali.GestioneServiziTelefoniaPubblica:
                    return "RF08";
                case RegimiFiscali.RivenditaDocumentiTrasportoPubblicoSosta:
                    return "RF09";
                case RegimiFiscali.IntrattenimentiGiochiAltreAttività:
                    return "RF10";
                case RegimiFiscali.AgenzieViaggiTurismo:
                    return "RF11";
                case RegimiFiscali.Agriturismo:
                    return "RF12";
                case RegimiFiscali.VenditeDomicilio:
                    return "RF13";
                case RegimiFiscali.RivenditaBeniUsatiOggettiArteAntiquariatoCollezione:
                    return "RF14";
                case RegimiFiscali.AgenzieVenditeAstaOggettiArteAntiquariatoCollezione:
                    return "RF15";
                case RegimiFiscali.IVAperCassaPA:
                    return "RF16";
                case RegimiFiscali.IVAperCassa:
                    return "RF17";
                case RegimiFiscali.Altro:
                    return "RF18";
                case RegimiFiscali.Forfettario:
                    return "RF19";
                default:
                    return null;
            }
        }
        /// <summary>
        /// Returns a nullable so that an unknown or null code comes back as null instead of
        /// Ordinario, which would be indistinguishable from a real RF01.
        /// </summary>
        public static RegimiFiscali? ConvertiStringaRegimeFiscale(string theRegimeFiscale)
        {
            switch (theRegimeFiscale)
            {
                case "RF01":
                    return RegimiFiscali.Ordinario;
                case "RF02":
                    return RegimiFiscali.ContribuentiMinimi;
                case "RF03":
                    return RegimiFiscali.NuoveIniziativeProduttive;
                case "RF04":
                    return RegimiFiscali.AgricolturaAttivitàConnessePesca;
                case "RF05":
                    return RegimiFiscali.VenditaSaliTabacchi;
                case "RF06":
                    return RegimiFiscali.CommercioFiammiferi;
                case "RF07":
                    return RegimiFiscali.Editoria;
                case "RF08":
                    return RegimiFiscali.GestioneServiziTelefoniaPubblica;
                case "RF09":
                    return RegimiFiscali.RivenditaDocumentiTrasportoPubblicoSosta;
                case "RF10":
                    return RegimiFiscali.IntrattenimentiGiochiAltreAttività;
                case "RF11":
                    return RegimiFiscali.AgenzieViaggiTurismo;
                case "RF12":
                    return RegimiFiscali.Agriturismo;
                case "RF13":
                    return RegimiFiscali.VenditeDomicilio;
                case "RF14":
                    return RegimiFiscali.RivenditaBeniUsatiOggettiArteAntiquariatoCollezione;
                case "RF15":
                    return RegimiFiscali.AgenzieVenditeAstaOggettiArteAntiquariatoCollezione;
                case "RF16":
                    return RegimiFiscali.IVAperCassaPA;
                case "RF17":
                    return RegimiFiscali.IVAperCassa;
                case "RF18":
                    return RegimiFiscali.Altro;
                case "RF19":
                    return RegimiFiscali.Forfettario;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Display texts with the legal reference for each regime. Values outside the enum give
        /// null, like ConvertiRegimeFiscale.
        /// </summary>
        public static string InfoRegimeFiscale(RegimiFiscali theRegimeFiscale)
        {
            switch (theRegimeFiscale)
            {
                case RegimiFiscali.Ordinario:
                    return "Ordinario";
                case RegimiFiscali.ContribuentiMinimi:
                    return "Contribuenti minimi (art.1, c.96-117, L. 244/07)";
                case RegimiFiscali.NuoveIniziativeProduttive:
                    return "Nuove iniziative produttive (art.13, L. 388/2000)";
                case RegimiFiscali.AgricolturaAttivitàConnessePesca:
                    return "Agricoltura e attività connesse e pesca (artt. 34 e 34-bis, D.P.R. 633/1972)";
                case RegimiFiscali.VenditaSaliTabacchi:
                    return "Vendita sali e tabacchi (art. 74, c.1, D.P.R. 633/1972)";
                case RegimiFiscali.CommercioFiammiferi:
                    return "Commercio dei fiammiferi (art. 74, c.1, D.P.R. 633/1972)";
                case RegimiFiscali.Editoria:
                    return "Editoria (art. 74, c.1, D.P.R. 633/1972)";
                case RegimiFiscali.GestioneServiziTelefoniaPubblica:
                    return "Gestione di servizi di telefonia pubblica (art. 74, c.1, D.P.R. 633/1972)";
                case RegimiFiscali.RivenditaDocumentiTrasportoPubblicoSosta:
                    return "Rivendita di documenti di trasporto pubblico e di sosta (art. 74, c.1, D.P.R. 633/1972)";
                case RegimiFiscali.IntrattenimentiGiochiAltreAttività:
                    return "Intrattenimenti, giochi e altre attività di cui alla tariffa allegata al D.P.R. n. 640/72 (art. 74, c.6, D.P.R. 633/1972)";
                case RegimiFiscali.AgenzieViaggiTurismo:
                    return "Agenzie di viaggi e turismo (art. 74-ter, D.P.R. 633/1972)";
                case RegimiFiscali.Agriturismo:
                    return "Agriturismo (art. 5, c.2, L. 413/1991)";
                case RegimiFiscali.VenditeDomicilio:
                    return "Vendite a domicilio (art. 25-bis, c.6, D.P.R. 600/1973)";
                case RegimiFiscali.RivenditaBeniUsatiOggettiArteAntiquariatoCollezione:
                    return "Rivendita di beni usati, di oggetti d’arte, d’antiquariato o da collezione (art. 36, D.L. 41/1995)";
                case RegimiFiscali.AgenzieVenditeAstaOggettiArteAntiquariatoCollezione:
                    return "Agenzie di vendite all’asta di oggetti d’arte, antiquariato o da collezione (art. 40-bis, D.L. 41/1995)";
                case RegimiFiscali.IVAperCassaPA:
                    return "IVA per cassa P.A. (art. 6, c.5, D.P.R. 633/1972)";
                case RegimiFiscali.IVAperCassa:
                    return "IVA per cassa (art. 32-bis, D.L. 83/2012)";
                case RegimiFiscali.Altro:
                    return "Altro";
                case RegimiFiscali.Forfettario:
                    return "Forfettario (art.1, c. 54-89, L. 190/2014)";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns all 23 payment modes, PagpPA included, in declaration order, which matches MP01
        /// to MP23.
        /// </summary>
        public static List<ModalitaPagamenti> GetAllModalitaPagamentiDocumento()
        {
            List<ModalitaPagamenti> aList = new List<ModalitaPagamenti>();
            foreach (ModalitaPagamenti aVersioneDocumento in Enum.GetValues(typeof(ModalitaPagamenti)))
            {
                aList.Add(aVersioneDocumento);
            }
            return aList;
        }

        /// <summary>
        /// Only V_1_2 removes PagpPA (MP23), leaving 22 entries. V_1_2_1 and NonRiconosciuto get
        /// all 23.
        /// </summary>
        public static List<ModalitaPagamenti> GetModalitaPagamentiDocumento(Standard theStandard)
        {
            List<ModalitaPagamenti> aList = new List<ModalitaPagamenti>();
            foreach (ModalitaPagamenti aVersioneDocumento in Enum.GetValues(typeof(ModalitaPagamenti)))
            {
                aList.Add(aVersioneDocumento);
            }
            if(theStandard == Standard.V_1_2)
            {
                aList.Remove(ModalitaPagamenti.PagpPA);
            }
            return aList;
        }

        /// <summary>
        /// Converte una modalità pagamento in chiave stringa da inserire nell'XML
        /// </summary>
        /// <param name="theModalitaPagamento">Descrizione della modalita pagamento</param>
        /// <returns>string la chiave</returns>
        public static string ConvertiModalitaPagamenti(ModalitaPagamenti theModalitaPagamento)
        {
            // Each member maps to MP followed by its two-digit position. For example, Bonifico is
            // declared fifth and gives MP05. A value outside the enum returns null.
            switch (theModalitaPagamento)
            {
                case ModalitaPagamenti.Contanti:
                    return "MP01";
                case ModalitaPagamenti.Assegno:
                    return "MP02";
                case ModalitaPagamenti.AssegnoCircolare:
                    return "MP03";
                case ModalitaPagamenti.ContantiPressoTesoreria:
                    return "MP04";
                case ModalitaPagamenti.Bonifico:
                    return "MP05";
                case ModalitaPagamenti.VagliaCambiario:
                    return "MP06";
                case ModalitaPagamenti.BollettinoBancario:
                    return "MP07";
                case ModalitaPagamenti.CartaDiPagamento:
                    return "MP08";
                case ModalitaPagamenti.RID:
                    return "MP09";
                case ModalitaPagamenti.RIDutenze:
                    return "MP10";
                case ModalitaPagamenti.RIDveloce:
                    return "MP11";
                case ModalitaPagamenti.Riba:
                    return "MP12";
                case ModalitaPagamenti.MAV:
                    return "MP13";
                case ModalitaPagamenti.QuietanzaErarioStato:
                    return "MP14";
                case ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale:
                    return "MP15";
                case ModalitaPagamenti.DomiciliazioneBancaria:
                    return "MP16";
                case ModalitaPagamenti.DomiciliazionePostale:
                    return "MP17";
                case ModalitaPagamenti.BollettinoCCPostale:
                    return "MP18";
                case ModalitaPagamenti.SEPADirectDebit:
                    return "MP19";
                case ModalitaPagamenti.SEPADirectDebitCORE:
                    return "MP20";
                case ModalitaPagamenti.SEPADirectDebitB2B:
                    return "MP21";
                case ModalitaPagamenti.TrattenutaSuSommeGiaRiscosse:
                    return "MP22";
                case ModalitaPagamenti.PagpPA:
                    return "MP23";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Nullable for the same reason as ConvertiStringaRegimeFiscale: Contanti is the zero
        /// value, so null is the only way to signal an unknown or null code.
        /// </summary>
        public static ModalitaPagamenti? ConvertiStringaModalitaPagamenti(string theModalitaPagamento)
        {
            switch (theModalitaPagamento)
            {
                case "MP01":
                    return ModalitaPagamenti.Contanti;
                case "MP02":
                    return ModalitaPagamenti.Assegno;
                case "MP03":
                    return ModalitaPagamenti.AssegnoCircolare;
                case "MP04":
                    return ModalitaPagamenti.ContantiPressoTesoreria;
                case "MP05":
                    return ModalitaPagamenti.Bonifico;
                case "MP06":
                    return ModalitaPagamenti.VagliaCambiario;
                case "MP07":
                    return ModalitaPagamenti.BollettinoBancario;
                case "MP08":
                    return ModalitaPagamenti.CartaDiPagamento;
                case "MP09":
                    return ModalitaPagamenti.RID;
                case "MP10":
                    return ModalitaPagamenti.RIDutenze;
                case "MP11":
                    return ModalitaPagamenti.RIDveloce;
                case "MP12":
                    return ModalitaPagamenti.Riba;
                case "MP13":
                    return ModalitaPagamenti.MAV;
                case "MP14":
                    return ModalitaPagamenti.QuietanzaErarioStato;
                case "MP15":
                    return ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale;
                case "MP16":
                    return ModalitaPagamenti.DomiciliazioneBancaria;
                case "MP17":
                    return ModalitaPagamenti.DomiciliazionePostale;
                case "MP18":
                    return ModalitaPagamenti.BollettinoCCPostale;
                case "MP19":
                    return ModalitaPagamenti.SEPADirectDebit;
                case "MP20":
                    return ModalitaPagamenti.SEPADirectDebitCORE;
                case "MP21":
                    return ModalitaPagamenti.SEPADirectDebitB2B;
                case "MP22":
                    return ModalitaPagamenti.TrattenutaSuSommeGiaRiscosse;
                case "MP23":
                    return ModalitaPagamenti.PagpPA;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Ritorna la descrizione di una specifica modalità pagamento
        /// </summary>
        /// <param name="theModalitaPagamento">la modalitaPagamento del documento</param>
        /// <returns>description; se la modalità non è riconosciuta ritorna NULL</returns>
        public static string InfoModalitaPagamenti(ModalitaPagamenti theModalitaPagamento)
        {
            // Values outside the enum fall to default and return null, as the summary states,
            // matching ConvertiModalitaPagamenti.
            switch (theModalitaPagamento)
            {
                case ModalitaPagamenti.Contanti:
                    return "Contanti";
                case ModalitaPagamenti.Assegno:
                    return "Assegno";
                case ModalitaPagamenti.AssegnoCircolare:
                    return "Assegno circolare";
                case ModalitaPagamenti.ContantiPressoTesoreria:
                    return "Contanti presso Tesoreria";
                case ModalitaPagamenti.Bonifico:
                    return "Bonifico";
                case ModalitaPagamenti.VagliaCambiario:
                    return "Vaglia cambiario";
                case ModalitaPagamenti.BollettinoBancario:
                    return "Bollettino bancario";
                case ModalitaPagamenti.CartaDiPagamento:
                    return "Carta di pagamento";
                case ModalitaPagamenti.RID:
                    return "RID";
                case ModalitaPagamenti.RIDutenze:
                    return "RID utenze";
                case ModalitaPagamenti.RIDveloce:
                    return "RID veloce";
                case ModalitaPagamenti.Riba:
                    return "Riba";
                case ModalitaPagamenti.MAV:
                    return "MAV";
                case ModalitaPagamenti.QuietanzaErarioStato:
                    return "Quietanza Erario Stato";
                case ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale:
                    return "Giroconto su conti di contabilità speciale";
                case ModalitaPagamenti.DomiciliazioneBancaria:
                    return "Domiciliazione bancaria";
                case ModalitaPagamenti.DomiciliazionePostale:
                    return "Domiciliazione postale";
                case ModalitaPagamenti.BollettinoCCPostale:
                    return "Bollettino di c/c postale";
                case ModalitaPagamenti.SEPADirectDebit:
                    return "SEPA Direct Debit";
                case ModalitaPagamenti.SEPADirectDebitCORE:
                    return "SEPA Direct Debit CORE";
                case ModalitaPagamenti.SEPADirectDebitB2B:
                    return "SEPA Direct Debit B2B";
                case ModalitaPagamenti.TrattenutaSuSommeGiaRiscosse:
                    return "Trattenuta su somme già riscosse";
                case ModalitaPagamenti.PagpPA:
                    return "PagoPA";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns all 24 natures, generic codes and subcodes together, whatever the standard.
        /// </summary>
        public static List<Nature> GetAllNatureDocumento()
        {
            List<Nature> aList = new List<Nature>();
            foreach (Nature aNatura in Enum.GetValues(typeof(Nature)))
            {
                aList.Add(aNatura);
            }
            return aList;
        }
        /// <summary>
        /// V_1_2 keeps 7 entries: EscluseExArt15, NonSoggette, NonImponibili, Esenti,
        /// RegimeDelMargineIvaNonEsposta, InversioneContabile and IvaAssoltaAltroStatoUE. V_1_2_1
        /// removes the three generic codes and keeps 21. NonRiconosciuto matches no case and keeps
        /// all 24.
        /// </summary>
        public static List<Nature> GetNatureDocumento(Standard theStandard)
        {
            List<Nature> aList = new List<Nature>();
            foreach (Nature aNatura in Enum.GetValues(typeof(Nature)))
            {
                aList.Add(aNatura);
            }
            switch (theStandard)
            {
                case Standard.V_1_2:
                    aList.Remove(Nature.NonSoggetteAdIva);
                    aList.Remove(Nature.NonSoggetteAltriCasi);
                    aList.Remove(Nature.NonImponibiliEsportazioni);
                    aList.Remove(Nature.NonImponibiliCessioniIntracomunitarie);
                    aList.Remove(Nature.NonImponibiliCessioniSanMarino);
                    aList.Remove(Nature.NonImponibiliAssimilateCessioniEsportazione);
                    aList.Remove(Nature.NonImponibiliASeguitoDichiarazioniIntento);
                    aList.Remove(Nature.NonImponibiliAltreOperazioniNoPlafond);
                    aList.Remove(Nature.InversioneContabileCessioneRottami);
                    aList.Remove(Nature.InversioneContabileCessioneOroArgento);
                    aList.Remove(Nature.InversioneContabileSubappaltoEdile);
                    aList.Remove(Nature.InversioneContabileCessioneFabbricati);
                    aList.Remove(Nature.InversioneContabileCessioneTelefoniCellulari);
                    aList.Remove(Nature.InversioneContabileCessioneProdottiElettronici);
                    aList.Remove(Nature.InversioneContabilePrestazioniCompartoEdile);
                    aList.Remove(Nature.InversioneContabileOperazioniSettoreEnergetico);
                    aList.Remove(Nature.InversioneContabileAltriCasi);
                    break;
                case Standard.V_1_2_1:
                    aList.Remove(Nature.NonSoggette);
                    aList.Remove(Nature.NonImponibili);
                    aList.Remove(Nature.InversioneContabile);
                    break;
            }
            return aList;
        }
        /// <summary>
        /// Takes a nullable so that a missing nature passes through as null. A value outside the
        /// enum matches no case and also falls out of the switch to null.
        /// </summary>
        public static string ConvertiNatura(Nature? theNatura)
        {
            if (theNatura != null)
            {
                // Subcodes carry a dot and the generic codes do not. For example,
                // InversioneContabileSubappaltoEdile gives N6.3, while InversioneContabile gives
                // N6.
                switch (theNatura.Value)
                {
                    case Nature.EscluseExArt15:
                        return "N1";
                    case Nature.NonSoggette:
                        return "N2";
                    case Nature.NonSoggetteAdIva:
                        return "N2.1";
                    case Nature.NonSoggetteAltriCasi:
                        return "N2.2";
                    case Nature.NonImponibili:
                        return "N3";
                    case Nature.NonImponibiliEsportazioni:
                        return "N3.1";
                    case Nature.NonImponibiliCessioniIntracomunitarie:
                        return "N3.2";
                    case Nature.NonImponibiliCessioniSanMarino:
                        return "N3.3";
                    case Nature.NonImponibiliAssimilateCessioniEsportazione:
                        return "N3.4";
                    case Nature.NonImponibiliASeguitoDichiarazioniIntento:
                        return "N3.5";
                    case Nature.NonImponibiliAltreOperazioniNoPlafond:
                        return "N3.6";
                    case Nature.Esenti:
                        return "N4";
                    case Nature.RegimeDelMargineIvaNonEsposta:
                        return "N5";
                    case Nature.InversioneContabile:
                        return "N6";
                    case Nature.InversioneContabileCessioneRottami:
                        return "N6.1";
                    case Nature.InversioneContabileCessioneOroArgento:
                        return "N6.2";
                    case Nature.InversioneContabileSubappaltoEdile:
                        return "N6.3";
                    case Nature.InversioneContabileCessioneFabbricati:
                        return "N6.4";
                    case Nature.InversioneContabileCessioneTelefoniCellulari:
                        return "N6.5";
                    case Nature.InversioneContabileCessioneProdottiElettronici:
                        return "N6.6";
                    case Nature.InversioneContabilePrestazioniCompartoEdile:
                        return "N6.7";
                    case Nature.InversioneContabileOperazioniSettoreEnergetico:
                        return "N6.8";
                    case Nature.InversioneContabileAltriCasi:
                        return "N6.9";
                    case Nature.IvaAssoltaAltroStatoUE:
                        return "N7";
                }
            }
            return null;
        }
        /// <summary>
        /// Matches exactly, dot included, so "N6.10", "n6" and null all give null. Being nullable,
        /// null marks an unknown code rather than EscluseExArt15, the zero value.
        /// </summary>
        public static Nature? ConvertiStringaNatura(string theNatura)
        {
                switch (theNatura)
                {
                    case "N1":
                        return Nature.EscluseExArt15;
                    case "N2":
                        return Nature.NonSoggette;
                    case "N2.1":
                        return Nature.NonSoggetteAdIva;
                    case "N2.2":
                        return Nature.NonSoggetteAltriCasi;
                    case "N3":
                        return Nature.NonImponibili;
                    case "N3.1":
                        return Nature.NonImponibiliEsportazioni;
                    case "N3.2":
                        return Nature.NonImponibiliCessioniIntracomunitarie;
                    case "N3.3":
                        return Nature.NonImponibiliCessioniSanMarino;
                    case "N3.4":
                        return Nature.NonImponibiliAssimilateCessioniEsportazione;
                    case "N3.5":
                        return Nature.NonImponibiliASeguitoDichiarazioniIntento;
                    case "N3.6":
                        return Nature.NonImponibiliAltreOperazioniNoPlafond;
                    case "N4":
                        return Nature.Esenti;
                    case "N5":
                        return Nature.RegimeDelMargineIvaNonEsposta;
                    case "N6":
                        return Nature.InversioneContabile;
                    case "N6.1":
                        return Nature.InversioneContabileCessioneRottami;
                    case "N6.2":
                        return Nature.InversioneContabileCessioneOroArgento;
                    case "N6.3":
                        return Nature.InversioneContabileSubappaltoEdile;
                    case "N6.4":
                        return Nature.InversioneContabileCessioneFabbricati;
                    case "N6.5":
                        return Nature.InversioneContabileCessioneTelefoniCellulari;
                    case "N6.6":
                        return Nature.InversioneContabileCessioneProdottiElettronici;
                    case "N6.7":
                        return Nature.InversioneContabilePrestazioniCompartoEdile;
                    case "N6.8":
                        return Nature.InversioneContabileOperazioniSettoreEnergetico;
                    case "N6.9":
                        return Nature.InversioneContabileAltriCasi;
                    case "N7":
                        return Nature.IvaAssoltaAltroStatoUE;
                    default:
                        return null;
                }
        }
        /// <summary>
        /// Null input and values outside the enum both return null, so callers get no fallback text
        /// here, unlike InfoTipoDocumento.
        /// </summary>
        public static string InfoNatura(Nature? theNatura)
        {
            if (theNatura != null)
            {
                switch (theNatura.Value)
                {
                    case Nature.EscluseExArt15:
                        return "Escluse ex art.15";
                    case Nature.NonSoggette:
                        return "Non soggette";
                    case Nature.NonSoggetteAdIva:
                        return "Non soggette ad IVA ai sensi degli artt. da 7 a 7-septies del DPR 633/72";
                    case Nature.NonSoggetteAltriCasi:
                        return "Non soggette - altri casi";
                    case Nature.NonImponibili:
                        return "Non imponibili";
                    case Nature.NonImponibiliEsportazioni:
                        return "Non Imponibili - esportazioni";
                    case Nature.NonImponibiliCessioniIntracomunitarie:
                        return "Non Imponibili - cessioni intracomunitarie";
                    case Nature.NonImponibiliCessioniSanMarino:
                        return "Non Imponibili - cessioni verso San Marino";
                    case Nature.NonImponibiliAssimilateCessioniEsportazione:
                        return "Non Imponibili - operazioni assimilate alle cessioni all'esportazione";
                    case Nature.NonImponibiliASeguitoDichiarazioniIntento:
                        return "Non Imponibili - a seguito di dichiarazioni d'intento";
                    case Nature.NonImponibiliAltreOperazioniNoPlafond:
                        return "Non Imponibili - altre operazioni che non concorrono alla formazione del plafond";
                    case Nature.Esenti:
                        return "Esenti";
                    case Nature.RegimeDelMargineIvaNonEsposta:
                        return "Regime del margine / IVA non esposta in fattura";
                    case Nature.InversioneContabile:
                        return "Inversione contabile";
                    case Nature.InversioneContabileCessioneRottami:
                        return "Inversione contabile - cessione di rottami e altri materiali di recupero";
                    case Nature.InversioneContabileCessioneOroArgento:
                        return "Inversione contabile - cessione di oro e argento puro";
                    case Nature.InversioneContabileSubappaltoEdile:
                        return "Inversione contabile - subappalto nel settore edile";
                    case Nature.InversioneContabileCessioneFabbricati:
                        return "Inversione contabile - cessione di fabbricati";
                    case Nature.InversioneContabileCessioneTelefoniCellulari:
                        return "Inversione contabile - cessione di telefoni cellulari";
                    case Nature.InversioneContabileCessioneProdottiElettronici:
                        return "Inversione contabile - cessione di prodotti elettronici";
                    case Nature.InversioneContabilePrestazioniCompartoEdile:
                        return "Inversione contabile - prestazioni comparto edile e settori connessi";
                    case Nature.InversioneContabileOperazioniSettoreEnergetico:
                        return "Inversione contabile - operazioni settore energetico";
                    case Nature.InversioneContabileAltriCasi:
                        return "Inversione contabile - altri casi";
                    case Nature.IvaAssoltaAltroStatoUE:
                        return "IVA assolta in altro stato UE";
                    default:
                        return null;
                }
            }
            return null;
        }
    }
}
