/*
 * Guards and follows up changes to a text entry that belongs to a parent record state, referenced
 * by IDSREC_UID. Before a create, a custom query must return at least one row for that parent
 * record state. Before an update, the stored row is re-read so that a row whose send date is
 * already set cannot get a new one. After an update, the parent record state, its thread and its
 * RECO row are read in turn and passed, with this entry's id, to the record state's notification
 * builder. Each hook turns a failure into an ErrorMessage and returns false instead of throwing.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    [TableBinding("SYS_WKF_SRAG", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-SRAG")]
    public class SRAG : BoundEntity
    {
        [FieldBinding("IDSREC___UID", "Id Stato del Record")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(SREC))]
        [PartNumber("KN5386ZD")]
        public string IDSREC_UID;

        [FieldBinding("TESTO____TXX", "Testo")]
        [FieldRuleString("TXX", true)]
        [PartNumber("KN3386ZD")]
        public string TESTO_TXX;

        [FieldBinding("DATAINVI_DTC", "Data di Invio")]
        [FieldRuleDate(0, 3155378112000000000, true, true, 0)]
        [PartNumber("KN4386ZD")]
        public DateTime? DATAINVI_DTC;

        /// <summary>
        /// Runs the last-state check before the base create logic. A failed check is thrown and
        /// caught below, so the save stops with that message and returns false.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!this.VerificaCreazioneAggiornamento(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// An update goes through unless both the stored row and this instance carry a send date,
        /// so clearing the date or setting it for the first time passes. Example: a stored
        /// DATAINVI_DTC of null with a new value set goes on to the base logic; a stored value with
        /// a new value set returns false.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // A separate instance keyed by this ID_RGD is read, so the comparison uses the
                // persisted values and not the ones being saved.
                SRAG fcSRAGTemp = new SRAG
                {
                    ID_RGD = this.ID_RGD
                };

                if (!fcSRAGTemp.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (fcSRAGTemp.DATAINVI_DTC.HasValue && this.DATAINVI_DTC.HasValue)
                {
                    theErrorMessage = new ErrorMessage($"Attenzione! Impossibile proseguire. L'aggiornamento è stato già inviato.");
                    return false;
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// After the update, notifications are built from the parent record state, its thread and
        /// the RECO row of its record, read under the ids the record state holds.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            // Each read depends on the one before it. The parent record state must be loaded
            // first, because its IDTHRD_UID and IDRECO_UID key the other two reads. Any failed
            // step throws, the catch returns false and base.OnAfterUpdate is not reached.
            try
            {
                SREC fcSRECTemp = new SREC
                {
                    ID_RGD = this.IDSREC_UID
                };

                if (!fcSRECTemp.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // THRD and RECO are the thread and the record the record state belongs to.
                THRD fcTHRDTemp = new THRD()
                {
                    ID_RGD = fcSRECTemp.IDTHRD_UID,
                };

                if (!fcTHRDTemp.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                SEC.Classes.RECO fcRECOTemp = new SEC.Classes.RECO
                {
                    ID_RGD = fcSRECTemp.IDRECO_UID,
                };

                if (!fcRECOTemp.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                SENT FcSENTTemp;
                TENT FcTENTTemp;
                string idSRECPrecTHRD;
                // Yields the SENT, the TENT and the id of the preceding record state, which the
                // notification call below needs along with the thread and RECO rows.
                if (!fcSRECTemp.GetParametriSREC(theSqlTransaction, out FcSENTTemp, out FcTENTTemp, out idSRECPrecTHRD, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // This entry's own id is passed together with every row read above.
                if (!fcSRECTemp.CreaInviiNotifiche(theSqlTransaction, this.ID_RGD, FcSENTTemp, FcTENTTemp, fcTHRDTemp, fcRECOTemp, idSRECPrecTHRD, out theErrorMessage))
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
        }

        /// <summary>
        /// Runs the custom query WKF_VERIFICAULTIMOSTATOTHREAD on the parent record state. Only an
        /// empty result rejects the create, and any row at all lets creation continue. Query errors
        /// are caught and come back as false with the message.
        /// </summary>
        private bool VerificaCreazioneAggiornamento(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // This empty table is replaced by the out parameter of ReadCustomTable.
                System.Data.DataTable dtRisultati = new System.Data.DataTable();
                System.Collections.Generic.List<SqlParameter> theParams = new System.Collections.Generic.List<SqlParameter>();
                theParams.Add(new SqlParameter("@ID_SREC", this.IDSREC_UID));

                if (!SqlServerDriver.ReadCustomTable("WKF_VERIFICAULTIMOSTATOTHREAD", theParams, theSqlTransaction, out dtRisultati, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (dtRisultati.Rows.Count == 0)
                {
                    theErrorMessage = new ErrorMessage($"Attenzione! Impossibile proseguire. Lo Stato del Record non è l'ultimo Stato del suo Thread.");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
