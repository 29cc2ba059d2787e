/*
 * Describes one stored device as public fields whose attributes tie each field to a column and a
 * validation rule, and tie the two keys to a parent SITO or PRTD record. GetSummary loads the
 * referenced PRTD row inside the caller's transaction and builds a short text from that product's
 * producer and this device's name.
 */
#region		using directives

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

#endregion
namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
	[TableBinding("MDL_ASS_DISP")]
	[ModelNumber("MSTMDL-PRJ-ERP-ASS-DISP")]
	public class DISP : BoundEntity
	{
		/*
		 * TABELLA DI GESTIONE DEI DISPOSITIVI: SONO DEFINITI I DISPOSITIVI (CON I RIFERIMENTI AL CLIENTE, AL RACK, ALLA SEDE, AL TIPO DI DISPOSITIVO)
		 */
		[FieldBinding("SITOID___UID", null, false, false, "Id Sito Cliente")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(SITO))]
		[PartNumber("ZN1356XD")]
		public string SITOID_UID;

		[FieldBinding("IDPRTD___UID", null, true, true, "Id Prodotto del Tipo di Dispositivo")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(PRTD))]
		[PartNumber("IN0366XD")]
		public string IDPRTD_UID;

		[FieldBinding("NOTE_____TXC", null, true, true, "Note")]
		[FieldRuleString(0, 900, null, false, null)]
		[PartNumber("AN0356YD")]
		public string NOTE_TXC;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG")]
		[PartNumber("ZN3356XD")]
		public string NOME_TXG;

		[FieldBinding("ASSETTAG_TXG", null, true, true, "Asset TAG")]
		[FieldRuleString("TXG")]
		[PartNumber("ZN4356XD")]
		public string ASSETTAG_TXG;

		[FieldBinding("SERNUM___TXG", null, true, true, "Serial Number")]
		[FieldRuleString("TXG")]
		[PartNumber("ZN7356XD")]
		public string SERNUM_TXG;

		[FieldBinding("DNSNOME__TXG", null, true, true, "Nome DNS")]
		[FieldRuleString("TXG")]
		[PartNumber("ZN9356XD")]
		public string DNSNOME_TXG;

		/// <summary>
		/// Uses the PRTD fields directly rather than calling PRTD.GetSummary, so no TPDS read
		/// happens. Example: producer P1 and name srv1 give "Produttore: P1 - Nome: srv1". A null
		/// name gives "Produttore: P1 - Nome: " because C# concatenation treats null as empty.
		/// </summary>
		public override bool GetSummary(
			System.Data.SqlClient.SqlTransaction theSqlTransaction,
			out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = "";
				PRTD prtD = new PRTD();
				prtD.ID_RGD = IDPRTD_UID;
				// A false Read is turned into an ErrorMessageException, so the single catch below
				// builds the returned ErrorMessage and sets the summary to null.
				if (!prtD.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				theSummaryText = "Produttore: " + prtD.PRODUTT_TXG
					+ " - Nome: " + NOME_TXG;

				// On success the caller gets a null error, replacing whatever Read left in
				// theErrorMessage.
				theErrorMessage = null;
				return true;
			}
			catch (System.Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// The field initialiser makes a newly constructed device active until set otherwise.
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", true)]
		[PartNumber("NN2366WD")]
		public bool ATTIVO_SNG = true;
	}
}
