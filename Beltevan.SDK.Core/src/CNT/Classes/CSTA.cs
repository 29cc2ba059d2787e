/*
 * Describes an asset status row bound to table MDL_CNT_CSTA through attributes: a parent asset id,
 * a record date, a status text and free notes. UIGetListaStati supplies the fixed choices for the
 * status field. If building that list throws, the method returns false with an ErrorMessage and
 * null outputs.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Status record of an asset; the record date is filled by the database through GETDATE().
    /// </summary>
    [TableBinding("MDL_CNT_CSTA")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-CSTA")]
    public class CSTA : BoundEntity
    {
        #region Binding

        /// <summary>
        /// ParentBinding ties each status row to one CESP record through this id.
        /// </summary>
        [FieldBinding("IDCESPIT_UID", null, false, false, "Id Cespite")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CESP))]
        [PartNumber("EN2366QD")]
        public string IDCESPIT_UID;

        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data di Creazione del Record")]
        [FieldRuleDate("DTR", true, 0L)]
        [PartNumber("EN3366QD")]
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// The rule allows 0 to 50 characters. Nothing in this class checks that the stored value
        /// is one of the states listed below.
        /// </summary>
        [FieldBinding("STATO____TXC", null, true, true, "Stato")]
        [FieldRuleString("TXC", 0, 50, null, true, null)]
        [PartNumber("EN4366QD")]
        public string STATO_TXC;

        [FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [FieldRuleString("TXX", false)]
        [PartNumber("EN5366QD")]
        public string NOTE_TXX;

        #endregion

        #region Interfaccia Pubblica Liste

        /// <summary>
        /// The states offered are fixed, each with the same text as key and label, and none is
        /// preselected. The status field holds up to 50 characters, which all of these fit.
        /// </summary>
        public bool UIGetListaStati(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaStati, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage         = null;
                theDefaultValue         = null;
                // A List keeps insertion order, so callers get IN SERVIZIO first and the other
                // states in alphabetical order.
                theListaStati           = new List<KeyValuePair<object, string>>();
                theListaStati.Add(new KeyValuePair<object, string>("IN SERVIZIO", "IN SERVIZIO"));
                theListaStati.Add(new KeyValuePair<object, string>("DISMESSO", "DISMESSO"));
                theListaStati.Add(new KeyValuePair<object, string>("DISTRUTTO", "DISTRUTTO"));
                theListaStati.Add(new KeyValuePair<object, string>("DONATO", "DONATO"));
                theListaStati.Add(new KeyValuePair<object, string>("RESTITUITO", "RESTITUITO"));
                theListaStati.Add(new KeyValuePair<object, string>("RUBATO", "RUBATO"));
                theListaStati.Add(new KeyValuePair<object, string>("SMALTITO", "SMALTITO"));
                theListaStati.Add(new KeyValuePair<object, string>("SMARRITO", "SMARRITO"));
                return true;
            }
            catch (Exception e)
            {
                // Every out parameter must be assigned before returning, so the list and default
                // are set to null here. Callers should test the boolean result before using the
                // list.
                theErrorMessage         = new ErrorMessage(e);
                theListaStati           = null;
                theDefaultValue         = null;
                return false;
            }
        }
        #endregion
    }
}
