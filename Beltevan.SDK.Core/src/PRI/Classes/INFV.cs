/*
 * Represents one revision of a privacy notice in MDL_PRI_INFV, with text, a version number, a
 * validity period and an optional DMS document. Before a create, GetLastVersionNumber runs a
 * stored procedure inside the save's transaction, and its result is written into VERSIONE_ING.
 * Before both create and update, CheckOverlapping is called on the start and end date fields with
 * IDINFO___UID as the parent field. Any failure in these steps stops the save by returning false.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    /// <summary>
    /// Revisione dell'Informativa Privacy
    /// </summary>
    [TableBinding("MDL_PRI_INFV", false, true, false)]
    [ModelNumber("NORVARIX-PRJ-ERP-PRI-INFV")]
    public class INFV : BoundEntity
    {
        [FieldBinding("IDINFO___UID", null, false, false, "Id Informativa")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(INFO))]
        [PartNumber("NN1366XD")]
        public String IDINFO_UID;

        [FieldBinding("IDFPTR___UID", null, true, true, "Id Documento FPTR")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(Modules.DMS.Classes.FPTR))]
        [PartNumber("UN1376FD")]
        public String IDFPTR_UID;

        [FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0)]
        [PartNumber("MN8366XD")]
        public DateTime? DATAFINE_DTC;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", true, null)]
        [PartNumber("NN0366XD")]
        public String TESTO_TXX;

        [FieldBinding("VERSIONE_ING", null, false, false, "Versione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("MN9366XD")]
        public Int64 VERSIONE_ING;

        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0)]
        [PartNumber("MN7366XD")]
        public DateTime? DATAINIZ_DTC;

        protected override Boolean OnBeforeCreate
        (
            SqlTransaction theSqlTransaction,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                Int64 aLastVersionNumber = 0;

                if (!GetLastVersionNumber(theSqlTransaction, out aLastVersionNumber, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // VERSIONE_ING takes exactly the value the procedure returned, with no increment
                // in this method, and overwrites anything the caller set.
                VERSIONE_ING = aLastVersionNumber;

                // The list names parent fields by their column name, IDINFO___UID, not by the C#
                // field name IDINFO_UID.
                List<String> anIDParentFieldNameList = new List<String>();
                anIDParentFieldNameList.Add("IDINFO___UID");

                // Date fields are also passed by column name; a false result is turned into an
                // exception, so the catch reports it and the base create is never reached.
                if (!CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", anIDParentFieldNameList, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);

                return false;
            }
        }

        protected override Boolean OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Update repeats the overlap check but leaves VERSIONE_ING alone, so a revision
                // keeps the number set at creation unless the caller changes it.
                List<String> anIDParentFieldNameList = new List<String>();
                anIDParentFieldNameList.Add("IDINFO___UID");

                if (!CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", anIDParentFieldNameList, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);

                return false;
            }
        }

        private Boolean GetLastVersionNumber
        (
            SqlTransaction theSqlTransaction,
            out Int64 theLastVersionNumber,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                DataTable anOutputTable = null;
                List<SqlParameter> anInputParameterCollection = new List<SqlParameter>();

                anInputParameterCollection.Add(new SqlParameter("@ID_INFORMATIVA", IDINFO_UID));

                // The read runs inside theSqlTransaction, so the procedure sees rows already
                // written earlier in the same transaction.
                if (!SqlServerDriver.ReadCustomTable("PRI_GETLASTVERSIONNUMBERINFV", anInputParameterCollection, theSqlTransaction, out anOutputTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The first column of the first row is unboxed to Int64, so it must come back as
                // bigint. An empty result, a DBNull or an int value throws, and the catch then
                // returns false with 0.
                theLastVersionNumber = (Int64)anOutputTable.Rows[0][0];

                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                theLastVersionNumber = 0;

                return false;
            }
        }
    }
}
