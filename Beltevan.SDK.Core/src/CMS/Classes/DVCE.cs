/*
 * Maps a device record to the MDL_CMS_DVCE table and runs its activation life cycle through the
 * native statuses CREAZ, ATTIV, ANNUL and BLOCC, each tied to one date field. A new device is
 * refused while GETDEVICEBYACCOUNT returns a device for the same values that is still in CREAZ,
 * ATTIV or BLOCC. Activation takes two verification phases. Phase 1 OTP success reads the account
 * and opens phase 2, either by e-mail OTP or by PIN. Phase 2 success sets ATTIV, and any failed
 * check sets ANNUL. When a device turns ATTIV, older active devices of the same account are
 * cancelled. APIGetHomeInfo wraps TELNEREX_GetHomeInfo, which checks the account and its single
 * active device before it returns the home text, link and image.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	/// <summary>
	/// MSTMDL-PRJ-ERP-CMS-DVCE - Device
	/// </summary>
	[global::Beltevan.SDK.Core.Platform.Data.TableBinding("MDL_CMS_DVCE", false, true, false)]
	[global::Beltevan.SDK.Core.Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-CMS-DVCE")]
	public class DVCE : global::Beltevan.SDK.Core.Platform.Data.BoundEntity
	{
		/// <summary>
		/// [Field Nullable] Id Account - IDACCN___UID - Parent: Account
		/// [Native status] Creato CREAZ, Attivo ATTIV, Annullato ANNUL, Bloccato BLOCC, Default CREAZ - Transitions: Crea da attivare CREAZ (10), Attiva ATTIV (10), Annulla attivazione ANNUL (20), Riattiva ATTIV (10), Annulla ANNUL (20), Blocca BLOCC (10), Annulla ANNUL (20)
		/// </summary>
		[global::Beltevan.SDK.Core.Platform.Data.FieldBinding("IDACCN___UID", null, false, false, "Id Account")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", true, null)]
		[global::Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(ACCN))]
		[global::Beltevan.SDK.Core.Platform.Data.PartNumber("EN6396RD")]
		public string IDACCN_UID;
		/// <summary>
		/// [Field Nullable] Id device - DEVICEID_TXG
		/// </summary>
		[global::Beltevan.SDK.Core.Platform.Data.FieldBinding("DEVICEID_TXG", null, false, false, "Id device")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", true, null)]
		[global::Beltevan.SDK.Core.Platform.Data.PartNumber("DN1396RD")]
		public string DEVICEID_TXG;
		/// <summary>
		/// [Field Nullable] Tipo dispositivo - TYPE_____TXC
		/// [Native codes] Mobile Phone M, Smartwatch S, Tablet T - Default M
		/// </summary>
		public const string DEVICE_TYPE_MOBILE_PHONE = "M";
		/// <summary>
		/// [Field Nullable] Tipo dispositivo - TYPE_____TXC
		/// [Native codes] Mobile Phone M, Smartwatch S, Tablet T - Default M
		/// </summary>
		public const string DEVICE_TYPE_SMARTWATCH = "S";
		/// <summary>
		/// [Field Nullable] Tipo dispositivo - TYPE_____TXC
		/// [Native codes] Mobile Phone M, Smartwatch S, Tablet T - Default M
		/// </summary>
		public const string DEVICE_TYPE_TABLET = "T";
		/// <summary>
		/// [Field Nullable] Tipo dispositivo - TYPE_____TXC
		/// [Native codes] Mobile Phone M, Smartwatch S, Tablet T - Default M
		/// </summary>
		[global::Beltevan.SDK.Core.Platform.Data.FieldBinding("TYPE_____TXC", null, false, false, "Tipo dispositivo")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldRuleString(1, 1, null, true, null)]
		[global::Beltevan.SDK.Core.Platform.Data.PartNumber("DN2396RD")]
		public string TYPE_TXC;
		/// <summary>
		/// [Field Nullable] O/S del dispositivo - OS_______TXG
		/// [Native codes] Android ANDROID, IOS IOS - Default ANDROID
		/// </summary>
		public const string DEVICE_OS_ANDROID = "ANDROID";
		/// <summary>
		/// [Field Nullable] O/S del dispositivo - OS_______TXG
		/// [Native codes] Android ANDROID, IOS IOS - Default ANDROID
		/// </summary>
		public const string DEVICE_OS_IOS = "IOS";
		/// <summary>
		/// [Field Nullable] O/S del dispositivo - OS_______TXG
		/// [Native codes] Android ANDROID, IOS IOS - Default ANDROID
		/// </summary>
		[global::Beltevan.SDK.Core.Platform.Data.FieldBinding("OS_______TXG", null, false, false, "O/S del dispositivo")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", true, null)]
		[global::Beltevan.SDK.Core.Platform.Data.PartNumber("DN3396RD")]
		public string OS_TXG;
		/// <summary>
		/// [Field Allow null] Versione Applicazione - APPVERS__TXG
		/// </summary>
		[global::Beltevan.SDK.Core.Platform.Data.FieldBinding("APPVERS__TXG", null, true, false, "Versione Applicazione")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", true, null)]
		[global::Beltevan.SDK.Core.Platform.Data.PartNumber("DN4396RD")]
		public string APPVERS_TXG;
		/// <summary>
		/// [Field Nullable] Data creazione - DTCREAZ__DTR
		/// [Native status] Da attivare CREAZ - Transitions: Crea da attivare CREAZ (10)
		/// </summary>
		[global::Beltevan.SDK.Core.Platform.Data.FieldBinding("DTCREAZ__DTR", "GETDATE()", false, false, "Data creazione")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldRuleDate("DTR", true, 0)]
		[global::Beltevan.SDK.Core.Platform.Data.PartNumber("DN6396RD")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("Da attivare", "CREAZ")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldStatusTransition(null, 10, "Crea da attivare")]
		public DateTime? DTCREAZ_DTR;
		/// <summary>
		/// [Field Allow null] Data attivazione - DTATTIV__DTC
		/// [Native status] Attivato ATTIV - Transitions: Attiva ATTIV (10), Riattiva ATTIV (10)
		/// </summary>
		[global::Beltevan.SDK.Core.Platform.Data.FieldBinding("DTATTIV__DTC", null, true, false, "Data attivazione")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0, 3155378112000000000, true, false, 0)]
		[global::Beltevan.SDK.Core.Platform.Data.PartNumber("DN7396RD")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("Attivato", "ATTIV")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("CREAZ", 10, "Attiva")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("BLOCC", 10, "Riattiva")]
		public DateTime? DTATTIV_DTC;
		/// <summary>
		/// [Field Allow null] Data annullamento attivazione - DTANNUL__DTC
		/// [Native status] Attivazione annullata ANNUL - Transitions: Annulla attivazione ANNUL (20), Annulla ANNUL (20), Annulla ANNUL (20)
		/// </summary>
		[global::Beltevan.SDK.Core.Platform.Data.FieldBinding("DTANNUL__DTC", null, true, false, "Data annullamento attivazione")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0, 3155378112000000000, true, false, 0)]
		[global::Beltevan.SDK.Core.Platform.Data.PartNumber("DN8396RD")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("Attivazione annullata", "ANNUL")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("CREAZ", 20, "Annulla attivazione")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("ATTIV", 20, "Annulla")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("BLOCC", 20, "Annulla")]
		public DateTime? DTANNUL_DTC;
		/// <summary>
		/// [Field Allow null] Data blocco - DTBLOC___DTC
		/// [Native status] Bloccato BLOCC - Transitions: Blocca BLOCC (10)
		/// </summary>
		[global::Beltevan.SDK.Core.Platform.Data.FieldBinding("DTBLOC___DTC", null, true, true, "Data blocco")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0, 3155378112000000000, true, false, 0)]
		[global::Beltevan.SDK.Core.Platform.Data.PartNumber("DN9396RD")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("Bloccato", "BLOCC")]
		[global::Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("ATTIV", 10, "Blocca")]
		public DateTime? DTBLOC_DTC;
		/// <summary>
		/// [API] APIGetHomeInfo - Determinazione delle informazioni da mostrare in "Home"
		/// </summary>
		public bool APIGetHomeInfo(global::Beltevan.SDK.Core.Platform.API.APIRequestContext theAPIRequestContext, getHomeInfoInputParams theGetHomeInfoInputParams, out getHomeInfoOutput theGetHomeInfoOutput, out global::Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			// Failures inside the lookup become a false return with an ErrorMessage. Exceptions of
			// the API base type are the exception: they go on to the caller.
			try
			{
				// The output object is created before the lookup, so every non-error result, not
				// only Success, returns an object that carries at least resultType.
				theGetHomeInfoOutput = new getHomeInfoOutput();
				global::Beltevan.SDK.Core.Platform.ErrorMessage vErrorMessage = null;
				string vHomeText;
				string vHomeLinkUrl;
				global::Beltevan.SDK.Core.Modules.DMS.Classes.FPTR.filePointer vImageFilePointer;
				// A fresh instance is used because TELNEREX_GetHomeInfo works only from its arguments
				// and never from this device's fields.
				DVCE vSelf = new DVCE();
				GetHomeInfoResultTypes vGetHomeInfoResultType = GetHomeInfoResultTypes.None;
				// The device and account ids are passed straight from the request with no null or
				// empty check, so such values reach the account read and the device id comparison
				// inside TELNEREX_GetHomeInfo.
				if (!vSelf.TELNEREX_GetHomeInfo
				(
					theGetHomeInfoInputParams.deviceId,
					theGetHomeInfoInputParams.accountId,
					out vGetHomeInfoResultType,
					out vHomeText,
					out vHomeLinkUrl,
					out vImageFilePointer,
					out vErrorMessage
				))
				{
					// A false return from the lookup is raised again as an exception. It is then
					// handled by the catch blocks below instead of being reported as a result
					// type.
					throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
				}
				// Text, link and image are copied only on Success. For AccountIsLocked,
				// AccountIsCanceled, DeviceNotYetConfigured and WrongDeviceId they stay null.
				if (vGetHomeInfoResultType == GetHomeInfoResultTypes.Success)
				{
					theGetHomeInfoOutput.text = vHomeText;
					theGetHomeInfoOutput.linkUrl = vHomeLinkUrl;
					theGetHomeInfoOutput.imageFilePointer = vImageFilePointer;
				}
				// The enum member name is sent as text, so a wrong device gives resultType
				// "WrongDeviceId". Renaming a member changes what clients receive.
				theGetHomeInfoOutput.resultType = vGetHomeInfoResultType.ToString();
				theErrorMessage = null;
				return true;
			}
			catch (global::Beltevan.SDK.Core.Platform.API.APIExceptionBase vException)
			{
				// Exceptions of the API base type pass on to the API layer instead of being turned
				// into a false return.
				throw vException;
			}
			catch (Exception vException)
			{
				// Any other failure becomes a false return, with the exception wrapped in
				// theErrorMessage and no output object.
				theErrorMessage = new global::Beltevan.SDK.Core.Platform.ErrorMessage(vException);
				theGetHomeInfoOutput = null;
				return false;
			}
		}
		/// <summary>
		/// [Input parameters] getHomeInfo
		/// </summary>
		[global::System.Serializable]
		public class getHomeInfoInputParams
		{
			/// <summary>
			/// [Param] [Required] Id Dispositivo
			/// </summary>
			public string deviceId { get; set; }
			/// <summary>
			/// [Param] [Required] Id Account
			/// </summary>
			public string accountId { get; set; }
		}
		/// <summary>
		/// [Input parameters] getCapabilities
		/// </summary>
		[global::System.Serializable]
		public class getCapabilitiesInputParams
		{
			/// <summary>
			/// [Param] [Required] Id Dispositivo
			/// </summary>
			public string deviceId { get; set; }
		}
		/// <summary>
		/// [Parameters] getHomeInfo
		/// </summary>
		[global::System.Serializable]
		public class getHomeInfoOutput
		{
			/// <summary>
			/// [Param] [Nullable] Indirizzo associato al "bottone"
			/// </summary>
			public string linkUrl { get; set; }
			/// <summary>
			/// [Param] [Nullable] Testo da mostrare in "Home"
			/// </summary>
			public string text { get; set; }
			/// <summary>
			/// [Param] [Nullable] Immagine da mostrare in "Home"
			/// </summary>
			public global::Beltevan.SDK.Core.Modules.DMS.Classes.FPTR.filePointer imageFilePointer { get; set; }
			/// <summary>
			/// [Param] [Required] Result type getHomeInfo
			/// </summary>
			public string resultType { get; set; }
		}
		/// <summary>
		/// [Parameters] getCapabilities
		/// </summary>
		[global::System.Serializable]
		public class getCapabilitiesOutput
		{
			/// <summary>
			/// [Param] [Required] Capability DMS Reader
			/// </summary>
			public bool DMS_Reader { get; set; }
			/// <summary>
			/// [Param] [Required] Capability DMS Editor
			/// </summary>
			public bool DMS_Editor { get; set; }
			/// <summary>
			/// [Param] [Required] Capability Meeting Partecipant
			/// </summary>
			public bool Meeting_Partecipant { get; set; }
		}
		/// <summary>
		/// Risultato dell'API getHomeInfo
		/// </summary>
		public enum GetHomeInfoResultTypes
		{
			/// <summary>
			/// These names are sent as strings by APIGetHomeInfo. None is only the starting value
			/// and is never returned by TELNEREX_GetHomeInfo.
			/// </summary>
			Success = 0,
			None = 1,
			/// <summary>
			/// Error is set only by the catch in TELNEREX_GetHomeInfo, on the same path where that
			/// method returns false.
			/// </summary>
			Error = 2,
			AccountIsLocked = 3,
			/// <summary>
			/// Returned when GETACTIVEACCOUNTDEVICE gives no row for the account.
			/// </summary>
			DeviceNotYetConfigured = 4,
			WrongDeviceId = 5,
			AccountIsCanceled = 6,
		}
		/// <summary>
		/// [Native status] Transition OnAfterSetNativeStatus
		/// </summary>
		protected override bool OnAfterSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out global::Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			// Every failure, including failed reads and failed status changes of other devices,
			// becomes a false return with the exception wrapped in theErrorMessage.
			try
			{
				global::Beltevan.SDK.Core.Platform.ErrorMessage vErrorMessage = null;
				// Only a change into ATTIV starts the cleanup. Changes into CREAZ, ANNUL or BLOCC
				// return true at once.
				if (theCurrentNativeStatusCode == "ATTIV")
				{
					// The account is read inside the caller's transaction, so the parent reference
					// below points to the account this device belongs to.
					ACCN vACCN = new ACCN();
					vACCN.ID_RGD = IDACCN_UID;
					if (!vACCN.Read(theSqlTransaction, out vErrorMessage))
					{
						throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
					}
					DVCE vSelf = new DVCE();
					DataTable vDataTable = new DataTable();
					// Loads every device whose IDACCN___UID refers to that account into
					// vDataTable, this device included.
					if (!vSelf.Read(new global::Beltevan.SDK.Core.Platform.Data.BoundEntity.ParentReference(vACCN, "IDACCN___UID"), vDataTable, theSqlTransaction, out vErrorMessage))
					{
						throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
					}
					foreach (DataRow dr in vDataTable.Rows)
					{
						// Each row gets its own instance, so the status check and any status
						// change below act on that row's device.
						vSelf = new DVCE();
						vSelf.LoadFromDataRow(dr);
						var vDtattiv = vSelf.DTATTIV_DTC;
						// Another device is cancelled only if it is itself ATTIV and was activated
						// strictly earlier than this one. For example, if this device was
						// activated at 10:05, a device activated at 09:00 goes to ANNUL, and one
						// activated at 10:05 or later stays ATTIV. This device's own row is
						// skipped by comparing ids with TELNEREX_GuidsEquals.
						if (!global::Beltevan.SDK.Core.Platform.Utility.TELNEREX_GuidsEquals(vSelf.ID_RGD, ID_RGD) &&
							vSelf.GetNativeStatusCode() == "ATTIV" && vDtattiv.Value < DTATTIV_DTC.Value)
						{
							// The cancellation runs in the caller's transaction. A failure on any
							// device stops the loop and makes the whole hook return false.
							if (vSelf.SetNativeStatus("ANNUL", theSqlTransaction, null, null, out vErrorMessage) != global::Beltevan.SDK.Core.Platform.Data.BoundEntity.SetNativeStatusResult.Success)
							{
								throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
							}
						}
					}
				}
				theErrorMessage = null;
				return true;
			}
			catch (Exception vException)
			{
				theErrorMessage = new global::Beltevan.SDK.Core.Platform.ErrorMessage(vException);
				return false;
			}
		}
		/// <summary>
		/// [Transition] Transition OnBeforeCreate
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out global::Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			// Failures, including the rejection below, are reported through a false return with
			// theErrorMessage set.
			try
			{
				global::Beltevan.SDK.Core.Platform.ErrorMessage vErrorMessage = null;
				DataTable vResult = null;
				// Passes this device's id, account, OS and type to GETDEVICEBYACCOUNT, in the same
				// transaction as the creation.
				if (!global::Beltevan.SDK.Core.Platform.Data.SqlServerDriver.ReadCustomTable(
					new global::Beltevan.SDK.Core.Modules.CMS.Queries.GETDEVICEBYACCOUNT()
					{
						INPUT_DEVICEID = { Value = DEVICEID_TXG },
						INPUT_IDACCN = { Value = IDACCN_UID },
						INPUT_OS = { Value = OS_TXG },
						INPUT_TYPE = { Value = TYPE_TXC },
					}
				, theSqlTransaction, out vResult, out vErrorMessage))
				{
					throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
				}
				// Creation is refused when any returned device is in CREAZ, ATTIV or BLOCC. Rows
				// in ANNUL or any other status are ignored, so a cancelled attempt does not stop a
				// new one. An empty result lets creation go on.
				foreach (DataRow vRow in vResult.Rows)
				{
					DVCE vDVCE = new DVCE();
					vDVCE.LoadFromDataRow(vRow);
					string vDeviceStatus = vDVCE.GetNativeStatusCode();
					if (vDeviceStatus == "ATTIV" || vDeviceStatus == "CREAZ" || vDeviceStatus == "BLOCC")
					{
						throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(new global::Beltevan.SDK.Core.Platform.ErrorMessage("Procedura di attivazione già in corso", global::Beltevan.SDK.Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));
					}
				}
				theErrorMessage = null;
				return true;
			}
			catch (Exception vException)
			{
				theErrorMessage = new global::Beltevan.SDK.Core.Platform.ErrorMessage(vException);
				return false;
			}
		}
		/// <summary>
		/// [Transition] Transition TELNEREX_OTPVerificationSucceed
		/// </summary>
		internal override bool TELNEREX_OTPVerificationSucceed(SqlTransaction theSqlTransaction, global::Beltevan.SDK.Core.Modules.SEC.Classes.OTPT theOTPTransaction, out object theCustomData, out global::Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			// Phase 1 success sets up phase 2 and returns its transaction id as custom data. Phase
			// 2 success activates the device and returns the account id. An unknown code ends in
			// the catch as a false return.
			try
			{
				global::Beltevan.SDK.Core.Platform.ErrorMessage vErrorMessage = null;
				ACCN vACCN;
				string vTransactionId;
				switch(theOTPTransaction.CODICE_TXG)
				{
					case "DEVICE_VERIFICATION_1":
					{
						// The account is read in the same transaction so the code after the switch
						// can choose between the PIN path and the e-mail OTP path.
						vACCN = new ACCN();
						vACCN.ID_RGD = IDACCN_UID;
						if (!vACCN.Read(theSqlTransaction, out vErrorMessage))
						{
							throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
						}
						break;
					}
					case "DEVICE_VERIFICATION_2":
					{
						// On success the account id becomes theCustomData. Any other result is
						// raised and ends as a false return with null custom data.
						if (SetNativeStatus("ATTIV", theSqlTransaction, null, null, out vErrorMessage) == global::Beltevan.SDK.Core.Platform.Data.BoundEntity.SetNativeStatusResult.Success)
						{
							theCustomData = IDACCN_UID;
						}
						else
						{
							throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
						}
						theErrorMessage = null;
						return true;
					}
					default:
					{
						throw new NotImplementedException("Codice transazione di verifica non implementato");
					}
				}
				// Only phase 1 reaches this point, because phase 2 returns inside its case and the
				// default throws, so vACCN has always been read. An account without a PIN gets
				// phase 2 by e-mail OTP, and one with a PIN gets a PIN transaction.
				if (vACCN.PIN_TXG == null)
				{
					// Without a PIN, e-mail is the only channel for phase 2, so a missing address
					// stops the activation with a logical violation.
					if (vACCN.EMAIL_EML == null)
					{
						throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(new global::Beltevan.SDK.Core.Platform.ErrorMessage("E-mail non configurata per l'account del dispositivo", global::Beltevan.SDK.Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));
					}
					vTransactionId = null;
					if (!CreatePhoneVerification2TransactionByOTP(theSqlTransaction, vACCN.EMAIL_EML, out vTransactionId, out vErrorMessage))
					{
						throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
					}
					// The id of the new phase 2 OTP record is handed back as custom data.
					theCustomData = vTransactionId;
				}
				else
				{
					string vPINTransactionId = null;
					if (!CreatePhoneVerification2TransactionByPIN(theSqlTransaction, out vPINTransactionId, out vErrorMessage))
					{
						throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
					}
					// The id of the new PIN record is handed back as custom data, just as the OTP
					// path does.
					theCustomData = vPINTransactionId;
				}
				theErrorMessage = null;
				return true;
			}
			catch (Exception vException)
			{
				// theCustomData is cleared on failure, so a false return never comes with a
				// transaction id or account id.
				theErrorMessage = new global::Beltevan.SDK.Core.Platform.ErrorMessage(vException);
				theCustomData = null;
				return false;
			}
		}
		/// <summary>
		/// [Transition] Transition TELNEREX_OTPVerificationFails
		/// </summary>
		internal override bool TELNEREX_OTPVerificationFails(SqlTransaction theSqlTransaction, global::Beltevan.SDK.Core.Modules.SEC.Classes.OTPT theOTPTransaction, out object theCustomData, out global::Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				global::Beltevan.SDK.Core.Platform.ErrorMessage vErrorMessage = null;
				// Any failed OTP check, in phase 1 or phase 2, sets ANNUL whatever the transaction
				// code is.
				if (SetNativeStatus("ANNUL", theSqlTransaction, null, null, out vErrorMessage) != global::Beltevan.SDK.Core.Platform.Data.BoundEntity.SetNativeStatusResult.Success)
				{
					throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
				}
				theCustomData = null;
				theErrorMessage = null;
				return true;
			}
			catch (Exception vException)
			{
				theErrorMessage = new global::Beltevan.SDK.Core.Platform.ErrorMessage(vException);
				theCustomData = null;
				return false;
			}
		}
		/// <summary>
		/// [Transition] Transition TELNEREX_PINVerificationSucceed
		/// </summary>
		internal override bool TELNEREX_PINVerificationSucceed(SqlTransaction theSqlTransaction, PINT thePINTransaction, out object theCustomData, out global::Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				global::Beltevan.SDK.Core.Platform.ErrorMessage vErrorMessage = null;
				// Only the phase 2 code is handled. Any other code throws and ends as a false
				// return with null custom data.
				if (thePINTransaction.CODICE_TXG == "DEVICE_VERIFICATION_2")
				{
					if (SetNativeStatus("ATTIV", theSqlTransaction, null, null, out vErrorMessage) != global::Beltevan.SDK.Core.Platform.Data.BoundEntity.SetNativeStatusResult.Success)
					{
						throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
					}
					// As in the OTP phase 2 path, the account id is returned as custom data after
					// activation.
					theCustomData = IDACCN_UID;
				}
				else
				{
					throw new NotImplementedException("Codice transazione di verifica non implementato");
				}
				theErrorMessage = null;
				return true;
			}
			catch (Exception vException)
			{
				theErrorMessage = new global::Beltevan.SDK.Core.Platform.ErrorMessage(vException);
				theCustomData = null;
				return false;
			}
		}
		/// <summary>
		/// [Transition] Transition TELNEREX_PINVerificationFails
		/// </summary>
		internal override bool TELNEREX_PINVerificationFails(SqlTransaction theSqlTransaction, PINT thePINTransaction, out object theCustomData, out global::Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				global::Beltevan.SDK.Core.Platform.ErrorMessage vErrorMessage = null;
				// A failed PIN check cancels the device in the same way as a failed OTP check.
				if (SetNativeStatus("ANNUL", theSqlTransaction, null, null, out vErrorMessage) != global::Beltevan.SDK.Core.Platform.Data.BoundEntity.SetNativeStatusResult.Success)
				{
					throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
				}
				theCustomData = null;
				theErrorMessage = null;
				return true;
			}
			catch (Exception vException)
			{
				theErrorMessage = new global::Beltevan.SDK.Core.Platform.ErrorMessage(vException);
				theCustomData = null;
				return false;
			}
		}
		/// <summary>
		/// [Facility] TELNEREX_CreatePhoneVerification1Transaction
		/// </summary>
		internal bool TELNEREX_CreatePhoneVerification1Transaction(SqlTransaction theSqlTransaction, string theChannelType, string theMobilePhoneNumber, out string theTransactionId, out global::Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				global::Beltevan.SDK.Core.Platform.ErrorMessage vErrorMessage = null;
				global::Beltevan.SDK.Core.Modules.SEC.Classes.OTPT vOTPTransaction = new global::Beltevan.SDK.Core.Modules.SEC.Classes.OTPT();
				// This code routes the later success or failure callback into the phase 1 branch
				// of TELNEREX_OTPVerificationSucceed.
				vOTPTransaction.CODICE_TXG = "DEVICE_VERIFICATION_1";
				vOTPTransaction.NOME_TXG = "Attivazione dispositivo mobile - fase 1";
				// The OTP record points back to this device through IDRECO_UID, which copies
				// ID_RGD as it stands when the call is made.
				vOTPTransaction.IDRECO_UID = ID_RGD;
				// Unlike phase 2 by OTP, the caller chooses the channel here, and the phone number
				// is stored in the record's EMAIL_EML field.
				vOTPTransaction.CANALE_TXC = theChannelType;
				vOTPTransaction.EMAIL_EML = theMobilePhoneNumber;
				if (vOTPTransaction.Create(theSqlTransaction, out vErrorMessage) != global::Beltevan.SDK.Core.Platform.Data.BoundEntity.CreateResult.Success)
				{
					throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
				}
				// The caller receives the id of the new OTP record, not the device id.
				theTransactionId = vOTPTransaction.ID_RGD;
				theErrorMessage = null;
				return true;
			}
			catch (Exception vException)
			{
				theErrorMessage = new global::Beltevan.SDK.Core.Platform.ErrorMessage(vException);
				theTransactionId = null;
				return false;
			}
		}
		/// <summary>
		/// [Facility] CreatePhoneVerification2TransactionByOTP
		/// </summary>
		private bool CreatePhoneVerification2TransactionByOTP(SqlTransaction theSqlTransaction, string theEmailAddress, out string theTransactionId, out global::Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				global::Beltevan.SDK.Core.Platform.ErrorMessage vErrorMessage = null;
				global::Beltevan.SDK.Core.Modules.SEC.Classes.OTPT vOTPTransaction = new global::Beltevan.SDK.Core.Modules.SEC.Classes.OTPT();
				// Phase 2 by OTP always uses channel E, with the account e-mail passed in by
				// TELNEREX_OTPVerificationSucceed.
				vOTPTransaction.CODICE_TXG = "DEVICE_VERIFICATION_2";
				vOTPTransaction.NOME_TXG = "Attivazione dispositivo mobile - fase 2";
				vOTPTransaction.IDRECO_UID = ID_RGD;
				vOTPTransaction.CANALE_TXC = "E";
				vOTPTransaction.EMAIL_EML = theEmailAddress;
				if (vOTPTransaction.Create(theSqlTransaction, out vErrorMessage) != global::Beltevan.SDK.Core.Platform.Data.BoundEntity.CreateResult.Success)
				{
					throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
				}
				theTransactionId = vOTPTransaction.ID_RGD;
				theErrorMessage = null;
				return true;
			}
			catch (Exception vException)
			{
				theErrorMessage = new global::Beltevan.SDK.Core.Platform.ErrorMessage(vException);
				theTransactionId = null;
				return false;
			}
		}
		/// <summary>
		/// [Facility] CreatePhoneVerification2TransactionByPIN
		/// </summary>
		private bool CreatePhoneVerification2TransactionByPIN(SqlTransaction theSqlTransaction, out string theTransactionId, out global::Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				global::Beltevan.SDK.Core.Platform.ErrorMessage vErrorMessage = null;
				global::Beltevan.SDK.Core.Modules.CMS.Classes.PINT vPINTransaction = new global::Beltevan.SDK.Core.Modules.CMS.Classes.PINT();
				// The code is the same as in the OTP path, so TELNEREX_PINVerificationSucceed accepts
				// it and activates the device.
				vPINTransaction.CODICE_TXG = "DEVICE_VERIFICATION_2";
				// The PIN record carries both the account id and the device id. No channel or
				// address is set.
				vPINTransaction.IDACCN_UID = IDACCN_UID;
				vPINTransaction.IDRECO_UID = ID_RGD;
				if (vPINTransaction.Create(theSqlTransaction, out vErrorMessage) != global::Beltevan.SDK.Core.Platform.Data.BoundEntity.CreateResult.Success)
				{
					throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
				}
				theTransactionId = vPINTransaction.ID_RGD;
				theErrorMessage = null;
				return true;
			}
			catch (Exception vException)
			{
				theErrorMessage = new global::Beltevan.SDK.Core.Platform.ErrorMessage(vException);
				theTransactionId = null;
				return false;
			}
		}
		/// <summary>
		/// [Facility] TELNEREX_GetHomeInfo
		/// </summary>
		public bool TELNEREX_GetHomeInfo(string theDeviceId, string theAccountId, out GetHomeInfoResultTypes theGetHomeInfoResultType, out string theHomeText, out string theHomeLinkUrl, out global::Beltevan.SDK.Core.Modules.DMS.Classes.FPTR.filePointer theImageFilePointer, out global::Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			// Every business outcome returns true, with the result carried in
			// theGetHomeInfoResultType. Error with a false return is used only when something
			// throws.
			try
			{
				global::Beltevan.SDK.Core.Platform.ErrorMessage vErrorMessage = null;
				// The outputs are cleared first, so every early return leaves text, link and image
				// null.
				theHomeText = null;
				theHomeLinkUrl = null;
				theImageFilePointer = null;
				ACCN vAccn = new ACCN();
				vAccn.ID_RGD = theAccountId;
				// This read and the reads and queries below take no SqlTransaction, unlike the
				// status hooks above.
				if (!vAccn.Read(out vErrorMessage))
				{
					throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
				}
				DateTime? vDataBloc = vAccn.DATABLOC_DTC;
				DateTime? vDataCanc = vAccn.DATACANC_DTC;
				// The block date is checked before the cancel date, so an account with both set
				// reports AccountIsLocked.
				if (vDataBloc != null)
				{
					theGetHomeInfoResultType = GetHomeInfoResultTypes.AccountIsLocked;
					theErrorMessage = null;
					return true;
				}
				if (vDataCanc != null)
				{
					theGetHomeInfoResultType = GetHomeInfoResultTypes.AccountIsCanceled;
					theErrorMessage = null;
					return true;
				}
				DataTable vActiveDeviceDataTable = null;
				if (!global::Beltevan.SDK.Core.Platform.Data.SqlServerDriver.ReadCustomTable
				(
					new global::Beltevan.SDK.Core.Modules.CMS.Queries.GETACTIVEACCOUNTDEVICE()
					{
						INPUT_IDACCN = { Value = theAccountId }
					},
					out vActiveDeviceDataTable,
					out vErrorMessage
				))
				{
					throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
				}
				// No active device means the account has not finished activating one, so
				// DeviceNotYetConfigured is returned instead of an error.
				if (vActiveDeviceDataTable.Rows.Count == 0)
				{
					theGetHomeInfoResultType = GetHomeInfoResultTypes.DeviceNotYetConfigured;
					theErrorMessage = null;
					return true;
				}
				// More than one active device counts as an error: it throws, and the method
				// returns false with Error.
				if (vActiveDeviceDataTable.Rows.Count > 1)
				{
					throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(new global::Beltevan.SDK.Core.Platform.ErrorMessage("Risultano attivi più dispositivi per l'account indicato", global::Beltevan.SDK.Core.Platform.ErrorMessage.ErrorMessageTypes.Exception));
				}
				DVCE vDeviceActive = new DVCE();
				vDeviceActive.LoadFromDataRow(vActiveDeviceDataTable.Rows[0]);
				// The comparison ignores case through ToLower, so "AbC1" matches "abc1". A null id
				// on either side throws and ends as Error.
				if (vDeviceActive.DEVICEID_TXG.ToLower() != theDeviceId.ToLower())
				{
					theGetHomeInfoResultType = GetHomeInfoResultTypes.WrongDeviceId;
					theErrorMessage = null;
					return true;
				}
				global::Beltevan.SDK.Core.Modules.CRM.Classes.MPCF vMpcf = new global::Beltevan.SDK.Core.Modules.CRM.Classes.MPCF();
				// The configuration is requested for it-it. The out argument replaces vMpcf with
				// the instance the call returns, and the fields below are read from that instance.
				if (!vMpcf.TELNEREX_GetCurrentConfiguration("it-it", out vMpcf, out vErrorMessage))
				{
					throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
				}
				theHomeText = vMpcf.TESTHOME_TXG;
				theHomeLinkUrl = vMpcf.LINKURL_TXG;
				// The image is optional. Without IMGHOME_UID the result is still Success, with
				// theImageFilePointer left null.
				if (vMpcf.IMGHOME_UID != null)
				{
					global::Beltevan.SDK.Core.Modules.DMS.Classes.FPTR vFilePointer = new global::Beltevan.SDK.Core.Modules.DMS.Classes.FPTR();
					vFilePointer.ID_RGD = vMpcf.IMGHOME_UID;
					if (!vFilePointer.Read(out vErrorMessage))
					{
						throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
					}
					// The pointer record supplies the file id, and the file record supplies the
					// name and size for the returned descriptor.
					global::Beltevan.SDK.Core.Modules.DMS.Classes.FILE vFile = new global::Beltevan.SDK.Core.Modules.DMS.Classes.FILE();
					vFile.ID_RGD = vFilePointer.IDFILE_UID;
					if (!vFile.Read(out vErrorMessage))
					{
						throw new global::Beltevan.SDK.Core.Platform.ErrorMessageException(vErrorMessage);
					}
					// The descriptor combines pointer fields (id, note as description, index) with
					// file fields (name, size, id).
					theImageFilePointer = new global::Beltevan.SDK.Core.Modules.DMS.Classes.FPTR.filePointer();
					theImageFilePointer.file = new global::Beltevan.SDK.Core.Modules.DMS.Classes.FILE.file();
					theImageFilePointer.file.name = vFile.NOME_TXG;
					theImageFilePointer.file.size = vFile.DIMENS_ING;
					theImageFilePointer.file.id = vFile.ID_RGD;
					theImageFilePointer.id = vFilePointer.ID_RGD;
					theImageFilePointer.description = vFilePointer.NOTE_TXG;
					theImageFilePointer.index = vFilePointer.INDEX_ING;
				}
				theGetHomeInfoResultType = GetHomeInfoResultTypes.Success;
				theErrorMessage = null;
				return true;
			}
			catch (Exception vException)
			{
				// On failure every out value is reset, so callers never see text, a link or an
				// image set before the exception.
				theErrorMessage = new global::Beltevan.SDK.Core.Platform.ErrorMessage(vException);
				theGetHomeInfoResultType = GetHomeInfoResultTypes.Error;
				theHomeText = null;
				theHomeLinkUrl = null;
				theImageFilePointer = null;
				return false;
			}
		}
	}
}
