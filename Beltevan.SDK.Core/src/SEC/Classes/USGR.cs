/*
 * Links a user to a group and, before the link is inserted, enforces the group's maximum number of
 * members. The group named by IDGRUPPO_UID is read in the caller's transaction. When its
 * MAXCOMP_ING is positive, the CONTAUTENTIINGRUPPO query counts the current members, and the
 * insert is refused once that count reaches the maximum.
 */
using Beltevan.SDK.Core.Modules.SEC.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    [TableBinding("SYS_SEC_USGR")]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-USGR")]
    public class USGR : BoundEntity
    {
        #region FIELDS
        [FieldBinding("DATACREA_DTR", "GETDATE()", false, false, "Data creazione"), FieldRuleDate("DTR", true, 0), PartNumber("KN7356YD")]
        public DateTime? DATACREA_DTR;
        [FieldBinding("IDGRUPPO_UID", null, false, true, "Id gruppo"), FieldRuleString("UID", true), ParentBinding(typeof(GRUP)), PartNumber("KN8356YD")]
        public string IDGRUPPO_UID;
        [FieldBinding("IDUSER___UID", null, false, true, "Id user"), FieldRuleString("UID", true), ParentBinding(typeof(USER)), PartNumber("KN9356YD")]
        public string IDUSER_UID;
        [FieldBinding("SISTEMA__SNG", null, true, true, "Gruppo utente di sistema"), FieldRuleBoolean("SNG", false), PartNumber("ON0356YD")]
        public bool SISTEMA_SNG;

        #endregion FIELD

        #region METHODS
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                ErrorMessage pisErrorMessage = null;

                // Prima di aggiungere un utente ad un gruppo dobbiamo
                // - contare il numero di utenti/componenti presenti all'interno del gruppo
                // - se il gruppo di destinazione ha un numero massimo di componenti
                // - confrontiamo il numero massimo di componenti da contenere con il numero attuale di componenti dentro il gruppo
                GRUP pisGRUP = new GRUP();
                pisGRUP.ID_RGD = IDGRUPPO_UID;

                // The group must exist and be readable. A read error is rethrown from
                // pisErrorMessage and reported by the catch below.
                if (!pisGRUP.Read(theSqlTransaction, out pisErrorMessage))
                {
                    throw new ErrorMessageException(pisErrorMessage);
                }

                // A MAXCOMP_ING of zero or less skips the count entirely, so such groups accept
                // any number of members.
                if (pisGRUP.MAXCOMP_ING > 0)
                {
                    DataTable pisDataTable = null;

                    CONTAUTENTIINGRUPPO pisCONTAUTENTIINGRUPPO_Query = new CONTAUTENTIINGRUPPO();
                    pisCONTAUTENTIINGRUPPO_Query.INPUT_IDGRUP.Value = pisGRUP.ID_RGD;

                    if (!SqlServerDriver.ReadCustomTable(pisCONTAUTENTIINGRUPPO_Query, theSqlTransaction, out pisDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The count is read from the first column of the first row and cast to int, so
                    // the query must return at least one row with an integer value in that column.
                    int piiCOUNT_UTENTI_IN_GRUPPO = (int)pisDataTable.Rows[0][0];

                    // Example: with MAXCOMP_ING 5, a count of 4 lets the new member in as the
                    // fifth, while a count of 5 returns false with a LogicalViolation message
                    // quoting 5 su 5.
                    if (piiCOUNT_UTENTI_IN_GRUPPO >= pisGRUP.MAXCOMP_ING)
                    {
                        theErrorMessage = new ErrorMessage("Il gruppo di destinazione contiene giù il numero massimo di componenti previsti (" + piiCOUNT_UTENTI_IN_GRUPPO.ToString() + " su " + pisGRUP.MAXCOMP_ING.ToString() + ")", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

            #endregion LOGIC
        }
        #endregion METHDOS
    }
}
