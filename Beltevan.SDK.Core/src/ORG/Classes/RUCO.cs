using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
	/// <summary>
	/// Oggetto di binding per i ruoli delle commissioni
	/// </summary>
	/// 
	[TableBinding("MDL_ORG_RUCO", false, true, false)]

	[ModelNumber("MSTMDL-PRJ-ERP-ORG-RUCO")]
	[UniqueConstraint("FN5396CD", "Vincolo univoco tra Commissione e Ruolo CMS")]
	public class RUCO : BoundEntity
	{
		/// <summary>
		/// Id Commissione
		/// </summary>
		/// 
		[FieldBinding("IDCOMM___UID", null, false, false, "Id Commissione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(COMM))]
        [FieldUniqueConstraint("FN5396CD")]
        [PartNumber("FN3396CD")]
		public string IDCOMM_UID;

		/// <summary>
		/// Id Ruolo CMS
		/// </summary>
		/// 
		[FieldBinding("IDRUOL___UID", null, false, true, "Id Ruolo CMS")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RUOL))]
		[FieldUniqueConstraint("FN5396CD")]
		[PartNumber("FN4396CD")]
		public string IDRUOL_UID;

		/// <summary>
		/// Ottiene la stringa summary dell'oggetto
		/// </summary>
		/// <param name="theSqlTransaction">Transazione sql</param>
		/// <param name="theSummaryText">Testo di riepilogo</param>
		/// <param name="theErrorMessage">Oggetto Errore</param>
		/// <returns>Vero o Falso</returns>
		/// 
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theSummaryText = "";


				// The commission is read inside the caller's transaction, so the summary sees rows
				// not yet committed; a failed read is turned into an exception and handled by the
				// catch below.
				COMM comm = new COMM { ID_RGD = IDCOMM_UID };
				if (!comm.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}


				// The CMS role is read the same way; if either read fails, no partial summary is
				// produced.
				RUOL ruol = new RUOL { ID_RGD = IDRUOL_UID };
				if (!ruol.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}


				theSummaryText += "Commissione: " + comm.NOME_TXG + " - Ruolo: " + ruol.NOME_TXG;

				return true;
			}
			catch (System.Exception theException)
			{
				// Every failure ends here: the summary is set to null rather than left empty, and
				// false is returned instead of throwing.
				theErrorMessage = new ErrorMessage(theException);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Chiamata prima di effettuare la cancellazione
		/// </summary>
		/// <param name="theSqlTransaction">Transazione Sql</param>
		/// <param name="theCausal">Eventuale causale di cancellazione</param>
		/// <param name="theErrorMessage">Oggetto Errore</param>
		/// <returns>Vero o Falso</returns>
		/// <remarks>
		/// Gestisco i messaggi di cancellazione.
		/// </remarks>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
                //Gestisco la delete delle funzione
                RUFU theRufu = new RUFU();

                // Linked functions are deleted first, matched on IDRUCO___UID against this role,
                // so no function rows are left pointing at a role that no longer exists.
                if (!theRufu.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDRUCO___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}				

				// The base check runs only after the child rows are gone; if it returns false, the
				// child deletes stay inside the same transaction.
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (System.Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);

				return false;
			}
		}
	}

}
