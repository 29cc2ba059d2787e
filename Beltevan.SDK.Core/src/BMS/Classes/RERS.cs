//------------------------------------------------------------------------------
// 
//     Classe RERS
//     Contiene l'implementazione dell'entità RERS   
// 
// - NON MODIFICARE -     
//      
//     Contenuto autogenerato il 09/02/2026 11.35.39
// 
//     Template personalizzato aggiornato il 26/02/2024
// 
// SDK Versione 7.40.100.0
// 
//------------------------------------------------------------------------------
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.BMS.Queries;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
	/// <summary>
	/// La classe RERS implementa l'entità RERS.
	/// </summary>
	[TableBinding("MDL_BMS_RERS")]
	[ModelNumber("MSTMDL-PRJ-ERP-BMS-RERS")]
	public class RERS : BoundEntity
	{
		/// <summary>
		/// Id Apparecchiatura disponibile per la Configurazione della Sala
		/// </summary>
		[FieldBinding("IDREQP___UID", null, false, false, "Id Apparecchiatura disponibile per la Configurazione della Sala")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(REQP))]
		[PartNumber("SN9376GD")]
		public string IDREQP_UID;

		/// <summary>
		/// Id Servizio disponibile per la Configurazione della Sala
		/// </summary>
		[FieldBinding("IDRSER___UID", null, false, true, "Id Servizio disponibile per la Configurazione della Sala")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RSER))]
		[PartNumber("TN0376GD")]
		public string IDRSER_UID;
	
		/// <summary>
		/// Checks a new RERS before it is stored. It loads the REQP and RSER rows this record
		/// points at and requires both to have the same IDROOM_UID. It then rejects the create when
		/// GETVINCOLIDUPLICATI_RSRE_RERS reports an existing link for that room, REQP and RSER. It
		/// returns true to allow the create, or false with theErrorMessage set.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The REQP and RSER rows give the IDROOM_UID values for the room comparison. The
				// TEQP and TSER rows reached through them give only the NOME_TXG names quoted in
				// the messages. A failed read is rethrown, so the catch below turns it into a
				// false result.
				REQP iREQP = new REQP();
				iREQP.ID_RGD = this.IDREQP_UID;
				if (!iREQP.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				TEQP iTEQP = new TEQP();
				iTEQP.ID_RGD = iREQP.IDTEQP_UID;
				if (!iTEQP.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				RSER iRSER = new RSER();
				iRSER.ID_RGD = this.IDRSER_UID;
				if (!iRSER.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				TSER iTSER = new TSER();
				iTSER.ID_RGD = iRSER.IDTSER_UID;
				if (!iTSER.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Room ids are compared after ToLower, so "ab12" and "AB12" count as the same
				// room. A null IDROOM_UID on either side throws here and ends in the catch as a
				// false result.
				if (iREQP.IDROOM_UID.ToLower() == iRSER.IDROOM_UID.ToLower())
				{
					// The query gets the shared room id together with both of this record's ids,
					// all within theSqlTransaction.
					DataTable iDataTableVDupRRSE = null;
					GETVINCOLIDUPLICATI_RSRE_RERS iGETVINCOLIDUPLICATI_RSRE_RERS = new GETVINCOLIDUPLICATI_RSRE_RERS();
					iGETVINCOLIDUPLICATI_RSRE_RERS.INPUT_ID_SALA.Value = iREQP.IDROOM_UID;
					iGETVINCOLIDUPLICATI_RSRE_RERS.INPUT_ID_APPARECCHIATURA.Value = this.IDREQP_UID;
					iGETVINCOLIDUPLICATI_RSRE_RERS.INPUT_ID_SERVIZIO.Value = this.IDRSER_UID;
					if (!SqlServerDriver.ReadCustomTable(iGETVINCOLIDUPLICATI_RSRE_RERS, theSqlTransaction, out iDataTableVDupRRSE, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// Only the first returned row is examined. An empty result means no existing
					// link, and the create is allowed.
					if (iDataTableVDupRRSE.Rows.Count > 0)
					{
						// A DBNull column value becomes an empty string through ToString, so a
						// null ID_RERS or ID_RSRE reads as "" and counts as no existing link.
						string iIDVincoloRER = iDataTableVDupRRSE.Rows[0]["ID_RERS"].ToString();
						string iIDVincoloRSE = iDataTableVDupRRSE.Rows[0]["ID_RSRE"].ToString();

						string iMessageText = ""; 
						// ID_RERS is tested before ID_RSRE, so when both are filled the message
						// names the TEQP side first. When both are empty the create still goes
						// ahead even though a row came back.
						if (iIDVincoloRER != null && iIDVincoloRER != "")
						{
							iMessageText = iMessageText + "Attenzione! Impossibile procedere alla creazione del Vincolo poiché ne esiste già uno della stessa tipologia." + System.Environment.NewLine;
							iMessageText = iMessageText + "L'Apparecchiatura '" + iTEQP.NOME_TXG + "' prevede già un vincolo con il Servizio '" + iTSER.NOME_TXG + "'";
							theErrorMessage = new ErrorMessage(iMessageText);
							return false;
						}
						else if (iIDVincoloRSE != null && iIDVincoloRSE != "")
						{
							iMessageText = iMessageText + "Attenzione! Impossibile procedere alla creazione del Vincolo poiché ne esiste già uno della stessa tipologia." + System.Environment.NewLine;
							iMessageText = iMessageText + "Il Servizio '" + iTSER.NOME_TXG + "' prevede già un vincolo con l'Apparecchiatura '" + iTEQP.NOME_TXG + "'";
							theErrorMessage = new ErrorMessage(iMessageText);
							return false;
						}
					}
				}
				else
				{
					// This is reached when the REQP and the RSER belong to different rooms. This
					// direct return, like the two above, bypasses the catch and keeps the plain
					// message text.
					theErrorMessage = new ErrorMessage("Attenzione! Sono state rilevate due diverse Configurazioni per la Sala tra l'Apparecchiatura ed il Servizio disponibili");
					return false;
				}

				return true;
			}
			catch (Exception innerException)
			{
				// Any exception is wrapped into theErrorMessage, including the rethrown read and
				// query failures and a null room id. Callers therefore only ever see a false
				// result, never an exception.
				theErrorMessage = new ErrorMessage(innerException);
				return false;
			}
		}
	}
	
}
