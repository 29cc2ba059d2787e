/*
 * Binds MDL_PRI_SINV rows that record a message sent for an SOTT record: its type, recipient
 * email, creation date, model subject and message id. After a row with TIPO_ING equal to 1 is
 * created, OnAfterCreate reads the parent SOTT in the same transaction, stamps it with the
 * server's current date and a fixed MEZZO_TXG value, and updates it. Any other type leaves the
 * parent untouched.
 */
using System;
using System.Data.SqlClient;
using System.Web;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

// Descrizione:
// Questa classe incapsula l'accesso alla tabella [MDL_PRI_SINV]

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	[TableBinding("MDL_PRI_SINV")]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-SINV")]
	public class SINV : BoundEntity
	{
		// Campi
		[FieldBinding("IDSOTT___UID", null, false, false, "Id Sottoscrizione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(SOTT))]
		[PartNumber("UN4376FD")]
		public string IDSOTT_UID;

		[FieldBinding("TIPO_____ING", null, false, false, "Tipo di Invio del Messaggio")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("VN5376GD")]
		public long TIPO_ING;

		[FieldBinding("EMAILDES_EML", null, false, false, "Email del Destinatario del Messaggio")]
		[FieldRuleString("EML", true, null)]
		[PartNumber("UN6376FD")]
		public string EMAILDES_EML;

		[FieldBinding("DATAMESS_DTC", null, false, false, "Data di creazione del Messaggio")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		[PartNumber("UN5376FD")]
		public DateTime? DATAMESS_DTC;

		[FieldBinding("OGGMODEL_TXG", null, false, false, "Oggetto del Modello Privacy utilizzato per il Messaggio")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("UN8376FD")]
		public string OGGMODEL_TXG;

		[FieldBinding("IDMESS___UID", null, false, false, "Id Messaggio")]
		[FieldRuleString("UID", true, null)]
		[PartNumber("UN7376FD")]
		public string IDMESS_UID;

		// Event-handler
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Set up front so the success path, including the skip for other types, hands back
				// a null error.
				theErrorMessage = null;

				// Only type 1 touches the parent; a row with TIPO_ING 2, for example, returns true
				// without reading SOTT.
				if (TIPO_ING == 1)
				{
					SOTT miaSottoscrizione = new SOTT();
					miaSottoscrizione.ID_RGD = IDSOTT_UID;
					if (!miaSottoscrizione.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					DateTime? mioAdesso = null;
					// The date comes from the database server rather than the local clock, and
					// this call is not given the transaction.
					if (!SqlServerDriver.GetServerDate(out mioAdesso, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// Aggiorno la sottoscrizione 
					miaSottoscrizione.DATASOTT_DTC = mioAdesso;
					miaSottoscrizione.MEZZO_TXG = "EMAIL_BELTEVAN";
					// Any result other than UpdateResult.Success ends the handler with false.
					if (miaSottoscrizione.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}
	}
}
