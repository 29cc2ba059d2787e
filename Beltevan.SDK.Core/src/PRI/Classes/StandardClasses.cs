/*
 * Declares entity classes, each derived from BoundEntity and tied by attributes to an MDL_PRI_
 * table, with public fields bound to named columns and carrying rule and part-number attributes.
 * Lookup entities (TBLG, TCDS, TCIN, TMIS, TMRR, TPOR) hold an ATTIVO_SNG flag and a NOME_TXG
 * name, most also a CODICE_TXC code. Row entities (TCAN, TDES, TDPE, TFIN, TINT, TLEG, TSIC) hold
 * an IDRGTT_UID key bound to RGTT, a key to one lookup or other type, and a TESTO_TXX text, while
 * TDCN hangs under TDES. The GetSummary overrides turn an instance into display text, in TCIN and
 * TDES by reading a related entity through the caller's SqlTransaction after setting its ID_RGD.
 * Every method here reports failure the same way: it catches the exception, wraps it in a new
 * ErrorMessage, nulls its outputs and returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes {


    /// <summary>
    /// Lookup entity whose summary is just its name; TLEG rows point at it through IDTBLG_UID.
    /// </summary>
    [TableBinding("MDL_PRI_TBLG", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TBLG")]
    public class TBLG : BoundEntity {
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("TN1376ND")]
        public bool ATTIVO_SNG; // @FieldName Attivo

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("TN2376ND")]
        public string CODICE_TXC; // @FieldName Codice

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("TN3376ND")]
        public string NOME_TXG; // @FieldName Nome

        /// <summary>
        /// The summary is NOME_TXG exactly as stored, so a null name gives a null text with a true
        /// result; callers must not treat a true return as a guarantee of non-null text.
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage) {
            try {
                theSummaryText = NOME_TXG;
                theErrorMessage = null;
                return true;
            } catch (Exception theException) {
                // Outputs are nulled on failure, so callers must check the Boolean result before
                // using theSummaryText.
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
    }


    /// <summary>
    /// Row entity linking an RGTT row to a TTER type with free text; it has no GetSummary override,
    /// so its summary comes from the inherited implementation.
    /// </summary>
    [TableBinding("MDL_PRI_TCAN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TCAN")]
    public class TCAN : BoundEntity {
        /// <summary>
        /// Key of the owning RGTT row; unlike the type key below, its FieldBinding passes false for
        /// both Boolean arguments, the same pattern every RGTT key in this file uses.
        /// </summary>
        [FieldBinding("IDRGTT___UID", null, false, false, "Id Riga Registro Trattamenti del Titolare")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RGTT))]
        [PartNumber("AN0376OD")]
        public string IDRGTT_UID; // @FieldName Id Riga Registro Trattamenti del Titolare

        /// <summary>
        /// Key of the TTER type this row refers to.
        /// </summary>
        [FieldBinding("IDTTER___UID", null, true, true, "Id Tipo di Termine")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TTER))]
        [PartNumber("AN1376OD")]
        public string IDTTER_UID; // @FieldName Id Tipo di Termine

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("ZN9376ND")]
        public string TESTO_TXX; // @FieldName Testo
    }


    /// <summary>
    /// Lookup entity read by TDES.GetSummary, which prints its NOME_TXG and CODICE_TXC; renaming or
    /// dropping either field changes that summary too.
    /// </summary>
    [TableBinding("MDL_PRI_TCDS", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TCDS")]
    public class TCDS : BoundEntity {
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("UN1376ND")]
        public bool ATTIVO_SNG; // @FieldName Attivo

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("UN2376ND")]
        public string CODICE_TXC; // @FieldName Codice

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("UN3376ND")]
        public string NOME_TXG; // @FieldName Nome

        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage) {
            try {
                theSummaryText = NOME_TXG;
                theErrorMessage = null;
                return true;
            } catch (Exception theException) {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
    }


    /// <summary>
    /// Lookup entity that may belong to a SEG GRUP; its summary adds the group name when a group
    /// key is set, and TINT rows point at it.
    /// </summary>
    [TableBinding("MDL_PRI_TCIN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TCIN")]
    public class TCIN : BoundEntity {
        /// <summary>
        /// Optional GRUP key: when it is null GetSummary runs no query and returns the bare name.
        /// </summary>
        [FieldBinding("IDGRUP___UID", null, true, true, "Id Gruppo")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.GRUP))]
        [PartNumber("TN8376ND")]
        public string IDGRUP_UID; // @FieldName Id Gruppo

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("TN5376ND")]
        public bool ATTIVO_SNG; // @FieldName Attivo

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("TN6376ND")]
        public string CODICE_TXC; // @FieldName Codice

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("TN7376ND")]
        public string NOME_TXG; // @FieldName Nome

        /// <summary>
        /// Builds NOME_TXG and, when IDGRUP_UID is set, appends the name of the GRUP read inside
        /// the caller's transaction; for example name "A" with group "B" gives "A (Gruppo: B)".
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage) {
            try {
                theSummaryText = NOME_TXG;
                if (IDGRUP_UID != null) {
                    // A fresh GRUP instance is keyed by ID_RGD before Read, which loads its fields
                    // including NOME_TXG.
                    Beltevan.SDK.Core.Modules.SEG.Classes.GRUP i1_GRUP = new Beltevan.SDK.Core.Modules.SEG.Classes.GRUP();
                    i1_GRUP.ID_RGD = IDGRUP_UID;
                    // A failed read is turned into an exception so the catch below produces the
                    // method's error result; that catch builds a new ErrorMessage from the
                    // exception in place of the one Read returned.
                    if (!i1_GRUP.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    // C# concatenation treats a null name as empty, so a null NOME_TXG on either
                    // entity gives text such as " (Gruppo: B)" or "A (Gruppo: )" rather than an
                    // exception.
                    theSummaryText += " (Gruppo: " + i1_GRUP.NOME_TXG + ")";
                }
                // Needed on every success path: when IDGRUP_UID is null Read never assigns the out
                // parameter, and after a successful read this clears whatever Read left in it.
                theErrorMessage = null;
                return true;
            } catch (Exception theException) {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
    }


    /// <summary>
    /// Entity under a TDES row that names a SEG CONT contact and a role code for it; it has no
    /// GetSummary override.
    /// </summary>
    [TableBinding("MDL_PRI_TDCN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TDCN")]
    public class TDCN : BoundEntity {
        [FieldBinding("IDTDES___UID", null, false, false, "Id Categoria di Destinatario del Trattamento")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TDES))]
        [PartNumber("ZN2376ND")]
        public string IDTDES_UID; // @FieldName Id Categoria di Destinatario del Trattamento

        /// <summary>
        /// Contact key; its FieldBinding Boolean arguments are false then true, unlike both the
        /// TDES key and the role field.
        /// </summary>
        [FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.CONT))]
        [PartNumber("ZN3376ND")]
        public string IDCONT_UID; // @FieldName Id Contatto

        /// <summary>
        /// Holds one of the codes offered by UIGetListaRuoli, each a single character.
        /// </summary>
        [FieldBinding("RUOLO____TXC", null, true, true, "Ruolo")]
        [FieldRuleString(1, 1, null, true, null)]
        [PartNumber("GN7376OD")]
        public string RUOLO_TXC; // @FieldName Ruolo
        /// <summary>
        /// Returns the fixed role choices "T" and "A" with their labels, in that order, and
        /// proposes no default; the result does not depend on theCustomData or theParentKeys.
        /// </summary>
        public Boolean UIGetListaRuoli(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaRuoli, out Object theDefaultValue, out ErrorMessage theErrorMessage) {
            try {
                theErrorMessage = null;
                theDefaultValue = null;
                // A new list is built on each call, so a caller that modifies it does not affect
                // later calls.
                theListaRuoli = new List<KeyValuePair<Object, String>>();
                theListaRuoli.Add(new KeyValuePair<Object, String>("T", "Titolare"));
                theListaRuoli.Add(new KeyValuePair<Object, String>("A", "Titolare Autonomo"));
                return true;
            } catch (Exception theException) {
                theErrorMessage = new ErrorMessage(theException);
                theListaRuoli = null;
                theDefaultValue = null;
                return false;
            }
        }
    }


    /// <summary>
    /// Row entity under RGTT naming a TCDS category type with free text; TDCN rows are bound to it
    /// as their parent.
    /// </summary>
    [TableBinding("MDL_PRI_TDES", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TDES")]
    public class TDES : BoundEntity {
        [FieldBinding("IDRGTT___UID", null, false, false, "Id Riga Registro Trattamenti del Titolare")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RGTT))]
        [PartNumber("YN9376ND")]
        public string IDRGTT_UID; // @FieldName Id Riga Registro Trattamenti del Titolare

        /// <summary>
        /// Key that GetSummary uses to read the TCDS name and code.
        /// </summary>
        [FieldBinding("IDTCDS___UID", null, true, true, "Id Tipo di Categoria di Destinatario")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TCDS))]
        [PartNumber("ZN0376ND")]
        public string IDTCDS_UID; // @FieldName Id Tipo di Categoria di Destinatario

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("YN8376ND")]
        public string TESTO_TXX; // @FieldName Testo

        /// <summary>
        /// The summary comes entirely from the referenced TCDS and not from this row's TESTO_TXX; a
        /// TCDS named "N" with code "C" gives "N (Codice: C)", and with a null code just "N".
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage) {
            try {
                // Starting from an empty string means a null TCDS name still yields "" and the
                // code suffix can be appended without a null check on the text.
                theSummaryText
                    = "";
                // The TCDS read runs on every call whatever IDTCDS_UID holds, and a failed read is
                // rethrown so the catch turns it into a false result with a new ErrorMessage.
                TCDS i1_TCDS = new TCDS();
                i1_TCDS.ID_RGD = IDTCDS_UID;
                if (!i1_TCDS.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                theSummaryText += i1_TCDS.NOME_TXG;
                // Only null suppresses the suffix; an empty code still produces " (Codice: )".
                if (i1_TCDS.CODICE_TXC != null) theSummaryText += " (Codice: " + i1_TCDS.CODICE_TXC + ")";
                // Clears whatever Read left in the out parameter so a true result always comes
                // with a null error.
                theErrorMessage = null;
                return true;
            } catch (Exception theException) {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
    }


    /// <summary>
    /// Row entity under RGTT naming a TDAT type with free text; it has no GetSummary override.
    /// </summary>
    [TableBinding("MDL_PRI_TDPE", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TDPE")]
    public class TDPE : BoundEntity {
        [FieldBinding("IDRGTT___UID", null, false, false, "Id Riga Registro Trattamenti del Titolare")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RGTT))]
        [PartNumber("YN5376ND")]
        public string IDRGTT_UID; // @FieldName Id Riga Registro Trattamenti del Titolare

        /// <summary>
        /// Key of the TDAT type this row refers to.
        /// </summary>
        [FieldBinding("IDTDAT___UID", null, true, true, "Id Tipologia di dato personale")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TDAT))]
        [PartNumber("YN6376ND")]
        public string IDTDAT_UID; // @FieldName Id Tipologia di dato personale

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("YN4376ND")]
        public string TESTO_TXX; // @FieldName Testo
    }


    /// <summary>
    /// Row entity under RGTT naming an SCTR entry with free text; it has no GetSummary override.
    /// </summary>
    [TableBinding("MDL_PRI_TFIN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TFIN")]
    public class TFIN : BoundEntity {
        [FieldBinding("IDRGTT___UID", null, false, false, "Id Riga Registro Trattamenti del Titolare")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RGTT))]
        [PartNumber("XN1376ND")]
        public string IDRGTT_UID; // @FieldName Id Riga Registro Trattamenti del Titolare

        /// <summary>
        /// Key of the SCTR entry this row refers to.
        /// </summary>
        [FieldBinding("IDSCTR___UID", null, true, true, "Id Finalità del Trattamento")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SCTR))]
        [PartNumber("XN2376ND")]
        public string IDSCTR_UID; // @FieldName Id Finalità del Trattamento

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("XN0376ND")]
        public string TESTO_TXX; // @FieldName Testo
    }


    /// <summary>
    /// Row entity under RGTT naming a TCIN lookup with free text; it has no GetSummary override.
    /// </summary>
    [TableBinding("MDL_PRI_TINT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TINT")]
    public class TINT : BoundEntity {
        [FieldBinding("IDRGTT___UID", null, false, false, "Id Riga Registro Trattamenti del Titolare")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RGTT))]
        [PartNumber("YN1376ND")]
        public string IDRGTT_UID; // @FieldName Id Riga Registro Trattamenti del Titolare

        /// <summary>
        /// Key of the TCIN lookup, whose own summary may include its group name.
        /// </summary>
        [FieldBinding("IDTCIN___UID", null, true, true, "Id Tipo di Categoria Interessato")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TCIN))]
        [PartNumber("YN2376ND")]
        public string IDTCIN_UID; // @FieldName Id Tipo di Categoria Interessato

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("YN0376ND")]
        public string TESTO_TXX; // @FieldName Testo
    }


    /// <summary>
    /// Row entity under RGTT naming a TBLG lookup with free text; it has no GetSummary override.
    /// </summary>
    [TableBinding("MDL_PRI_TLEG", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TLEG")]
    public class TLEG : BoundEntity {
        [FieldBinding("IDRGTT___UID", null, false, false, "Id Riga Registro Trattamenti del Titolare")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RGTT))]
        [PartNumber("XN5376ND")]
        public string IDRGTT_UID; // @FieldName Id Riga Registro Trattamenti del Titolare

        /// <summary>
        /// Key of the TBLG lookup this row refers to.
        /// </summary>
        [FieldBinding("IDTBLG___UID", null, true, true, "Id Tipo di Base Legale")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TBLG))]
        [PartNumber("XN6376ND")]
        public string IDTBLG_UID; // @FieldName Id Tipo di Base Legale

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("XN4376ND")]
        public string TESTO_TXX; // @FieldName Testo
    }


    /// <summary>
    /// Lookup entity that also carries a category code plus definition and instruction texts; only
    /// NOME_TXG feeds its summary, and TSIC rows point at it.
    /// </summary>
    [TableBinding("MDL_PRI_TMIS", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TMIS")]
    public class TMIS : BoundEntity {
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("SN7376ND")]
        public bool ATTIVO_SNG; // @FieldName Attivo

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("SN8376ND")]
        public string CODICE_TXC; // @FieldName Codice

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("SN9376ND")]
        public string NOME_TXG; // @FieldName Nome

        /// <summary>
        /// Holds one of the single-character codes offered by UIGetListaCategorie.
        /// </summary>
        [FieldBinding("CATEGOR__TXC", null, true, true, "Categoria")]
        [FieldRuleString(1, 1, null, true, null)]
        [PartNumber("QN9376OD")]
        public string CATEGOR_TXC; // @FieldName Categoria

        [FieldBinding("DEFINIZ__TXX", null, true, true, "Definizione")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("RN0376OD")]
        public string DEFINIZ_TXX; // @FieldName Definizione

        [FieldBinding("ISTRUZ___TXX", null, true, true, "Istruzioni")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("RN1376OD")]
        public string ISTRUZ_TXX; // @FieldName Istruzioni

        /// <summary>
        /// Same name-only summary as the other lookups, so CATEGOR_TXC, DEFINIZ_TXX and ISTRUZ_TXX
        /// never appear in it.
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage) {
            try {
                theSummaryText = NOME_TXG;
                theErrorMessage = null;
                return true;
            } catch (Exception theException) {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
        /// <summary>
        /// Returns three fixed category choices, "O", "D" and "S", in that order with no default
        /// value; it has the same parameter list as UIGetListaRuoli and likewise ignores
        /// theCustomData and theParentKeys.
        /// </summary>
        public Boolean UIGetListaCategorie(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaCategorie, out Object theDefaultValue, out ErrorMessage theErrorMessage) {
            try {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaCategorie = new List<KeyValuePair<Object, String>>();
                theListaCategorie.Add(new KeyValuePair<Object, String>("O", "Misure organizzative"));
                theListaCategorie.Add(new KeyValuePair<Object, String>("D", "Misure applicate ai dati"));
                theListaCategorie.Add(new KeyValuePair<Object, String>("S", "Misure generali di sicurezza dei sistemi"));
                return true;
            } catch (Exception theException) {
                // Both outputs are nulled as in every other catch here, so a false result never
                // carries a partial list.
                theErrorMessage = new ErrorMessage(theException);
                theListaCategorie = null;
                theDefaultValue = null;
                return false;
            }
        }
    }


    /// <summary>
    /// Lookup entity with only an active flag and a name, and no code field, so nothing here can
    /// append a code to its summary.
    /// </summary>
    [TableBinding("MDL_PRI_TMRR", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TMRR")]
    public class TMRR : BoundEntity {
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("VN4376ND")]
        public bool ATTIVO_SNG; // @FieldName Attivo

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("VN5376ND")]
        public string NOME_TXG; // @FieldName Nome

        /// <summary>
        /// Summary is NOME_TXG as stored, null included.
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage) {
            try {
                theSummaryText = NOME_TXG;
                theErrorMessage = null;
                return true;
            } catch (Exception theException) {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
    }


    /// <summary>
    /// Lookup entity carrying an extra GARANZIE_TXX text; its summary still uses only NOME_TXG.
    /// </summary>
    [TableBinding("MDL_PRI_TPOR", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TPOR")]
    public class TPOR : BoundEntity {
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("UN5376ND")]
        public bool ATTIVO_SNG; // @FieldName Attivo

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("UN6376ND")]
        public string CODICE_TXC; // @FieldName Codice

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("UN7376ND")]
        public string NOME_TXG; // @FieldName Nome

        [FieldBinding("GARANZIE_TXX", null, true, true, "Garanzie")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("UN8376ND")]
        public string GARANZIE_TXX; // @FieldName Garanzie

        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage) {
            try {
                theSummaryText = NOME_TXG;
                theErrorMessage = null;
                return true;
            } catch (Exception theException) {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
    }


    /// <summary>
    /// Row entity under RGTT naming a TMIS lookup with free text; it has no GetSummary override.
    /// </summary>
    [TableBinding("MDL_PRI_TSIC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TSIC")]
    public class TSIC : BoundEntity {
        [FieldBinding("IDRGTT___UID", null, false, false, "Id Riga Registro Trattamenti del Titolare")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RGTT))]
        [PartNumber("AN4376OD")]
        public string IDRGTT_UID; // @FieldName Id Riga Registro Trattamenti del Titolare

        /// <summary>
        /// Key of the TMIS lookup, whose category code is one of the values from
        /// UIGetListaCategorie.
        /// </summary>
        [FieldBinding("IDTMIS___UID", null, true, true, "Id Tipo di Misura di Sicurezza")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TMIS))]
        [PartNumber("AN5376OD")]
        public string IDTMIS_UID; // @FieldName Id Tipo di Misura di Sicurezza

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("AN3376OD")]
        public string TESTO_TXX; // @FieldName Testo
    }

}
