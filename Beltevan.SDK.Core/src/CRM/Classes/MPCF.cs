/*
 * Maps table MDL_CRM_MPCF, a home-page configuration for one culture, with an image, a link URL, a
 * text and a validity window. TELNEREX_GetCurrentConfiguration runs the READMPCCONFIGURATION query
 * for a culture code and requires exactly one row. It loads that row into a new MPCF, which it
 * returns through an out parameter; the instance it is called on is not changed. Zero rows,
 * duplicate rows, a failed read or any exception all end in false, with a null result and an error
 * message.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using System.Data;
using Beltevan.SDK.Core.Modules.COM.Queries;
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.CRM.Queries;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-MPCF")]
    [TableBinding("MDL_CRM_MPCF", false, true, false)]
    public class MPCF : BoundEntity
    {
        /// <summary>
        /// Parent link to a CULT record; the lookup method filters by a culture code passed as a
        /// query parameter.
        /// </summary>
        [FieldBinding("CULTURE__UID", null, true, true, "Culture"), FieldRuleString("UID", true)]
        [ParentBinding(typeof(CULT))]
        [PartNumber("MN2396RD")]
        public string CULTURE_UID;

        [FieldBinding("IMGHOME__UID", null, true, true, "Immagine home"), FieldRuleString("UID", false)]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("MN3396RD")]
        public string IMGHOME_UID;

        /// <summary>
        /// End and start dates pass different final boolean arguments to FieldRuleDate, so their
        /// rules are not identical.
        /// </summary>
        [FieldBinding("DTEND____DTC", null, true, true, "Data fine validità"), FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("MN0396RD")]
        public DateTime? DTEND_DTC;

        [FieldBinding("DTSTART__DTC", null, true, true, "Data inizio validità"), FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
        [PartNumber("MN1396RD")]
        public DateTime? DTSTART_DTC;

        [FieldBinding("LINKURL__TXG", null, true, true, "Url link home page"), FieldRuleString("TXG", false)]
        [PartNumber("MN4396RD")]
        public string LINKURL_TXG;

        [FieldBinding("TESTHOME_TXG", null, true, true, "Testo Home page"), FieldRuleString("TXG", false)]
        [PartNumber("MN5396RD")]
        public string TESTHOME_TXG;

        /// <summary>
        /// Returns true only when exactly one configuration row is found. theCulture is bound as
        /// the query's input code, and the result goes into a fresh instance.
        /// </summary>
        public Boolean TELNEREX_GetCurrentConfiguration(string theCulture, out MPCF theMPCF, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Parametri in ingresso
                READMPCCONFIGURATION _q = new READMPCCONFIGURATION();
                _q.INPUT_CODICE___TXG.Value = theCulture;

                //Request
                DataTable _configs = null;
                // A static driver call with no transaction argument runs the custom query and
                // fills _configs. A failed read is rethrown so that the catch below reports it.
                if (!SqlServerDriver.ReadCustomTable(_q, out _configs, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Sanity
                if (_configs.Rows.Count == 0)
                {
                    // No matching row: this is reported as a missing configuration, not as an
                    // exception.
                    theErrorMessage = new ErrorMessage("Configurazione MPC del CRM non trovata");
                    theMPCF = null;
                    return false;
                }
                else if (_configs.Rows.Count > 1)
                {
                    // Two or more rows for the culture are treated as an error instead of picking
                    // one of them, so the result is never ambiguous.
                    theErrorMessage = new ErrorMessage("Configurazione MPC del CRM duplicata");
                    theMPCF = null;
                    return false;
                }

                //Load
                theMPCF = new MPCF();
                // Fields are copied from the single row into the new instance by its field
                // bindings.
                theMPCF.LoadFromDataRow(_configs.Rows[0]);

                //Ritorno
                return true;
            }
            catch (Exception ex)
            {
                // Every failure path leaves theMPCF null, so a caller that ignores the return
                // value gets null and not a partly loaded object.
                theErrorMessage = new ErrorMessage(ex);
                theMPCF = null;
                return false;
            }
        }
    }
}
