//------------------------------------------------------------------------------
// 
//     Classe RSCS
//     Contiene l'implementazione dell'entità RSCS   
// 
// - NON MODIFICARE -     
//      
//     Contenuto autogenerato il 05/02/2026 16.17.01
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
	/// La classe RSCS implementa l'entità RSCS.
	/// </summary>
	/// <remarks>
	/// Servizi riservati.
	/// </remarks>
	[TableBinding("MDL_BMS_RSCS")]
	[ModelNumber("MSTMDL-PRJ-ERP-BMS-RSCS")]
	public class RSCS : BoundEntity
	{
		/// <summary>
		/// Id Servizio disponibile per la Configurazione della Sala
		/// </summary>
		[FieldBinding("IDRCRS___UID", null, false, false, "Id Servizio disponibile per la Configurazione della Sala")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RCRS))]
		[PartNumber("HN2376HD")]
		public string IDRCRS_UID;

		/// <summary>
		/// Id Reservation
		/// </summary>
		[FieldBinding("IDRSRV___UID", null, false, false, "Id Reservation")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RSRV))]
		[PartNumber("HN1376HD")]
		public string IDRSRV_UID;

		/// <summary>
		/// Id Apparecchiatura Riservata
		/// </summary>
		[FieldBinding("IDRSCE___UID", null, false, false, "Id Apparecchiatura Riservata")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(RSCE))]
		[PartNumber("KN7376HD")]
		public string IDRSCE_UID;

		/// <summary>
		/// Quantità
		/// </summary>
		[FieldBinding("QUANTITA_ING", null, true, true, "Quantità")]
		[FieldRuleNumeric("ING", 0.0)]
		[PartNumber("KN1376HD")]
		public long QUANTITA_ING;

		/// <summary>
		/// Note
		/// </summary>
		[FieldBinding("NOTE_____TXX", null, true, true, "Note")]
		[FieldRuleString("TXX", false)]
		[PartNumber("KN0376HD")]
		public string NOTE_TXX;

		/// <summary>
		/// Works the same way as RSCE.GetSummary but follows the service side. IDRCRS_UID leads to
		/// RCRS, RCRS.IDRSER_UID to RSER, RSER.IDTSER_UID to TSER, and TSER.IDCSER_UID to CSER.
		/// Each read needs the previous one's field. Any failure gives false and a null
		/// theSummaryText.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = "";

				RSRV iRSRV = new RSRV();
				iRSRV.ID_RGD = this.IDRSRV_UID;
				if (!iRSRV.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				RCRS iRCRS = new RCRS();
				iRCRS.ID_RGD = this.IDRCRS_UID;
				if (!iRCRS.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				RSER iRSER = new RSER();
				iRSER.ID_RGD = iRCRS.IDRSER_UID;
				if (!iRSER.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				TSER iTSER = new TSER();
				iTSER.ID_RGD = iRSER.IDTSER_UID;
				if (!iTSER.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				CSER iCSER = new CSER();
				iCSER.ID_RGD = iTSER.IDCSER_UID;
				if (!iCSER.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				long iNumeroReservation = iRSRV.NUMERO_ING;
				
				// For example, NUMERO_ING 7, TSER name A, CSER name B and QUANTITA_ING 3 give
				// "Reservation N. 000007 - Servizio 'A' di Classe 'B' (Riservato in quantità: 3)".
				theSummaryText += "Reservation N. " + iNumeroReservation.ToString("000000");
				theSummaryText += " - Servizio '" + iTSER.NOME_TXG + "' di Classe '" + iCSER.NOME_TXG + "'";	
				theSummaryText += " (Riservato in quantità: "+ this.QUANTITA_ING.ToString() +")";	
				
				return true;
			}
			catch (Exception innerException)
			{
				theErrorMessage = new ErrorMessage(innerException);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Runs after a new RSCS is stored and does two jobs. When IDRSCE_UID is null, it creates
		/// an RSCE for each row of GETAPPARECCHIATDISPCONFBYRSCS, queried by the RSRV's RCNF, this
		/// record's RSER and the RSRV. In every case, it then creates an RSCO for each row of
		/// GETOPZIONIDEFAULTBYRSCS for this RSCS.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				
				// This mirrors the check in RSCE.OnAfterCreate: an RSCS created by that hook
				// already carries IDRSCE_UID, so it skips this branch and creates no RSCE back.
				if (IDRSCE_UID == null)
				{
					RCRS iRCRS = new RCRS();
					iRCRS.ID_RGD = this.IDRCRS_UID;
					if (!iRCRS.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					RSER iRSER = new RSER();
					iRSER.ID_RGD = iRCRS.IDRSER_UID;
					if (!iRSER.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// The RCNF comes from the RSRV's IDRCNF_UID, not from the RCRS or RSER.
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
					
					DataTable iDataTableAppDispConfBYRSCS = null;
					GETAPPARECCHIATDISPCONFBYRSCS iGETAPPARECCHIATDISPCONFBYRSCS = new GETAPPARECCHIATDISPCONFBYRSCS();  
					iGETAPPARECCHIATDISPCONFBYRSCS.INPUT_ID_CONFIGURAZIONE.Value = iRCNF.ID_RGD;
					iGETAPPARECCHIATDISPCONFBYRSCS.INPUT_ID_SERVIZIO_SALA.Value = iRSER.ID_RGD;
					iGETAPPARECCHIATDISPCONFBYRSCS.INPUT_ID_RESERVATION.Value = iRSRV.ID_RGD;
					if (!SqlServerDriver.ReadCustomTable(iGETAPPARECCHIATDISPCONFBYRSCS, theSqlTransaction, out iDataTableAppDispConfBYRSCS, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// With zero rows no RSCE is created, and execution continues to the option
					// step below.
					if (iDataTableAppDispConfBYRSCS.Rows.Count > 0)
					{				
						foreach (DataRow irow in iDataTableAppDispConfBYRSCS.Rows)
						{
							string iIDAppDisponibileConfigurazione = irow["ID_RCRE"].ToString();

							RSCE iRSCE = new RSCE();

							iRSCE.ID_RGD = null;
							iRSCE.NOTE_TXX = null;
							iRSCE.IDRSRV_UID = iRSRV.ID_RGD;
							iRSCE.IDRCRE_UID = iIDAppDisponibileConfigurazione;
							// Setting IDRSCS_UID to this record links the new RSCE back here. It
							// also makes the RSCE hook skip creating another RSCS.
							iRSCE.IDRSCS_UID = this.ID_RGD;
							if (iRSCE.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
					}					
				}
				
				
				
				// This step sits outside the IDRSCE_UID check, so an RSCS created from an RSCE
				// also receives its RSCO records. The query takes this record's own ID_RGD as
				// input.
				DataTable iDataTableOptServRis = null;
				GETOPZIONIDEFAULTBYRSCS iGETOPZIONIDEFAULTBYRSCS = new GETOPZIONIDEFAULTBYRSCS();  
				iGETOPZIONIDEFAULTBYRSCS.INPUT_ID_SERVIZIO_RISERVAT.Value = this.ID_RGD;
				if (!SqlServerDriver.ReadCustomTable(iGETOPZIONIDEFAULTBYRSCS, theSqlTransaction, out iDataTableOptServRis, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (iDataTableOptServRis.Rows.Count > 0)
				{				
					foreach (DataRow irow in iDataTableOptServRis.Rows)
					{
						// Each ID_OPZIONE value becomes the IDTSOP_UID of one new RSCO. Values are
						// not filtered here, so a value that appears in two rows produces two RSCO
						// records.
						string iIDOpzione = irow["ID_OPZIONE"].ToString();

						RSCO iRSCO = new RSCO();

							iRSCO.ID_RGD = null;
							iRSCO.IDTSOP_UID = iIDOpzione;
							iRSCO.IDRSCS_UID = this.ID_RGD;
							// A failed RSCO create stops the loop and returns false. RSCE and RSCO
							// records created earlier in this hook are not removed here.
							if (iRSCO.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
					}	
				
				return true;
			}
			catch (Exception innerException)
			{
				theErrorMessage = new ErrorMessage(innerException);
				theNeedReload = false;
				return false;
			}
		}

		/// <summary>
		/// Runs before this RSCS is deleted. It removes the RSCO records and then the RSCE records
		/// tied to it by a ParentReference on IDRSCS___UID, all in the same transaction.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				// RSCO goes first, so a failure there throws before any RSCE is touched, and the
				// method returns false with that reason.
				RSCO iRSCO = new RSCO();
				if (!iRSCO.Delete(theSqlTransaction, new ParentReference(this, "IDRSCS___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				RSCE iRSCE = new RSCE();
				if (!iRSCE.Delete(theSqlTransaction, new ParentReference(this, "IDRSCS___UID"), out theErrorMessage))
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
