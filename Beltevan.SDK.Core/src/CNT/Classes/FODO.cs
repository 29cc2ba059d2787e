/*
 * Maps table MDL_CNT_FODO to an entity that links a FORN record to a TPDO record and, optionally,
 * to a DMS FPTR record, along with a document date, an expiry date and a description. Before the
 * base class creates or updates a row, it fills in a missing expiry date. It does this by reading
 * the linked TPDO inside the same SQL transaction and adding that record's DURATAGG_ING days to
 * the document date. Any exception during this step is turned into an ErrorMessage and reported as
 * a false return, not thrown.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

// ReSharper disable InconsistentNaming
// ReSharper disable UDN4001
namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [TableBinding(@"MDL_CNT_FODO", false, true, false), ModelNumber(@"MSTMDL-PRJ-ERP-CNT-FODO")]
    public class FODO : BoundEntity
    {
        [ParentBinding(typeof(FORN)), PartNumber(@"JN8396BD"), FieldBinding(@"IDFORN___UID", null, false, false, @"Id Fornitore"), FieldRuleString(@"UID", true)]
        public string IDFORN_UID;

        [ParentBinding(typeof(TPDO)), PartNumber(@"JN9396BD"), FieldBinding(@"IDTPDO___UID", null, false, true, @"Id Tipo Documento"), FieldRuleString(@"UID", true)]
        public string IDTPDO_UID;

        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.FPTR)), PartNumber(@"KN0396BD"), FieldBinding(@"IDFPTR___UID", null, true, true, @"Id FPTR Documento"), FieldRuleString(@"UID", false)]
        public string IDFPTR_UID;

        [PartNumber(@"KN1396BD"), FieldBinding(@"DATADOC__DTC", null, true, true, @"Data Documento"), FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        public DateTime? DATADOC_DTC;

        /// <summary>
        /// Left null on purpose, this date is derived in OnBeforeCreate/OnBeforeUpdate; a value set
        /// by the caller is never overwritten.
        /// </summary>
        [PartNumber(@"KN2396BD"), FieldBinding(@"DATASCAD_DTC", null, true, true, @"Data Scadenza"), FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        public DateTime? DATASCAD_DTC;

        [PartNumber(@"KN3396BD"), FieldBinding(@"DESCRIZ__TXX", null, true, true, @"Descrizione"), FieldRuleString(@"TXX", false)]
        public string DESCRIZ_TXX;

        /// <summary>
        /// The expiry date is derived before calling the base, so the base create sees the filled
        /// value. This logic is duplicated in OnBeforeUpdate, so keep the two in step.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if(DATASCAD_DTC == null)
                {
                    // The TPDO is read inside the caller's transaction, so rows written earlier in
                    // that transaction are visible to it.
                    var lTPDO = new TPDO {ID_RGD = IDTPDO_UID};
                    if(!lTPDO.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // A duration of zero leaves the expiry null. Otherwise the document date
                    // counts as day one: a duration of 30 gives the document date plus 29 days. A
                    // null DATADOC_DTC makes .Value throw, which the catch returns as false.
                    if(lTPDO.DURATAGG_ING != 0)
                        DATASCAD_DTC = DATADOC_DTC.Value.AddDays((int)lTPDO.DURATAGG_ING - 1);
                }
                // This is reached only after the derivation succeeds, or when no derivation is
                // needed.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Same derivation as OnBeforeCreate, so an update that clears the expiry date gets it
        /// recomputed from the current TPDO duration.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if(DATASCAD_DTC == null)
                {
                    var lTPDO = new TPDO {ID_RGD = IDTPDO_UID};
                    if(!lTPDO.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if(lTPDO.DURATAGG_ING != 0)
                        DATASCAD_DTC = DATADOC_DTC.Value.AddDays((int)lTPDO.DURATAGG_ING - 1);
                }
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
// ReSharper restore InconsistentNaming
// ReSharper restore UDN4001
