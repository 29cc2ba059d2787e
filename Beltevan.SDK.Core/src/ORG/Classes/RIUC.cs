/*
 * Maps table MDL_ORG_RIUC to an entity that references a CONT parent and a RIUN parent by UID and
 * stores a four-character role code. UIGetListaRuoli supplies the fixed set of role codes with
 * their labels. It gives no default value and sets an error message only when it fails.
 */
using Beltevan.SDK.Core.Modules.DDB;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.DMS;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Security.Cryptography;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    [TableBinding("MDL_ORG_RIUC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-RIUC")]
    public class RIUC : BoundEntity
    {
        [FieldBinding("IDCONT___UID", null, true, true, "Id Contatto")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("IN5396OD")]
        public string IDCONT_UID;
        [FieldBinding("IDRIUN___UID", null, false, false, "Id Riunione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RIUN))]
        [PartNumber("IN6396OD")]
        public string IDRIUN_UID;
        /// <summary>
        /// The exact length of four fits every code that UIGetListaRuoli returns.
        /// </summary>
        [FieldBinding("RUOLO____TXC", null, true, true, "Ruolo")]
        [FieldRuleString(4, 4)]
        [PartNumber("IN7396OD")]
        public string RUOLO_TXC;

        /// <summary>
        /// Ignores theCustomData and theParentKeys, so every call yields the same four entries.
        /// Each key is a four-character code and each value is its label.
        /// </summary>
        public bool UIGetListaRuoli(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaRuolo, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {                
                theErrorMessage = null;
                theDefaultValue = null;
                theListaRuolo = new List<KeyValuePair<object, string>>();
                // Entries are added in this fixed order, which is the order callers receive them.
                theListaRuolo.Add(new KeyValuePair<object, string>("PRES", "Presidente")); 
                theListaRuolo.Add(new KeyValuePair<object, string>("COMP", "Componente"));
                theListaRuolo.Add(new KeyValuePair<object, string>("SEGR", "Segretario"));
                theListaRuolo.Add(new KeyValuePair<object, string>("SCRU", "Scrutatore"));
                return true;
            }
            catch (Exception theEx) 
            { 
                theErrorMessage = new ErrorMessage(theEx);
                // C# requires every out parameter to be assigned on this path. The list is set to
                // null here, not left partly filled.
                theListaRuolo = null;
                theDefaultValue = null;
                return false; 
            }
        }
    }
}
