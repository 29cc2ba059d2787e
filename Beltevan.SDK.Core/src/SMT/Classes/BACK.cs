/*
 * Describes one row of SYS_SMT_BACK, which pairs an SMTP server (IDSMTP_UID) with a backup SMTP
 * server (IDSMTPBK_UID) and stores an ordinal and a retry level. UIGetListaSMTPBackup reads the
 * primary server, runs the LISTSMTPBACKUP query with its id, and turns each returned row into an
 * id/name pair. If the backup id already stored on this record is not among those rows, it reads
 * that server and appends it to the list. Failures become a false return with an ErrorMessage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SMT.Queries;

namespace Beltevan.SDK.Core.Modules.SMT.Classes
{
	[TableBinding("SYS_SMT_BACK")]
	[ModelNumber("MSTSYS-PRJ-ERP-SMT-BACK")]
	public class BACK : BoundEntity
	{
		[FieldBinding("ORDINALE_ING", null, true, true, "Ordinale")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("FN3366SD")]
		public long ORDINALE_ING;

		[FieldBinding("RETLEVEL_ING", null, true, true, "Retry Level")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("FN4366SD")]
		public long RETLEVEL_ING;

		[FieldBinding("IDSMTP___UID", null, false, false, "Id SMTP Server")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(SMTP))]
		[PartNumber("FN5366SD")]
		public string IDSMTP_UID;

		[FieldBinding("IDSMTPBK_UID", null, false, true, "Id SMTP Server di Backup")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(SMTP))]
		[PartNumber("FN6366SD")]
		public string IDSMTPBK_UID;


		/// <summary>
		/// theCustomData and theParentKeys are not read, and theDefaultValue is always null. When
		/// IDSMTP_UID is null the method returns true with an empty list.
		/// </summary>
		public bool UIGetListaSMTPBackup(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaSMTPBackup, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaSMTPBackup = new List<KeyValuePair<object, string>>();

				SMTP smtpcurrent = null;
				if (this.IDSMTP_UID != null)
				{
					smtpcurrent = new SMTP();
					smtpcurrent.ID_RGD = this.IDSMTP_UID;
					// A failed read throws, and the catch below turns it into a false return.
					if (!smtpcurrent.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				}

				if (smtpcurrent != null)
				{
					DataTable tb;
					LISTSMTPBACKUP q = new LISTSMTPBACKUP();
					q.INPUT_ID_SMTP_PADRE.Value = smtpcurrent.ID_RGD;
					if (!SqlServerDriver.ReadCustomTable(q, out tb, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					bool bytrovatofinora = false;
					foreach (DataRow riga in tb.Rows)
					{
						SMTP smtprow = new SMTP();
						smtprow.LoadFromDataRow(riga);
						// Key is the server id and the value is its NOME_TXG.
						theListaSMTPBackup.Add(new KeyValuePair<object, string>(smtprow.ID_RGD, smtprow.NOME_TXG));
						// Comparison lowercases both ids, so the ids "AB" and "ab" count as the
						// same server.
						if ((this.IDSMTPBK_UID != null) && (this.IDSMTPBK_UID.ToLower() == smtprow.ID_RGD.ToLower()))
						{
							bytrovatofinora = true;
						}
					}

					// Appends the stored backup at the end so the current value still shows up.
					// For example, query rows A and B with stored backup C give the list A, B, C.
					if ((this.IDSMTPBK_UID != null) && (bytrovatofinora == false))
					{
						SMTP smtprow = new SMTP();
						smtprow.ID_RGD = this.IDSMTPBK_UID;
						if (!smtprow.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
						theListaSMTPBackup.Add(new KeyValuePair<object, string>(smtprow.ID_RGD, smtprow.NOME_TXG));
					}

				}

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				// On failure the caller gets a null list rather than a partly filled one.
				theListaSMTPBackup = null;
				theDefaultValue = null;
				return false;
			}
		}
	}
}
