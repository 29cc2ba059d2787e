//------------------------------------------------------------------------------
// 
//     Classe RSCE
//     Contiene l'implementazione dell'entità RSCE   
// 
// - NON MODIFICARE -     
//      
//     Contenuto autogenerato il 05/02/2026 16.17.54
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
	/// La classe RSCE implementa l'entità RSCE.
	/// </summary>
	/// <remarks>
	/// Apparecchiature riservate.
	/// </remarks>
	[TableBinding("MDL_BMS_RSCE")]
	[ModelNumber("MSTMDL-PRJ-ERP-BMS-RSCE")]
	public class RSCE : BoundEntity
	{
		/// <summary>
		/// Id Apparecchiatura disponibile per la Configurazione della Sala
		/// </summary>
		[FieldBinding("IDRCRE___UID", null, false, false, "Id Apparecchiatura disponibile per la Configurazione della Sala")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RCRE))]
		[PartNumber("HN6376HD")]
		public string IDRCRE_UID;

		/// <summary>
		/// Id Reservation
		/// </summary>
		[FieldBinding("IDRSRV___UID", null, false, false, "Id Reservation")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RSRV))]
		[PartNumber("HN5376HD")]
		public string IDRSRV_UID;

		/// <summary>
		/// Id Servizio Riservato
		/// </summary>
		[FieldBinding("IDRSCS___UID", null, false, false, "Id Servizio Riservato")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(RSCS))]
		[PartNumber("KN6376HD")]
		public string IDRSCS_UID;

		/// <summary>
		/// Note
		/// </summary>
		[FieldBinding("NOTE_____TXX", null, true, true, "Note")]
		[FieldRuleString("TXX", false)]
		[PartNumber("JN9376HD")]
		public string NOTE_TXX;

		/// <summary>
		/// Builds a one-line text for this RSCE: the reservation number from RSRV, then the TEQP
		/// and CEQP names reached through RCRE and REQP. All five reads use theSqlTransaction. Any
		/// failure returns false with theSummaryText null and the reason in theErrorMessage.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Starts from an empty string so that the appends below build the whole text.
				theSummaryText = "";

				RSRV iRSRV = new RSRV();
				iRSRV.ID_RGD = this.IDRSRV_UID;
				if (!iRSRV.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				RCRE iRCRE = new RCRE();
				iRCRE.ID_RGD = this.IDRCRE_UID;
				if (!iRCRE.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// The chain is IDRCRE_UID to RCRE, RCRE.IDREQP_UID to REQP, REQP.IDTEQP_UID to
				// TEQP, and TEQP.IDCEQP_UID to CEQP. Each read needs a field loaded by the one
				// before it, so this order cannot be changed.
				REQP iREQP = new REQP();
				iREQP.ID_RGD = iRCRE.IDREQP_UID;
				if (!iREQP.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				TEQP iTEQP = new TEQP();
				iTEQP.ID_RGD = iREQP.IDTEQP_UID;
				if (!iTEQP.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				CEQP iCEQP = new CEQP();
				iCEQP.ID_RGD = iTEQP.IDCEQP_UID;
				if (!iCEQP.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				long iNumeroReservation = iRSRV.NUMERO_ING;
				
				// The "000000" format pads to at least six digits, so NUMERO_ING 42 gives "000042"
				// while 1234567 stays "1234567". With TEQP name X and CEQP name Y the result is
				// "Reservation N. 000042 - Apparecchiatura 'X' di Classe 'Y'".
				theSummaryText += "Reservation N. " + iNumeroReservation.ToString("000000");
				theSummaryText += " - Apparecchiatura '" + iTEQP.NOME_TXG + "' di Classe '" + iCEQP.NOME_TXG + "'";	
				
				return true;
			}
			catch (Exception innerException)
			{
				theErrorMessage = new ErrorMessage(innerException);
				// The out string must be assigned on the failure path too; null here marks that no
				// summary was built.
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Runs after a new RSCE is stored, and acts only when IDRSCS_UID is null. It then creates
		/// one RSCS linked to this RSCE for each row that GETSERVIZIDISPONCONFIGURBYRSCE returns
		/// for the reservation's RCNF, this record's REQP and the RSRV. It returns false with the
		/// reason on the first failure.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				// An out parameter must be assigned on every path. When IDRSCS_UID is set, nothing
				// below assigns it, so success then reports a null message.
				theErrorMessage = null;

				// RSCS.OnAfterCreate creates RSCE records with IDRSCS_UID filled, and this hook
				// creates RSCS records with IDRSCE_UID filled. Each hook skips its creation branch
				// when that link is already set, which keeps the two hooks from creating each
				// other in a loop.
				if (IDRSCS_UID == null)
				{
					RCRE iRCRE = new RCRE();
					iRCRE.ID_RGD = this.IDRCRE_UID;
					if (!iRCRE.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					REQP iREQP = new REQP();
					iREQP.ID_RGD = iRCRE.IDREQP_UID;
					if (!iREQP.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// The RCNF is reached through the RSRV's IDRCNF_UID rather than through RCRE
					// or REQP.
					RSRV iRSRV = new RSRV();
					iRSRV.ID_RGD = this.IDRSRV_UID;
					if (!iRSRV.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					RCNF iRCNF = new RCNF();
					iRCNF.ID_RGD = iRSRV.IDRCNF_UID;
					if (!iRCNF.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					
					DataTable iDataTableSerDispConfBYRSCE = null;
					GETSERVIZIDISPONCONFIGURBYRSCE iGETSERVIZIDISPONCONFIGURBYRSCE = new GETSERVIZIDISPONCONFIGURBYRSCE();  
					iGETSERVIZIDISPONCONFIGURBYRSCE.INPUT_ID_CONFIGURAZIONE.Value = iRCNF.ID_RGD;
					iGETSERVIZIDISPONCONFIGURBYRSCE.INPUT_ID_APPARECCH_SALA.Value = iREQP.ID_RGD;
					iGETSERVIZIDISPONCONFIGURBYRSCE.INPUT_ID_RESERVATION.Value = iRSRV.ID_RGD;
					if (!SqlServerDriver.ReadCustomTable(iGETSERVIZIDISPONCONFIGURBYRSCE, theSqlTransaction, out iDataTableSerDispConfBYRSCE, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// With zero rows nothing is created and the hook still returns true.
					if (iDataTableSerDispConfBYRSCE.Rows.Count > 0)
					{				
						foreach (DataRow irow in iDataTableSerDispConfBYRSCE.Rows)
						{
							string iIDServizioDisponibileConfigurazione = irow["ID_RCRS"].ToString();

							RSCS iRSCS = new RSCS();

							iRSCS.ID_RGD = null;
							// Each RSCS created here gets QUANTITA_ING 1, no note, and the same
							// RSRV. It points back to this RSCE through IDRSCE_UID, which makes
							// its own after-create hook skip creating another RSCE.
							iRSCS.QUANTITA_ING = 1;
							iRSCS.NOTE_TXX = null;
							iRSCS.IDRSRV_UID = iRSRV.ID_RGD;
							iRSCS.IDRCRS_UID = iIDServizioDisponibileConfigurazione;
							iRSCS.IDRSCE_UID = this.ID_RGD;
							// Any result other than Success stops the loop at that row. RSCS
							// records created in earlier iterations are not removed here.
							if (iRSCS.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
					}			
				}

				return true;
			}
			catch (Exception innerException)
			{
				theErrorMessage = new ErrorMessage(innerException);
				// On failure the reload flag is cleared together with setting the error.
				theNeedReload = false;
				return false;
			}
		}

		/// <summary>
		/// Runs before this RSCE is deleted. It removes the RSCS records tied to it by a
		/// ParentReference on IDRSCE___UID, in the same transaction. It returns false with the
		/// reason when that delete fails.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				RSCS iRSCS = new RSCS();
				if (!iRSCS.Delete(theSqlTransaction, new ParentReference(this, "IDRSCE___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return true;
			}
			catch (Exception innerException)
			{
				theErrorMessage = new ErrorMessage(innerException);
				return false;
			}
		}
	}
	
}
