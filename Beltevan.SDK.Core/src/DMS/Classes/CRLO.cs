/*
 * Binds a SYS_DMS_CRLO rule that belongs to a CPRO profile and may narrow document selection by
 * IDCLDC_UID, IDTITL_UID or IDFASC_UID, with MINCOMPL_ING passed to every query. Validate rejects
 * only a MINCOMPL_ING of exactly zero. GetListaDocumenti chooses its queries according to which
 * filter ids are non-null and loads each result row into a GSDC. It merges all rows into one
 * Hashtable keyed on the upper-cased ID_RGD, so a document returned by more than one query appears
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.DMS.Queries;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_CRLO")]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-CRLO")]
    public class CRLO : BoundEntity
    {
        /// <summary>
        /// Holds the owning profile's id, and CPRO.GetListaRegoleAttive reads rules through this
        /// column.
        /// </summary>
        [FieldBinding("IDCPRO___UID", null, false, false, "Id Profilo")]
        [FieldRuleString()]
        [ParentBinding(typeof(CPRO))]
        [PartNumber("PN6396GD")]
        public String IDCPRO_UID;

        [FieldBinding("IDCLDC___UID", null, true, true, "Id Classe Documentale")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(CLDC))]
        [PartNumber("PN7396GD")]
        public String IDCLDC_UID;

        [FieldBinding("IDTITL___UID", null, true, true, "Id Titolo")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TITL))]
        [PartNumber("PN8396GD")]
        public String IDTITL_UID;

        [FieldBinding("IDFASC___UID", null, true, true, "Id Fascicolo")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(FASC))]
        [PartNumber("PN9396GD")]
        public String IDFASC_UID;

        [FieldBinding("MINCOMPL_ING", null, true, true, "Minuti da completamento")]
        [FieldRuleNumeric(0)]
        [PartNumber("PN5396GD")]
        public Int64 MINCOMPL_ING;
        
        /// <summary>
        /// Only rules with this flag set are returned by CPRO.GetListaRegoleAttive.
        /// </summary>
        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [FieldRuleBoolean()]
        [PartNumber("TN7396GD")]
        public Boolean ATTIVA_SNG;

        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // A negative MINCOMPL_ING passes this check, since only exact zero is rejected.
                theErrorMessage = null;

                //Controllo del campo dei numero di minuti dal completamento
                if (MINCOMPL_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile impostare i minuti dal completamento a zero.");
                    return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Builds the list in two phases. First it runs one or more queries, all filtered by
        /// MINCOMPL_ING, and collects the rows into a Hashtable. Then it copies the collected GSDC
        /// objects into the output list. The filter ids are tested only against null, so an empty
        /// string counts as set and triggers its query.
        /// </summary>
        public bool GetListaDocumenti(out List<GSDC> theListaDocumenti, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theListaDocumenti = new List<GSDC>();

                // Keys are upper-cased ID_RGD values, so ids that differ only in letter case count
                // as one document. The first query to return a document supplies the stored GSDC.
                Hashtable theHashtable = new Hashtable();

                //Nel caso in cui nella Regola siano tutti null
                if (IDCLDC_UID == null && IDTITL_UID == null && IDFASC_UID == null)
                {
                    // Reached only when all three filter ids are null, and runs one query filtered
                    // by MINCOMPL_ING alone.
                    DataTable theDataTableDocumenti = null;

                    LISTDOCUMENTICOMPLBYMIN theQuery = new LISTDOCUMENTICOMPLBYMIN();
                    theQuery.INPUT_MINUTI.Value = this.MINCOMPL_ING;

                    if (!SqlServerDriver.ReadCustomTable(theQuery, out theDataTableDocumenti, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow theDataRow in theDataTableDocumenti.Rows)
                    {
                        GSDC theDocumento = new GSDC();
                        theDocumento.LoadFromDataRow(theDataRow);

                        if (!theHashtable.ContainsKey(theDocumento.ID_RGD.ToUpper()))
                            theHashtable.Add(theDocumento.ID_RGD.ToUpper(), theDocumento);
                    }
                }
                else
                {
                    //Si cercano documenti aventi la stessa Classe della Regola
                    if (IDCLDC_UID != null)
                    {
                        // The class query runs whenever IDCLDC_UID is set, independently of the
                        // folder and title branches below.
                        DataTable theDataTableDocumenti = null;

                        LISTDOCUMENTICOMPLBYMINANDCLAS theQuery = new LISTDOCUMENTICOMPLBYMINANDCLAS();
                        theQuery.INPUT_ID_CLASSE.Value = this.IDCLDC_UID;
                        theQuery.INPUT_MINUTI.Value = this.MINCOMPL_ING;

                        if (!SqlServerDriver.ReadCustomTable(theQuery, out theDataTableDocumenti, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        foreach (DataRow theDataRow in theDataTableDocumenti.Rows)
                        {
                            GSDC theDocumento = new GSDC();
                            theDocumento.LoadFromDataRow(theDataRow);

                            if (!theHashtable.ContainsKey(theDocumento.ID_RGD.ToUpper()))
                                theHashtable.Add(theDocumento.ID_RGD.ToUpper(), theDocumento);
                        }
                    }

                    //Si cercano documenti aventi lo stesso Fascicolo della Regola
                    if (IDFASC_UID != null)
                    {
                        // When IDFASC_UID is set, the title query in the else-if branch does not
                        // run even if IDTITL_UID is also set. For example, a rule with class,
                        // title and folder ids runs only the class and folder queries.
                        DataTable theDataTableDocumenti = null;

                        LISTDOCUMENTICOMPLBYMINANDFASC theQuery = new LISTDOCUMENTICOMPLBYMINANDFASC();
                        theQuery.INPUT_ID_FASCICOLO.Value = this.IDFASC_UID;
                        theQuery.INPUT_MINUTI.Value = this.MINCOMPL_ING;

                        if (!SqlServerDriver.ReadCustomTable(theQuery, out theDataTableDocumenti, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        foreach (DataRow theDataRow in theDataTableDocumenti.Rows)
                        {
                            GSDC theDocumento = new GSDC();
                            theDocumento.LoadFromDataRow(theDataRow);

                            if (!theHashtable.ContainsKey(theDocumento.ID_RGD.ToUpper()))
                                theHashtable.Add(theDocumento.ID_RGD.ToUpper(), theDocumento);
                        }
                    }
                    //Si cercano documenti aventi lo stesso Titolare del Titolo del documento nella Regola
                    else if (IDTITL_UID != null)
                    {

                        // Runs only when IDFASC_UID is null and IDTITL_UID is set.
                        DataTable theDataTableDocumenti = null;

                        LISTDOCUMENTICOMPLBYMINANDTIT theQuery = new LISTDOCUMENTICOMPLBYMINANDTIT();
                        theQuery.INPUT_ID_TITOLO.Value = this.IDTITL_UID;
                        theQuery.INPUT_MINUTI.Value = this.MINCOMPL_ING;

                        if (!SqlServerDriver.ReadCustomTable(theQuery, out theDataTableDocumenti, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        foreach (DataRow theDataRow in theDataTableDocumenti.Rows)
                        {
                            GSDC theDocumento = new GSDC();
                            theDocumento.LoadFromDataRow(theDataRow);

                            if (!theHashtable.ContainsKey(theDocumento.ID_RGD.ToUpper()))
                                theHashtable.Add(theDocumento.ID_RGD.ToUpper(), theDocumento);
                        }
                    }
                }

                // Hashtable enumeration order is not insertion order, so the returned list does
                // not keep the row order of any query.
                foreach (DictionaryEntry de in theHashtable)
                {
                    GSDC documento = (GSDC)de.Value;

                    theListaDocumenti.Add(documento);
                }

                return true;
            }
            catch (Exception exc)
            {
                // On any failure the partly built result is discarded and the out list is set to
                // null.
                theListaDocumenti = null;
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }
    }
}
