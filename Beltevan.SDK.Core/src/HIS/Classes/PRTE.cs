/*
 * Stores a preliminary text for a PRES record, tied to a TPPE type, and keeps that PRES in step
 * with it. After each create, update and delete of a row, the hooks reload the PRES named by
 * IDPRES_UID and have it rebuild its DICOM preparation text, all within the caller's transaction.
 * The three hooks run the same steps. A failure in either step makes the hook return false with an
 * ErrorMessage rather than let an exception escape.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Modules.HIS.Classes;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    /// <summary>
    /// Testo Preliminare all'esecuzione
    /// </summary>
	[TableBinding("ERP_HIS_PRTE", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-PRTE")]
	public class PRTE : BoundEntity
    {
        #region Dati



        /// <summary>
		/// Id prestazione
		/// </summary>
		[FieldBinding("IDPRES___UID", null, false, false, "Id Prestazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(PRES))]
		[PartNumber("VN9396FD")]
		public string IDPRES_UID;

        /// <summary>
		/// Id tipo procedura preliminare esecuzione
		/// </summary>
		[FieldBinding("IDTPPE___UID", null, false, true, "Id Tipo procedura preliminare esecuzione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TPPE))]
		[PartNumber("WN0396FD")]
		public string IDTPPE_UID;

        /// <summary>
		/// Disabilitata
		/// </summary>
		[FieldBinding("DISABIL__SNG", null, true, true, "Disabilitata")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("WN1396FD")]
		public bool DISABIL_SNG;

        /// <summary>
		/// Testo dell'informativa
		/// </summary>
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", true, null)]
		[PartNumber("WN2396FD")]
		public string TESTO_TXX;


        /// <summary>
        /// Aggiorna il testo Dicom di preparazione della prestazione collegata
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Only the key is set here, so the Read below must run first to fill the rest of
                // the PRES before the rebuild uses it.
                PRES vPrestazioneCollegata = new PRES();
                vPrestazioneCollegata.ID_RGD = this.IDPRES_UID;
                // A failed read is raised as ErrorMessageException so that the catch below turns
                // it into the returned error, and the rebuild is skipped.
                if (!vPrestazioneCollegata.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Runs on theSqlTransaction, the same one that just wrote this row, so the rebuild
                // works inside that uncommitted write.
                if (!vPrestazioneCollegata.AggiornaTestoDicomPreparazione(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // theNeedReload is left untouched, so this hook never asks the caller to reload
                // this entity.
                return true;
            }
            catch (Exception vException)
            {
                // Both thrown ErrorMessageExceptions and any other exception end up here and are
                // wrapped into a new ErrorMessage.
                theErrorMessage = new ErrorMessage(vException);
                return false;
            }
        }

        /// <summary>
        /// Same read-then-rebuild sequence as OnAfterCreate, run after an existing row has been
        /// changed.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                PRES vPrestazioneCollegata = new PRES();
                vPrestazioneCollegata.ID_RGD = this.IDPRES_UID;
                if (!vPrestazioneCollegata.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                if (!vPrestazioneCollegata.AggiornaTestoDicomPreparazione(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception vException)
            {
                theErrorMessage = new ErrorMessage(vException);
                return false;
            }
        }

        /// <summary>
        /// Uses the IDPRES_UID still held by this instance, so the PRES the deleted row belonged to
        /// is the one rebuilt.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PRES vPrestazioneCollegata = new PRES();
                vPrestazioneCollegata.ID_RGD = this.IDPRES_UID;
                if (!vPrestazioneCollegata.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                if (!vPrestazioneCollegata.AggiornaTestoDicomPreparazione(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception vException)
            {
                theErrorMessage = new ErrorMessage(vException);
                return false;
            }
        }
        #endregion
    }
}
