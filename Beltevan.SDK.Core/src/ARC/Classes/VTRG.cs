/*
 * Binds VTRG, which links a model number to a VSET through IDVSET_UID. Before a new row is
 * created, OnBeforeCreate reads the rows returned for an empty parent reference. It rejects the
 * create if any of those rows has the same model number, ignoring case, and names the owning set
 * in the error.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using System.Data;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.ARC.Classes
{
    [TableBinding("ERP_ARC_VTRG")]
    [ModelNumber("TELNEREX-PRJ-ERP-ARC-VTRG")]
    public class VTRG : BoundEntity
    {
        [FieldBinding("IDVSET___UID", null, false, false, "Id Set di Volumi")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(VSET))]
        [PartNumber("WN6396AD")]
        public string IDVSET_UID;

        [FieldBinding("MODELNUM_TXG", null, false, true, "Model Number")]
        [FieldRuleString("TXG", true)]
        [PartNumber("WN5396AD")]
        public string MODELNUM_TXG;

       
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                VTRG lVTRGTMP = new VTRG();
                DataTable lDataTable = new DataTable();

                if (!lVTRGTMP.Read(new ParentReference(null,""), lDataTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow lRow in lDataTable.Rows)
                {
                    lVTRGTMP = new VTRG();
                    lVTRGTMP.LoadFromDataRow(lRow);

                    // Example: an existing "ab-01" and a new "AB-01" both uppercase to "AB-01" and
                    // collide. The check ignores IDVSET_UID, so a match in any returned set
                    // counts. A null MODELNUM_TXG on either side throws and ends in the catch.
                    if (lVTRGTMP.MODELNUM_TXG.ToUpper() == this.MODELNUM_TXG.ToUpper() )
                    {
                        VSET lVSET = new VSET();
                        lVSET.ID_RGD = lVTRGTMP.IDVSET_UID;

                        if (!lVSET.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // The owning VSET is read only to put its name into this message;
                        // returning false reports the rejection to whatever invokes this hook.
                        theErrorMessage = new ErrorMessage("Attenzione! Il Model Number inserito è già presente nel Set dei Volumi '" + lVSET.NOME_TXG + "'", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;

                    }

                }

                
                return true;
            }
            catch (Exception lException)
            {
                theErrorMessage = new ErrorMessage(lException);
                return false;
            }
        }

    }
}
