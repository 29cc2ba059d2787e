/*
 * Maps one row of MDL_AGE_TPAP onto public fields: a calendar link, links to mail models, privacy
 * notices and contact groups, voucher text and display flags. Attributes drive the binding and
 * validation of each field. GetListaTipi turns the result of the inherited Read into a list of
 * TPAP objects. Failures come back as a false result with an ErrorMessage rather than as
 * exceptions. It uses a separate TPAP for the read and for each row, and does not touch the
 * instance it is called on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.AGE.Classes {
    [TableBinding("MDL_AGE_TPAP", false, true)]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-TPAP")]
    public class TPAP : BoundEntity {

        /// <summary>
        /// This is the only field here with false for both FieldBinding flags. Like NOME_TXG, it
        /// passes true to its string rule.
        /// </summary>
        [FieldBinding("IDCALEND_UID", null, false, false, "Id Calendario")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof (CALE))]
        [PartNumber("YN3366UD")]    
        public String IDCALEND_UID;

        [FieldBinding("IDMODL___UID", null, true, true, "Id Modello del Mailing")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof (MODL))]
        [PartNumber("HN5376GD")]    
        public String IDMODL_UID;

        [FieldBinding("IDINFO___UID", null, true, true, "Id Informativa Privacy per i Compilatori")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof (INFO))]
        [PartNumber("NN0376ED")]    
        public String IDINFO_UID;

        /// <summary>
        /// IDGRUP_UID, IDGRUPPR_UID and IDGRUPRA_UID all bind to GRUP, one each for compilers,
        /// participants and administration contacts according to their labels. IDINFO_UID,
        /// IDINFOPR_UID and IDINFORA_UID do the same with INFO.
        /// </summary>
        [FieldBinding("IDGRUP___UID", null, true, true, "Id Gruppo dei Contatti per i Compilatori")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof (GRUP))]
        [PartNumber("LN8376HD")]    
        public String IDGRUP_UID;

        [FieldBinding("IDGRUPPR_UID", null, true, true, "Id Gruppo dei Contatti per i Partecipanti")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof (GRUP))]
        [PartNumber("XN6376HD")]    
        public String IDGRUPPR_UID;

        [FieldBinding("IDGRUPRA_UID", null, true, true, "Id Gruppo dei Contatti per i Referenti Amministrazione")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof (GRUP))]
        [PartNumber("XN7376HD")]    
        public String IDGRUPRA_UID;

        [FieldBinding("IDINFOPR_UID", null, true, true, "Id Informativa Privacy per i Partecipanti")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof (INFO))]
        [PartNumber("XN8376HD")]    
        public String IDINFOPR_UID;

        [FieldBinding("IDINFORA_UID", null, true, true, "Id Informativa Privacy per i Referenti Amministrazione")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof (INFO))]
        [PartNumber("XN9376HD")]    
        public String IDINFORA_UID;

        [FieldBinding("INFOECON_TXX", null, true, true, "Informazioni Economiche")]
        [FieldRuleString("TXX")]
        [PartNumber("IN1376ED")]    
        public String INFOECON_TXX;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("YN2366UD")]
        public String NOME_TXG;

        /// <summary>
        /// Each voucher flag below uses the same FieldRuleBoolean("SNG", false) rule. Only the
        /// column and the label differ.
        /// </summary>
        [FieldBinding("DATIAZND_SNG", null, true, true, "Visualizzazione dei dati dell'Azienda sul Voucher")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("KN8376ED")]
        public Boolean DATIAZND_SNG;

        [FieldBinding("DATIFATT_SNG", null, true, true, "Visualizzazione dei dati della Fattura sul Voucher")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("KN9376ED")]
        public Boolean DATIFATT_SNG;

        [FieldBinding("VOUOMTLA_SNG", null, true, true, "Omissione del Telefono dell'Azienda se risulta vuoto nell'Iscrizione")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("MN6376ED")]
        public Boolean VOUOMTLA_SNG;

        [FieldBinding("VOUINSC__SNG", null, true, true, "Inclusione del Trattamento di Informativa della Privacy sul Voucher")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("MN4376ED")]
        public Boolean VOUINSC_SNG;


        [FieldBinding("VOUTITOL_TXG", null, true, true, "Titolo del Voucher")]
        [FieldRuleString("TXG")]
        [PartNumber("KN7376ED")]
        public String VOUTITOL_TXG;

        [FieldBinding("VOUOMFXA_SNG", null, true, true, "Omissione del Fax dell'Azienda se risulta vuoto nell'Iscrizione")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("MN7376ED")]
        public Boolean VOUOMFXA_SNG;

        [FieldBinding("INSCINTR_TXX", null, true, true, "Introduzione all'Informativa sulla Privacy")]
        [FieldRuleString("TXX")]
        [PartNumber("MN3376ED")]
        public String INSCINTR_TXX;

        [FieldBinding("VOUOMFXP_SNG", null, true, true, "Omissione del Fax del Partecipante se risulta vuoto nell'Iscrizione")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("MN8376ED")]
        public Boolean VOUOMFXP_SNG;

        [FieldBinding("VOUINTES_TXG", null, true, true, "Intestazione del Voucher")]
        [FieldRuleString("TXG")]
        [PartNumber("KN6376ED")]
        public String VOUINTES_TXG;
        
        [FieldBinding("CLAUSVIS_TXX", null, true, true, "Clausola per presa visione")]
        [FieldRuleString("TXX")]
        [PartNumber("AN7376ID")]
        public String CLAUSVIS_TXX;

        [FieldBinding("ISCRIAMM_SNG", null, true, true, "Iscrizione Ammessa")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("UN8386XD")]
        public Boolean ISCRIAMM_SNG;

        [FieldBinding("VOUINECO_TXX", null, true, true, "Info economiche Voucher")]
        [FieldRuleString("TXX")]
        [PartNumber("IN5396FD")]
        public String VOUINECO_TXX;

        /// <summary>
        /// Returns true with one TPAP per row that was read, or false with theTPAPList set to null.
        /// Both out parameters are assigned on every path.
        /// </summary>
        public Boolean GetListaTipi(out List<TPAP> theTPAPList, out ErrorMessage theErrorMessage) {
            try {
                // This instance only performs the read. The list is built from new instances
                // created further down.
                TPAP aTPAPRecord = new TPAP();
                DataTable aTPAPDatatable = new DataTable();
                // The read receives a parent reference with both values null. A failed read is
                // turned into an exception so that the single catch block handles every error the
                // same way.
                if (!aTPAPRecord.Read(new ParentReference(null, null), aTPAPDatatable, out theErrorMessage)) {
                    throw new ErrorMessageException(theErrorMessage);
                }
                theTPAPList = new List<TPAP>();
                foreach(DataRow aDataRow in aTPAPDatatable.Rows) {
                    // A new object is created for each row. Reusing one instance would fill the
                    // list with the same object, holding only the last row's values.
                    aTPAPRecord = new TPAP();
                    aTPAPRecord.LoadFromDataRow(aDataRow);
                    theTPAPList.Add(aTPAPRecord);
                }
                // When the table has no rows, the result is an empty list and true, not false.
                return true;
            }
            catch (Exception anException) {
                // The ErrorMessage set by a failed Read is replaced here by one built from the
                // thrown exception.
                theErrorMessage = new ErrorMessage(anException);
                theTPAPList = null;
                return false;
            }
        }
    }
}
