/*
 * Defines a preparation type for services, with a code, a name, a free text, a DICOM text of up to
 * 64 characters and an active flag. GetSummary builds the display label from the name and the
 * active state, without touching the database or the text fields.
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
    /// Tipologie per preparazione prestazioni
    /// </summary>
	[TableBinding("ERP_HIS_TLPP", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TLPP")]
	public class TLPP : BoundEntity
	{
        #region Dati



        /// <summary>
		/// Codice
		/// </summary>
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, true, null)]
		[PartNumber("AN3396GD")]
		public string CODICE_TXC;

        /// <summary>
		/// Nome
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("AN4396GD")]
		public string NOME_TXG;

        /// <summary>
		/// Testo
		/// </summary>
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", true, null)]
		[PartNumber("AN5396GD")]
		public string TESTO_TXX;

        /// <summary>
		/// Testo Dicom
		/// </summary>
		[FieldBinding("DCMTESTO_TXC", null, true, true, "Testo Dicom")]
		[FieldRuleString(0, 64, null, true, null)]
		[PartNumber("AN6396GD")]
		public string DCMTESTO_TXC;

        /// <summary>
		/// Attivo
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("AN7396GD")]
		public bool ATTIVO_SNG;


        #endregion

		/// <summary>
		/// theSqlTransaction is not used, because the label comes only from fields already loaded
		/// on this instance.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{

				// Starts empty so a null name still produces a label that holds only the state
				// suffix.
				theSummaryText = "";
				
				theSummaryText += NOME_TXG;

				// For example, name "N" gives "N (Attivo) " when active and "N (Non Attivo) "
				// otherwise. Both end with a space, so callers comparing labels should expect it.
				if (ATTIVO_SNG)
				{
					theSummaryText += " (Attivo) ";
				}
				else
				{
					theSummaryText += " (Non Attivo) ";
				}
				theErrorMessage = null;
				return true;
			}
			catch (Exception vException)
			{
				// On failure the summary is null and the result false.
				theErrorMessage = new ErrorMessage(vException);
				theSummaryText = null;
				return false;
			}
		}
    }
}
