/*
 * Maps a group record to the SYS_SEC_GRUP table through field attributes, holding an optional
 * parent INFO id, a required name, a description and a numeric MAXCOMP value. Before a group is
 * deleted, the delete hook removes the linked OBGR and USGR records and only then runs the base
 * delete, all in the caller's transaction. A static lookup resolves a group id from its name
 * through the SEC_FINDGROUP custom query. Failures are reported through an ErrorMessage and a
 * false return rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.PRI.Classes;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
	[TableBinding("SYS_SEC_GRUP", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-GRUP")]
	public class GRUP : BoundEntity
	{
        [FieldBinding("IDINFO___UID", "Id Informativa Privacy")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(INFO))]
        [PartNumber("SN8376FD")]
        public string IDINFO_UID;

        [FieldBinding("NOME_____TXG", "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("KN2356YD")]
        public string NOME_TXG;

        [FieldBinding("DESCR____TXG", "Descrizione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("KN3356YD")]
        public string DESCR_TXG;

        [FieldBinding("MAXCOMP__ING", "Numero massimo componenti")]
        [FieldRuleNumeric("ING", 0D)]
        [PartNumber("UN9396QD")]
        public long MAXCOMP_ING;

        public override bool GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The summary text is the group name alone, so a null NOME_TXG yields a null
                // summary with success.
                theSummaryText = NOME_TXG;
                theErrorMessage = null;
                return true;
            }

            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        override protected bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // OBGR records are deleted first, then USGR, and the base delete runs only after
                // both succeed; any failure throws into the catch, so the hook returns false with
                // the error and the deletion is expected to stop.
                OBGR lObgr = new OBGR();
                if (!lObgr.Delete(theSqlTransaction, new BoundEntity.ParentReference(
                     this, "IDGRUP___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                USGR lUsgr = new USGR();
                if (!lUsgr.Delete(theSqlTransaction, new BoundEntity.ParentReference(
                     this, "IDGRUPPO_UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }

            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        public static bool FindByGroupName(SqlTransaction theSqlTransaction, string theGroupName, out string theGroupId, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable lTable = null;
                List<SqlParameter> lFields = new List<SqlParameter>();
                lFields.Add(new SqlParameter("@NOME_____TXG", theGroupName));


                if (!SqlServerDriver.ReadCustomTable("SEC_FINDGROUP", lFields, out lTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Zero or several matching rows give a null id while the method still returns
                // true, so callers must check theGroupId for null rather than relying on the
                // return value.
                theGroupId = lTable.Rows.Count == 1 ? lTable.Rows[0][0].ToString() : null;
                return true;
            }

            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theGroupId = null;
                return false;
            }
        }
    }
}
