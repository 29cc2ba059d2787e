/*
 * Links a TECN to a BRAN, one row per pair. Before a new row is created, OnBeforeCreate loads the
 * TESP rows returned for an empty parent reference. It compares each of them with the pair being
 * created and refuses the create with a LogicalViolation when the same pair is found.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Modules.HIS.Classes;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{

    /// <summary>
    /// Tecnico-Specializzazioni-Parametri
    /// </summary>
	[TableBinding("ERP_HIS_TESP", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TESP")]
	public class TESP : BoundEntity
    {
        #region Dati


        /// <summary>
		/// Id Tecnico
		/// </summary>
		[FieldBinding("IDTECN___UID", null, false, true, "Id Tecnico")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TECN))]
		[PartNumber("AN3396FD")]
		public string IDTECN_UID;

        /// <summary>
		/// Id Branca
		/// </summary>
		[FieldBinding("IDBRAN___UID", null, false, true, "Id Branca")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(BRAN))]
		[PartNumber("AN4396FD")]
		public string IDBRAN_UID;

        #endregion

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // This instance is used only to run the read. The rows land in vTecnicoTabella,
                // not in its fields.
                TESP vTESP = new TESP();
                System.Data.DataTable vTecnicoTabella = new DataTable();
                if (!vTESP.Read(new BoundEntity.ParentReference(null, null), vTecnicoTabella, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The check is a scan in memory, so its cost grows with the number of rows
                // returned.
                foreach (DataRow vRow in vTecnicoTabella.Rows)
                {
                    // A fresh instance for each row ensures no field value carries over from the
                    // previous row.
                    vTESP = new TESP();
                    vTESP.LoadFromDataRow(vRow);

                    // Both ids must match, and case is ignored through ToLower, so "ABC" and "abc"
                    // count as the same id. A null id on either side throws here and is turned
                    // into an error by the catch.
                    if (vTESP.IDBRAN_UID.ToLower() == this.IDBRAN_UID.ToLower() && vTESP.IDTECN_UID.ToLower() == this.IDTECN_UID.ToLower())
                    {
                        // Returned directly rather than thrown, so the caller gets the
                        // LogicalViolation type instead of an error built from an exception.
                        theErrorMessage = new ErrorMessage("Non si possono creare nuove associazioni tra Branche e Tecnici che già esistono.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }


                // Reached only when no row holds the same pair, which lets the create go ahead.
                return true;
            }
            catch (Exception vException)
            {
                theErrorMessage = new ErrorMessage(vException);
                return false;
            }
        }
    }
}
