/*
 * Stores web data attached to a contact, with its type and text, and records when it was verified
 * and with what transaction data. Verify reads the server date, writes it onto this record
 * together with the given transaction data, and updates the record. It uses the overloads that
 * take no transaction from the caller.
 */
using System;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
	[TableBinding("MDL_SEG_WEBD", false, true, true)]
	[ModelNumber("MSTMDL-PRJ-ERP-SEG-WEBD")]
	public class WEBD : BoundEntity
	{

		[FieldBinding("IDCONT___UID", null, false, false, "Id Contatto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("MN4376MD")]
		public string IDCONT_UID;

		[FieldBinding("TIPO_____TXG", null, false, false, "Tipo dato web")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("MN2376MD")]
		public string TIPO_TXG;

		[FieldBinding("WEBDATA__TXX", null, false, false, "Dati registrazione")]
		[FieldRuleString("TXX", true, null)]
		[PartNumber("RN4376MD")]
		public string WEBDATA_TXX;

		[FieldBinding("DATAVERI_DTC", null, true, true, "Data verifica")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("MN5376MD")]
		public DateTime? DATAVERI_DTC;

		[FieldBinding("DATITRAN_TXX", null, true, true, "Dati transazione di verifica")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("MN6376MD")]
		public string DATITRAN_TXX;

		/// <summary>
		/// If the server date cannot be read, the fields stay as they were and false is returned.
		/// If the Update does not succeed, the new date and transaction data remain set on this
		/// object and false is returned with the update's error.
		/// </summary>
		public bool Verify(string theTransactionData, out ErrorMessage theErrorMessage)
		{
			try
			{
				DateTime? aServerDate = null;

				if (!SqlServerDriver.GetServerDate(out aServerDate, out theErrorMessage))
				{
					return false;
				}

				this.DATAVERI_DTC = aServerDate;
				this.DATITRAN_TXX = theTransactionData;

				if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
				{
					return false;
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
