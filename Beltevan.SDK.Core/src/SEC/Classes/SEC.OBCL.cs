/*
 * Maps an object class row of SYS_SEC_OBCL to fields and builds its summary text from the class
 * name and the system flag. OBJC rows point at a row of this table through IDCLASSE_UID and read
 * its NOME_TXG for their own summaries.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    [TableBinding("SYS_SEC_OBCL")]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-OBCL")]
    public class OBCL : BoundEntity
    {
        public static String BELTEVAN_RECORD_CLASS_ID = "0914491b-f259-4c3c-8f09-1d9408210567";
        public static String BELTEVAN_RECORD_CLASS_UPDATE_RIGHT_ID = "599e1211-d693-4c87-8dd8-9d1ed7bf2631";
        public static String BELTEVAN_RECORD_CLASS_DELETE_RIGHT_ID = "a07eba9f-2c8a-4411-9cf8-d6627be3341f";
        public static String BELTEVAN_RECORD_CLASS_READ_RIGHT_ID = "770ef03c-dafd-4909-99be-ee43da206d0a";

        [FieldBinding("NOME_____TXG", "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("LN7356YD")]
        public String NOME_TXG;

        /// <summary>
        /// The binding names GETDATE(), SQL Server's current date and time, next to the creation
        /// date column; the field is nullable, so an entity that has not been read holds null.
        /// </summary>
        [FieldBinding("DATACREA_DTR", "GETDATE()", false, false, "Data creazione")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("LN8356YD")]
        public DateTime? DATACREA_DTR;

        /// <summary>
        /// System flag shown in the summary text as "(di Sistema)" or "(non di Sistema)".
        /// </summary>
        [FieldBinding("SISTEMA__SNG", "Classe oggetto di sistema")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("LN9356YD")]
        public Boolean SISTEMA_SNG;

        /// <summary>
        /// Summary is the class name plus the system marker, e.g. "Vendite (di Sistema)".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // If NOME_TXG is null, C# string concatenation treats it as empty, so the summary
                // becomes just " (di Sistema)" or " (non di Sistema)" with a leading space.
                theSummaryText = NOME_TXG;

                if (SISTEMA_SNG)
                    theSummaryText = theSummaryText + " (di Sistema)";
                else
                    theSummaryText = theSummaryText + " (non di Sistema)";

                theErrorMessage = null;
                return true;
            }

            catch (Exception ex)
            {
                // Both out values are set here, so a caller always gets null text together with
                // the error when false is returned.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }
    }
}
