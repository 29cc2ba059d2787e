/*
 * Maps a news item to the MDL_CMS_NEWS table through the binding attributes on its public fields
 * and hooks into the create and delete steps of BoundEntity. Before a record is created, a missing
 * URL name is built from the title and checked against the database with ARTICOLOCHECKNOMEURL,
 * with a server timestamp appended until the check returns no rows. Before a record is deleted,
 * the ALNE rows that reference it through IDNEWS___UID are deleted first, inside the same
 * transaction. GetSummary and the static GetNewsUltime are read helpers. Every method catches
 * exceptions and reports failure as a false return plus an ErrorMessage.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS.Queries;

namespace Beltevan.SDK.Core.Modules.CMS.Classes 
{
    [TableBinding("MDL_CMS_NEWS", false, true)]
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-NEWS")]
    public class NEWS : BoundEntity
    {
        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX")]
        [PartNumber("AN0366TD")]
        public string TESTO_TXX;
        [FieldBinding("CLASHTML_TXG", null, true, true, "Classe HTML")]
        [FieldRuleString("TXG")]
        [PartNumber("HN1366TD")]
        public string CLASHTML_TXG;
        [FieldBinding("DATA_____DTC", null, true, true, "Data")]
        [FieldRuleDate(0, 3155378112000000000, true, false)]
        [PartNumber("ZN4366SD")]
        public DateTime? DATA_DTC;
        [FieldBinding("CANALE___TXG", null, true, true, "Canale")]
        [FieldRuleString("TXG")]
        [PartNumber("TN1366VD")]
        public string CANALE_TXG;
        [FieldBinding("IDHTML___TXG", null, true, true, "Id HTML")]
        [FieldRuleString("TXG")]
        [PartNumber("HN4366TD")]
        public string IDHTML_TXG;
        [FieldBinding("CODICE___TXG", null, true, true, "Codice Fonte")]
        [FieldRuleString("TXG")]
        [PartNumber("AN2366TD")]
        public string CODICE_TXG;
        [FieldBinding("HTMLKEY__TXX", null, true, true, "Keywords HTML")]
        [FieldRuleString("TXX")]
        [PartNumber("HN3366TD")]
        public string HTMLKEY_TXX;
        [FieldBinding("NOMEURL__TXG", null, true, true, "Nome sulla URL")]
        [FieldRuleString("TXG")]
        [PartNumber("HN5366TD")]
        public string NOMEURL_TXG;
        [FieldBinding("TITOLO___TXC", null, true, true, "Titolo")]
        [FieldRuleString(0, 900)]
        [PartNumber("AN1366TD")]
        public string TITOLO_TXC;
        [FieldBinding("SOTTITOL_TXC", null, true, true, "Sottotitolo")]
        [FieldRuleString(0, 900)]
        [PartNumber("ZN9366SD")]
        public string SOTTITOL_TXC;
        [FieldBinding("ABSTRACT_TXX", null, true, true, "Abstract")]
        [FieldRuleString("TXX")]
        [PartNumber("HN0366TD")]
        public string ABSTRACT_TXX;
        [FieldBinding("CATEGORI_TXG", null, true, true, "Categoria")]
        [FieldRuleString("TXG")]
        [PartNumber("TN2366VD")]
        public string CATEGORI_TXG;
        [FieldBinding("CSS______TXX", null, true, true, "Testo CSS")]
        [FieldRuleString("TXX")]
        [PartNumber("HN2366TD")]
        public string CSS_TXX;
        [FieldBinding("FONTE____TXC", null, true, true, "Fonte")]
        [FieldRuleString(0, 50)]
        [PartNumber("ZN6366SD")]
        public string FONTE_TXC;

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // If DATA_DTC is null, .Value throws InvalidOperationException and the catch turns
                // it into a false return. The date text follows the current culture's short date
                // pattern.
                theSummaryText = "News " + FONTE_TXC + " del " + DATA_DTC.Value.ToShortDateString();

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }
        
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // A URL name is generated only when none was assigned, so a caller-supplied name
                // is kept without any uniqueness check.
                if (NOMEURL_TXG == null)
                {
                    // Costruzione del nome di URL.
                    // I primi 60 caratteri del Titolo vengono forzati in minuscolo.
                    // Tutti i caratteri non riconosciuti vengono sostituiti con underscore '_'.
                    string lBasePart = "news";
                    // With no title, the base stays "news" and no character filtering is applied.
                    if (TITOLO_TXC != null)
                    {
                        string lTitolo = TITOLO_TXC.ToLower();
                        if (lTitolo.Length > 60)
                        {
                            // Remove(60) keeps characters 0 to 59, so the limit applies to the
                            // lowercased title before accents are replaced.
                            lTitolo = lTitolo.Remove(60);
                        }
                        // Only these six accented vowels are mapped to plain letters. Any other
                        // non-alphanumeric character, including other accented letters and spaces,
                        // becomes '_' in the loop below.
                        lTitolo = lTitolo.Replace("è", "e");
                        lTitolo = lTitolo.Replace("é", "e");
                        lTitolo = lTitolo.Replace("ì", "i");
                        lTitolo = lTitolo.Replace("à", "a");
                        lTitolo = lTitolo.Replace("ò", "o");
                        lTitolo = lTitolo.Replace("ù", "u");
                        lBasePart = lTitolo;
                        // The loop reads lTitolo but edits lBasePart, and each Replace changes
                        // every occurrence of that character. For example, "ciao, mondò!" becomes
                        // "ciao, mondo!", then "ciao__mondo_".
                        foreach (char c in lTitolo)
                        {
                            if ("qwertyuiopasdfghjklzxcvbnm1234567890".IndexOf(c) < 0)
                            {
                                lBasePart = lBasePart.Replace(c, '_');
                            }
                        }
                        // This is a single non-overlapping pass: "ciao__mondo_" becomes
                        // "ciao_mondo_", but a run of four underscores becomes two.
                        lBasePart = lBasePart.Replace("__", "_");
                    }

                    // Verifica prima se il nome è già utilizzato.
                    string lNomeUrl = lBasePart;
                    // Each pass runs one query in the caller's transaction. The loop ends only
                    // when the query returns no rows or a call fails, and a failure is thrown to
                    // the catch below.
                    while (true)
                    {
                        DataTable lDataTable = null;
                        if (!SqlServerDriver.ReadCustomTable(new ARTICOLOCHECKNOMEURL() { INPUT_NOMEURL = { Value = lNomeUrl }  }, theSqlTransaction, out lDataTable, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        if (lDataTable.Rows.Count == 0)
                        {
                            NOMEURL_TXG = lNomeUrl;
                            break;
                        }
                        // Nome già utilizzato: cambio apparentemente casuale.
                        System.Threading.Thread.Sleep(2);
                        DateTime? lDataOra = null;
                        if (!SqlServerDriver.GetServerDate(out lDataOra, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        // The suffix is always added to lBasePart, not to the previous candidate,
                        // so suffixes never pile up. The format yields 17 digits, for example
                        // "ciao_mondo__" followed by the timestamp.
                        lNomeUrl = lBasePart + "_" + lDataOra.Value.ToString("yyyyMMddHHmmssfff");
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // A failure thrown from the loop is wrapped again here, so the caller gets the
                // exception's ErrorMessage and not the driver's original object.
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The child ALNE rows are removed before the base delete runs, in the same
                // transaction, so the news row is never deleted while rows still point to it.
                ALNE lALNE = new ALNE();
                if (!lALNE.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDNEWS___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The base result and its error message are passed through unchanged.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Each null filter is sent as DBNull, and theNumeroElementi goes to the query as it is.
        /// This overload of ReadCustomTable runs without a caller transaction.
        /// </summary>
        public static bool GetNewsUltime(Int32 theNumeroElementi, string theFonte, string theCanale, string theCategoria, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                GETLISTANEWSULTIME lGETLISTANEWSULTIME = new GETLISTANEWSULTIME()
                {
                    INPUT_NUMERO = { Value = theNumeroElementi }
                };
                lGETLISTANEWSULTIME.INPUT_FONTE.Value = theFonte == null ? (object)DBNull.Value : theFonte;
                lGETLISTANEWSULTIME.INPUT_CANALE.Value = theCanale == null ? (object)DBNull.Value : theCanale;
                lGETLISTANEWSULTIME.INPUT_CATEGORIA.Value = theCategoria == null ? (object)DBNull.Value : theCategoria;
                if (!SqlServerDriver.ReadCustomTable(lGETLISTANEWSULTIME, out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                // On failure the table output is null, so callers must check the return value
                // before using it.
                theDataTable = null;
                return false;
            }
        }
    }
}
