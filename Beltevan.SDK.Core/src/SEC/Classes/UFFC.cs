/*
 * Represents an office with a validity period, an acronym, a name and two flags, and offers
 * lookups around it. The summary joins the name with the acronym when one is present. Creation
 * fills a missing start date from the database server and a missing end date with a fixed
 * far-future date. GetUfficioByCodice finds an office by code through SEC_FINDUFFC, and
 * GetOfficeComponents turns the SEC_GETOFFICECOMPONENTS rows for this office's ID_RGD into UCOM
 * assignment entities. Each method reports failure as false with an ErrorMessage rather than as an
 * exception.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    [TableBinding("SYS_SEC_UFFC", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-UFFC")]
    public class UFFC : BoundEntity
    {
        #region FIELDS
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio"), FieldRuleDate(0, 3155378112000000000, false, true), PartNumber("YN3376JD")]
        public DateTime? DATAINIZ_DTC;
        [FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine"), FieldRuleDate(0, 3155378112000000000, false, true), PartNumber("YN4376JD")]
        public DateTime? DATAFINE_DTC;
        [FieldBinding("SIGLA____TXC", null, true, true, "Sigla"), FieldRuleString(0, 50, null, false), PartNumber("YN5376JD")]
        public string SIGLA_TXC;
        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true), PartNumber("YN6376JD")]
        public string NOME_TXG;
        [FieldBinding("RDAALLCC_SNG", null, true, true, "RDA per qualsiasi Centro di Costo"), FieldRuleBoolean("SNG", false), PartNumber("RN9386WD")]
        public bool RDAALLCC_SNG;
        [FieldBinding("CNTALLAR_SNG", null, true, true, "Visualizza contratti per tutte le aree"), FieldRuleBoolean("SNG", false), PartNumber("CN2386ZD")]
        public bool CNTALLAR_SNG;


        #endregion FIELD

        #region METHODS
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                theErrorMessage = null;

                // Example: name Acquisti with acronym ACQ gives "Acquisti (ACQ)", and a null
                // acronym leaves the name alone.
                theSummaryText = NOME_TXG;
                if (SIGLA_TXC != null)
                {
                    theSummaryText += " (" + SIGLA_TXC + ")";
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }

            #endregion LOGIC
        }

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                // Se la data di inizio non è impostata allora valorizziamola con la data corrente
                if (!DATAINIZ_DTC.HasValue)
                {
                    DateTime? punCurrentServerDate;

                    punCurrentServerDate = null;
                    // Same defaulting as in UCOM: the server date is read inside the caller's
                    // transaction, and a failed read is rethrown for the catch below.
                    if (!SqlServerDriver.GetServerDate(out punCurrentServerDate, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    DATAINIZ_DTC = punCurrentServerDate;
                }

                // Se la data di fine non è impostata allora l'ufficio non ha un termine di scadenza
                if (!DATAFINE_DTC.HasValue)
                {
                    // Only an unset end date is replaced, so an expiry set by the caller is kept.
                    DATAFINE_DTC = new DateTime(5000, 12, 31);
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

            #endregion LOGIC
        }

        /// <summary>
        /// Uses no field of the current instance, so it can be called on any UFFC, and it returns a
        /// new instance in theUFFC. The query goes through the ReadCustomTable overload that takes
        /// no transaction.
        /// </summary>
        public bool GetUfficioByCodice(string theCodice, out UFFC theUFFC, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                DataTable puvDataTable = null;

                // SEC_FINDUFFC
                List<SqlParameter> pisSqlParameter = new List<SqlParameter>();
                pisSqlParameter.Add(new SqlParameter("@CODICE", theCodice));

                // On a failed query, the driver's ErrorMessage is returned as it is, without
                // passing through the catch.
                if (!SqlServerDriver.ReadCustomTable("SEC_FINDUFFC", pisSqlParameter, out puvDataTable, out theErrorMessage))
                {
                    theUFFC = null;
                    return false;
                }

                // Verifichiamo sia uscito il record atteso
                if (puvDataTable.Rows.Count == 1)
                {
                    // Exactly one row is required. Zero rows and several matches both return true
                    // with a null theUFFC, so callers must test theUFFC and not only the return
                    // value. Example: a code matching two offices gives true and null.
                    theUFFC = new UFFC();
                    theUFFC.LoadFromDataRow(puvDataTable.Rows[0]);
                }
                else
                {
                    theUFFC = null;
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theUFFC = null;
                return false;
            }

            #endregion LOGIC
        }

        public bool GetOfficeComponents(SqlTransaction theSqlTransaction, out List<UCOM> theUCOMs, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                DataTable pisDataTable = null;

                // SEC_GETOFFICECOMPONENTS
                List<SqlParameter> pisSqlParameter = new List<SqlParameter>();
                pisSqlParameter.Add(new SqlParameter("@OFFICEID", ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("SEC_GETOFFICECOMPONENTS", pisSqlParameter, theSqlTransaction, out pisDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Convertiamo le righe nella lista dei componenti
                theUCOMs = new List<UCOM>();
                // Each row becomes a UCOM loaded with LoadFromDataRow, in the order the procedure
                // returns the rows. No rows yields an empty list and true.
                foreach (DataRow pisRow in pisDataTable.Rows)
                {
                    UCOM pisUCOM = new UCOM();
                    pisUCOM.LoadFromDataRow(pisRow);
                    theUCOMs.Add(pisUCOM);
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                // On failure the list is null, which differs from the empty list returned for an
                // office with no components.
                theUCOMs = null;
                return false;
            }

            #endregion LOGIC
        }
        #endregion METHODS
    }
}
