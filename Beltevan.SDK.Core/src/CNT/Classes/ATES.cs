/*
 * Stores ATECO sections as rows of MDL_CNT_ATES and imports a whole ATECO tree from an XML
 * document. ImportaEVerificaCodiciATECO walks the document six levels deep. It finds or creates
 * each section through CreaOVerificaSezione and hands every lower level to the ATEC
 * create-or-verify methods, passing the section Id and the codes of all the levels above it. A
 * parent level is therefore processed before its children, because its Id and codes are passed
 * down to them. Any failure becomes an ErrorMessage and a false result, and the import stops at
 * the first node that fails.
 */
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Bound entity whose public fields map to table columns through FieldBinding.
    /// CreaOVerificaSezione fills these fields before calling Create.
    /// </summary>
    [TableBinding("MDL_CNT_ATES")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-ATES")]
    public class ATES : BoundEntity
    {
        #region Binding

        /// <summary>
        /// Active flag. Every section created by the import is stored with this flag set to true.
        /// </summary>
        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("EN0396BD")]
        public bool ATTIVA_SNG;

        /// <summary>
        /// Section code. CreaOVerificaSezione searches on this value, and the import fails if more
        /// than one stored section has the same code.
        /// </summary>
        [FieldBinding("CODICE___TXC", null, false, false, "Codice")]
        [FieldRuleString("TXC", 0, 255, null, true, null)]
        [PartNumber("EN1396BD")]
        public string CODICE_TXC;

        [FieldBinding("TITOLO___TXG", null, false, false, "Titolo")]
        [FieldRuleString("TXG", true)]
        [PartNumber("EN2396BD")]
        public string TITOLO_TXG;

        [FieldBinding("DESCRIZ__TXX", null, false, false, "Descrizione")]
        [FieldRuleString("TXX", false)]
        [PartNumber("EN3396BD")]
        public string DESCRIZ_TXX;

        #endregion

        #region Interfaccia Pubblica

        /// <summary>
        /// Builds the code in parentheses followed by the title. For example, code "C" and title
        /// "Manufacturing" give "(C) Manufacturing". A null code concatenates as an empty string,
        /// so it gives "() Manufacturing".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage      = null;
                theSummaryText       = "(" + CODICE_TXC + ") " + TITOLO_TXG;
                return true;
            }
            catch (Exception e)
            {
                // The summary is set to null so that a false result is never paired with partial
                // text.
                theErrorMessage      = new ErrorMessage(e);
                theSummaryText       = null;
                return false;
            }
        }

        /// <summary>
        /// Expects a root element named ateco whose direct children are sections. Below a section
        /// come divisione, then gruppo, classe, categoria and sottocategoria elements. Every node
        /// at every level must have codice, titolo and descrizione children. Returns true only
        /// after every node has been created or verified.
        /// </summary>
        public static bool ImportaEVerificaCodiciATECO(XmlDocument theXmlDocument, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // A document with no root element makes the Name access throw, and the catch turns
                // that into a false result.
                XmlNode theXmlDocumentElement = theXmlDocument.DocumentElement;

                // Only the root name is checked here. The structure below it is checked only by
                // the node lookups that follow.
                if (theXmlDocumentElement.Name != "ateco")
                {
                    theErrorMessage = new ErrorMessage("File selezionato non compatibile per l'importazione e la verifica dei codici ATECO.");
                    return false;
                }

                // Every child node of the root is treated as a section, with no filter on its
                // element name.
                foreach (XmlNode theXmlDivisione in theXmlDocumentElement.ChildNodes)
                {
                    string Codice;
                    string Titolo;
                    string Descrizione;
                    // Starts as null, so an empty descrizione element is passed on as null rather
                    // than as an empty string.
                    Descrizione     = null;

                    string IdSezione;

                    XmlNode          theXmlCodice;
                    XmlNode          theXmlTitolo;
                    XmlNode          theXmlDescrizione;
                    XmlNodeList      theXmlListaGruppi;

                    theXmlCodice     = theXmlDivisione.SelectSingleNode("codice");
                    theXmlTitolo     = theXmlDivisione.SelectSingleNode("titolo");
                    theXmlDescrizione= theXmlDivisione.SelectSingleNode("descrizione");
                    // SelectNodes with a bare name matches direct children only, so each level
                    // reads just its own nested elements.
                    theXmlListaGruppi= theXmlDivisione.SelectNodes("divisione");

                    // A missing codice or titolo child makes SelectSingleNode return null, so this
                    // access throws and ends the whole import with false. The same applies to
                    // descrizione a few lines below: that element must be present even when it is
                    // empty.
                    Codice           = theXmlCodice.InnerText;
                    Titolo           = theXmlTitolo.InnerText;
                    if ((theXmlDescrizione.InnerText != null) && (theXmlDescrizione.InnerText != ""))
                    {
                        Descrizione  = theXmlDescrizione.InnerText;
                    }

                    // Sezione
                    if (!CreaOVerificaSezione(Codice, Titolo, Descrizione, out IdSezione, out theErrorMessage))
                    {
                        // The throw carries the ErrorMessage from CreaOVerificaSezione to the
                        // catch below, which builds a new ErrorMessage from the exception.
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Each node in this loop is a divisione element, and its codice is passed on
                    // as the division code.
                    foreach (XmlNode theXmlGruppo in theXmlListaGruppi)
                    {
                        string CodiceDivisione;
                        string TitoloDivisione;
                        string DescrizioneDivisione;
                        DescrizioneDivisione = null;

                        XmlNode     theXmlDivisioneCodice;
                        XmlNode     theXmlDivisioneTitolo;
                        XmlNode     theXmlDivisioneDescrizione;
                        XmlNodeList theXmlListaClassi;

                        theXmlDivisioneCodice        = theXmlGruppo.SelectSingleNode("codice");
                        theXmlDivisioneTitolo        = theXmlGruppo.SelectSingleNode("titolo");
                        theXmlDivisioneDescrizione   = theXmlGruppo.SelectSingleNode("descrizione");
                        theXmlListaClassi            = theXmlGruppo.SelectNodes("gruppo");

                        CodiceDivisione              = theXmlDivisioneCodice.InnerText;
                        TitoloDivisione              = theXmlDivisioneTitolo.InnerText;
                        if ((theXmlDivisioneDescrizione.InnerText != null) && (theXmlDivisioneDescrizione.InnerText != ""))
                        {
                            DescrizioneDivisione     = theXmlDivisioneDescrizione.InnerText;
                        }

                        // Divisione
                        if (!ATEC.CreaOVerificaCodiceTipoDivisione(IdSezione, CodiceDivisione, TitoloDivisione, DescrizioneDivisione, out theErrorMessage))
                        {
                            // The section Id found or created above is passed along with the
                            // division code, tying the division to the section currently being
                            // walked.
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // Gruppo
                        foreach (XmlNode theXmlClasse in theXmlListaClassi)
                        {
                            string CodiceGruppo;
                            string TitoloGruppo;
                            string DescrizioneGruppo;
                            DescrizioneGruppo    = null;

                            XmlNode     theXmlGruppoCodice;
                            XmlNode     theXmlGruppoTitolo;
                            XmlNode     theXmlGruppoDescrizione;
                            XmlNodeList theXmlListaSottoclassi;

                            // Although the variable is named theXmlClasse, it holds a gruppo
                            // element, and its codice becomes CodiceGruppo.
                            theXmlGruppoCodice       = theXmlClasse.SelectSingleNode("codice");
                            theXmlGruppoTitolo       = theXmlClasse.SelectSingleNode("titolo");
                            theXmlGruppoDescrizione  = theXmlClasse.SelectSingleNode("descrizione");
                            theXmlListaSottoclassi   = theXmlClasse.SelectNodes("classe");

                            CodiceGruppo             = theXmlGruppoCodice.InnerText;
                            TitoloGruppo             = theXmlGruppoTitolo.InnerText;
                            if ((theXmlGruppoDescrizione.InnerText != null) && (theXmlGruppoDescrizione.InnerText != ""))
                            {
                                DescrizioneGruppo    = theXmlGruppoDescrizione.InnerText;
                            }

                            // Gruppo
                            if (!ATEC.CreaOVerificaCodiceTipoGruppo(IdSezione, CodiceDivisione, CodiceGruppo, TitoloGruppo, DescrizioneGruppo, out theErrorMessage))
                            {
                                // When the group fails, the import stops before any of the classe
                                // elements under it are visited.
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            // The classe elements under this gruppo. Each one is sent with the
                            // section Id and the division and group codes above it.
                            foreach (XmlNode theXmlSottoclasse in theXmlListaSottoclassi)
                            {
                                string CodiceClasse;
                                string TitoloClasse;
                                string DescrizioneClasse;
                                DescrizioneClasse    = null;

                                XmlNode     theXmlClasseCodice;
                                XmlNode     theXmlClasseTitolo;
                                XmlNode     theXmlClasseDescrizione;
                                XmlNodeList theXmlListaCategorie;

                                theXmlClasseCodice       = theXmlSottoclasse.SelectSingleNode("codice");
                                theXmlClasseTitolo       = theXmlSottoclasse.SelectSingleNode("titolo");
                                theXmlClasseDescrizione  = theXmlSottoclasse.SelectSingleNode("descrizione");
                                theXmlListaCategorie     = theXmlSottoclasse.SelectNodes("categoria");

                                CodiceClasse             = theXmlClasseCodice.InnerText;
                                TitoloClasse             = theXmlClasseTitolo.InnerText;
                                if ((theXmlClasseDescrizione.InnerText != null) && (theXmlClasseDescrizione.InnerText != ""))
                                {
                                    DescrizioneClasse    = theXmlClasseDescrizione.InnerText;
                                }

                                // Classe
                                if (!ATEC.CreaOVerificaCodiceTipoClasse(IdSezione, CodiceDivisione, CodiceGruppo, CodiceClasse, TitoloClasse, DescrizioneClasse, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                // The categoria elements under the current classe. Their values
                                // are held in the variables named Sottoclasse and are passed as
                                // the category code.
                                foreach (XmlNode theXmlCategoria in theXmlListaCategorie)
                                {
                                    string CodiceSottoclasse;
                                    string TitoloSottoclasse;
                                    string DescrizioneSottoclasse;
                                    DescrizioneSottoclasse = null;

                                    XmlNode     theXmlSottoclasseCodice;
                                    XmlNode     theXmlSottoclasseTitolo;
                                    XmlNode     theXmlSottoclasseDescrizione;
                                    XmlNodeList theXmlListaSottocategorie;

                                    theXmlSottoclasseCodice      = theXmlCategoria.SelectSingleNode("codice");
                                    theXmlSottoclasseTitolo      = theXmlCategoria.SelectSingleNode("titolo");
                                    theXmlSottoclasseDescrizione = theXmlCategoria.SelectSingleNode("descrizione");
                                    theXmlListaSottocategorie    = theXmlCategoria.SelectNodes("sottocategoria");
                                        

                                    CodiceSottoclasse            = theXmlSottoclasseCodice.InnerText;
                                    TitoloSottoclasse            = theXmlSottoclasseTitolo.InnerText;
                                    if ((theXmlSottoclasseDescrizione.InnerText != null) && (theXmlSottoclasseDescrizione.InnerText != ""))
                                    {
                                        DescrizioneSottoclasse   = theXmlSottoclasseDescrizione.InnerText;
                                    }

                                    // Categoria
                                    if (!ATEC.CreaOVerificaCodiceTipoCategoria(IdSezione, CodiceDivisione, CodiceGruppo, CodiceClasse, CodiceSottoclasse, TitoloSottoclasse, DescrizioneSottoclasse, out theErrorMessage))
                                    {
                                        // A failing categoria stops the import before its
                                        // sottocategoria children are processed.
                                        throw new ErrorMessageException(theErrorMessage);
                                    }

                                    // Sottocategoria is the deepest level and has no child list.
                                    // Its values are held in the variables named Categoria.
                                    foreach (XmlNode theXmlSottocategoria in theXmlListaSottocategorie)
                                    {
                                        string CodiceCategoria;
                                        string TitoloCategoria;
                                        string DescrizioneCategoria;
                                        DescrizioneCategoria = null;

                                        XmlNode theXmlCategoriaCodice;
                                        XmlNode theXmlCategoriaTitolo;
                                        XmlNode theXmlCategoriaDescrizione;

                                        theXmlCategoriaCodice       = theXmlSottocategoria.SelectSingleNode("codice");  
                                        theXmlCategoriaTitolo       = theXmlSottocategoria.SelectSingleNode("titolo");  
                                        theXmlCategoriaDescrizione  = theXmlSottocategoria.SelectSingleNode("descrizione");  

                                        CodiceCategoria             = theXmlCategoriaCodice.InnerText;
                                        TitoloCategoria             = theXmlCategoriaTitolo.InnerText;
                                        if ((theXmlCategoriaDescrizione.InnerText != null) && (theXmlCategoriaDescrizione.InnerText != ""))
                                        {
                                            DescrizioneCategoria    = theXmlCategoriaDescrizione.InnerText;
                                        }

                                        // Sottocategoria
                                        if (!ATEC.CreaOVerificaCodiceTipoSottocategoria(IdSezione, CodiceDivisione, CodiceGruppo, CodiceClasse, CodiceSottoclasse, CodiceCategoria, TitoloCategoria, DescrizioneCategoria, out theErrorMessage))
                                        {
                                            // This call receives the section Id and the four codes
                                            // above it, together with this node's own code, title
                                            // and description.
                                            throw new ErrorMessageException(theErrorMessage);
                                        }

                                    }
                                }
                            }
                        }
                    }
                }

                // Reached only when every level of every section has succeeded.
                return true;
            }
            catch (Exception e)
            {
                // Every failure ends here, whether it is an ErrorMessageException from a
                // create-or-verify call or a NullReferenceException from a missing element. Nodes
                // processed before the failure are not revisited.
                theErrorMessage      = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Looks up a section by code with GETSEZIONEATECOBYCODICE and returns its Id. One match
        /// gives that row's ID_______RGD. No match creates an active ATES and gives the ID_RGD it
        /// holds after Create. More than one match is an error. An existing section is only found
        /// and never updated: its title and description are not compared with the imported ones.
        /// </summary>
        private static bool CreaOVerificaSezione(string theCodiceSezione, string theTitoloSezione, string theDescrizioneSezione, out string theIdSezione, out ErrorMessage theErrorMessage)
        {
            try
            {
                theIdSezione                 = null;

                DataTable theDataTable;
                // The row count of this query decides which of the three mutually exclusive
                // branches below runs.
                if (!SqlServerDriver.ReadCustomTable(new GETSEZIONEATECOBYCODICE() { INPUT_CODICE = { Value = theCodiceSezione } }, out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (theDataTable.Rows.Count == 1)
                {
                    theIdSezione = theDataTable.Rows[0]["ID_______RGD"].ToString();
                }

                if (theDataTable.Rows.Count == 0)
                {
                    ATES theATES                 = new ATES();
                    // ID_RGD starts as null and is read back after Create, so the Id of the new
                    // section comes from the Create call.
                    theATES.ID_RGD               = null;
                    theATES.ATTIVA_SNG           = true;
                    theATES.CODICE_TXC           = theCodiceSezione;
                    theATES.TITOLO_TXG           = theTitoloSezione;
                    theATES.DESCRIZ_TXX          = theDescrizioneSezione;

                    if (theATES.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    theIdSezione = theATES.ID_RGD;
                }

                // Duplicates produce a false result with a message instead of choosing one row.
                // theIdSezione stays null in this case.
                if (theDataTable.Rows.Count > 1)
                {
                    theErrorMessage          = new ErrorMessage("Attenzione! Durante la verifica è stata trovata più di una Sezione ATECO con codice '" + theCodiceSezione + "'");
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage              = new ErrorMessage(e);
                // The Id is cleared so that a caller never receives an Id together with a false
                // result.
                theIdSezione                 = null;
                return false;
            }

        }


        #endregion
    }
}
