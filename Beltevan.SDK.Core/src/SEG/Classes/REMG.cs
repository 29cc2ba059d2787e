/*
 * Stores an emergency register record: its subject, the emergency start and end dates, the first
 * and last protocol numbers and dates, and the start and end of its reconciliation. Validate
 * rejects a record without a reconciliation end date while another stored record also lacks one.
 * TerminaRiconcilio closes a reconciliation by writing the server date as that end date. Once the
 * end date is set, Validate skips that check for the record.
 */
using System;
using System.Data;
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
	[TableBinding("MDL_SEG_REMG", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-SEG-REMG")]
	public class REMG : BoundEntity
	{

		[FieldBinding("IDREGCAR_UID", null, true, true, "Id FPTR Registro Cartaceo")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(FPTR))]
		[PartNumber("AN6396CD")]
		public string IDREGCAR_UID;

		[FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("ZN7396BD")]
		public string OGGETTO_TXG;

		[FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio Emergenza")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("ZN8396BD")]
		public DateTime? DATAINIZ_DTC;

		[FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine Emergenza")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("ZN9396BD")]
		public DateTime? DATAFINE_DTC;

		[FieldBinding("DTINIRIC_DTR", "GETDATE()", false, false, "Data Inizio Riconcilio")]
		[FieldRuleDate("DTR", true, 0L)]
		[PartNumber("AN0396CD")]
		public DateTime? DTINIRIC_DTR;

		[FieldBinding("NUMPRINI_ING", null, true, false, "Numero Protocollo Inizio")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("AN1396CD")]
		public Int64 NUMPRINI_ING;

		[FieldBinding("NUMPRFIN_ING", null, true, false, "Numero Protocollo Fine")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("AN2396CD")]
		public Int64 NUMPRFIN_ING;

		[FieldBinding("DTPRINIZ_DTC", null, true, false, "Data Protocollo Inizio")]
		[FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
		[PartNumber("AN3396CD")]
		public DateTime? DTPRINIZ_DTC;

		[FieldBinding("DTPRFINE_DTC", null, true, false, "Data Protocollo Fine")]
		[FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
		[PartNumber("AN4396CD")]
		public DateTime? DTPRFINE_DTC;

		[FieldBinding("DTFINRIC_DTC", null, true, false, "Data Fine Riconcilio")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("AN5396CD")]
		public DateTime? DTFINRIC_DTC;

		/// <summary>
		/// A record that already has an end date skips the scan and goes straight to the base
		/// validation. Take two stored rows, one open with id "A" and one closed. Validating a new
		/// record with a null id fails because of "A", while validating "A" itself passes because
		/// its own row is skipped.
		/// </summary>
		public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (this.DTFINRIC_DTC == null)
				{
					DataTable aRegMergeTable = new DataTable();
					REMG aRMReader = new REMG();
					// Reads REMG rows into the table; a failed read is thrown as an exception so
					// the catch below reports it through theErrorMessage.
					if (!aRMReader.Read(new ParentReference(null, ""), aRegMergeTable, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					foreach (DataRow myRow in aRegMergeTable.Rows)
					{
						aRMReader = new REMG();
						aRMReader.LoadFromDataRow(myRow);

						// A new record, with no id yet, is checked against every row; a stored one
						// skips its own row, comparing ids without regard to case.
						if ((this.ID_RGD == null) || (this.ID_RGD != null && this.ID_RGD.ToLower() != aRMReader.ID_RGD.ToLower()))
						{
							if (aRMReader.DTFINRIC_DTC == null)
							{
								theErrorMessage = new ErrorMessage("Non è possibile validare il Registro di Emergenza perché ne esiste già un'altro senza la Data di Fine Riconcilio.");
								return false;
							}
						}
					}
				}

				return base.Validate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Preconditions are checked in order, and each returns false with its own message. The
		/// record must already be stored, must not have an end date yet, and must have a start
		/// protocol number other than zero and a start protocol date.
		/// </summary>
		public bool TerminaRiconcilio(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				if (this.RequireCreate())
				{
					theErrorMessage = new ErrorMessage("Impossibile terminare il Riconcilio se il Registro non è stato ancora creato.");
					return false;
				}

				if (this.DTFINRIC_DTC != null)
				{
					theErrorMessage = new ErrorMessage("Impossibile terminare il Riconcilio perché esiste già una data di termine dello stesso.");
					return false;
				}

				if (this.NUMPRINI_ING == 0 || this.DTPRINIZ_DTC == null)
				{
					theErrorMessage = new ErrorMessage("Impossibile terminare il riconcilio perché non sono  stati inseriti protocolli riferiti a questo registro.");
					return false;
				}

				// When the caller passes a transaction it is used and left open; only a
				// transaction opened here is committed or rolled back here.
				SqlTransaction aSqlTransaction = theSqlTransaction != null ? theSqlTransaction : SqlServerDriver.GetTransaction();

				try
				{
					DateTime? aServerDate = null;

					if (!SqlServerDriver.GetServerDate(out aServerDate, aSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Once stored, this end date makes the record closed, so Validate on another
					// open record no longer counts this one against it.
					this.DTFINRIC_DTC = aServerDate;

					if (this.Update(aSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(aSqlTransaction);
					}
				}
				catch (Exception)
				{
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(aSqlTransaction);
					}

					// Rethrows the failure as it came; the outer catch turns it into the returned error.
					throw;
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
