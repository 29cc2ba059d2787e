/*
 * Maps table MDL_AGE_ARGM to an entity under CALE with a name, a code, a description and three
 * keys, IDGRUEM1_UID to IDGRUEM3_UID, each bound to GRUP. Its only behaviour is GetSummary, which
 * returns the stored name without any database work.
 */
namespace Beltevan.SDK.Core.Modules.AGE.Classes
{
	#region REGION: MSTMDL-PRJ-ERP-AGE-ARGM

	using System.Data.SqlClient;
	using Platform;
	using Platform.Data;


    [TableBinding("MDL_AGE_ARGM")]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-ARGM")]
    public class ARGM : BoundEntity
    {

        [FieldBinding("IDCALEND_UID", null, false, false, "Id Calendario")]
        [FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CALE))]

		[PartNumber("EN6376ED")]
		public string IDCALEND_UID;

        /// <summary>
        /// The three keys share one parent type and differ only in column name and label.
        /// </summary>
        [FieldBinding("IDGRUEM1_UID", null, true, true, "Id gruppo per mail 1")]
        [FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Modules.SEG.Classes.GRUP))]

		[PartNumber("RN1376MD")]
		public string IDGRUEM1_UID;

        [FieldBinding("IDGRUEM2_UID", null, true, true, "Id gruppo per mail 2")]
        [FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Modules.SEG.Classes.GRUP))]

		[PartNumber("RN2376MD")]
		public string IDGRUEM2_UID;

        [FieldBinding("IDGRUEM3_UID", null, true, true, "Id gruppo per mail 3")]
        [FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Modules.SEG.Classes.GRUP))]

		[PartNumber("RN3376MD")]
		public string IDGRUEM3_UID;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", false, null)]

		[PartNumber("EN9376ED")]
		public string DESCRIZ_TXX;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]

		[PartNumber("EN7376ED")]
		public string NOME_TXG;

        [FieldBinding("CODICE___TXG", null, true, true, "Codice")]
        [FieldRuleString("TXG", false, null)]

		[PartNumber("EN8376ED")]
		public string CODICE_TXG;

        /// <summary>
        /// Returns NOME_TXG as it is, with no read or check, so the result may be null. On the
        /// exception path, the summary is null and the error message is built from the exception.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.NOME_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }
    }

	#endregion REGION: MSTMDL-PRJ-ERP-AGE-ARGM
}
