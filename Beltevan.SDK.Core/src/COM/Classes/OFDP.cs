using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules;


namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	/// <summary>
	/// Links a child order phase to the parent phase it depends on; both ends are phases of the
	/// same order, checked before create.
	/// </summary>
	[TableBinding("MDL_COM_OFDP", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-OFDP")]
	public class OFDP : BoundEntity
	{
		#region Fields
		[FieldBinding("IDOFASFG_UID", null, false, true, "Id Fase dell'Ordine Figlio")]
		[FieldRuleString("UID", true, null) ]
		[ParentBinding(typeof(OFAS)) ]
		[PartNumber("VN0396ED")]
		public string IDOFASFG_UID;
		[FieldBinding("IDOFASPD_UID", null, false, false, "Id Fase dell'Ordine Padre")]
		[FieldRuleString("UID", true, null) ]
		[ParentBinding(typeof(OFAS)) ]
		[PartNumber("VN1396ED")]
		public string IDOFASPD_UID;
		[FieldBinding("EREDANNU_SNG", null, true, true, "Ereditarietà dell'Annullamento")]
		[FieldRuleBoolean("SNG", false) ]
		[PartNumber("UN9396ED")]
		public bool EREDANNU_SNG;
		[FieldBinding("INIZFDIP_SNG", null, true, true, "La fase dipendente può iniziare anche se la fase padre non è completata")]
		[FieldRuleBoolean("SNG", false) ]
		[PartNumber("XN5396ED")]
		public bool INIZFDIP_SNG;
		#endregion
		
		#region Constructors & Destructors			
		#endregion
		
		#region Properties
		#endregion
		
		#region Methods
		/// <summary>
		/// Rejects the link unless both phases exist, share an order, the child is neither
		/// completed nor cancelled, the parent is not cancelled, and the child does not start
		/// before the parent.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				OFAS fasePadre = new OFAS();
				fasePadre.ID_RGD = this.IDOFASPD_UID;
				// A failed read is thrown and caught below, so a missing phase comes back as a
				// false result with the read error.
				if (!fasePadre.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
								
				OFAS faseFiglio = new OFAS();
				faseFiglio.ID_RGD = this.IDOFASFG_UID;
				if (!faseFiglio.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);


				// Order ids are compared ignoring case, so the same UID in different casing counts
				// as one order; a null order id on either phase throws and is reported as a
				// generic error.
				if (fasePadre.IDCORD_UID.ToLower() != faseFiglio.IDCORD_UID.ToLower())
				{
					theErrorMessage = new ErrorMessage("Non è possibile creare la dipendenza perché le Fasi non appartengono allo stesso Ordine.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}

				//Se la fase del figlio dovesse essere "Completata" o "Annullata" non deve essere consentito creare la dipendenza.

				string statoPadre = fasePadre.GetNativeStatusCode();
				string statoFiglio = faseFiglio.GetNativeStatusCode();

				// The status codes are compared upper-cased, so "compl" and "COMPL" both block the
				// link.
				if (statoFiglio.ToUpper() == "COMPL")
				{
					theErrorMessage = new ErrorMessage("Non è possibile modificare la dipendenza perché la Fase dipendente è stata Completata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}
				else if (statoFiglio.ToUpper() == "ANNUL")
				{
					theErrorMessage = new ErrorMessage("Non è possibile modificare la dipendenza perché la Fase dipendente è stata Annullata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}

				//Se la fase del padre dovesse essere "Annullata" non deve essere consentito creare la dipendenza.
				if (statoPadre.ToUpper() == "ANNUL")
				{
					theErrorMessage = new ErrorMessage("Non è possibile creare la dipendenza perché la Fase da cui dovrebbe dipendere è stata Annullata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}

				//Alert 7754
				//Sia che si tratti di fase temporizzata che non temporizzata
				//non deve essere possibile creare una dipendenza in cui la data del padre sia posteriore alla data del figlio.
				if(faseFiglio.DATAINIZ_DTC < fasePadre.DATAINIZ_DTC)
				{
					theErrorMessage = new ErrorMessage("Non è possibile creare la dipendenza perché la Fase da cui dovrebbe dipendere ha una Data di Inizio posteriore a questa.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}

				// The base checks run only after every rule here has passed.
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		/// <summary>
		/// Gestisce i controlli che e' necessario effettuare prima della modifica di una dipendenza tra fasi
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Only the child phase is read on update; parent status, shared order and dates are
			// not checked again here.
			try
			{
				OFAS faseFiglio = new OFAS();
				faseFiglio.ID_RGD = this.IDOFASFG_UID;
				if (!faseFiglio.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);


				//Se la fase del figlio dovesse essere "Completata" o "Annullata" non deve essere consentito modificare la dipendenza.

				string stato = faseFiglio.GetNativeStatusCode();

				if (stato.ToUpper() == "COMPL")
				{
					theErrorMessage = new ErrorMessage("Non è possibile modificare la dipendenza perché la Fase dipendente è stata Completata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}
				else if (stato.ToUpper() == "ANNUL")
				{
					theErrorMessage = new ErrorMessage("Non è possibile modificare la dipendenza perché la Fase dipendente è stata Annullata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}

				// Falls through to the base checks only when the child is still open.
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		#endregion Methods
	}
}
