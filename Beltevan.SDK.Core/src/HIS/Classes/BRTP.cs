/*
 * Binds ERP_HIS_BRTP rows, each pairing a BRAN parent with a TPRS parent through two required UID
 * fields, and refuses to create a pair that already exists. Before creation it reads rows of this
 * same table inside the caller's transaction. It loads each row into a fresh instance and compares
 * both ids with the ones being created.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
	[TableBinding("ERP_HIS_BRTP", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-BRTP")]
	public class BRTP : BoundEntity
	{

		[FieldBinding("IDBRAN___UID", null, false, true, "Id Branca")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(BRAN))]
		[PartNumber("ZN1396ED")]
		public string IDBRAN_UID;
		[FieldBinding("IDTPRS___UID", null, false, true, "Id Tipo Prestazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TPRS))]
		[PartNumber("ZN2396ED")]
		public string IDTPRS_UID;

		/// <summary>
		/// Returns false with a LogicalViolation message at the first matching row. A failed Read
		/// is rethrown as an exception, so the catch below turns it into the false result with its
		/// error.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				BRTP theBRTP = new BRTP();
				DataTable theResults = new DataTable();
				if (!theBRTP.Read(new ParentReference(null, null), theResults, theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				
				foreach (DataRow theRow in theResults.Rows)
				{
					theBRTP = new BRTP();
					theBRTP.LoadFromDataRow(theRow);
					// Both sides are lowercased, so "AB12" and "ab12" count as the same id. A null
					// id on either side throws, ending in the catch with false.
					if (theBRTP.IDBRAN_UID.ToLower() == this.IDBRAN_UID.ToLower() && theBRTP.IDTPRS_UID.ToLower() == this.IDTPRS_UID.ToLower())
                    {
						theErrorMessage = new ErrorMessage("Non si possono creare nuove associazioni tra Branche e Tipi Prestazione che già esistono.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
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
