using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{

/// <summary>
/// DDPR - Documenti di proventi
/// </summary>
[TableBinding("MDL_CNT_DDPR", false, true, false)]
[ModelNumber("MSTMDL-PRJ-ERP-CNT-DDPR")]
public class DDPR : BoundEntity
{
	/// <summary>
	/// Id Tipo Altro Provento
	/// </summary>
	[FieldBinding("IDTIPO___UID", null, true, true, "Id Tipo Altro Provento")]
    [PartNumber("XN2366QD")]
    [FieldRuleString("UID", true)]
    [ParentBinding(typeof(TPRO))]
	public string IDTIPO_UID;

	/// <summary>
	/// Id Contatto
	/// </summary>
	[FieldBinding("IDCONT___UID", null, true, true, "Id Contatto")]
    [PartNumber("TN5376LD")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.CONT))]
	public string IDCONT_UID;

	/// <summary>
	/// Data
	/// </summary>
	[FieldBinding("DATA_____DTC", null, true, true, "Data")]
    [PartNumber("WN8366QD")]
    [FieldRuleDate(0, 3155378112000000000, false, true, 0)]
	public Nullable<DateTime> DATA_DTC;

	/// <summary>
	/// Nome
	/// </summary>
	[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
    [PartNumber("XN1366QD")]
    [FieldRuleString("TXG", true)]
	public string NOME_TXG;

	/// <summary>
	/// Documento
	/// </summary>
	[FieldBinding("IDDOCUME_FLG", null, true, true, "Documento")]
    [PartNumber("XN0366QD")]
    [FieldRuleString("FLG", false)]
	public string IDDOCUME_FLG;

	/// <summary>
	/// Data Fine
	/// </summary>
	[FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine")]
    [PartNumber("TN2376LD")]
    [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
	public Nullable<DateTime> DATAFINE_DTC;

	/// <summary>
	/// Importo fisso di Maggiorazione sui Proventi
	/// </summary>
	[FieldBinding("IMPORMAG_IMP", null, true, true, "Importo fisso di Maggiorazione sui Proventi")]
    [PartNumber("TN3376LD")]
    [FieldRuleNumeric("IMP", 0.000000)]
	public Decimal IMPORMAG_IMP = 0.000000m;

	/// <summary>
	/// Percentuale di Maggiorazione sui Proventi
	/// </summary>
	[FieldBinding("PERCEMAG_ALI", null, true, true, "Percentuale di Maggiorazione sui Proventi")]
    [PartNumber("TN4376LD")]
    [FieldRuleNumeric("ALI", 0.000000)]
	public Decimal PERCEMAG_ALI = 0.000000m;

	/// <summary>
	/// Descrizione sintetica DDPR
	/// </summary>
	public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
	{
		try
		{
			//Inizializzo
			theSummaryText = "";
			//Leggo TPRO
			TPRO lEntityTPRO = new TPRO();
			lEntityTPRO.ID_RGD = this.IDTIPO_UID;
			if (lEntityTPRO.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
			//Mi costruisco l'output
			theSummaryText += this.NOME_TXG;
			// DATA_DTC is read through Value, so a document without a date makes the summary fail
			// and return false.
			theSummaryText += " (Tipo: " + lEntityTPRO.NOME_TXG + " del " + this.DATA_DTC.Value.ToShortDateString() + ")";
			//Tutto ok
			return true;
		}
		catch (Exception ex)
		{
			//Output
			theErrorMessage = new ErrorMessage(ex);
			theSummaryText = null;
			return false;
		}
	}

	/// <summary>
	/// On Before Delete  
	/// </summary>
	protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
	{
		try
		{
			//Cancello anche i proventi interni
			PROV lEntityPROV = new PROV();
			// Income lines referencing this document through IDDOCPRO_UID are deleted first,
			// inside the same transaction, so the document is never removed while lines still
			// point to it.
			if (lEntityPROV.Delete(theSqlTransaction, new ParentReference(this, "IDDOCPRO_UID"), out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
			//Richiamo il base
			return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
		}
		catch (Exception ex)
		{
			theErrorMessage = new ErrorMessage(ex);
			return false;
		}
	}
}

}
