/*
 * Binds SYS_DMS_TRNL rows attached to an STTR parent. Each row holds an exclusion policy code, a
 * flag for attaching the document file, and id references to a mailing list and a privacy purpose.
 * UIGetListaPoliticheEsclusione supplies the fixed UI choices for the policy code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_TRNL", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-TRNL")]
    public class TRNL : BoundEntity
    {
        [FieldBinding("IDSTTR___UID", null, false, false, "Id Transizione permessa dello Stato della Classe Documentale")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(STTR))]
        [PartNumber("UN2366XD")]
        public string IDSTTR_UID;

        /// <summary>
        /// Holds one of the codes 0, 1 or 2 listed by UIGetListaPoliticheEsclusione; 0 means the
        /// policy does not apply.
        /// </summary>
        [FieldBinding("ESCPRIPO_ING", null, true, true, "Politica di esclusione per motivi di Privacy")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("TN8366XD")]
        public long ESCPRIPO_ING;

        [FieldBinding("ALLDOCUM_SNG", null, true, true, "Allega File Documento")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("TN6366XD")]
        public bool ALLDOCUM_SNG;

        [FieldBinding("IDLISTA__UID", null, true, true, "Id Lista Distribuzione Mailing")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("UN0366XD")]
        public string IDLISTA_UID;

        [FieldBinding("IDINSC___UID", null, true, true, "Id Scopo Informativa Privacy")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("UN1366XD")]
        public string IDINSC_UID;

        #region FUNZIONI DI UI

        /// <summary>
        /// Lista delle politiche di esclusione degli indirizzi e-mail
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaPoliticheEsclusione"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaPoliticheEsclusione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaPoliticheEsclusione, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // No default policy is proposed, so the caller receives null.
                theDefaultValue = null;

                theListaPoliticheEsclusione = new List<KeyValuePair<object, string>>();

                // Keys are long values to match ESCPRIPO_ING. Under 1, every e-mail address not
                // explicitly authorised is excluded. Under 2, only addresses explicitly not
                // authorised or revoked are excluded, so an address with no recorded choice is
                // kept under 2 but dropped under 1.
                theListaPoliticheEsclusione.Add(new KeyValuePair<object, string>(0L, "Non applicabile"));

                theListaPoliticheEsclusione.Add(new KeyValuePair<object, string>(1L, "Escludi gli indirizzi e-mail non esplicitamente autorizzati"));

                theListaPoliticheEsclusione.Add(new KeyValuePair<object, string>(2L, "Escludi solo gli indirizzi e-mail esplicitamente non autorizzati (o revocati)"));

                return true;
            }
            catch (Exception ex)
            {
                // On failure the list and the default are both null, and the exception is wrapped
                // in the returned message.
                theErrorMessage = new ErrorMessage(ex);
                theListaPoliticheEsclusione = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion
    }

}
