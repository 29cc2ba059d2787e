/*
 * Maps one row of the MDL_RIL_CELL table, tied to a parent GRUP through IDGRUPPO_UID and placed in
 * it by XORDINAL_ING and YORDINAL_ING. GetSummary sends the parent id and both ordinals to the
 * RIL_FINDNOMERIGACOLONNA procedure and builds a display string from the NOME_COLONNA and
 * NOME_RIGA it returns. The create and update hooks both refuse a cell whose INTESTAZ_SNG and
 * READONLY_SNG are both true, and only then hand over to the base hooks. UIGetListaTipiDato
 * supplies a fixed list of five code and label pairs with long keys, the same type as
 * TIPODATO_ING.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.Logger;
using D360V4.Core;
namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    [TableBinding("MDL_RIL_CELL")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-CELL")]
    public class CELL : BoundEntity
    {
                
        /// <summary>
        /// On a normal return theSummaryText is never null: it starts empty and gains text only
        /// when the procedure returns exactly one row, so zero or several rows give an empty
        /// summary together with true.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                DataTable gruppo = new DataTable();

                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@ID_GRUPPO", this.IDGRUPPO_UID));
                parameters.Add(new SqlParameter("@Y_CELLA", this.YORDINAL_ING));
                parameters.Add(new SqlParameter("@X_CELLA", this.XORDINAL_ING));
                // A failed read returns false with the driver's error and the empty summary set
                // above; the parameter names sent here have to match the ones the stored procedure
                // declares.
                if (!SqlServerDriver.ReadCustomTable("RIL_FINDNOMERIGACOLONNA", parameters, theSqlTransaction, out gruppo, out theErrorMessage)) return false;

                if (gruppo.Rows.Count == 1)
                {
                    // ToString on a DBNull cell gives an empty string, so a NULL column reaches
                    // the checks below as "" rather than null.
                    string nomeColonna = gruppo.Rows[0]["NOME_COLONNA"].ToString();
                    string nomeRiga = gruppo.Rows[0]["NOME_RIGA"].ToString();

                    // At most one of the three tests below appends: column "A" with row "B" gives
                    // "A > B", column "A" with an empty row gives "A", an empty column with row
                    // "B" gives "B", and both empty leave the summary empty.
                    if (nomeColonna != null && nomeColonna != "" && nomeRiga != null && nomeRiga != "") theSummaryText += nomeColonna + " > " + nomeRiga;
                    if (nomeColonna != null && nomeColonna != "") 
                    {
                        if (nomeRiga == null || nomeRiga == "") theSummaryText += nomeColonna;
                    }
                    if (nomeColonna == null || nomeColonna == "") 
                    {
                        if (nomeRiga != null && nomeRiga != "") theSummaryText += nomeRiga;
                    }
                }

                theErrorMessage = null;

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown while reading the result row, becomes an
                // ErrorMessage with a null summary and false.
                theErrorMessage = new ErrorMessage(ex);

                theSummaryText = null;

                return false;
            }
        }
        [FieldBinding("IDGRUPPO_UID", null, false, false, "Id Gruppo della Sezione")]
        [FieldRuleString("UID", true)]
        [PartNumber("PN4376CD")]
        [ParentBinding(typeof(GRUP))]
        public string IDGRUPPO_UID;

        /// <summary>
        /// The bound column name keeps padding underscores (CODICE___TXC) that the field name
        /// drops, so anything that refers to the column, such as a ParentReference, must use the
        /// padded form.
        /// </summary>
        [FieldBinding("CODICE___TXC",null, true, true, "Codice")]
        [FieldRuleString(0, 50)]
        [PartNumber("QN8376DD")]
        public string CODICE_TXC;
        [FieldBinding("XORDINAL_ING", null, true, true, "Ordinale X")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN1376CD")]
        public long XORDINAL_ING;
        [FieldBinding("YORDINAL_ING", null, true, true, "Ordinale Y")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN2376CD")]
        public long YORDINAL_ING;
        /// <summary>
        /// READONLY_SNG and INTESTAZ_SNG cannot both be true: OnBeforeCreate and OnBeforeUpdate
        /// return false for such a save.
        /// </summary>
        [FieldBinding("READONLY_SNG", null, true, true, "Read Only")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("PN8376CD")]
        public bool READONLY_SNG;
        [FieldBinding("INVARIAN_TXG", null, true, true, "Invariante")]
        [FieldRuleString("TXG", false)]
        [PartNumber("PN7376CD")]
        public string INVARIAN_TXG;
        /// <summary>
        /// UIGetListaTipiDato lists the codes 1 to 5 as long values, matching this field's type.
        /// </summary>
        [FieldBinding("TIPODATO_ING", null, true, true, "Tipo di Dato")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN3376CD")]
        public long TIPODATO_ING;
        [FieldBinding("INTESTAZ_SNG", null, true, true, "Intestazione")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("PN6376CD")]
        public bool INTESTAZ_SNG;
        [FieldBinding("VALPRED__TXG", null, true, true, "Valore Predefinito")]
        [FieldRuleString("TXG", false)]
        [PartNumber("QN0376CD")]
        public string VALPRED_TXG;
        [FieldBinding("HELP_____TXX", null, true, true, "Help")]
        [FieldRuleString("TXX", false)]
        [PartNumber("PN5376CD")]
        public string HELP_TXX;
        
        
        public CELL() : base() { }

        /// <summary>
        /// The base hook is reached only when the flag check passes, so its own checks never run
        /// for a rejected cell.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {

                #region Logica Intestazione e Read Only

                // Example: INTESTAZ_SNG true with READONLY_SNG false passes on to the base hook;
                // both true returns false with the message below.
                if (this.INTESTAZ_SNG && this.READONLY_SNG)
                {
                    theErrorMessage = new ErrorMessage("Errore! I campi 'Intestazione' e 'Sola Lettura' non possono essere tutti e due valorizzati");
                    return false;
                }

                #endregion

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);

                return false;
            }
        }

        /// <summary>
        /// Repeats the create rule, so an update cannot set both flags on an existing cell either.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Logica Intestazione e Read Only

                if (this.INTESTAZ_SNG && this.READONLY_SNG)
                {
                    theErrorMessage = new ErrorMessage("Errore! I campi 'Intestazione' e 'Sola Lettura' non possono essere tutti e due valorizzati");
                    return false;
                }

                #endregion

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);

                return false;
            }
        }

        public bool UIGetListaTipiDato(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiDato, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theDefaultValue = null;

                // A new list is built on every call and no default value is given.
                theListaTipiDato = new List<KeyValuePair<object, string>>();               

                // Keys are boxed long (1L, not 1) so that Equals against a boxed long TIPODATO_ING
                // can succeed; a boxed int 1 does not equal a boxed long 1.
                theListaTipiDato.Add(new KeyValuePair<object, string>(1L, "Stringa"));
                theListaTipiDato.Add(new KeyValuePair<object, string>(2L, "Data"));
                theListaTipiDato.Add(new KeyValuePair<object, string>(3L, "Numerico"));
                theListaTipiDato.Add(new KeyValuePair<object, string>(4L, "Valuta"));
                theListaTipiDato.Add(new KeyValuePair<object, string>(5L, "Decimale"));

                return true;
            }
            catch (Exception ex)
            {
                // On failure both outputs are null alongside the error, so callers must check the
                // return value before using the list.
                theErrorMessage = new ErrorMessage(ex);

                theListaTipiDato = null;
                theDefaultValue = null;

                return false;
            }
        }
    }
}
