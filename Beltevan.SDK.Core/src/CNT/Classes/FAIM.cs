using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{

/// <summary>
/// FAIM - Righe Fattura Attiva : Imputazioni
/// </summary>
[TableBinding("MDL_CNT_FAIM", false, true, false)]
[ModelNumber("MSTMDL-PRJ-ERP-CNT-FAIM")]
public class FAIM : BoundEntity
{
	/// <summary>
	/// Id Riga Fattura Attiva
	/// </summary>
	[FieldBinding("IDFARG___UID", null, false, false, "Id Riga Fattura Attiva")]
    [PartNumber("BN0376CD")]
    [FieldRuleString("UID", true)]
    [ParentBinding(typeof(FARG))]
	public string IDFARG_UID;

	/// <summary>
	/// Id Voce di ricavo
	/// </summary>
	[FieldBinding("IDRVOC___UID", null, true, true, "Id Voce di ricavo")]
    [PartNumber("AN9376CD")]
    [FieldRuleString("UID", true)]
    [ParentBinding(typeof(RVOC))]
	public string IDRVOC_UID;

	/// <summary>
	/// IVA Imputazione
	/// </summary>
	[FieldBinding("IVA______IMP", null, true, true, "IVA Imputazione")]
    [PartNumber("AN8376CD")]
    [FieldRuleNumeric(-999999999999, 999999999999, 2, 0.000000)]
	public Decimal IVA_IMP = 0.000000m;

	/// <summary>
	/// Importo Totale Imputazione
	/// </summary>
	[FieldBinding("IMPTOTAL_IMP", null, true, false, "Importo Totale Imputazione")]
    [PartNumber("AN7376CD")]
    [FieldRuleNumeric(-999999999999, 999999999999, 2, 0.000000)]
	public Decimal IMPTOTAL_IMP = 0.000000m;

	/// <summary>
	/// Imponibile Imputazione
	/// </summary>
	[FieldBinding("IMPONIBI_IMP", null, true, true, "Imponibile Imputazione")]
    [PartNumber("AN6376CD")]
    [FieldRuleNumeric(-999999999999, 999999999999, 2, 0.000000)]
	public Decimal IMPONIBI_IMP = 0.000000m;

	/// <summary>
	/// Id Classe Stato Patrimoniale Anno di competenza
	/// </summary>
	[FieldBinding("IDSPCLAC_UID", null, true, true, "Id Classe Stato Patrimoniale Anno di competenza")]
    [PartNumber("PN2396HD")]
    [FieldRuleString("UID", false)]
    [ParentBinding(typeof(SPCL))]
	public string IDSPCLAC_UID;

	/// <summary>
	/// Id Classe Stato Patrimoniale Anno di emissione
	/// </summary>
	[FieldBinding("IDSPCLAE_UID", null, true, true, "Id Classe Stato Patrimoniale Anno di emissione")]
    [PartNumber("PN3396HD")]
    [FieldRuleString("UID", false)]
    [ParentBinding(typeof(SPCL))]
	public string IDSPCLAE_UID;

	/// <summary>
	/// On Before Create
	/// </summary>
	protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		try
		{
			//Mi calcolo l'importo totale = IMP + IVA
			CalcolaTotale();
			//Non esco richiamo il base
			return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
		}
		catch (Exception ex)
		{
			theErrorMessage = new ErrorMessage(ex);
			return false;
		}
	}

	/// <summary>
	/// On Before Update
	/// </summary>
	protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		try
		{
			//Mi calcolo l'importo totale = IMP + IVA
			CalcolaTotale();
			//Non esco richiamo il base
			return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
		}
		catch (Exception ex)
		{
			theErrorMessage = new ErrorMessage(ex);
			return false;
		}
	}

	/// <summary>
	/// On After Create
	/// </summary>
	protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
	{
		try
		{
			//Ricalcolo l'imputato su FARG
			if (CalcolaImportoDaImputareSuRiga(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
			//Esco
			return true;
		}
		catch (Exception ex)
		{
			theErrorMessage = new ErrorMessage(ex);
			return false;
		}
	}

	/// <summary>
	/// On After Update
	/// </summary>
	protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
	{
		try
		{
			//Ricalcolo l'imputato su FARG
			if (CalcolaImportoDaImputareSuRiga(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
			//Esco
			return true;
		}
		catch (Exception ex)
		{
			theErrorMessage = new ErrorMessage(ex);
			return false;
		}
	}

	/// <summary>
	/// On After Delete
	/// </summary>
	protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		try
		{
			//Ricalcolo l'imputato su FARG
			if (CalcolaImportoDaImputareSuRiga(theSqlTransaction, out theErrorMessage) == false) return false;
			//Esco
			return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
		}
		catch (Exception ex)
		{
			theErrorMessage = new ErrorMessage(ex);
			return false;
		}
	}

	/// <summary>
	/// Mi calcolo l'imponbile della riga imputato sulla riga di fattura
	/// </summary>
	private bool CalcolaImportoDaImputareSuRiga(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		try
		{
			//Mi carico FARG
			FARG lEntityFARG = new FARG() { ID_RGD = this.IDFARG_UID };
			// The invoice line is re-read in the caller's transaction so the recalculation sees
			// the allocation change that has just been written.
			if (lEntityFARG.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
			//Faccio il calcolo importo
			return lEntityFARG.AggiornaImportiDerivati(theSqlTransaction, out theErrorMessage);

		}
		catch (Exception ex)
		{
			theErrorMessage = new ErrorMessage(ex);
			return false;
		}
	}

	/// <summary>
	/// Mi calcolo l'importo totale
	/// </summary>
	private void CalcolaTotale()
	{
		//Calcolo
		this.IMPTOTAL_IMP = this.IMPONIBI_IMP + this.IVA_IMP;
	}
}

}
