/*
 * Records that one test depends on another, at a four-character level code. IDTEST_UID is bound to
 * the parent TEST, while IDTESTDP_UID, the test depended on, has no parent binding, so TEST's
 * delete hook removes rows by IDTEST___UID only. UIGetListaLivelli supplies the codes a user can
 * pick for LIVELLO_TXC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_TSDP")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-TSDP")]

            public class TSDP : BoundEntity
        {

        [FieldBinding("IDTEST___UID", null, false, false, "Id Test")]
        [FieldRuleString("UID", true)]
        [PartNumber("PN9376JD")]
        [ParentBinding(typeof(TEST))]
        public string IDTEST_UID;

        [FieldBinding("IDTESTDP_UID", null, false, true, "Id Test da cui dipende")]
        [FieldRuleString("UID", true)]
        [PartNumber("QN0376JD")]
        public string IDTESTDP_UID;

        [FieldBinding("LIVELLO__TXC", null, true, true, "Livello del Valore")]
        [FieldRuleString(4, 4, null, true)] 
        [PartNumber("PN8376JD")]
        public string LIVELLO_TXC; 


        /// <summary>
        /// Returns a fixed list of six code/label pairs in a set order, with no default value, and
        /// ignores the custom data and parent keys. Every code is four characters long. On an
        /// exception the list and the default come back null together with the error.
        /// </summary>
        public bool UIGetListaLivelli(object theCustomData, SortedList theParentKeys,
                                                  out List<KeyValuePair<object, string>> theListaLivelli, out object theDefaultValue,
                                                  out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaLivelli = new List<KeyValuePair<object, string>>();


                theListaLivelli.Add(new KeyValuePair<object, string>("EVER", "Ever"));
                theListaLivelli.Add(new KeyValuePair<object, string>("NORM", "Normal"));
                theListaLivelli.Add(new KeyValuePair<object, string>("WARN", "Warning"));
                theListaLivelli.Add(new KeyValuePair<object, string>("CRIT", "Critical"));
                theListaLivelli.Add(new KeyValuePair<object, string>("NOWA", "Normal and Warning"));
                theListaLivelli.Add(new KeyValuePair<object, string>("WACR", "Warning and Critical"));

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaLivelli = null;
                theDefaultValue = null;

                return false;
            }
        }

    }
}
