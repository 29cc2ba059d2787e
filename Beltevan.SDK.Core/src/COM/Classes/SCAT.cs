/*
 * Models a record bound to table MDL_COM_SCAT that belongs to a category (CATE) and has a code and
 * a name. GetSummary reads the parent category so its code can be shown in brackets before the
 * record's own code and name.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	// Implementation of the representative class for "/SdkTest/COM/SCAT".

	[TableBinding("MDL_COM_SCAT", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-SCAT")]
	public class SCAT : BoundEntity
	{
		[FieldBinding("IDCATE___UID", null, false, true, "Id Categoria Catalogo")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CATE))]
		[PartNumber("DN4376MD")]
		public string IDCATE_UID;

		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, true)]
		[PartNumber("DN2376MD")]
		public string CODICE_TXC;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("DN3376MD")]
		public string NOME_TXG;

		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{

				CATE cate = new CATE();
				cate.ID_RGD = IDCATE_UID;

				if (!cate.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// No part is skipped when null, because concatenation turns nulls into empty
				// strings; a missing category code gives "[] C1 - Name".
				theSummaryText = "[" + cate.CODICE_TXC + "] " + CODICE_TXC + " - " + NOME_TXG;

				theErrorMessage = null;
				return true;

			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSummaryText = null;
				return false;
			}

		}

	}
}
