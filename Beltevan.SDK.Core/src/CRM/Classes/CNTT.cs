/*
 * Maps a contact record to table MDL_CRM_CNTT. Each field is tied to a column and to a string or
 * date rule through binding attributes. After the field rules pass, validation adds a naming
 * check: the save fails unless the company name, the surname or the first name is non-empty. The
 * base class check runs only after that. Every failure, including an exception, comes back as
 * false with an ErrorMessage.
 */
using System;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.COM.Queries;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.DDB.Classes;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    /// <summary>
    /// Contact with address, tax codes and either a company name or a person's name.
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-CNTT")]
    [TableBinding("MDL_CRM_CNTT")]
    public class CNTT : BoundEntity
    {
        /// <summary>
        /// Holds the id of the linked PRVN record, as the ParentBinding declares. It uses the same
        /// UID string rule as other id columns.
        /// </summary>
        [FieldBinding("IDPROVIN_UID", null, true, true, "Provincia"), FieldRuleString("UID", true)]
        [ParentBinding(typeof(PRVN))]
        [PartNumber("GN2366FD")]
        public string IDPROVIN_UID;

        [FieldBinding("CONNAZIO_NZE", null, true, true, "Nazione Contatto"), FieldRuleString("NZE", true)]
        [PartNumber("FN5366FD")]
        public string CONNAZIO_NZE;

        [FieldBinding("CONINDIR_IND", null, true, true, "Indirizzo Contatto"), FieldRuleString("IND", true)]
        [PartNumber("FN4366FD")]
        public string CONINDIR_IND;

        /// <summary>
        /// The column REGDATA__DTR has GETDATE() as its binding default, so this nullable field
        /// holds no value until the record is read back. The C# name drops one of the column's two
        /// underscores, as several other fields here do.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record"), FieldRuleDate("DTR", true, 0L)]
        [PartNumber("GN1366FD")]
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// The surname is checked together with CONNOME_NOM and CONDENOM_DNM in OnAfterValidate.
        /// Any one of the three being non-empty satisfies the naming rule.
        /// </summary>
        [FieldBinding("CONCOGN__COG", null, true, true, "Cognome Contatto"), FieldRuleString("COG", false)]
        [PartNumber("FN2366FD")]
        public string CONCOGN_COG;

        [FieldBinding("CONCAP___CAP", null, true, true, "CAP Contatto"), FieldRuleString("CAP", true)]
        [PartNumber("EN9366FD")]
        public string CONCAP_CAP;

        [FieldBinding("EMAILCL__EML", null, true, true, "E-mail Cliente"), FieldRuleString("EML", true)]
        [PartNumber("FN9366FD")]
        public string EMAILCL_EML;

        [FieldBinding("CONNOME__NOM", null, true, true, "Nome Contatto"), FieldRuleString("NOM", false)]
        [PartNumber("FN6366FD")]
        public string CONNOME_NOM;

        [FieldBinding("CONTITOL_TXG", null, true, true, "Titolo Contatto"), FieldRuleString("TXG", false)]
        [PartNumber("FN8366FD")]
        public string CONTITOL_TXG;

        [FieldBinding("CONCODFS_CFS", null, true, true, "Codice Fiscale Contatto"), FieldRuleString("CFS", true)]
        [PartNumber("FN1366FD")]
        public string CONCODFS_CFS;

        /// <summary>
        /// Filling only the company name is enough to pass the naming check, even with the surname
        /// and first name left empty.
        /// </summary>
        [FieldBinding("CONDENOM_DNM", null, true, true, "Denominazione Contatto"), FieldRuleString("DNM", false)]
        [PartNumber("FN3366FD")]
        public string CONDENOM_DNM;

        /// <summary>
        /// The VAT number is not part of the naming check, so a contact with only a VAT number and
        /// no name fails validation.
        /// </summary>
        [FieldBinding("CONPIVA__IVA", null, true, true, "Partita IVA Contatto"), FieldRuleString("IVA", false)]
        [PartNumber("FN7366FD")]
        public string CONPIVA_IVA;

        /// <summary>
        /// Region uses an explicit rule: length 0 to 50 characters.
        /// </summary>
        [FieldBinding("CONREGIO_TXC", null, true, true, "Regione Contatto"), FieldRuleString(0, 50, null, true, null)]
        [PartNumber("GN7366FD")]
        public string CONREGIO_TXC;

        [FieldBinding("CONCITTA_CIT", null, true, true, "Città Contatto"), FieldRuleString("CIT", true)]
        [PartNumber("FN0366FD")]
        public string CONCITTA_CIT;

        /// <summary>
        /// Runs after the field rules have validated, adding the rule that a contact must be named.
        /// </summary>
        protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Mi assicuro che almeno una delle tre tipologie di denominazione contatto venga inizializzata
                if (CONDENOM_DNM == null || CONDENOM_DNM == "")
                {
                    // This is reached only when the company name is null or empty. For example, a
                    // surname alone with no first name passes, because it stops the nesting here.
                    if (CONCOGN_COG == null || CONCOGN_COG == "")
                    {
                        if (CONNOME_NOM == null || CONNOME_NOM == "")
                        {
                            // Whitespace-only values count as filled, since only null and empty
                            // strings are tested here.
                            theErrorMessage = new ErrorMessage("Attenzione! Per poter salvare il contatto è obbligatorio inserire la Denominazione dell'Azienda oppure il Nome e Cognome del contatto.");
                            // Returning here skips the base OnAfterValidate entirely.
                            return false;
                        }
                    }
                }

                // The base check runs only once the naming rule has passed.
                return base.OnAfterValidate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // The exception is wrapped in an ErrorMessage, so the failure is reported through
                // the out parameter and the return value instead of being thrown.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
