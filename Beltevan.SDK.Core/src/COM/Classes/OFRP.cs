/*
 * Binds a record of table MDL_COM_OFRP to a parent OFRV record and supplies value lists for two of
 * its fields. UIGetListaTipiPagamento builds (ID, name) pairs from TPAG records and makes sure the
 * currently assigned IDTPAG_UID is among them. UIGetListaModalitaFatturazione returns a fixed list
 * of billing codes. Both report failure by returning false with an ErrorMessage and null outputs,
 * never by throwing.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Modules.CNT.Classes;


namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	[TableBinding("MDL_COM_OFRP", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-OFRP")]
	public class OFRP : BoundEntity
	{
		#region Fields
		[FieldBinding("IDOFRV___UID", null, false, false, "Id Revisione Offerta")]
		[FieldRuleString("UID", true, null) ]
		[ParentBinding(typeof(OFRV)) ]
		[PartNumber("DN7386ZD")]
		public string IDOFRV_UID;
		/// <summary>
		/// Holds an ID_RGD of TPAG, compared without regard to case by UIGetListaTipiPagamento.
		/// </summary>
		[FieldBinding("IDTPAG___UID", null, true, true, "Id Tipologia Pagamento")]
		[FieldRuleString("UID", true, null) ]
		[ParentBinding(typeof(TPAG)) ]
		[PartNumber("DN8386ZD")]
		public string IDTPAG_UID;
		/// <summary>
		/// Expected to hold one of the single-letter codes offered by
		/// UIGetListaModalitaFatturazione: C, O or S.
		/// </summary>
		[FieldBinding("MODFATT__TXC", null, true, true, "Modalità di Fatturazione")]
		[FieldRuleString(1, 1, null, true, null) ]
		[PartNumber("EN0386ZD")]
		public string MODFATT_TXC;
		[FieldBinding("PERMESI__ING", null, true, true, "Periodo in Mesi")]
		[FieldRuleNumeric("ING", 0d) ]
		[PartNumber("EN1386ZD")]
		public long PERMESI_ING;
		[FieldBinding("POSTICIP_SNG", null, true, true, "Fatturazione Posticipata")]
		[FieldRuleBoolean("SNG", false) ]
		[PartNumber("EN2386ZD")]
		public bool POSTICIP_SNG;
		[FieldBinding("SALDESCR_TXG", null, true, true, "Descrizione SAL")]
		[FieldRuleString("TXG", false, null) ]
		[PartNumber("EN3386ZD")]
		public string SALDESCR_TXG;
		#endregion
		
		#region Constructors & Destructors			
		#endregion
		
		#region Properties
		#endregion
		
		#region Methods
		public Boolean UIGetListaTipiPagamento(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> 
		theListaTipiPagamento, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTipiPagamento = new List<KeyValuePair<object, string>>();

				DataTable dt = new DataTable();
				TPAG tPag = new TPAG();
				// A ParentReference with a null parent and an empty column reads TPAG rows without
				// a parent filter; a failed read becomes an exception and ends in the catch.
				if (!tPag.Read(new BoundEntity.ParentReference(null, ""), dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				Boolean found = false;
				foreach (DataRow dr in dt.Rows)
				{
					tPag = new TPAG();
					tPag.LoadFromDataRow(dr);
					theListaTipiPagamento.Add(new KeyValuePair<object, string>(tPag.ID_RGD, tPag.NOME_TXG));
					// The comparison ignores case, so a stored "ABC" matches a row whose ID_RGD is
					// "abc"; a null IDTPAG_UID never matches and never triggers the extra read
					// below.
					if (this.IDTPAG_UID != null && this.IDTPAG_UID.ToLower() == tPag.ID_RGD.ToLower())
					{
						found = true;
					}
				}

				//Se il tipo pagamento assegnato non è in elenco lo aggiungo
				if (this.IDTPAG_UID != null && !found)
				{
					// Reads the assigned type by its ID and appends it last, so three listed types
					// plus an unlisted assignment give four pairs; if this read fails the whole
					// list is dropped.
					tPag = new TPAG();
					tPag.ID_RGD = this.IDTPAG_UID;
					if(!tPag.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					theListaTipiPagamento.Add(new KeyValuePair<object, string>(tPag.ID_RGD, tPag.NOME_TXG));
				}


				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theListaTipiPagamento = null;
				theDefaultValue = null;
				return false;
			}		
		}
		/// <summary>
		/// Lista valori possibili per il campo modalità di fatturazione
		/// </summary>
		public Boolean UIGetListaModalitaFatturazione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> 
		theListaModalitaFatturazione, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaModalitaFatturazione = new List<KeyValuePair<object, string>>();
				// Keys are the single-character values stored in MODFATT_TXC; the second string is
				// the label shown for each.
				theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("C", "Alla Consegna"));
				theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("O", "All'Ordine"));
				theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("S", "SAL (Stato avanzamento lavori)"));
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theListaModalitaFatturazione = null;
				theDefaultValue = null;
				return false;
			}		
		}
		#endregion Methods
		/// <summary>
		/// Declared outside the Fields region but bound like the other fields; starts at zero.
		/// </summary>
		[FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
		[FieldRuleNumeric("IMP", 0d) ]
		[PartNumber("DN9386ZD")]
		public decimal IMPORTO_IMP = 0.000000M;
	}
}
