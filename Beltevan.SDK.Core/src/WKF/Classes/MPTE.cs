/*
 * Maps one row of SYS_WKF_MPTE onto a BoundEntity whose public fields are bound to columns through
 * FieldBinding attributes. Parent bindings tie it to a PROC record and a TENT record, and
 * optionally to a USER record. TIPOATTR_TXC holds a one-character code chosen from the three
 * options that UIGetListaTipi supplies to a selection list. USERID_UID and QUERY_SQL are stored
 * next to that code, and ATTIVA_SNG marks whether the row is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Web;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using MA = Beltevan.SDK.Core.Modules.WKF.Classes;
using ME = Beltevan.SDK.Core.Modules.EML.Classes;
using MG = Beltevan.SDK.Core.Modules.SEG.Classes;
using MH = Beltevan.SDK.Core.Modules.CRM.Classes;
using MN = Beltevan.SDK.Core.Modules.PRI.Classes;
using MSEC = Beltevan.SDK.Core.Modules.SEC.Classes;
 
namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    /// <summary>
    ///	Classe dei Manager abili al passaggio di stato
    /// </summary>
    [TableBinding("SYS_WKF_MPTE", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-MPTE")]
    public partial class MPTE : BoundEntity
    {
        /// <summary>
        /// Required link to the parent PROC record; together with IDTENT_UID it places the row
        /// under one procedure and one transition.
        /// </summary>
        [FieldBinding("IDPROC___UID", null, true, true, "Id Procedura")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(MA.PROC))]
        [PartNumber("RN5396AD")]
        public string IDPROC_UID;
 
        [FieldBinding("IDTENT___UID", null, true, true, "Id Transizione Ammessa")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(MA.TENT))]
        [PartNumber("RN6396AD")]
        public string IDTENT_UID;
 
        /// <summary>
        /// Optional link to a USER record; its binding label calls it the manager user to set,
        /// matching the U option offered by UIGetListaTipi.
        /// </summary>
        [FieldBinding("USERID___UID", null, true, true, "Utente Manager da impostare")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(MSEC.USER))]
        [PartNumber("RN8396AD")]
        public string USERID_UID;
 
        [FieldBinding("AGSEMPRE_SNG", null, true, true, "Aggiorna sempre il Manager al passaggio per questa transizione")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("RN7396AD")]
        public bool AGSEMPRE_SNG;
 
        /// <summary>
        /// Single-character code whose valid choices are the T, U and Q keys built in
        /// UIGetListaTipi.
        /// </summary>
        [FieldBinding("TIPOATTR_TXC", null, true, true, "Tipo di attribuzione Manager")]
        [FieldRuleString(1, 1, null, true, null)]
        [PartNumber("RN9396AD")]
        public string TIPOATTR_TXC;
 
        /// <summary>
        /// Optional SQL text; its label describes the query used to find the manager, matching the
        /// Q option of UIGetListaTipi.
        /// </summary>
        [FieldBinding("QUERY____SQL", null, true, true, "Query per determinazione del Manager")]
        [FieldRuleString("SQL", false, null)]
        [PartNumber("SN0396AD")]
        public string QUERY_SQL;
 
        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("SN1396AD")]
        public bool ATTIVA_SNG;
 
        /// <summary>
        /// Costruttore di default
        /// </summary>
        public MPTE() : base()
        {
        }
 
#region Metodi Custom Browse
 
        /// <summary>
        /// Restituisce la list per la selezione del Tipo di attribuzione Manager
        /// </summary>
        public bool UIGetListaTipi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The out parameters are set before the list is built so that each one is assigned
                // on every path out of the method.
                theErrorMessage = null;
                theDefaultValue = null;
                // A new list is built on each call, so a caller can change the returned list
                // without affecting later calls. theCustomData and theParentKeys are not read, and
                // theDefaultValue stays null, so no entry is preselected.
                theListaTipi = new List<KeyValuePair<object, string>>();
                theListaTipi.Add(new KeyValuePair<object, string>("T", "Esecutore della transizione"));
                theListaTipi.Add(new KeyValuePair<object, string>("U", "Utente specifico"));
                theListaTipi.Add(new KeyValuePair<object, string>("Q", "Query di selezione"));
                return true;
            }
            catch (Exception exc)
            {
                // On failure both out values are nulled and false is returned, with the exception
                // wrapped in an ErrorMessage.
                theErrorMessage = new ErrorMessage(exc);
                theListaTipi = null;
                theDefaultValue = null;
                return false;
            }
        }
 
#endregion
   }
}
