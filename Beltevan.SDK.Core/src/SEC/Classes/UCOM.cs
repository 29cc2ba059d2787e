/*
 * Assigns a user to an office with a role code and a validity period, and keeps budget-area
 * amounts in step with those assignments. Creation fills a missing start date from the database
 * server and a missing end date with a fixed far-future date. After each create, update and
 * delete, AggiornaImportoImpegnatoDirettoBudgetArea gets the affected budget areas from the
 * SEC_GETBUDGETAREADIRETTOBYUCOM procedure and asks each BUAR to recompute its amounts. For
 * deletes, OnBeforeDelete fetches the area list into ourDataTable_BUAR, OnAfterDelete uses it
 * through that field, and then the field is cleared. Every hook turns helper failures into an
 * ErrorMessage and returns false.
 */
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    [TableBinding("SYS_SEC_UCOM", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-UCOM")]
    public class UCOM : BoundEntity
    {
        #region CONSTANTS
        /// <summary>
        /// Role codes stored in RUOLO_TXC and offered in this order by UIGetListaRuoli: DIR shown
        /// as Direttore, PRT as Pro Tempore, COM as Componente.
        /// </summary>
        public const string CODICE_RESPONSABILE = "DIR";
        public const string CODICE_RESPONSABILE_PROTEMPORE = "PRT";
        public const string CODICE_COMPONENTE = "COM";

        #endregion CONSTANTS

        #region FIELDS
        [FieldBinding("IDUFFC___UID", null, false, true, "Id Ufficio"), FieldRuleString("UID", true), ParentBinding(typeof(UFFC)), PartNumber("ZN2376JD")]
        public string IDUFFC_UID;
        [FieldBinding("IDUSER___UID", null, false, true, "Id Utente"), FieldRuleString("UID", true), ParentBinding(typeof(USER)), PartNumber("ZN3376JD")]
        public string IDUSER_UID;
        [FieldBinding("RUOLO____TXC", null, false, true, "Ruolo"), FieldRuleString(3, 3, null, true), PartNumber("ZN4376JD")]
        public string RUOLO_TXC;
        [FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine"), FieldRuleDate(0, 3155378112000000000, false, true), PartNumber("ZN5376JD")]
        public DateTime? DATAFINE_DTC;
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio"), FieldRuleDate(0, 3155378112000000000, false, true), PartNumber("ZN6376JD")]
        public DateTime? DATAINIZ_DTC;

        #endregion FIELD

        #region VARIABLES

        /// <summary>
        /// Holds the budget-area rows that OnBeforeDelete captures for OnAfterDelete. While it is
        /// null, AggiornaImportoImpegnatoDirettoBudgetArea queries the list again instead.
        /// </summary>
        private DataTable ourDataTable_BUAR;

        #endregion VARIABLES

        #region METHODS
        /// <summary>
        /// Completes both dates before delegating to the base hook, so the inserted row carries a
        /// start date and an end date even when the caller set neither.
        /// </summary>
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
                    // The date comes from the database server through the caller's transaction,
                    // not from the local clock. A failed read is rethrown so the catch below
                    // reports it.
                    if (!SqlServerDriver.GetServerDate(out punCurrentServerDate, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    DATAINIZ_DTC = punCurrentServerDate;
                }

                // Se la data di fine non è impostata allora l'assegnazione dell'ufficio all'utente non ha un termine di scadenza
                if (!DATAFINE_DTC.HasValue)
                {
                    // UFFC uses the same fixed date for offices, so office and assignment end
                    // dates share one open-ended value.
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
        /// The recalculation runs after the insert, when ID_RGD identifies the stored row. If it
        /// fails, the base hook is not reached.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                // Dopo aver creato un nuovo assegnamente ufficio-responsabile è necessario aggiornare i dati complessivi
                if (!AggiornaImportoImpegnatoDirettoBudgetArea(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

            #endregion LOGIC
        }

        /// <summary>
        /// Adds no checks of its own. It only wraps the base hook so that an exception comes back
        /// as an ErrorMessage and false.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

            #endregion LOGIC
        }

        /// <summary>
        /// Same recalculation as after create. The area list is queried live for the updated row
        /// whenever ourDataTable_BUAR is null.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                // Dopo aver aggiornato un nuovo assegnamente ufficio-responsabile è necessario aggiornare i dati complessivi
                if (!AggiornaImportoImpegnatoDirettoBudgetArea(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

            #endregion LOGIC
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                // Prima di cancellare un nuovo assegnamente ufficio-responsabile è necessario memorizzarsi la lista di e.g. Aree/Azienda/Ufficio dipendenza diretta
                // per recalcolarsi gli importi
                ourDataTable_BUAR = new DataTable();

                List<SqlParameter> pisSqlParameter = new List<SqlParameter>();
                pisSqlParameter.Add(new SqlParameter("@ID_UCOM", ID_RGD));

                // The procedure is keyed on this assignment's ID_RGD and runs inside the delete's
                // transaction while the row is still stored. Its result is kept on the instance
                // for OnAfterDelete.
                if (!SqlServerDriver.ReadCustomTable("SEC_GETBUDGETAREADIRETTOBYUCOM", pisSqlParameter, theSqlTransaction, out ourDataTable_BUAR, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

            #endregion LOGIC
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                // Dopo aver eliminato un nuovo assegnamente ufficio-responsabile è necessario aggiornare i dati complessivi
                if (!AggiornaImportoImpegnatoDirettoBudgetArea(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Clearing the cached table makes later recalculations on this instance query the
                // area list again instead of reusing the pre-delete rows.
                if (ourDataTable_BUAR != null)
                {
                    ourDataTable_BUAR = null;
                }

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

            #endregion LOGIC
        }

        /// <summary>
        /// Gets the budget areas tied to this assignment, from ourDataTable_BUAR when it is set or
        /// else from SEC_GETBUDGETAREADIRETTOBYUCOM, and recomputes each one. Example: two returned
        /// rows give two BUAR reads and two AggiornaImportoOneriCentriDiCostoArea calls, while zero
        /// rows do nothing and return true.
        /// </summary>
        private bool AggiornaImportoImpegnatoDirettoBudgetArea(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                theErrorMessage = null;
                DataTable puaDataTable_BUAR = null;
                if (ourDataTable_BUAR == null)
                {
                    List<SqlParameter> pisSqlParameter = new List<SqlParameter>();
                    pisSqlParameter.Add(new SqlParameter("@ID_UCOM", ID_RGD));

                    if (!SqlServerDriver.ReadCustomTable("SEC_GETBUDGETAREADIRETTOBYUCOM", pisSqlParameter, theSqlTransaction, out puaDataTable_BUAR, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    puaDataTable_BUAR = ourDataTable_BUAR;
                }

                foreach (DataRow puaRow in puaDataTable_BUAR.Rows)
                {
                    // Each row's ID_______RGD is the key of one BUAR record. If the procedure
                    // returns no column with that name, the DataRow indexer throws.
                    string puvID_BUAR = puaRow["ID_______RGD"].ToString();

                    BUAR puvBUAR = new BUAR();
                    puvBUAR.ID_RGD = puvID_BUAR;

                    if (!puvBUAR.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The first failing area throws and ends the loop. Areas already recomputed
                    // are not undone by this method.
                    if (!puvBUAR.AggiornaImportoOneriCentriDiCostoArea(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

            #endregion LOGIC
        }

        /// <summary>
        /// Supplies the choices for the role field: the three constants with their display labels
        /// in fixed order, and a null default so no role is preselected. The incoming parameters do
        /// not change the list.
        /// </summary>
        public bool UIGetListaRuoli(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaRuoli, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                // Elenco dei ruoli assegnabili ad un componente dell'ufficio
                theListaRuoli = new List<KeyValuePair<object, string>>();
                theListaRuoli.Add(new KeyValuePair<object, string>(CODICE_RESPONSABILE, "Direttore"));
                theListaRuoli.Add(new KeyValuePair<object, string>(CODICE_RESPONSABILE_PROTEMPORE, "Pro Tempore"));
                theListaRuoli.Add(new KeyValuePair<object, string>(CODICE_COMPONENTE, "Componente"));

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                // Both out values are set on failure because C# requires every out parameter to be
                // assigned before the method returns.
                theListaRuoli = null;
                theDefaultValue = null;
                return false;
            }

            #endregion LOGIC
        }
        #endregion METHDOS
    }
}
