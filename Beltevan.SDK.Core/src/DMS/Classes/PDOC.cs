/*
 * Maps one row of table SYS_DMS_PDOC, which holds a name, a parent key to CPRO, a key to an FPTR
 * row, and a validity start and end date. The summary reads the FPTR row named by IDDOCUM_UID,
 * then the FILE row that the FPTR row points at. It joins that file's name with the two validity
 * dates.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

//  [tweak:ONLYINCLUDE_35552,21280]
namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_PDOC")]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-PDOC")]
    public class PDOC : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome del documento")]
        [FieldRuleString("TXG", true)]
        [PartNumber("TN8396PD")]
        public string NOME_TXG;

        [FieldBinding("IDCPRO___UID", null, false, false, "Id Profilo della Conservazione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CPRO))]
        [PartNumber("UN3396GD")]
        public string IDCPRO_UID;

        [FieldBinding("IDDOCUM__UID", null, true, true, "Id FPTR Documento")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("UN4396GD")]
        public string IDDOCUM_UID;

        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data inizio validità")]
        [FieldRuleDate(0, 3155378112000000000L, false, true)]
        [PartNumber("UN5396GD")]
        public System.Nullable<System.DateTime> DATAINIZ_DTC;

        [FieldBinding("DATAFINE_DTC", null, true, true, "Data fine validità")]
        [FieldRuleDate(0, 3155378112000000000L, false, true)]
        [PartNumber("UN6396GD")]
        public System.Nullable<System.DateTime> DATAFINE_DTC;

        /// <summary>
        /// Any failure ends with a null summary, an ErrorMessage and false, whether it comes from a
        /// failed read or a missing validity date.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theSummaryText = null;

                Modules.DMS.Classes.FPTR theFPTR = new Modules.DMS.Classes.FPTR();
                theFPTR.ID_RGD = this.IDDOCUM_UID;

				// A failed read is rethrown so that the single catch below builds the returned
				// error.
				if(!theFPTR.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
                
                Modules.DMS.Classes.FILE theFILE = new Modules.DMS.Classes.FILE();
                theFILE.ID_RGD = theFPTR.IDFILE_UID;

                if (!theFILE.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

				theSummaryText = theFILE.NOME_TXG;
                // Value throws when either date is null, and the catch turns that into a false
                // result. The dates follow the current culture's short date format, giving text
                // shaped like "name (dal start al end)".
                theSummaryText += " (dal " + DATAINIZ_DTC.Value.ToShortDateString() + " al " + DATAFINE_DTC.Value.ToShortDateString() + ")";

				return true;
			}
			catch(System.Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSummaryText = null;

				return false;
			}
		}
    }
}
