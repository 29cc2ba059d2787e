/*
 * Models a managed document row and keeps a text header built from its class name and its values
 * up to date. Two static sets, shared by every instance and guarded by locks, mark documents in a
 * batch update (BeginUpdate to EndUpdate) and documents being deleted (added in OnBeforeDelete,
 * removed in OnAfterDelete); IsBatchUpdating and IsDeleting report them. GetIntestazione reads the
 * class and calls GetValori, which reads the VADC rows, sorts them by position and names each
 * value through its CMPO field. AggiornaIntestazioniDocumento stores the result, and ExportTo
 * reuses both helpers to write an HTML page beside the document's files. GetUltimoStatoDocumento
 * picks the latest STDC row by registration date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    /// <summary>
    /// A managed document (SYS_DMS_GSDC): an instance of a document class (CLDC) whose values are VADC rows and whose
    /// class states are STDC rows; IDULTSTA_UID holds its current class state. Its header (INTESTAZ_TXX) lists the
    /// class name and the document's values; a batch of value changes can be bracketed by BeginUpdate/EndUpdate so
    /// that the header is refreshed once.
    /// </summary>
    [TableBinding("SYS_DMS_GSDC", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-GSDC")]
    public class GSDC : BoundEntity
    {
        /// <summary>
        /// Ids (lower case) of the documents in a batch update.
        /// </summary>
        private static readonly HashSet<string> ourBatchUpdating = new HashSet<string>();

        /// <summary>
        /// Ids (lower case) of the documents being deleted.
        /// </summary>
        private static readonly HashSet<string> ourDeleting = new HashSet<string>();

        [FieldBinding("IDCLADOC_UID", null, false, true, "Id Classe Documentale")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CLDC))]
        public string IDCLADOC_UID;

        [FieldBinding("IDULTSTA_UID", null, true, false, "Id Ultimo Stato della Classe Documentale")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(STCL))]
        public string IDULTSTA_UID;

        [FieldBinding("IDCLOT___UID", null, true, false, "Id Lotto di Conservazione")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(CLOT))]
        public string IDCLOT_UID;

        [FieldBinding("DOCFILID_FLG", null, true, true, "File del Documento")]
        [FieldRuleString("FLG", false)]
        public string DOCFILID_FLG;

        [FieldBinding("INTESTAZ_TXX", null, true, false, "Intestazione")]
        [FieldRuleString("TXX", false)]
        public string INTESTAZ_TXX;

        /// <summary>
        /// The binding carries the SQL expression GETDATE() for this column, and the status
        /// attributes pair the date with the BOZZA status, reached from no earlier status.
        /// </summary>
        [FieldBinding("DTBOZZA__DTR", "GETDATE()", false, false, "Data di messa in bozza")]
        [FieldRuleDate("DTR", true, 0)]
        [FieldStatusBinding("In bozza", "BOZZA")]
        [FieldStatusTransition(null, 10, "Crea documento")]
        public DateTime? DTBOZZA_DTR;

        /// <summary>
        /// Paired with the COMPL status, whose declared transition starts from BOZZA.
        /// </summary>
        [FieldBinding("DTCOMPL__DTC", null, true, false, "Data di completamento")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [FieldStatusBinding("Completato", "COMPL")]
        [FieldStatusTransition("BOZZA", 10, "Completa documento")]
        public DateTime? DTCOMPL_DTC;

        /// <summary>
        /// Filters of a document list (the folder list passes them on for its documents).
        /// </summary>
        public class listInputParams
        {
        }

        #region Batch update and delete

        /// <summary>
        /// Starts a batch update of the document's values: value changes no longer refresh the header.
        /// </summary>
        public static bool BeginUpdate(string theDocumentId, out ErrorMessage theErrorMessage)
        {
            lock (ourBatchUpdating)
            {
                // Ids are lowered so that ids differing only in case match. Adding an id already
                // present changes nothing, so nested BeginUpdate calls are not counted and one
                // EndUpdate ends them. A null id throws here, because there is no try block.
                ourBatchUpdating.Add(theDocumentId.ToLower());
            }

            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Ends the batch update of the document's values and refreshes its header once.
        /// </summary>
        public static bool EndUpdate(SqlTransaction theSqlTransaction, string theDocumentId, out ErrorMessage theErrorMessage)
        {
            lock (ourBatchUpdating)
            {
                // The id is removed before the refresh, so the document leaves batch mode even
                // when the Read or the refresh below fails.
                ourBatchUpdating.Remove(theDocumentId.ToLower());
            }

            // A fresh read inside the caller's transaction loads IDCLADOC_UID and the stored
            // header, which AggiornaIntestazioniDocumento needs for the class lookup and the
            // comparison.
            GSDC aDocument = new GSDC { ID_RGD = theDocumentId };
            if (!aDocument.Read(theSqlTransaction, out theErrorMessage))
            {
                return false;
            }

            // With theForceUpdate false, the row is written only if the rebuilt header differs
            // from the stored one.
            return aDocument.AggiornaIntestazioniDocumento(theSqlTransaction, false, out theErrorMessage);
        }

        /// <summary>
        /// Whether the document is in a batch update.
        /// </summary>
        public static bool IsBatchUpdating(string theDocumentId)
        {
            lock (ourBatchUpdating)
            {
                // A null id yields false instead of throwing.
                return theDocumentId != null && ourBatchUpdating.Contains(theDocumentId.ToLower());
            }
        }

        /// <summary>
        /// Whether the document is being deleted.
        /// </summary>
        public static bool IsDeleting(string theDocumentId)
        {
            lock (ourDeleting)
            {
                return theDocumentId != null && ourDeleting.Contains(theDocumentId.ToLower());
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            lock (ourDeleting)
            {
                // Added before the base hook runs, so IsDeleting reports true for this id
                // throughout the span between the two delete hooks.
                ourDeleting.Add(ID_RGD.ToLower());
            }

            return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            lock (ourDeleting)
            {
                ourDeleting.Remove(ID_RGD.ToLower());
            }

            return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
        }

        #endregion

        /// <summary>
        /// The document's current class state: the STDC row last registered, the generic state (STTO) of its class
        /// state and the class state (STCL) itself; all null when the document has no state yet.
        /// </summary>
        public bool GetUltimoStatoDocumento(out string theIDSTDC, out string theIDSTAGEN, out string theIDISTAGCUR, out ErrorMessage theErrorMessage)
        {
            // Assigned before the try so that every return, failures included, leaves the outputs
            // set.
            theIDSTDC = null;
            theIDSTAGEN = null;
            theIDISTAGCUR = null;
            try
            {
                DataTable aStates = new DataTable();
                if (!new STDC().Read(new ParentReference(this, "IDDOCUM__UID"), aStates, out theErrorMessage))
                {
                    return false;
                }

                STDC aLast = null;
                foreach (DataRow aRow in aStates.Rows)
                {
                    STDC aState = new STDC();
                    aState.LoadFromDataRow(aRow);
                    // A null registration date counts as DateTime.MinValue, and >= lets a later
                    // row with an equal date replace the current pick. For example, with rows
                    // dated D, null, D, the first row is picked, the null row loses, and the third
                    // row wins the tie.
                    if (aLast == null || (aState.REGDATA_DTR ?? DateTime.MinValue) >= (aLast.REGDATA_DTR ?? DateTime.MinValue))
                    {
                        aLast = aState;
                    }
                }

                if (aLast == null)
                {
                    theErrorMessage = null;
                    return true;
                }

                // The STCL row is read only to get its generic state; its own id is the one
                // already held in IDSTACLA_UID.
                STCL aClassState = new STCL { ID_RGD = aLast.IDSTACLA_UID };
                if (!aClassState.Read(out theErrorMessage))
                {
                    return false;
                }

                theIDSTDC = aLast.ID_RGD;
                theIDSTAGEN = aClassState.IDSTAGEN_UID;
                theIDISTAGCUR = aClassState.ID_RGD;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Recomputes the header (class name, then "field: value" per value in position order) and stores it when it
        /// changed, or always when theForceUpdate is set.
        /// </summary>
        public bool AggiornaIntestazioniDocumento(SqlTransaction theSqlTransaction, bool theForceUpdate, out ErrorMessage theErrorMessage)
        {
            try
            {
                string aHeader;
                if (!GetIntestazione(theSqlTransaction, out aHeader, out theErrorMessage))
                {
                    return false;
                }

                // When the rebuilt header matches INTESTAZ_TXX and no update is forced, nothing is
                // written.
                if (!theForceUpdate && aHeader == INTESTAZ_TXX)
                {
                    return true;
                }

                // The field is set before UpdateRaw, so after a failed update the object holds the
                // new header while the row keeps the old one.
                INTESTAZ_TXX = aHeader;
                if (UpdateRaw(theSqlTransaction, out theErrorMessage) != UpdateResult.Success)
                {
                    return false;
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
        /// Builds the class name followed by one line per value, joined by Environment.NewLine. For
        /// example, class Fattura with values (Numero, 12) and (Oggetto, Offerta) gives three
        /// lines: "Fattura", "Numero: 12", "Oggetto: Offerta".
        /// </summary>
        private bool GetIntestazione(SqlTransaction theSqlTransaction, out string theHeader, out ErrorMessage theErrorMessage)
        {
            theHeader = null;
            CLDC aClass = new CLDC { ID_RGD = IDCLADOC_UID };
            if (!aClass.Read(theSqlTransaction, out theErrorMessage))
            {
                return false;
            }

            List<KeyValuePair<string, string>> aValues;
            if (!GetValori(theSqlTransaction, out aValues, out theErrorMessage))
            {
                return false;
            }

            // StringBuilder treats a null class name as empty, so the header then starts with the
            // line break.
            StringBuilder aText = new StringBuilder(aClass.NOME_TXG);
            foreach (KeyValuePair<string, string> aValue in aValues)
            {
                aText.Append(Environment.NewLine + aValue.Key + ": " + aValue.Value);
            }

            theHeader = aText.ToString();
            return true;
        }

        /// <summary>
        /// The document's non-empty values as (field name, text), in position order.
        /// </summary>
        private bool GetValori(SqlTransaction theSqlTransaction, out List<KeyValuePair<string, string>> theValues, out ErrorMessage theErrorMessage)
        {
            // The list is created first, so callers get a non-null, possibly partial, list even
            // when a read fails.
            theValues = new List<KeyValuePair<string, string>>();
            DataTable aRows = new DataTable();
            if (!new VADC().Read(new ParentReference(this, "IDGESDOC_UID"), aRows, theSqlTransaction, out theErrorMessage))
            {
                return false;
            }

            List<VADC> aValues = new List<VADC>();
            foreach (DataRow aRow in aRows.Rows)
            {
                VADC aValue = new VADC();
                aValue.LoadFromDataRow(aRow);
                aValues.Add(aValue);
            }

            // List.Sort is not stable, so values sharing a position may come out in any order.
            aValues.Sort((a, b) => a.POSIZION_ING.CompareTo(b.POSIZION_ING));
            foreach (VADC aValue in aValues)
            {
                // The first non-null column in this order wins; the date is used only when every
                // text column is null. The ?? operator skips only nulls, so an empty VALTESTO_TXG
                // beside a filled VALEMAIL_TXG gives "", and the value is then dropped.
                string aText = aValue.VALTESTO_TXG ?? aValue.VALTESLU_TXX ?? aValue.VALEMAIL_TXG ?? aValue.VALLKDES_TXG ?? aValue.VALLINK_TXG ?? aValue.VALFLDES_TXG
                    ?? (aValue.VALDATA_DTC.HasValue ? aValue.VALDATA_DTC.Value.ToString("dd/MM/yyyy") : null);
                if (string.IsNullOrEmpty(aText))
                {
                    continue;
                }

                // One CMPO read per shown value, inside the same transaction as the VADC read.
                CMPO aField = new CMPO { ID_RGD = aValue.IDCAMPO_UID };
                if (!aField.Read(theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }

                theValues.Add(new KeyValuePair<string, string>(aField.NOME_TXG, aText));
            }

            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Exports the document into the given folder: index.html with its header and values, and the files of its
        /// file values.
        /// </summary>
        public bool ExportTo(string theFolderPath, out ErrorMessage theErrorMessage)
        {
            try
            {
                string aHeader;
                List<KeyValuePair<string, string>> aValues;
                // Both reads run without a transaction. GetIntestazione already calls GetValori
                // internally; the second call supplies the list used for the table rows.
                if (!GetIntestazione(null, out aHeader, out theErrorMessage) || !GetValori(null, out aValues, out theErrorMessage))
                {
                    return false;
                }

                StringBuilder aHtml = new StringBuilder("<html><head><meta charset=\"utf-8\"/></head><body>" + Environment.NewLine);
                // Only the first header line, the class name, goes into the title; Trim drops the
                // '\r' that Split('\n') leaves behind from Windows line breaks.
                aHtml.Append("<h3>" + WebUtility.HtmlEncode(aHeader.Split('\n')[0].Trim()) + "</h3>" + Environment.NewLine + "<table>" + Environment.NewLine);
                foreach (KeyValuePair<string, string> aValue in aValues)
                {
                    aHtml.Append("<tr><td>" + WebUtility.HtmlEncode(aValue.Key) + "</td><td>" + WebUtility.HtmlEncode(aValue.Value) + "</td></tr>" + Environment.NewLine);
                }

                DataTable aRows = new DataTable();
                // The raw VADC rows are read again because GetValori keeps only text and date
                // values. File links are therefore added in table order, not by position, after
                // the text rows.
                if (!new VADC().Read(new ParentReference(this, "IDGESDOC_UID"), aRows, out theErrorMessage))
                {
                    return false;
                }

                foreach (DataRow aRow in aRows.Rows)
                {
                    VADC aValue = new VADC();
                    aValue.LoadFromDataRow(aRow);
                    if (aValue.VALFILE_UID == null)
                    {
                        continue;
                    }

                    // VALFILE_UID holds an FPTR id, and the pointer's IDFILE_UID leads to the FILE
                    // row whose stored name becomes the target file name.
                    FPTR aPointer = new FPTR { ID_RGD = aValue.VALFILE_UID };
                    FILE aFile = new FILE();
                    if (!aPointer.Read(out theErrorMessage))
                    {
                        return false;
                    }

                    aFile.ID_RGD = aPointer.IDFILE_UID;
                    if (!aFile.Read(out theErrorMessage) || !aFile.Open(Path.Combine(theFolderPath, aFile.NOME_TXG), out theErrorMessage))
                    {
                        return false;
                    }

                    // The link target is URL-escaped and the visible name HTML-encoded, so names
                    // containing spaces or markup characters still produce a working, well-formed
                    // link.
                    aHtml.Append("<tr><td></td><td><a href=\"" + Uri.EscapeDataString(aFile.NOME_TXG) + "\">" + WebUtility.HtmlEncode(aFile.NOME_TXG) + "</a></td></tr>" + Environment.NewLine);
                }

                aHtml.Append("</table>" + Environment.NewLine + "</body></html>");
                // UTF8Encoding(false) writes no byte order mark; the page itself declares utf-8 in
                // its meta tag. A missing folder makes this throw, which the catch below turns
                // into a false result.
                File.WriteAllText(Path.Combine(theFolderPath, "index.html"), aHtml.ToString(), new UTF8Encoding(false));
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
