using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
	/// <summary>
	/// Oggetto di binding per la gestione delle scelte delle votazioni
	/// </summary>
	/// 
	[TableBinding("MDL_ORG_VTSC", false, true, false)]

	[ModelNumber("MSTMDL-PRJ-ERP-ORG-VTSC")]
	public class VTSC : BoundEntity
	{
		/// <summary>
		/// Id Votazione del Punto Ordine del Giorno
		/// </summary>
		/// 
		[FieldBinding("IDVTZN___UID", null, false, false, "Id Votazione del Punto Ordine del Giorno")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(VTZN))]
        [PartNumber("WN0386ZD")]
		public string IDVTZN_UID;

		/// <summary>
		/// Id Scelta del Punto Ordine del Giorno
		/// </summary>
		/// 
		[FieldBinding("IDPSCL___UID", null, false, false, "Id Scelta del Punto Ordine del Giorno")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(PSCL))]
		[PartNumber("WN1386ZD")]
		public string IDPSCL_UID;

		/// <summary>
		/// Numero dei Votanti la Scelta
		/// </summary>
		/// 
		[FieldBinding("NVOTANTI_NMC", null, true, false, "Numero dei Votanti la Scelta")]
		[FieldRuleNumeric(0, 999999999999, 3, 0)]
        [PartNumber("AN4396AD")]
		public decimal NVOTANTI_NMC = 0.000000m;

		/// <summary>
		/// Numero dei Voti espressi per la Scelta
		/// </summary>
		/// 
		[FieldBinding("NVOTI____NMC", null, true, false, "Numero dei Voti espressi per la Scelta")]
		[FieldRuleNumeric(0, 999999999999, 3, 0)]
		[PartNumber("AN6396AD")]
		public decimal NVOTI_NMC = 0.000000m;

		/// <summary>
		/// Chiamata prima di effettuare la creazione di un oggetto
		/// </summary>
		/// <param name="theSqlTransaction">Transazione Sql</param>
		/// <param name="theErrorMessage">Oggetto Errore</param>
		/// <returns>Vero o falso/returns>
		/// 
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                // The parent vote is read inside the same transaction, so a vote closed earlier in
                // this transaction is also seen as closed.
                VTZN theVTZN = new VTZN { ID_RGD = IDVTZN_UID };
				if (!theVTZN.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Any end date, even one in the future, counts as closed, and a result for a
				// choice is then refused.
				if (theVTZN.DATAFINE_DTC.HasValue)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile creare il risultato per la Scelta perché la Votazione è chiusa.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					// A closed vote returns false directly without reaching the base check.
					return false;
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
            catch (System.Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);

				return false;
			}
		}

		/// <summary>
		/// Chiamata prima di salvare le modifiche
		/// </summary>
		/// <param name="theSqlTransaction">Transazione Sql</param>
		/// <param name="theErrorMessage">Oggetto Errore</param>
		/// <returns>Vero o falso/returns>
		/// 
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                // The stored copy is reloaded by ID_RGD so the choice can be compared with the
                // value about to be saved.
                VTSC theVTSC = new VTSC { ID_RGD = ID_RGD};
				if (!theVTSC.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// The comparison ignores case, so "ABC" and "abc" count as the same choice; a null
				// choice on either side throws and is reported through the catch.
				if (theVTSC.IDPSCL_UID.ToLower() != IDPSCL_UID.ToLower())
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile modificare una Votazione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);

					return false;
				}

				// The base update check is never called here; a valid update returns true without
				// it, and the vote counts may still change.
				return true;
			}
			catch (System.Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);

				return false;
			}
		}


	}

}
