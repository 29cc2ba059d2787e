/*
 * Represents one e-mail send within a send session. It holds the parent session ID, an optional
 * contact ID, the recipient's address, name, title, role, sector and company, and boolean flags
 * labelled processed, failed, success and privacy exclusion. Two methods read related rows through
 * predefined query objects and SqlServerDriver.ReadCustomTable. On failure they return false with
 * a null DataTable and an ErrorMessage instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Security.Principal;
using Taldaro.Logger.Core;
using D360V4.Core;
using System.Xml.Serialization;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.EML.Queries;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	[TableBinding("MDL_EML_INVI", false, false, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-EML-INVI")]
	public class INVI : BoundEntity
	{
	[FieldBinding("IDSESS___UID", null, false, false, "Id Sessione di Invii"), FieldRuleString("UID", true), ParentBinding(typeof(SESS)), PartNumber("CN4366MD")]
	public String IDSESS_UID;
	[FieldBinding("IDCONT___UID", null, true, false, "Id Contatto"), FieldRuleString("UID", false), ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.CONT)), PartNumber("AN8376ID")]
	public String IDCONT_UID;
	[FieldBinding("DESTMAIL_EML", null, false, false, "Email del Destinatario"), FieldRuleString("EML", false), PartNumber("JN6366SD")]
	public String DESTMAIL_EML;
	[FieldBinding("ESCPRI___SNG", null, true, false, "Esclusione per motivi di Privacy"), FieldRuleBoolean("SNG", false), PartNumber("QN9366XD")]
	public Boolean ESCPRI_SNG;
	[FieldBinding("AZCITTA__CIT", null, false, false, "Città dell'Azienda"), FieldRuleString("CIT", false), PartNumber("DN5366MD")]
	public String AZCITTA_CIT;
	[FieldBinding("LAVORATO_SNG", null, true, false, "Invio Lavorato"), FieldRuleBoolean("SNG", false), PartNumber("VN0366XD")]
	public Boolean LAVORATO_SNG;
	[FieldBinding("FALLITO__SNG", null, true, false, "Invio Fallito"), FieldRuleBoolean("SNG", false), PartNumber("WN6366XD")]
	public Boolean FALLITO_SNG;
	[FieldBinding("DESTSETT_TXG", null, false, false, "Settore del Destinatario"), FieldRuleString("TXG", false), PartNumber("DN0366MD")]
	public String DESTSETT_TXG;
	[FieldBinding("SUCCESS__SNG", null, true, false, "Invio Success"), FieldRuleBoolean("SNG", false), PartNumber("WN8366XD")]
	public Boolean SUCCESS_SNG;
	[FieldBinding("DESTTITL_TXG", null, false, false, "Titolo del Destinatario"), FieldRuleString("TXG", false), PartNumber("CN5366MD")]
	public String DESTTITL_TXG;
	[FieldBinding("AZIENDA__DNM", null, false, false, "Azienda del Destinatario"), FieldRuleString("DNM", false), PartNumber("DN1366MD")]
	public String AZIENDA_DNM;
	[FieldBinding("DESTCOGN_COG", null, false, false, "Cognome del Detinatario"), FieldRuleString("COG", false), PartNumber("CN7366MD")]
	public String DESTCOGN_COG;
	[FieldBinding("DESTQUAL_TXG", null, false, false, "Qualifica del Destinatario"), FieldRuleString("TXG", false), PartNumber("CN9366MD")]
	public String DESTQUAL_TXG;
	[FieldBinding("DESTNOME_NOM", null, false, false, "Nome del Destinatario"), FieldRuleString("NOM", false), PartNumber("CN6366MD")]
	public String DESTNOME_NOM;
	[FieldBinding("ESCTRATT_SNG", null, true, false, "Esclusione Privacy per Trattamento"), FieldRuleBoolean("SNG", false), PartNumber("LN5386ZD")]
	public Boolean ESCTRATT_SNG;
	[FieldBinding("ESCBLKL__SNG", null, true, false, "Esclusione Privacy per Blacklist"), FieldRuleBoolean("SNG", false), PartNumber("LN6386ZD")]
	public Boolean ESCBLKL_SNG;
	/// <summary>
	/// Unlike the other fields, it carries no FieldBinding or rule attributes.
	/// </summary>
	public String TIPOCONTATTO;

	/// <summary>
	/// Runs GETINVIILAVORABILI with no inputs, so the result does not depend on this instance's
	/// fields. When the driver reports failure, its ErrorMessage is thrown as an
	/// ErrorMessageException and caught again. The caller therefore receives a new ErrorMessage
	/// built from that exception, a null table and false.
	/// </summary>
	public Boolean GetInviiLavorabili(out DataTable theDataTable, out ErrorMessage theErrorMessage)
	{
		try
		{
			theDataTable = null;
			if (!SqlServerDriver.ReadCustomTable(new GETINVIILAVORABILI(), out theDataTable, out theErrorMessage))
			{
				throw new ErrorMessageException(theErrorMessage);
			}
			return true;
		}
		catch (Exception e)
		{
			theErrorMessage = new ErrorMessage(e);
			theDataTable = null;
			return false;
		}
	}

	/// <summary>
	/// Follows the same success and failure path as GetInviiLavorabili, but its query takes this
	/// record's ID as input.
	/// </summary>
	public Boolean GetMessaggiDaEliminare(out DataTable theDataTable, out ErrorMessage theErrorMessage)
	{
		try
		{
			theDataTable = null;
			// The nested initializer sets Value on the query's existing INPUT_ID_INVIO parameter
			// instead of replacing the parameter, so ID_RGD must be set before the call.
			if (!SqlServerDriver.ReadCustomTable(new GETMESSAGGIDAELIMINAREINVIO {INPUT_ID_INVIO = {Value = this.ID_RGD}}, out theDataTable, out theErrorMessage))
			{
				throw new ErrorMessageException(theErrorMessage);
			}
			return true;
		}
		catch (Exception e)
		{
			theErrorMessage = new ErrorMessage(e);
			theDataTable = null;
			return false;
		}
	}

	}
	
}
