/*
 * Ties a release note (NRIL) to a function (FUNZ) and records in TIPO_TXC which function kind
 * applies. UIGetListaTipi offers only the four function kinds from APPL.TipoApplicabilita. It
 * reuses APPL's enum names as the stored codes and APPL.InfoTipoApplicabilita for the labels, so
 * the codes and texts match the ones APPL uses for the same kinds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_NRFU")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-NRFU")]
    public class NRFU : BoundEntity
    {
        [FieldBinding("IDNRIL___UID", null, false, false, "Id Nota di Rilascio")]
        [PartNumber("SN9376JD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(NRIL))]
        public string IDNRIL_UID;

        [FieldBinding("IDFUNZ___UID", null, false, true, "Id Funzione")]
        [PartNumber("TN0376JD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FUNZ))]
        public string IDFUNZ_UID;

        [FieldBinding("TIPO_____TXC", null, false, true, "Tipo")] // Enum ('FUNN', 'FUNM', 'FUNE', 'FUNP')
        [PartNumber("SN8376JD")]
        [FieldRuleString(4, 4, null, true, null)]
        public string TIPO_TXC;

        /// <summary>
        /// Builds the list in the order FUNN, FUNM, FUNE, FUNP; the first pair, for example, has
        /// key "FUNN" and label "Funzione Nuova". FILE, NRIL and KBAS are left out. theDefaultValue
        /// is null on every path.
        /// </summary>
        public bool UIGetListaTipi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                // lista dei tipi disponibili
                theListaTipi = new List<KeyValuePair<object, string>>();
                theListaTipi.Add(new KeyValuePair<object, string>(APPL.TipoApplicabilita.FUNN.ToString(), APPL.InfoTipoApplicabilita(APPL.TipoApplicabilita.FUNN)));
                theListaTipi.Add(new KeyValuePair<object, string>(APPL.TipoApplicabilita.FUNM.ToString(), APPL.InfoTipoApplicabilita(APPL.TipoApplicabilita.FUNM)));
                theListaTipi.Add(new KeyValuePair<object, string>(APPL.TipoApplicabilita.FUNE.ToString(), APPL.InfoTipoApplicabilita(APPL.TipoApplicabilita.FUNE)));
                theListaTipi.Add(new KeyValuePair<object, string>(APPL.TipoApplicabilita.FUNP.ToString(), APPL.InfoTipoApplicabilita(APPL.TipoApplicabilita.FUNP)));

                return true;
            }
            catch (Exception exception)
            {
                // Any exception sets both out values to null and returns false with the wrapped
                // error.
                theErrorMessage = new ErrorMessage(exception);
                theListaTipi = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
