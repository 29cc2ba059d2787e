/*
 * Holds a condition row under a TENT: a name, SQL text, an active flag and a one-character type,
 * with UIGetListaTipi supplying the choices for that type.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    [TableBinding("SYS_WKF_TCON", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-TCON")]
    public class TCON : BoundEntity
    {
        [FieldBinding("IDTENT___UID", "Id Transizione ammessa per lo Stato dell'Entità")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TENT))]
        [PartNumber("SN0386XD")]
        public string IDTENT_UID;

        [FieldBinding("ATTIVA___SNG", "Attiva")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("RN7386XD")]
        public bool ATTIVA_SNG;

        [FieldBinding("NOME_____TXG", "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("RN8386XD")]
        public string NOME_TXG;

        [FieldBinding("TXTSQL___TXX", "Testo SQL")]
        [FieldRuleString("TXX", true)]
        [PartNumber("RN9386XD")]
        public string TXTSQL_TXX;

        /// <summary>
        /// The field holds a single character, and each code offered by UIGetListaTipi fits in one
        /// character.
        /// </summary>
        [FieldBinding("TIPO_____TXC", "Tipo di condizione")]
        [FieldRuleString(1, 1, null, true)]
        [PartNumber("CN1386ZD")]
        public string TIPO_TXC;

        /// <summary>
        /// Returns a fixed list of two codes, E and W, with their labels and no default value. The
        /// custom data and parent keys are not read, so every caller gets the same list.
        /// </summary>
        public bool UIGetListaTipi(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, String>> theListaTipi, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theDefaultValue = null;
                theListaTipi = new List<KeyValuePair<object, String>>();

                theListaTipi.Add(new KeyValuePair<object, String>("E", "Errore"));
                theListaTipi.Add(new KeyValuePair<object, String>("W", "Warning"));

                return true;
            }
            catch (Exception ex)
            {
                // On failure both outputs are set to null along with the error.
                theErrorMessage = new ErrorMessage(ex);
                theListaTipi = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
