/*
 * Maps table MDL_AGE_ADPA to an entity with parent keys to APIS and PRPA and a nullable
 * DATAANNU_DTC date. Its one hook runs after an insert, on the caller's transaction. It reads the
 * APIS row named by IDAPIS_UID and asks that row for its master RECO record. If that record has
 * DTGARBAG_DTC set, it marks the new row dirty, then calls the base hook.
 */
namespace Beltevan.SDK.Core.Modules.AGE.Classes
{
	#region REGION: MSTMDL-PRJ-ERP-AGE-ADPA

	using System.Data.SqlClient;
	using Platform;
	using Platform.Data;


    [TableBinding("MDL_AGE_ADPA", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-ADPA")]
    public class ADPA : BoundEntity
    {

        [FieldBinding("IDAPIS___UID", null, false, false, "Id Iscrizione all'Appuntamento")]
        [FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(APIS))]

		[PartNumber("SN8366YD")]
		public string IDAPIS_UID;

        [FieldBinding("IDPRPA___UID", null, false, true, "Id Parte del Programma")]
        [FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(PRPA))]

		[PartNumber("SN7366YD")]
		public string IDPRPA_UID;

        [FieldBinding("DATAANNU_DTC", null, true, false, "Data di Annullamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]

		[PartNumber("SN8376KD")]
		public System.Nullable<System.DateTime> DATAANNU_DTC;


        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                APIS ag = new();
                ag.ID_RGD = this.IDAPIS_UID;
                if (!ag.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                SEC.Classes.RECO sr = null;
                if(!ag.FindMasterRecord(theSqlTransaction,out sr, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Only a non-null DTGARBAG_DTC on the master record triggers SetAsDirty; otherwise
                // the new row is left as it was created.
                if (sr.DTGARBAG_DTC is not null)
                {
                    if (!this.SetAsDirty(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (System.Exception ex)
            {
                // Every failure above ends here, including the ErrorMessageException thrown on a
                // false result. The caller gets a new ErrorMessage built from the exception and a
                // false result, and the base hook does not run.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }

	#endregion REGION: MSTMDL-PRJ-ERP-AGE-ADPA
}
