/*
 * Holds a licence entity bound to a database table, with creation and update guards and the
 * workflow that issues and activates a licence. AttribuisciLicenza checks the licensee fields and
 * opens one transaction. It stamps the attribution and expiry dates, then calls
 * CreaLicenzaDigitale, which builds an XML licence signed with an RSA key read from a key file and
 * stores it as a .blic file. Next, AttribuisciLicenzaPDF renders a PDF certificate and stores it.
 * Both stored files are linked through FPTR rows, and a final Update either commits everything or
 * rolls it all back. Activation requests are matched to the licence by serial number and then
 * either forwarded to a provisioning client or recorded locally as LICA rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Web;
using System.Xml.Serialization;

using System.IO;
using System.Xml;
using System.Text;
using System.Security.Cryptography;

using Microsoft.Reporting.WinForms;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Modules.LIC.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.CRM.Queries;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{	
	#region LICN

	/// <summary>
	/// Each public field maps to a column through FieldBinding, and ParentBinding fields hold row
	/// identifiers of the named entity types. Read, Create, Update and LoadFromDataRow, used
	/// throughout, come from BoundEntity.
	/// </summary>
	[TableBinding("MDL_CRM_LICN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-LICN")]
	public class LICN
	  : BoundEntity
	{
		#region Entity Properties

		/// <summary>
		/// At creation exactly one of IDSUIT_UID and IDSUUP_UID must be set, as OnBeforeCreate
		/// enforces. GetPartNumberSuiteUpgrade picks where the suite part number comes from
		/// depending on which of the two is set.
		/// </summary>
		[FieldBinding("IDSUIT___UID", null, false, false, "Id Suite")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(SUIT))]
        [PartNumber("MN8366YD")]
		public String  IDSUIT_UID;

		[FieldBinding("IDRIGAOR_UID", null, false, false, "Id Riga Ordine")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(ORRG))]
        [PartNumber("VN3366QD")]
		public String  IDRIGAOR_UID;

		[FieldBinding("IDPIALIC_UID", null, false, false, "Id Piano di Licenza")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(PLAN))]
        [PartNumber("UN3366GD")]
        public String  IDPIALIC_UID;

		[FieldBinding("UTENID___UID", null, false, false, "Tipo utenza")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(UTEN))]
        [PartNumber("UN5366GD")]
        public String  UTENID_UID;

		[FieldBinding("IDSERNUM_UID", null, false, false, "Id Serial Number")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(SERL))]
        [PartNumber("SN8366GD")]
		public String  IDSERNUM_UID;

		[FieldBinding("IDSUUP___UID", null, false, false, "Id Upgrade Suite")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(SUUP))]
        [PartNumber("MN9366YD")]
        public String  IDSUUP_UID;

		/// <summary>
		/// CreaLicenzaDigitale fills this with the id of the FPTR that points at the signed .blic
		/// file. The value reaches the database only through the Update in AttribuisciLicenza.
		/// </summary>
		[FieldBinding("IDBLIC___UID", null, true, false, "Id FPTR del file blic della licenza digitale")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(FPTR))]
        [PartNumber("DN4396BD")]
        public String  IDBLIC_UID;

		/// <summary>
		/// Once this is non-null, OnBeforeUpdate refuses to change a stored expiry date.
		/// AttribuisciLicenza sets it from the server clock only while it is null, so issuing the
		/// licence again keeps the first attribution date.
		/// </summary>
		[FieldBinding("DATAATTR_DTC", null, true, false, "Data di Attribuzione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("WN8366GD")]
		public DateTime? DATAATTR_DTC;

		[FieldBinding("SUITNAME_TXG", null, false, false, "Nome suite")]
		[FieldRuleString("TXG", true, null)]
        [PartNumber("TN0366GD")]
        public String  SUITNAME_TXG;

		[FieldBinding("CANCDATE_DTG", null, true, false, "Data annullamento")]
		[FieldRuleDate("DTG", false, 0L)]
        [PartNumber("UN8366GD")]
        public DateTime? CANCDATE_DTG;

		/// <summary>
		/// ActivateByRequest reads this field, never sets it, and uses it to choose between a first
		/// activation with an immediate token and a later one left to the back office.
		/// </summary>
		[FieldBinding("ACTDATE__DTG", null, true, false, "Data attivazione")]
		[FieldRuleDate("DTG", false, 0L)]
        [PartNumber("UN7366GD")]
        public DateTime? ACTDATE_DTG;

		[FieldBinding("LSEEADDR_IND", null, true, true, "Indirizzo Intestatario")]
		[FieldRuleString("IND", false, null)]
        [PartNumber("TN5366GD")]
        public String  LSEEADDR_IND;

		[FieldBinding("REQCODE__TXG", null, false, false, "Codice richiedente")]
		[FieldRuleString("TXG", true, null)]
        [PartNumber("TN9366GD")]
        public String  REQCODE_TXG;

		/// <summary>
		/// The digital licence embeds plan and suite terms from PLANTERM_TXX and SUITTERM_TXX. The
		/// user terms come from the UTEN row's TERMS_TXX, not from this field.
		/// </summary>
		[FieldBinding("UTENTERM_TXX", null, false, false, "Termini licenza utenza")]
		[FieldRuleString("TXX", true, null)]
        [PartNumber("UN6366GD")]
        public String  UTENTERM_TXX;

		[FieldBinding("REQNAME__TXG", null, false, false, "Nome richiedente")]
		[FieldRuleString("TXG", true, null)]
        [PartNumber("TN8366GD")]
        public String  REQNAME_TXG;

		/// <summary>
		/// When attribution is first stamped and this is still null, AttribuisciLicenza defaults it
		/// to 31 December 5000.
		/// </summary>
		[FieldBinding("EXPDATE__DTC", null, true, true, "Data scadenza")]
		[FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("UN2366GD")]
        public DateTime? EXPDATE_DTC;

		[FieldBinding("LSEENAT__NZE", null, true, true, "Nazione intestatario")]
		[FieldRuleString("NZE", false, null)]
        [PartNumber("TN6366GD")]
        public String  LSEENAT_NZE;

		[FieldBinding("LSEEEML__EML", null, true, true, "Email intestatario")]
		[FieldRuleString("EML", false, null)]
        [PartNumber("TN3366GD")]
        public String  LSEEEML_EML;

		[FieldBinding("PLANTERM_TXX", null, false, false, "Termini licenza piano")]
		[FieldRuleString("TXX", true, null)]
        [PartNumber("UN4366GD")]
        public String  PLANTERM_TXX;

		[FieldBinding("LSEEZIP__CAP", null, true, true, "CAP Intestatario")]
		[FieldRuleString("CAP", false, null)]
        [PartNumber("TN7366GD")]
        public String  LSEEZIP_CAP;

		[FieldBinding("LSEECITY_CIT", null, true, true, "Città intestatario")]
		[FieldRuleString("CIT", false, null)]
        [PartNumber("TN4366GD")]
        public String  LSEECITY_CIT;

		/// <summary>
		/// AttribuisciLicenzaPDF stores here the id of the FPTR that points at the rendered PDF.
		/// </summary>
		[FieldBinding("DIGICERT_FLG", null, true, false, "Certificato digitale")]
		[FieldRuleString("FLG", false, null)]
        [PartNumber("VN1366GD")]
        public String  DIGICERT_FLG;

		/// <summary>
		/// GetSummary prefers this note to the suite name whenever the note is non-null.
		/// </summary>
		[FieldBinding("NOTE_____TXC", null, true, true, "Note")]
		[FieldRuleString(0, 900, null, false, null)]
        [PartNumber("UN9366GD")]
        public String  NOTE_TXC;

		[FieldBinding("LSEENAME_TXG", null, true, true, "Nome intestatario")]
		[FieldRuleString("TXG", false, null)]
        [PartNumber("TN2366GD")]
        public String  LSEENAME_TXG;

		[FieldBinding("SUITTERM_TXX", null, false, false, "Termini licenza suite")]
		[FieldRuleString("TXX", true, null)]
        [PartNumber("TN1366GD")]
        public String  SUITTERM_TXX;

		/// <summary>
		/// The database fills this from GETDATE(). AttribuisciLicenzaPDF casts it to DateTime and
		/// takes its year, so it must be loaded before a PDF is produced.
		/// </summary>
		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data creazione")]
		[FieldRuleDate("DTR", true, 0L)]
        [PartNumber("UN0366GD")]
        public DateTime? REGDATA_DTR;

		#endregion
		
		/// <summary>
		/// Builds a text of the form "serial (note)" from the SERL row referenced by IDSERNUM_UID.
		/// For example, serial "X1" with a null note and suite name "Base" gives "X1 (Base)". An
		/// empty note is still non-null, so it gives "X1 ()".
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				SERL aSERL = new SERL();
				aSERL.ID_RGD = IDSERNUM_UID;
				// A failed read is thrown so that the catch below reports it together with a null
				// summary.
				if(!aSERL.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				theSummaryText = aSERL.SERLNUMB_TXC;
			
				if(this.NOTE_TXC != null) theSummaryText += " (" + this.NOTE_TXC + ")"; 
				else theSummaryText += " (" + this.SUITNAME_TXG + ")";

				theErrorMessage = null;
				return true;       
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Enforces that a licence references either a suite or a suite upgrade, never both and
		/// never neither. Base checks run only when exactly one of them is present.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{ 
				// Neither reference is set, so creation is rejected before the base checks run.
				if(this.IDSUIT_UID == null && this.IDSUUP_UID == null)
				{
					theErrorMessage = new ErrorMessage("ATTENZIONE! Per creare la Licenza è obbligatorio indicare una Suite oppure un Upgrade di Suite.");
					return false;
				}

				// Both references are set, which is also rejected, because
				// GetPartNumberSuiteUpgrade would then take only the suite branch.
				if(this.IDSUIT_UID != null && this.IDSUUP_UID != null)
				{
					theErrorMessage = new ErrorMessage("ATTENZIONE! Per creare la Licenza è obbligatorio indicare solo una Suite oppure solo un Upgrade di Suite.");
					return false;
				}
					
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Once the licence is attributed, re-reads the stored row by id inside the same
		/// transaction and compares its expiry with the in-memory one. A stored null expiry may
		/// still be filled in. That is why the first Update from AttribuisciLicenza passes even
		/// though it has just set both dates.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{ 
				if(this.DATAATTR_DTC != null)
				{
					LICN aLicn = new LICN();
					aLicn.ID_RGD = this.ID_RGD;
					if(!aLicn.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					// Example: stored expiry 31/12/5000 and in-memory expiry 31/12/5000 pass the
					// check. If the in-memory expiry is any other date or null, the update is
					// refused.
					if(aLicn.EXPDATE_DTC != null && aLicn.EXPDATE_DTC != this.EXPDATE_DTC)
					{
						theErrorMessage = new ErrorMessage("Attenzione! Impossibile modificare la Licenza. La Data di Scadenza non può essere modificata se la Licenza è stata 'Attribuita' ad un Cliente.");
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		#region Licenze Software

		/// <summary>
		/// Issues the licence end to end. All six licensee fields must be non-empty. theSNKFileName
		/// is the path of the key file used to sign the XML. Every step shares one transaction, so
		/// any failure rolls back the dates, file links and row update together.
		/// </summary>
		public bool AttribuisciLicenza(String theSNKFileName, out ErrorMessage theErrorMessage)
		{
			if (this.LSEENAME_TXG == null || this.LSEENAME_TXG == "" ||
				this.LSEEEML_EML == null || this.LSEEEML_EML == "" ||
				this.LSEEADDR_IND == null || this.LSEEADDR_IND == "" ||
				this.LSEEZIP_CAP == null || this.LSEEZIP_CAP == "" ||
				this.LSEECITY_CIT == null || this.LSEECITY_CIT == "" ||
				this.LSEENAT_NZE == null || this.LSEENAT_NZE == "")
			{
				theErrorMessage = new ErrorMessage("Attenzione! Impossibile emettere la Licenza. Si prega di riempire prima i campi relativi all'Intestatario della stessa.");
				return false;
			}

			// The transaction is opened only after the field check, so a rejected call has nothing
			// to roll back.
			SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();

			try
			{
				// The dates are stamped only on the first issuance. A later call reissues the
				// files with the original attribution and expiry dates.
				if (this.DATAATTR_DTC == null)
				{
					DateTime? serverDate = null;
					if (!SqlServerDriver.GetServerDate(out serverDate, sqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					this.DATAATTR_DTC = serverDate;

					// CreaLicenzaDigitale reads both dates through .Value, which throws on null,
					// so they must be set before it runs.
					if (this.EXPDATE_DTC == null) this.EXPDATE_DTC = new DateTime(5000, 12, 31);
				}

				if (!this.CreaLicenzaDigitale(theSNKFileName, sqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				if (!this.AttribuisciLicenzaPDF(sqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				// Update saves IDBLIC_UID and DIGICERT_FLG, which the two previous calls set only
				// in memory, together with the stamped dates. It also triggers OnBeforeUpdate.
				if (this.Update(sqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
				
				SqlServerDriver.CommitTransaction(sqlTransaction);
				return true;
			}
			catch (Exception ex)
			{
				SqlServerDriver.RollbackTransaction(sqlTransaction);
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Loads the serial, plan, plan model, user type and suite part number, then builds the
		/// licence XML. Licence sits under Data, with Licensee, Requestor, Type, Product, Suite and
		/// one Module per child serial. Data is signed, a Sign element is added as its sibling, and
		/// the document is saved as "&lt;serial&gt;.blic". The result is linked through an FPTR on
		/// IDBLIC___UID.
		/// </summary>
		private bool CreaLicenzaDigitale(String theSNKFileName, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                SERL aSERL = new SERL();
                aSERL.ID_RGD = this.IDSERNUM_UID;
                if (!aSERL.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                        
                PLAN aPLAN = new PLAN();
                aPLAN.ID_RGD = this.IDPIALIC_UID;
                if (!aPLAN.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                
                MODL aModelloPiano = new MODL();
                aModelloPiano.ID_RGD = aPLAN.IDMODNUM_UID;
                if (!aModelloPiano.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                
                UTEN aUtente = new UTEN();
                aUtente.ID_RGD = this.UTENID_UID;
                if (!aUtente.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                
                String aPartNumberSuiteBaseCatalogo = null;
                // A null part number is a valid result and becomes an empty PartNumber attribute
                // on Suite.
                if (!this.GetPartNumberSuiteUpgrade(theSqlTransaction, out aPartNumberSuiteBaseCatalogo, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                XmlDocument aXmlDocument = new XmlDocument();
                aXmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?>" + Environment.NewLine + "<TaldaroLicence></TaldaroLicence>");

                // The nodes are built detached, and Data is attached to the root only after every
                // Module has been added, just before the signature is computed over Data's markup.
                XmlNode aDataNode = aXmlDocument.CreateElement("Data");
                XmlNode aLicenceNode = aXmlDocument.CreateElement("Licence");
                XmlNode aLicenseeNode = aXmlDocument.CreateElement("Licensee");
                XmlNode aRequestorNode = aXmlDocument.CreateElement("Requestor");
                XmlNode aTypeNode = aXmlDocument.CreateElement("Type");
                XmlNode aProductNode = aXmlDocument.CreateElement("Product");
                XmlNode aSuiteNode = aXmlDocument.CreateElement("Suite");
                aDataNode.AppendChild(aLicenceNode);
                aLicenceNode.AppendChild(aLicenseeNode);
                aLicenceNode.AppendChild(aRequestorNode);
                aLicenceNode.AppendChild(aTypeNode);
                aLicenceNode.AppendChild(aProductNode);
                aLicenceNode.AppendChild(aSuiteNode);
                
                //-- IMPOSTA IL N° DI SERIE E LE DATE DI GENERAZIONE E SCADENZA DELLA LICENZA
                aLicenceNode.Attributes.Append(aXmlDocument.CreateAttribute("SerialNumber"));
                aLicenceNode.Attributes.Append(aXmlDocument.CreateAttribute("ExpireDate"));
                aLicenceNode.Attributes.Append(aXmlDocument.CreateAttribute("IssueDate"));
                aLicenceNode.Attributes["SerialNumber"].Value = aSERL.SERLNUMB_TXC;
                // The "s" format gives a sortable timestamp without an offset, for example
                // 5000-12-31T00:00:00.
                aLicenceNode.Attributes["ExpireDate"].Value = this.EXPDATE_DTC.Value.ToString("s");
                aLicenceNode.Attributes["IssueDate"].Value = this.DATAATTR_DTC.Value.ToString("s");
                
                //-- IMPOSTA L'INTESTATARIO DELLA LICENZA
                aLicenseeNode.Attributes.Append(aXmlDocument.CreateAttribute("Name"));
                aLicenseeNode.Attributes.Append(aXmlDocument.CreateAttribute("Email"));
                aLicenseeNode.Attributes.Append(aXmlDocument.CreateAttribute("Address"));
                aLicenseeNode.Attributes.Append(aXmlDocument.CreateAttribute("ZipCode"));
                aLicenseeNode.Attributes.Append(aXmlDocument.CreateAttribute("City"));
                aLicenseeNode.Attributes.Append(aXmlDocument.CreateAttribute("Nation"));
                aLicenseeNode.Attributes["Name"].Value = this.LSEENAME_TXG;
                aLicenseeNode.Attributes["Email"].Value = this.LSEEEML_EML;
                aLicenseeNode.Attributes["Address"].Value = this.LSEEADDR_IND;
                aLicenseeNode.Attributes["ZipCode"].Value = this.LSEEZIP_CAP;
                aLicenseeNode.Attributes["City"].Value = this.LSEECITY_CIT;
                aLicenseeNode.Attributes["Nation"].Value = this.LSEENAT_NZE;
                
                //-- IMPOSTA I CODICI ALFANUMERICI DI REGISTRAZIONE ALLA PIATTAFORMA
                aRequestorNode.Attributes.Append(aXmlDocument.CreateAttribute("Id"));
                aRequestorNode.Attributes.Append(aXmlDocument.CreateAttribute("FullName"));
                aRequestorNode.Attributes["Id"].Value = this.REQCODE_TXG;
                aRequestorNode.Attributes["FullName"].Value = this.REQNAME_TXG;
                
                //-- IMPOSTA IL MODELLO UTENTE
                aTypeNode.Attributes.Append(aXmlDocument.CreateAttribute("Name"));
                aTypeNode.Attributes["Name"].Value = aUtente.NOME_TXG;
                // Terms are stored as Base64 of UTF-16 little-endian bytes, so "A" becomes bytes
                // 41 00 and then "QQA=". GetBytes throws on a null string, so a missing terms text
                // here, in plan terms or in suite terms aborts the issuance. Module terms are
                // instead replaced by an empty string.
                aTypeNode.InnerText = System.Convert.ToBase64String(new UnicodeEncoding().GetBytes(aUtente.TERMS_TXX));
                
                //-- IMPOSTA IL MODELLO PIANO (termini dichiarati a livello del Piano)
                aProductNode.Attributes.Append(aXmlDocument.CreateAttribute("ModelNumber"));
                aProductNode.Attributes["ModelNumber"].Value = aModelloPiano.MODLNUMB_TXC;
                aProductNode.InnerText = System.Convert.ToBase64String(new UnicodeEncoding().GetBytes(this.PLANTERM_TXX));
                
                //-- IMPOSTA IL MODELLO SUITE (O UPGRADE) (termini dichiarati a livello di Suite oppure di Upgrade di Suite)
                aSuiteNode.Attributes.Append(aXmlDocument.CreateAttribute("Name"));
                aSuiteNode.Attributes.Append(aXmlDocument.CreateAttribute("PartNumber"));
                aSuiteNode.Attributes["Name"].Value = this.SUITNAME_TXG;
                // An empty string replaces a missing part number because attribute values here are
                // always given as text.
                aSuiteNode.Attributes["PartNumber"].Value = aPartNumberSuiteBaseCatalogo == null ? "" : aPartNumberSuiteBaseCatalogo;
                aSuiteNode.InnerText = System.Convert.ToBase64String(new UnicodeEncoding().GetBytes(this.SUITTERM_TXX));

                //-- ELENCA I DATI MODULE
				//dtbSERLPART: contiene l'elenco dei Part Adhoc (MATERIALI SERL con PART E MODL HOA) con relativo modello utente corrispondente
				SERL aSERLFIGliLic = new SERL();
				DataTable dtbSERLPART = new DataTable();
				// Lists the SERL rows whose IDSERREF_UID references this licence's serial. Each
				// one becomes a Module element.
				if (!aSERLFIGliLic.Read(new BoundEntity.ParentReference(aSERL, "IDSERREF_UID"), dtbSERLPART, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				
				foreach (DataRow dr in dtbSERLPART.Rows)
                {
					// Each row is loaded into a fresh SERL, which is then re-read by id before its
					// serial number is used.
					aSERLFIGliLic = new SERL();
					aSERLFIGliLic.LoadFromDataRow(dr);
					if (!aSERLFIGliLic.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					
				    String aPARTNUMB_TXC = null;
				    String aMODUNAME_TXG = null;
				    String aMODUTERM_TXX = null;
				    Int64 aQuantita_ING = 0;
				    Int64 aQuantitaMax_ING = 0;

					LICM aMaterialeAdhocDaMODLiLic = new LICM();
					DataTable dtbMATERIALIADHOC = new DataTable();

					if (!aMaterialeAdhocDaMODLiLic.Read(new BoundEntity.ParentReference(aSERLFIGliLic, "IDSERNUM_UID"), dtbMATERIALIADHOC, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					// Module values are filled only when exactly one LICM row exists for the child
					// serial. With zero or several rows, the module is still emitted, with an
					// empty part number, name and terms and quantities of 0.
					if(dtbMATERIALIADHOC.Rows.Count == 1)
					{
						aPARTNUMB_TXC = dtbMATERIALIADHOC.Rows[0]["IDPNSUMO_UID"].ToString();
						aMODUNAME_TXG = dtbMATERIALIADHOC.Rows[0]["MODUNAME_TXG"].ToString();
						aMODUTERM_TXX = dtbMATERIALIADHOC.Rows[0]["MODUTERM_TXX"].ToString();
						aQuantita_ING = Convert.ToInt32(dtbMATERIALIADHOC.Rows[0]["QUANTITA_ING"]);
						aQuantitaMax_ING = Convert.ToInt32(dtbMATERIALIADHOC.Rows[0]["QUANTMAX_ING"]);
					}
					
					// IDPNSUMO_UID holds a PART id, and this block swaps it for that part's
					// readable part number.
					if (aPARTNUMB_TXC != null)
					{
					    PART aPARTSERL = new PART();
                        aPARTSERL.ID_RGD = aPARTNUMB_TXC;
                        if (!aPARTSERL.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                        aPARTNUMB_TXC = aPARTSERL.PARTNUMB_TXC;
					}

					// Modules are appended to Licence after Suite, in the order the child rows
					// were returned.
					XmlNode aModuleNode = aXmlDocument.CreateElement("Module");
	                aModuleNode.Attributes.Append(aXmlDocument.CreateAttribute("PartNumber"));
	                aModuleNode.Attributes.Append(aXmlDocument.CreateAttribute("SerialNumber"));
	                aModuleNode.Attributes.Append(aXmlDocument.CreateAttribute("Name"));
					aModuleNode.Attributes.Append(aXmlDocument.CreateAttribute("Quantity"));
					aModuleNode.Attributes.Append(aXmlDocument.CreateAttribute("MaxQuantity"));
	                
	                aModuleNode.Attributes["PartNumber"].Value = aPARTNUMB_TXC == null ? "" : aPARTNUMB_TXC;
	                aModuleNode.Attributes["SerialNumber"].Value = aSERLFIGliLic.SERLNUMB_TXC;

	                aModuleNode.Attributes["Name"].Value = aMODUNAME_TXG == null ? "" : aMODUNAME_TXG;
					aModuleNode.Attributes["Quantity"].Value = aQuantita_ING.ToString();
					aModuleNode.Attributes["MaxQuantity"].Value = aQuantitaMax_ING.ToString();
	                aModuleNode.InnerText = System.Convert.ToBase64String(new UnicodeEncoding().GetBytes(aMODUTERM_TXX == null ? "" : aMODUTERM_TXX));
	                
	                aLicenceNode.AppendChild(aModuleNode);
				}
				
				aXmlDocument.DocumentElement.AppendChild(aDataNode);
				
				XmlNode aSignNode = aXmlDocument.CreateElement("Sign");
				// The signature covers Data's OuterXml exactly as serialized here, so a verifier
				// must reproduce the same markup for it to match.
				aSignNode.InnerText = SignByStrongNamePrivateKey(theSNKFileName, aDataNode.OuterXml);
				aXmlDocument.DocumentElement.AppendChild(aSignNode);
				
				//--- SETTA LA DATA CORRENTE DEL SERVER
				DateTime? aServerCurrentDateTime = null;
				// The server's current date becomes the stored file's timestamp.
				if (!SqlServerDriver.GetServerDate(out aServerCurrentDateTime, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				
				// GESTIONE DEL FILE
				byte[] aFileContent = System.Text.Encoding.UTF8.GetBytes(aXmlDocument.OuterXml);
				String aFileName = aSERL.SERLNUMB_TXC + ".blic";
				FILE aFile = new FILE();
				if (!aFile.Create(aFileContent, aFileName, aServerCurrentDateTime.Value, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				//--- GESTIONE DEL RIFERIMENTO AL FILE
				FPTR aFptr = null;
				// Links the stored file to this entity's IDBLIC___UID column. Only the in-memory
				// field changes here, and the caller's Update persists it.
				if (!FPTR.Prepare(theSqlTransaction, this, "IDBLIC___UID", aFile.ID_RGD, out aFptr, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				this.IDBLIC_UID = aFptr.ID_RGD;

				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Renders the licence certificate as a PDF and stores it as "FTV_&lt;year of
		/// REGDATA_DTR&gt;_&lt;serial&gt;.pdf", linked through an FPTR on DIGICERT_FLG. The caller
		/// must run Update afterwards to persist DIGICERT_FLG.
		/// </summary>
		public bool AttribuisciLicenzaPDF(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				//--- ESEGUO LA QUERY SUI DATI RELATIVI ALLA LICENZA
				DataTable aLicenzeTable = new DataTable();
				// The query result feeds the report under the data source name that the report
				// definition expects.
				if (!SqlServerDriver.ReadCustomTable(new REPORTLICENZA() { INPUT_ID_LICENZA = { Value = this.ID_RGD } }, theSqlTransaction, out aLicenzeTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				//--- INVOCO IL METODO PER LA GENERAZIONE DEL PDF
				List<ReportDataSource> aReportDataSourceList = new List<ReportDataSource>();
				aReportDataSourceList.Add(new ReportDataSource("MDL_CRM_LICENZA_DT_LICENZA", aLicenzeTable));

				Stream aRDLCStream = null;
				// Loads the report definition by name, and PrepareReportViewer then binds the data
				// sources to it before rendering.
				if (!ReportsManager.GetReportStream("LIC_D3-STD-02", out aRDLCStream, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				ReportViewer aReportViewer = null;
				if (!ReportsManager.PrepareReportViewer(aRDLCStream, null, aReportDataSourceList, ref aReportViewer, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				Byte[] aDocument = null;
				if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, aReportViewer, out aDocument, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				//--- DETERMINO IL NOME DEL FILE
				SERL aSerial = new SERL() { ID_RGD = this.IDSERNUM_UID };
				if (!aSerial.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				FILE aFile = new FILE();
				String aYear = String.Format("{0:yyyy}", REGDATA_DTR);
				// The cast throws if REGDATA_DTR is null. The same registration date supplies both
				// the year in the name and the file timestamp.
				if (!aFile.Create(aDocument, "FTV_" + aYear + "_" + aSerial.SERLNUMB_TXC.ToString() + ".pdf", (DateTime)REGDATA_DTR, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage); //--- SALVO IL FILE

				//--- GESTIONE DEL RIFERIMENTO AL FILE
				FPTR aFptr = null;
				if (!FPTR.Prepare(theSqlTransaction, this, "DIGICERT_FLG", aFile.ID_RGD, out aFptr, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				this.DIGICERT_FLG = aFptr.ID_RGD;

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Returns the catalogue part number of the suite or upgrade, or null when none applies. A
		/// suite together with a plan is resolved by querying with the ids of both models, and only
		/// a single result row counts. An upgrade uses the part referenced by its SUUP row. With
		/// neither set, it succeeds and returns null.
		/// </summary>
		private bool GetPartNumberSuiteUpgrade(SqlTransaction theSqlTransaction, out String thePartNumber, out ErrorMessage theErrorMessage)
		{
			try
			{
				thePartNumber = null;
				theErrorMessage = null;

				if (this.IDSUIT_UID != null ||	this.IDSUUP_UID != null)
				{
					// A suite without a plan skips this branch. Because OnBeforeCreate forbids a
					// suite and an upgrade together, the result is then null.
					if(this.IDSUIT_UID != null && this.IDPIALIC_UID != null)
					{
						//--- DETERMINO IL NUMERO DI SERIE DEL MODELLO SUITE
						SUIT aSuite = new SUIT();
						aSuite.ID_RGD = this.IDSUIT_UID;
						if(!aSuite.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

						MODL aSuiteModel = new MODL();
						aSuiteModel.ID_RGD = aSuite.IDMODNUM_UID;
						if(!aSuiteModel.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					
						//--- DETERMINO IL NUMERO DI SERIE DEL MODELLO PIANO
						PLAN aPlan = new PLAN();
						aPlan.ID_RGD = this.IDPIALIC_UID;
						if(!aPlan.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					
						MODL aPlanModel = new MODL();
						aPlanModel.ID_RGD = aPlan.IDMODNUM_UID;
						if(!aPlanModel.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

						//--- LANCIO LA QUERY SUI PART DELLE SUITE
						DataTable aSuitePartNumberTable = null;
						if (!SqlServerDriver.ReadCustomTable(new GETPARTNUMBERPLANSUIT() { INPUT_ID_MODEL_PLAN = { Value = aPlanModel.ID_RGD }, INPUT_ID_MODEL_SUITE = { Value = aSuiteModel.ID_RGD } }, theSqlTransaction, out aSuitePartNumberTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

						// Zero or several matching rows leave the part number null instead of
						// guessing.
						if (aSuitePartNumberTable.Rows.Count == 1)
						{
							thePartNumber = aSuitePartNumberTable.Rows[0]["PARTNUMB_TXC"].ToString();
						}
					}
						
					else if (this.IDSUUP_UID != null)
					{
						SUUP anUpgradeSuite = new SUUP();
						anUpgradeSuite.ID_RGD = this.IDSUUP_UID;
						if(!anUpgradeSuite.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

						//Determino il PartNumber Del Figlio Materiale Adhoc
						PART aPart = new PART();
						aPart.ID_RGD = anUpgradeSuite.IDPARTNM_UID;
						if(!aPart.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
							
						thePartNumber = aPart.PARTNUMB_TXC;
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				thePartNumber = null;
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Reads the whole key file and signs with it. Exceptions propagate to CreaLicenzaDigitale,
		/// which turns them into an ErrorMessage.
		/// </summary>
		private static string SignByStrongNamePrivateKey(String theSNKFileName, string theClearText)
		{
			try
			{
				return SignByStrongNamePrivateKey(ExtractPublicAndPrivateKeysFromSNKFile(theSNKFileName), theClearText);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		private static string SignByStrongNamePrivateKey(byte[] theSNK, string theUnsignedText)
		{
			try
			{
				// Converts the raw key file bytes into RSAParameters holding the private key
				// needed for signing.
				System.Security.Cryptography.RSAParameters aRSAParameters = Taldaro.Licence.Core.RSAUtility.FigureParams(theSNK);
				// ImportParameters replaces the key generated for the 1024 size with the imported
				// one.
				RSACryptoServiceProvider anRSACryptoServiceProvider = new RSACryptoServiceProvider(1024);
				anRSACryptoServiceProvider.ImportParameters(aRSAParameters);

				byte[] anUnsignedBytes = new UnicodeEncoding().GetBytes(theUnsignedText);
				// Signs the UTF-16 bytes of the text with a SHA-1 hash and PKCS#1 v1.5 padding,
				// then returns the signature as Base64.
				return System.Convert.ToBase64String(anRSACryptoServiceProvider.SignData(anUnsignedBytes, new System.Security.Cryptography.SHA1CryptoServiceProvider()));
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		private static byte[] ExtractPublicAndPrivateKeysFromSNKFile(String theFileName)
		{
			try
			{
				// The whole file is read in one call, so its length must fit in an int.
				FileStream aFileStream = new FileStream(theFileName, FileMode.Open, FileAccess.Read);
				BinaryReader aBinaryReader = new BinaryReader(aFileStream);
				byte[] aBytesContent = aBinaryReader.ReadBytes((int)aFileStream.Length);
				aFileStream.Close();
				aBinaryReader.Close();

				return aBytesContent;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		//-- INIZIO SUBSTITUTION METHODS-----------------------------------------------------------------------------------

		public bool ReadLicenceBySerialNumber(String theSerialNumber, out ErrorMessage theErrorMessage)
		{
			// Loads this instance from the FINDLICENCEBYSN query. Only exactly one match succeeds.
			// No match reports "Licenza non presente", and several matches report a configuration
			// error.
			try
			{
				DataTable aFullSerialNumberDataTable = null;
				if (!SqlServerDriver.ReadCustomTable(new FINDLICENCEBYSN() { INPUT_SERIALNUMBER = { Value = theSerialNumber } }, out aFullSerialNumberDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				if (aFullSerialNumberDataTable.Rows.Count == 1) this.LoadFromDataRow(aFullSerialNumberDataTable.Rows[0]);
				else
				{
					if (aFullSerialNumberDataTable.Rows.Count == 0) throw new ErrorMessageException(new ErrorMessage("Licenza non presente", ErrorMessage.ErrorMessageTypes.LogicalViolation));
					else throw new ErrorMessageException(new ErrorMessage("Configurazione licenza errata", ErrorMessage.ErrorMessageTypes.LogicalViolation));
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		public bool ActivateByRequestOnServer(String theRequest, out String theActivationId, out LicenceActivationResultTypes theLicenceActivationResultType, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Validates the request locally, then forwards it unchanged to the provisioning
				// server. A missing Licence element or SerialNumber attribute causes a
				// null-reference failure, which the catch reports as an Error result.
				XmlDocument anXmlDocument = new XmlDocument();
				anXmlDocument.LoadXml(theRequest);

				XmlNode aLicenceXmlNode = anXmlDocument.SelectSingleNode("/TaldaroActivationRequest/Data/Licence");
				String aSerialNumber = aLicenceXmlNode.Attributes["SerialNumber"].Value;

				LICN aLicence = new LICN();
				if (!aLicence.ReadLicenceBySerialNumber(aSerialNumber, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				// The serial in the request must resolve to this same licence row, otherwise the
				// request belongs to another licence.
				if (!Utility.TELNEREX_GuidsEquals(aLicence.ID_RGD, this.ID_RGD)) throw new ErrorMessageException(new ErrorMessage("La richiesta caricata si riferisce ad una licenza con serial number diverso", ErrorMessage.ErrorMessageTypes.LogicalViolation));

				String aProvisioningServerResponseErrorMessage = null;
				// The active session id is sent with the request. A provisioning failure returns
				// false with the server's message, and the out values are whatever ActivateLicence
				// set.
				if (!ProvisioningClient.ActivateLicence(SESS.ActiveSession.ID_RGD, theRequest, out theActivationId, out theLicenceActivationResultType, out aProvisioningServerResponseErrorMessage))
				{
					theErrorMessage = new ErrorMessage(aProvisioningServerResponseErrorMessage);
					return false;
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theActivationId = null;
				theLicenceActivationResultType = LicenceActivationResultTypes.Error;
				return false;
			}
		}

		/// <summary>
		/// Records an activation request locally. If the newest activation still has no token, its
		/// id is returned as RequestPending and no new row is created. Otherwise a LICA row is
		/// created. When ACTDATE_DTG is null a token is generated at once (Success). When it is
		/// set, the request is left for the back office (RequireBackOffice).
		/// </summary>
		public bool ActivateByRequest(String theRequest, out String theActivationId, out LicenceActivationResultTypes theLicenceActivationResultType, out ErrorMessage theErrorMessage)
		{
			try
			{
				SqlTransaction aSqlTransaction = SqlServerDriver.GetTransaction();
				try
				{
					DataTable aActivationsDataTable = new DataTable();
					LICA anActivation = new LICA();
					if (!anActivation.Read(new BoundEntity.ParentReference(this, "IDLICENZ_UID"), aActivationsDataTable, aSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					if (aActivationsDataTable.Rows.Count > 0)
					{
						// Sorting on REGDATA__DTR in descending order makes element 0 the most
						// recent activation.
						DataRow aLastActivationDataRow = aActivationsDataTable.Select("", "REGDATA__DTR DESC")[0];

						anActivation = new LICA();
						anActivation.LoadFromDataRow(aLastActivationDataRow);

						if (anActivation.TOKEN_TXX == null)
						{
							theLicenceActivationResultType = LicenceActivationResultTypes.RequestPending;
							theActivationId = anActivation.ID_RGD;
							return true;
						}
					}

					anActivation = new LICA();
					anActivation.IDLICENZ_UID = this.ID_RGD;
					// The note records whether the licence had already been activated when this
					// request arrived.
					anActivation.NOTE_TXX = this.ACTDATE_DTG.HasValue ? "Attivazione successiva" : "Prima attivazione";
					anActivation.REQUEST_TXX = theRequest;

					// theActivationId is taken only after Create, because the new row's id is read
					// from ID_RGD once Create has run.
					if (anActivation.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
					theActivationId = anActivation.ID_RGD;

					if (!this.ACTDATE_DTG.HasValue)
					{
						// Only the first activation gets its token here, inside the same
						// transaction as the new row.
						if (!anActivation.GeneraToken(aSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

						theLicenceActivationResultType = LicenceActivationResultTypes.Success;
					}
					else
					{
						theLicenceActivationResultType = LicenceActivationResultTypes.RequireBackOffice;
					}

					SqlServerDriver.CommitTransaction(aSqlTransaction);
				}
				catch (Exception ex)
				{
					// Rolls back the new activation and any token, then rethrows so that the outer
					// catch reports an Error result with a null id.
					SqlServerDriver.RollbackTransaction(aSqlTransaction);
					throw ex;
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theActivationId = null;
				theLicenceActivationResultType = LicenceActivationResultTypes.Error;
				return false;
			}
		}

		#endregion
	}

	#endregion
}
