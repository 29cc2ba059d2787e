/*
 * Maps an object row of SYS_SEC_OBJC, which belongs to an object class through IDCLASSE_UID. Its
 * summary reads the parent OBCL row in the caller's transaction and joins the object's code, a
 * system marker and the class name. Before an object is deleted, its OBGR group links are deleted
 * in the same transaction, as GRUP does with its own child rows.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    [TableBinding("SYS_SEC_OBJC")]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-OBJC")]
    public class OBJC : BoundEntity
    {
        [FieldBinding("DATACREA_DTR", "GETDATE()", false, false, "Data creazione")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("MN2356YD")]
        public DateTime? DATACREA_DTR;
        [FieldBinding("CODICE___TXG", "Codice")]
        [FieldRuleString("TXG", true)]
        [PartNumber("MN3356YD")]
        public String CODICE_TXG;

        /// <summary>
        /// ParentBinding ties this field to OBCL, and GetSummary uses its value as the id of the
        /// class row it reads.
        /// </summary>
        [FieldBinding("IDCLASSE_UID", "Classe")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(OBCL))]
        [PartNumber("MN4356YD")]
        public String IDCLASSE_UID;

        [FieldBinding("SISTEMA__SNG", "Oggetto di sistema")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("MN5356YD")]
        public Boolean SISTEMA_SNG;

        [FieldBinding("DESCR____TXG", "Descrizione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("ON1356YD")]
        public String DESCR_TXG;

        public override bool GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {


                // The parent class is read only to put its name into the summary; a failed read
                // makes the whole summary fail.
                OBCL lOBCL = new OBCL();
                // ID_RGD must be set before Read, since it selects which OBCL row gets loaded into
                // lOBCL.
                lOBCL.ID_RGD = IDCLASSE_UID;
                if (!lOBCL.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                // Summary joins code, system marker and class name, e.g. "ART01 (non di Sistema) -
                // classe: Vendite".
                theSummaryText = CODICE_TXG;

                // The marker text is the same one OBCL uses, so an object and its class are
                // described with matching wording.
                if (SISTEMA_SNG)
                    theSummaryText = theSummaryText + " (di Sistema)";
                else
                    theSummaryText = theSummaryText + " (non di Sistema)";

                theSummaryText = theSummaryText + " - classe: " + lOBCL.NOME_TXG;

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

        /// <summary>
        /// Group memberships of this object (OBGR rows keyed by IDOBJC___UID) are removed in the
        /// same transaction before the object is deleted.
        /// </summary>
        override protected bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                OBGR lObgr = new OBGR();
                // Here OBGR rows are matched on IDOBJC___UID, the object side of the link, while
                // GRUP deletes OBGR rows by IDGRUP___UID; each name must match its column exactly.
                if (!lObgr.Delete(theSqlTransaction, new BoundEntity.ParentReference(
                     this, "IDOBJC___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // The base hook runs only after the links are gone, and its result and error
                // become this method's result.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }

            catch (Exception ex)
            {
                // Any failure, including the ErrorMessageException thrown after a failed child
                // delete, is wrapped in a new ErrorMessage and returned as false, which stops the
                // delete of the object.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
