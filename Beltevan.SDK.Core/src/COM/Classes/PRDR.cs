/*
 * Models a record bound to table MDL_COM_PRDR that belongs to a contact and carries a manual code,
 * an automatic numeric code and an active flag. Creates and updates first run
 * VerificaCodiceCliente, which refuses a manual code that the duplicate query reports as already
 * taken, and then defer to the base hooks. GetSummary reads the linked contact to build a display
 * name and prefixes it with whichever code is present. GetLastCodiceProduttoreInterno is a
 * separate lookup that returns the first value of its query and reads without a transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.COM.Queries;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	// Implementation of the representative class for "/SdkTest/COM/PRDR".

	[TableBinding("MDL_COM_PRDR", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-PRDR")]
	public class PRDR : BoundEntity
	{
		[FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(Modules.SEG.Classes.CONT))]
		[PartNumber("YN9376LD")]
		public string IDCONT_UID;

		[FieldBinding("CODMAN___TXC", null, true, true, "Codice Manuale")]
		[FieldRuleString(0, 50, null, false)]
		[PartNumber("YN7376LD")]
		public string CODMAN_TXC;

		[FieldBinding("CODAUT___ING", null, true, false, "Codice Automatico")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("YN8376LD")]
		public long CODAUT_ING;

		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{

				theSummaryText = "";

				// The contact is read inside the caller's transaction; if it cannot be read the
				// summary fails and returns null.
				Modules.SEG.Classes.CONT cont = new Modules.SEG.Classes.CONT();
				cont.ID_RGD = IDCONT_UID;

				if (!cont.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// Contacts of type A show the company name; others show surname, optional title
				// and first name, e.g. "Surname Title Name" or "Surname Name".
				if (cont.TIPO_TXC == "A")
				{
					theSummaryText += cont.AZNDNOME_DNM;
				}
				else
				{
					if (cont.PERSTITL_TXG != null && cont.PERSTITL_TXG != "")
					{
						theSummaryText += cont.PERSCOGN_COG + " " + cont.PERSTITL_TXG + " " + cont.PERSNOME_NOM;
					}
					else
					{
						theSummaryText += cont.PERSCOGN_COG + " " + cont.PERSNOME_NOM;
					}
				}

				// A non-null manual code takes precedence, even an empty one; the automatic code
				// is used only when the manual one is null and the automatic one is positive, e.g.
				// "42 - Surname Name".
				if (CODMAN_TXC != null)
				{
					theSummaryText = CODMAN_TXC + " - " + theSummaryText;
				}

				if (CODMAN_TXC == null && CODAUT_ING > 0L)
				{
					theSummaryText = CODAUT_ING.ToString() + " - " + theSummaryText;
				}

				return true;

			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSummaryText = null;
				return false;
			}
			
		}

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{

				if (!VerificaCodiceCliente(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);

			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{

				if (!VerificaCodiceCliente(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);

			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		private bool VerificaCodiceCliente(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{

				theErrorMessage = null;

				// Null or empty manual codes skip the check entirely, so any number of records may
				// leave the code blank.
				if (CODMAN_TXC != null && CODMAN_TXC != "")
				{

					string idProduttore = null;

					// A new record has no stored ID yet, so a fresh GUID is sent; an update sends
					// its own ID_RGD alongside the code.
					if (RequireCreate()) 
					{
						idProduttore = Guid.NewGuid().ToString();
					}
					else
					{
						idProduttore = ID_RGD;
					}

					GETCODICEPRODUTTORE query = new GETCODICEPRODUTTORE();
					query.INPUT_CODICE_PRODUTTORE.Value = CODMAN_TXC;
					query.INPUT_ID_PRODUTTORE.Value = idProduttore;

					DataTable dtResult = null;
					if (!SqlServerDriver.ReadCustomTable(query, theSqlTransaction, out dtResult, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Any returned row counts as a clash and is reported as a message with false
					// rather than as an exception.
					if (dtResult.Rows.Count > 0)
					{
						theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Cliente che si vuole inserire è già utilizzato da un altro Produttore. Si prega di utilizzare un nuovo Codice Cliente.");
						return false;
					}

				}

				return true;

			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		public bool GetLastCodiceProduttoreInterno(out long theLastCodiceProduttoreInterno, out ErrorMessage theErrorMessage)
		{
			try
			{

				GETLASTCODICEPRODUTTOREINTERNO query = new GETLASTCODICEPRODUTTOREINTERNO();

				DataTable dtResult = null;
				if (!SqlServerDriver.ReadCustomTable(query, out dtResult, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// A missing row or a value that is not a long throws and ends in false with 0.
				theLastCodiceProduttoreInterno = (long)dtResult.Rows[0][0];

				return true;

			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theLastCodiceProduttoreInterno = 0;
				return false;
			}
		}

		/// <summary>
		/// New instances start active.
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", true)]
		[PartNumber("YN6376LD")]
		public bool ATTIVO_SNG = true;
	}
}
