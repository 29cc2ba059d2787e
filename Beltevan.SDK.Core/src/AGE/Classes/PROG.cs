/*
 * Maps one MDL_AGE_PROG row linked to an APPU parent and handles its PRPA children. Before the row
 * is deleted, OnBeforeDelete removes each PRPA child in the caller's transaction, and it stops as
 * soon as a child has ADPA rows pointing at it. GetListaParti reads the same children outside any
 * transaction and returns them as separate objects sorted by start time.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.Data.SqlClient;
using System.Data;

using Taldaro.SDK.Core;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;


namespace Beltevan.SDK.Core.Modules.AGE.Classes
{
    [TableBinding("MDL_AGE_PROG")]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-PROG")]
    public class PROG : BoundEntity
    {

#region Attributi

        [FieldBinding("IDAPPUNT_UID", null, false, false, "Id Appuntamento")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(APPU))]
        [PartNumber("PN5366YD")]
        public string IDAPPUNT_UID;

        [FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("PN3366YD")]
        public string TITOLO_TXG;

        [FieldBinding("DATAFINE_DTC", null, true, true, "Data e Ora di Fine")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("IN3376ED")]
        public DateTime? DATAFINE_DTC;

        [FieldBinding("CSS______TXX", null, true, true, "Stile CSS")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("PN4366YD")]
        public string CSS_TXX;

        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data e Ora di Inizio")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("IN4376ED")]
        public DateTime? DATAINIZ_DTC;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 20, null, false, null)]
        [PartNumber("CN6366ZD")]
        public string CODICE_TXC;

        [FieldBinding("LUOGO____TXG", null, true, true, "Luogo del Programma")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("KN3376ED")]
        public string LUOGO_TXG;
#endregion
#region Metodi

        /// <summary>
        /// Returns false with a plain message, not wrapped in an exception, when an ADPA row blocks
        /// deletion. Any other failure returns false with a wrapped error.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                PRPA aPRPA = new PRPA();
                DataTable thePRPATable = new DataTable();
                // Every read and delete here uses theSqlTransaction, so the checks and removals
                // happen inside the transaction passed in.
                if (!aPRPA.Read(new BoundEntity.ParentReference(this, "IDPROGR__UID"), thePRPATable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow aPRPARow in thePRPATable.Rows)
                {
                    // The single aPRPA instance is loaded from each row and then read again within
                    // the transaction, so the ADPA lookup and Delete act on that child's current
                    // data.
                    aPRPA.LoadFromDataRow(aPRPARow);
                    if (!aPRPA.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    ADPA aADPA = new ADPA();
                    DataTable theADPATable = new DataTable();
                    if (!aADPA.Read(new BoundEntity.ParentReference(aPRPA, "IDPRPA___UID"), theADPATable, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // When this return happens, children handled earlier in the loop have already
                    // been deleted in theSqlTransaction, and later children are not examined.
                    if (theADPATable.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile eliminare il Programma e le sue Parti in quanto sono presenti delle Adesioni.");
                        return false;
                    }

                    if (!aPRPA.Delete(theSqlTransaction, null, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                // Reached only when every child was removed.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception aEx)
            {
                theErrorMessage = new ErrorMessage(aEx);
                return false;
            }
        }

        /// <summary>
        /// Returns the PRPA children of this row ordered by DATAINIZ_DTC ascending; on failure
        /// thePRPAList is null.
        /// </summary>
        public bool GetListaParti(out List<PRPA> thePRPAList, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable aPRPADataTable = new DataTable();
                PRPA aPRPA = new PRPA();
                if (!aPRPA.Read(new BoundEntity.ParentReference(this, "IDPROGR__UID"), aPRPADataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                thePRPAList = new List<PRPA>();
                // An empty filter selects every row, and the sort string orders them by start
                // date.
                foreach (DataRow aPRPARow in aPRPADataTable.Select("", "DATAINIZ_DTC"))
                {
                    // A new PRPA is created for each row so the list items do not share one
                    // instance, unlike the reused object in OnBeforeDelete.
                    aPRPA = new PRPA();
                    aPRPA.LoadFromDataRow(aPRPARow);
                    thePRPAList.Add(aPRPA);
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                thePRPAList = null;
                return false;
            }
        }
#endregion
    }
}
