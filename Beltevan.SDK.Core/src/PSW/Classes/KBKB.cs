/*
 * Links one knowledge base, IDKBAS_UID, to another, IDKBASRF_UID, with a correlation kind held in
 * IDKCOR_UID. UIGetListaTipiCorrelazione feeds the selection list for that kind. It first reads
 * the owning KBAS, then lists the rows of the custom table PSW_LISTTIPICORRELAZIONEKB, each keyed
 * by its ID_______RGD value. When no owning knowledge base is set, the list comes back empty and
 * the call still returns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_KBKB")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-KBKB")]
    public class KBKB : BoundEntity
    {
        [FieldBinding("IDKBAS___UID", null, false, false, "Id Knowledge Base")]
        [PartNumber("VN4376BD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(KBAS))]
        public string IDKBAS_UID;

        [FieldBinding("IDKCOR___UID", null, true, true, "Id Correlazione tra Knowledge Base")]
        [PartNumber("VN5376BD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(KCOR))]
        public string IDKCOR_UID;

        /// <summary>
        /// Unlike IDKBAS_UID, this reference to the related knowledge base carries no ParentBinding
        /// attribute.
        /// </summary>
        [FieldBinding("IDKBASRF_UID", null, false, true, "Id Knowledge Base correlato")]
        [PartNumber("VN3376BD")]
        [FieldRuleString("UID", true, null)]
        public string IDKBASRF_UID;
        public bool UIGetListaTipiCorrelazione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiCorrelazione, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaTipiCorrelazione = new List<KeyValuePair<object, string>>();

                KBAS theKBAS = null;
                // A failed read of the owning knowledge base is rethrown, so the method returns
                // false rather than an empty list.
                if (this.IDKBAS_UID != null)
                {
                    theKBAS = new KBAS();
                    theKBAS.ID_RGD = this.IDKBAS_UID;

                    if (!theKBAS.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // A null IDKBAS_UID leaves theKBAS null and skips the query, so the list stays
                // empty and the method returns true.
                if (theKBAS != null)
                {
                    DataTable theDataTable = new DataTable();

                    // leggo la custom table
                    if (!SqlServerDriver.ReadCustomTable("PSW_LISTTIPICORRELAZIONEKB", new List<SqlParameter>(), out theDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow singleRow in theDataTable.Rows)
                    {
                        string theIDParametroCaratteristica = singleRow["ID_______RGD"].ToString();
                        string theCodiceTipoCorrelazione = singleRow["CODICE___TXC"].ToString();
                        string theNomeTipoCorrelazione = singleRow["NOME_____TXG"].ToString();

                        // ToString on a DBNull column gives an empty string, so a row with no name
                        // falls back to its code. For example, an empty name with code "DUP"
                        // produces the label "DUP".
                        if (theNomeTipoCorrelazione != null && theNomeTipoCorrelazione != "")
                        {
                            theListaTipiCorrelazione.Add(new KeyValuePair<object, string>(theIDParametroCaratteristica, theNomeTipoCorrelazione));
                        }
                        else
                        {
                            theListaTipiCorrelazione.Add(new KeyValuePair<object, string>(theIDParametroCaratteristica, theCodiceTipoCorrelazione));
                        }
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theListaTipiCorrelazione = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
