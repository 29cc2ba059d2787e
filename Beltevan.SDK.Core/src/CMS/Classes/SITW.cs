/*
 * Defines a site record bound to table MDL_CMS_SITW, with page references, descriptive text, URL
 * and host fields, and two flags. GetSummary joins the name and URL into one display string.
 * OnBeforeDelete first deletes the TEMP rows at level 1 that point to this site through
 * IDSITWEB_UID, all in the caller's transaction, and only then hands over to the base delete.
 * GetSitesList reads rows through a separate SITW instance and turns each row into an SITW object.
 * Every method reports failure as false plus an ErrorMessage; a failing call inside is rethrown as
 * ErrorMessageException so one catch builds that message.
 */
using System; 
using System.Web.Security; 
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web.UI;
using Taldaro.Licence.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	[TableBinding("MDL_CMS_SITW", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-SITW")]
	public class SITW : BoundEntity
	{
		/// <summary>
		/// This field and the next three each hold a UID and carry ParentBinding to PAGN, so all
		/// four point at PAGN records, and all start as null.
		/// </summary>
		[FieldBinding("IDPAGACC_UID", null, true, true, "Id Pagina Accesso Negato")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(PAGN))]
		[PartNumber("GN4376GD")]
		public string IDPAGACC_UID = null;

		[FieldBinding("IDPAGHOM_UID", null, true, true, "Id Pagina Home")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(PAGN))]
		[PartNumber("GN5376GD")]
		public string IDPAGHOM_UID = null;

		[FieldBinding("IDPAGLOG_UID", null, true, true, "Id Pagina di Login")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(PAGN))]
		[PartNumber("GN2376GD")]
		public string IDPAGLOG_UID = null;

		[FieldBinding("IDPAGNOT_UID", null, true, true, "Id Pagina Non Trovata")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(PAGN))]
		[PartNumber("GN3376GD")]
		public string IDPAGNOT_UID = null;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("ZN9366ID")]
		public string NOME_TXG = null;

		[FieldBinding("HTMLDESC_TXX", null, true, true, "Descrizione HTML")]
		[FieldRuleString("TXX", false)]
		[PartNumber("AN1366JD")]
		public string HTMLDESC_TXX = null;

		[FieldBinding("URLCMS___TXG", null, true, true, "URL del CMS")]
		[FieldRuleString("TXG", true)]
		[PartNumber("PN6366JD")]
		public string URLCMS_TXG = null;

		[FieldBinding("HTMLKEY__TXX", null, true, true, "Keywords HTML")]
		[FieldRuleString("TXX", false)]
		[PartNumber("AN2366JD")]
		public string HTMLKEY_TXX = null;

		[FieldBinding("HTMLTIT__TXX", null, true, true, "Titolo HTML")]
		[FieldRuleString("TXX", false)]
		[PartNumber("AN0366JD")]
		public string HTMLTIT_TXX = null;

		[FieldBinding("HOSTHEAD_TXG", null, true, true, "Host Header")]
		[FieldRuleString("TXG", false)]
		[PartNumber("RN9366JD")]
		public string HOSTHEAD_TXG = null;

		/// <summary>
		/// Unlike the other fields, the binding passes GETDATE(), the SQL Server current date-time
		/// function, and false for both flags; the nullable type leaves it null until a value is
		/// loaded.
		/// </summary>
		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[FieldRuleDate("DTR", true)]
		[PartNumber("ZN8366ID")]
		public DateTime? REGDATA_DTR = null;
		
		[FieldBinding("FORCESSL_SNG", null, true, true, "Richiedi connessione SSL")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("DN1396AD")]
		public bool FORCESSL_SNG = false;

		[FieldBinding("OTPWEB___SNG", null, true, true, "OTP Web")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("GN4396DD")]
		public bool OTPWEB_SNG = false;	

		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage) 
		{ 
			try
			{
				// C# turns null strings into empty text when concatenating, so a name of "Shop"
				// with a null URL gives "Shop (URL: )".
				theSummaryText = NOME_TXG + " (URL: " + URLCMS_TXG + ")";

				theErrorMessage = null; 
				return true;
			}
			catch (Exception ex)
			{
				// Out parameters must be set on every path, so the summary is nulled when an error
				// is reported.
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = null;
				return false;
			}
		}

		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try 
			{
				// Rimuovo le pagine dalla "Struttura del Sito" di Primo Livello
				TEMP searchTreeElement = new TEMP();

				DataTable searchTreeElements = new DataTable();
				// Fills the table with TEMP rows that reference this site through IDSITWEB_UID,
				// inside the same transaction as the delete.
				if (!searchTreeElement.Read(new BoundEntity.ParentReference(this, "IDSITWEB_UID"), searchTreeElements, theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				foreach (DataRow searchTreeElementRow in searchTreeElements.Rows)
				{
					// Each row loads into a fresh TEMP object before it is checked and deleted.
					searchTreeElement = new TEMP();
					searchTreeElement.LoadFromDataRow(searchTreeElementRow);

					// Rows at any other level are skipped here.
					if (searchTreeElement.LIVELLO_ING != 1)
						continue;

					// Any failed delete throws, so the loop stops and the site delete returns
					// false before the base hook runs.
					if (!searchTreeElement.Delete(theSqlTransaction, (BoundEntity.ParentReference)null, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				// This is reached only after every level-1 element was removed.
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		// Personalizzazioni dell'entity
		public bool GetSitesList(out List<SITW> theSites, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable sitesTable = new DataTable();

				SITW sitesReadContext = new SITW();
				// The read goes through a new SITW rather than this instance, passes both parent
				// arguments as null and uses no transaction.
				if (!sitesReadContext.Read(new SITW.ParentReference(null, null), sitesTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				theSites = new List<SITW>();
				foreach (DataRow siteRow in sitesTable.Rows)
				{
					SITW site = new SITW();
					site.LoadFromDataRow(siteRow);

					theSites.Add(site);
				}

				return true;
			}
			catch (Exception ex)
			{
				// On failure the list is null, not empty.
				theSites = null;

				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
	}
}
