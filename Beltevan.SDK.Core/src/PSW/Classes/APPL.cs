/*
 * Describes an applicability record in table MDL_PSW_APPL, child of a TEST through IDTEST_UID,
 * whose TIPO_TXC holds one of seven four-letter kind codes. The names of the TipoApplicabilita
 * enum are those codes. Two lookups turn either an enum value or a raw code string into the
 * Italian label shown to users. UIGetListaTipi builds the code/label pairs for a selection list
 * from the enum and the first lookup. The value saved from that list is therefore the enum name,
 * and its text comes from InfoTipoApplicabilita. NRFU reuses the same enum and lookup for its
 * smaller list.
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
    [TableBinding("MDL_PSW_APPL", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-APPL")]
    public class APPL : BoundEntity
    {
        [FieldBinding("IDTEST___UID", null, false, false, "Id Test")]
        [PartNumber("PN6376JD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TEST))]
        public string IDTEST_UID;

        [FieldBinding("TIPO_____TXC", null, false, true, "Tipo")]
        [PartNumber("PN5376JD")]
        [FieldRuleString(4, 4, null, true, null)]
        public string TIPO_TXC;
        /// <summary>
        /// Each member name is exactly a four-letter code. UIGetListaTipi keys the list by the name
        /// through ToString, not by the numeric value, so reordering or renumbering members changes
        /// only the list order, while renaming one changes the stored code.
        /// </summary>
        public enum TipoApplicabilita
        {
            FILE = 0, NRIL = 1, KBAS = 2, FUNN = 3, FUNM = 4, FUNE = 5, FUNP = 6
        }
        /// <summary>
        /// Maps an enum value to its label. A value outside the seven named ones, such as
        /// (TipoApplicabilita)7, reaches the default branch and yields null.
        /// </summary>
        public static string InfoTipoApplicabilita(TipoApplicabilita theTipoApplicabilita)
        {
            // Restituisco il corrispondente valore passato come parametro.
            switch (theTipoApplicabilita)
            {
                case TipoApplicabilita.FILE:
                    return "File";
                case TipoApplicabilita.NRIL:
                    return "Nota di Rilascio";
                case TipoApplicabilita.KBAS:
                    return "Knowledge Base";
                case TipoApplicabilita.FUNN:
                    return "Funzione Nuova";
                case TipoApplicabilita.FUNM:
                    return "Funzione Modificata";
                case TipoApplicabilita.FUNE:
                    return "Funzione Esclusa";
                case TipoApplicabilita.FUNP:
                    return "Funzione Perturbata";
                default:
                    return null;
            }
        }
        // Metodo che converte stringa di tipo APPL in stringa conoscibile da vista
        public static string ConvertiStringaTipoApplicabilita(string theTipoApplicabilita)
        {
            // Restituisco il corrispondente valore passato come parametro.
            switch (theTipoApplicabilita)
            {
                // The match is exact and case-sensitive: "FUNN" gives "Funzione Nuova", but
                // "funn", a code with spaces around it, or null all reach the default branch and
                // return null.
                case "FILE":
                    return "File";
                case "NRIL":
                    return "Nota di Rilascio";
                case "KBAS":
                    return "Knowledge Base";
                case "FUNN":
                    return "Funzione Nuova";
                case "FUNM":
                    return "Funzione Modificata";
                case "FUNE":
                    return "Funzione Esclusa";
                case "FUNP":
                    return "Funzione Perturbata";
                default:
                    return null;
            }
        }
        /// <summary>
        /// Fills theListaTipi with all seven kinds in enum order, each keyed by its code string;
        /// for example, the second pair has key "NRIL" and label "Nota di Rilascio".
        /// theDefaultValue is null on return along every path. theCustomData and theParentKeys are
        /// not read.
        /// </summary>
        public bool UIGetListaTipi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                // lista dei tipi disponibili
                theListaTipi = new List<KeyValuePair<object, string>>();
                theListaTipi.Add(new KeyValuePair<object, string>(TipoApplicabilita.FILE.ToString(), InfoTipoApplicabilita(TipoApplicabilita.FILE)));
                theListaTipi.Add(new KeyValuePair<object, string>(TipoApplicabilita.NRIL.ToString(), InfoTipoApplicabilita(TipoApplicabilita.NRIL)));
                theListaTipi.Add(new KeyValuePair<object, string>(TipoApplicabilita.KBAS.ToString(), InfoTipoApplicabilita(TipoApplicabilita.KBAS)));
                theListaTipi.Add(new KeyValuePair<object, string>(TipoApplicabilita.FUNN.ToString(), InfoTipoApplicabilita(TipoApplicabilita.FUNN)));
                theListaTipi.Add(new KeyValuePair<object, string>(TipoApplicabilita.FUNM.ToString(), InfoTipoApplicabilita(TipoApplicabilita.FUNM)));
                theListaTipi.Add(new KeyValuePair<object, string>(TipoApplicabilita.FUNE.ToString(), InfoTipoApplicabilita(TipoApplicabilita.FUNE)));
                theListaTipi.Add(new KeyValuePair<object, string>(TipoApplicabilita.FUNP.ToString(), InfoTipoApplicabilita(TipoApplicabilita.FUNP)));

                return true;
            }
            catch (Exception exception)
            {
                // On any exception both out values are set to null and the exception is wrapped in
                // theErrorMessage, so callers should check the boolean before using the list.
                theErrorMessage = new ErrorMessage(exception);
                theListaTipi = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
