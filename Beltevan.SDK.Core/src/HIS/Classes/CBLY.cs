/*
 * Binds ERP_HIS_CBLY rows, each pairing a DEVI parent with a BRAN parent through two required UID
 * fields, and blocks creating a pair already stored. The check runs before creation inside the
 * caller's transaction. It loads every row read from the table and compares both ids with this
 * instance's ids.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
	[TableBinding("ERP_HIS_CBLY", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-CBLY")]
	public class CBLY : BoundEntity
	{

		[FieldBinding("IDDEVI___UID", null, false, true, "Id Device")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(DEVI))]
		[PartNumber("BN2396FD")]
		public string IDDEVI_UID;
		[FieldBinding("IDBRAN___UID", null, false, true, "Id Branca")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(BRAN))]
		[PartNumber("BN3396FD")]
		public string IDBRAN_UID;
		
		/// <summary>
		/// Returns false with a LogicalViolation message on the first matching pair. A failed Read
		/// is thrown, so the catch reports it as a false result with the wrapped error.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				CBLY theBRTP = new CBLY();
				DataTable theResults = new DataTable();
				if (!theBRTP.Read(new ParentReference(null, null), theResults, theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				
				foreach (DataRow theRow in theResults.Rows)
				{
					theBRTP = new CBLY();
					theBRTP.LoadFromDataRow(theRow);
					// The comparison ignores case: "Dev1" matches "dev1". A null id in a stored
					// row or in this instance throws, and the catch returns false.
					if (theBRTP.IDBRAN_UID.ToLower() == this.IDBRAN_UID.ToLower() && theBRTP.IDDEVI_UID.ToLower() == this.IDDEVI_UID.ToLower())
                    {
						theErrorMessage = new ErrorMessage("Non si possono creare nuove associazioni tra Branche e Device che già esistono.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return false;
                    }
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
	}
}
