/*
 * Describes a technician as a record linked to a SEG CONT contact, with flags for being active and
 * for being limited to given services or specialisations. GetSummary has no name of its own to
 * use. It reads the linked contact on the caller's transaction and builds the label from the
 * contact's surname, title and first name.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CNT.Classes;

using Beltevan.SDK.Core.Modules.HIS.Classes;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    /// <summary>
    /// Tecnici di BeltevanHIS
    /// </summary>
	[TableBinding("ERP_HIS_TECN", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TECN")]
	public class TECN : BoundEntity
    {
        #region Dati



        /// <summary>
        /// Contatto da cui è ereditata la persona
        /// </summary>
        [FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.CONT))]
		[PartNumber("AN1396FD")]
		public string IDCONT_UID;

        /// <summary>
		/// Indica se il Tecnico è attivo per la prenotazione
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("AN0396FD")]
		public bool ATTIVO_SNG;

        /// <summary>
		/// Esegue solo per prestazioni indicate
		/// </summary>
		[FieldBinding("ESEPREIN_SNG", null, true, true, "Esegue solo per prestazioni indicate")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("FN6396GD")]
		public bool ESEPREIN_SNG;

        /// <summary>
		/// Esegue solo per specializzazioni indicate
		/// </summary>
		[FieldBinding("ESESPEIN_SNG", null, true, true, "Esegue solo per specializzazioni indicate")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("FN7396GD")]
		public bool ESESPEIN_SNG;


        #endregion



        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {

                // Starts as an empty string so the += below appends to "" rather than to null.
                theSummaryText = "";
                Beltevan.SDK.Core.Modules.SEG.Classes.CONT vContatto = new Beltevan.SDK.Core.Modules.SEG.Classes.CONT();
                // Only the key is set, so the Read must succeed before any name field is used.
                vContatto.ID_RGD = IDCONT_UID;
                // A failed read is raised and then caught below, giving a null summary and a false
                // result.
                if (!vContatto.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The title is placed between surname and name only when it is neither null nor
                // empty. For example, surname "A", title "T" and name "B" give "A T B".
                if (vContatto.PERSTITL_TXG != null && vContatto.PERSTITL_TXG != "")
                {
                    theSummaryText += vContatto.PERSCOGN_COG + " " + vContatto.PERSTITL_TXG + " " + vContatto.PERSNOME_NOM;
                }
                else
                {
                    // Without a title the same example gives "A B". A null surname or name
                    // concatenates as empty, so a missing surname gives " B".
                    theSummaryText += vContatto.PERSCOGN_COG + " " + vContatto.PERSNOME_NOM;
                }
                
                theErrorMessage = null;
                return true;
            }
            catch (Exception vException)
            {
                theErrorMessage = new ErrorMessage(vException);
                theSummaryText = null;
                return false;
            }
        }
    }
}
