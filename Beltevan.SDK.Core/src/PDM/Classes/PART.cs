/*
 * Maps a part record to the MDL_PDM_PART table through the BoundEntity attributes and adds two
 * behaviours on top of the bound fields. GetSummary loads the MODL row named by IDMODNUM_UID on
 * the caller's transaction and joins its MODLNUMB_TXC to PARTNUMB_TXC to build a display text.
 * OnBeforeCreate asks GetLastPart for the latest stored part number, read from PDM_GETLASTPART,
 * and writes the next one into PARTNUMB_TXC. Any value the caller placed in PARTNUMB_TXC is
 * overwritten when that hook succeeds. Both paths report failure by returning false with an
 * ErrorMessage rather than by throwing.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.PDM.Classes
{
    /// <summary>
    /// Each public field carries its column name, a validation rule and a PartNumber code; the two
    /// UID fields also name MODL as their parent type.
    /// </summary>
    [TableBinding("MDL_PDM_PART")]
    [ModelNumber("MSTMDL-PRJ-ERP-PDM-PART")]
    public class PART : BoundEntity
    {
        /// <summary>
        /// Id Model Number di Riferimento
        /// </summary>
        [FieldBinding("IDMODREF_UID", "Id Model Number di Riferimento")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(MODL))]
        [PartNumber("VN5366WD")]
        public string IDMODREF_UID;

        /// <summary>
        /// Id Model Number
        /// </summary>
        [FieldBinding("IDMODNUM_UID", "Id Model Number")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(MODL))]
        [PartNumber("VN4366WD")]
        public string IDMODNUM_UID;

        /// <summary>
        /// Part Number
        /// </summary>
        [FieldBinding("PARTNUMB_TXC", "Part Number")]
        [FieldRuleString(0, 50, null, true)]
        [PartNumber("AN6366BD")]
        public string PARTNUMB_TXC;

        /// <summary>
        /// Model Number
        /// </summary>
        [FieldBinding("MODLNMID_TXC", "Model Number")]
        [FieldRuleString(0, 50, null, true)]
        [PartNumber("VN9366WD")]
        public string MODLNMID_TXC;

        /// <summary>
        /// Is Abstract
        /// </summary>
        [FieldBinding("ISABSTRA_SNG", "Is Abstract")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("BN1366BD")]
        public bool ISABSTRA_SNG;

        /// <summary>
        /// Is Phantom
        /// </summary>
        [FieldBinding("ISPHANTO_SNG", "Is Phantom")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("BN2366BD")]
        public bool ISPHANTO_SNG;

        /// <summary>
        /// Model Number di Riferimento
        /// </summary>
        [FieldBinding("REFMODID_TXC", "Model Number di Riferimento")]
        [FieldRuleString(0, 50, null, false)]
        [PartNumber("WN0366WD")]
        public string REFMODID_TXC;

        /// <summary>
        /// Is Checked
        /// </summary>
        [FieldBinding("ISCHECKE_SNG", "Is Checked")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("BN3366BD")]
        public bool ISCHECKE_SNG;

        /// <summary>
        /// Data Creazione Record
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", true, true, "Data Creazione Record")]
        [FieldRuleDate("DTR", true)]
        [PartNumber("AN7366BD")]
        public System.DateTime? REGDATA_DTR;

        /// <summary>
        /// Nome del Part Number
        /// </summary>
        [FieldBinding("NOME_____TXG", "Nome del Part Number")]
        [FieldRuleString("TXG", true)]
        [PartNumber("BN0366BD")]
        public string NOME_TXG;

        /// <summary>
        /// Builds text of the form "&lt;part number&gt; (Model Number: &lt;model number&gt;)"; for
        /// example, PARTNUMB_TXC "BA0000AA" and a model whose MODLNUMB_TXC is "M-10" give "BA0000AA
        /// (Model Number: M-10)".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The model is looked up by IDMODNUM_UID, not IDMODREF_UID, and is read on the
                // caller's transaction.
                MODL theMODL = new MODL()
                {
                    ID_RGD = IDMODNUM_UID
                };
                // A failed read is turned into an exception so that the catch below is the single
                // error exit, returning false with a null summary.
                if (!theMODL.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                theSummaryText = PARTNUMB_TXC;
                theSummaryText += " (Model Number: " + theMODL.MODLNUMB_TXC + ")";
                theErrorMessage = null;
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Assigns the next part number by incrementing the last stored one as an eight-character
        /// counter. Positions 1, 2 and 7 run A to Z and positions 3 to 6 run 0 to 9. The carry
        /// passes in the order 3, 1, 7, 5, 6, 4, 2, 8 rather than right to left.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The last number must have at least eight characters; a shorter or empty value
                // makes Substring throw, and the hook then returns false through the catch.
                if (!GetLastPart(theSqlTransaction, out string theLastPartNumber, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                char uno = theLastPartNumber.Substring(0, 1)[0];
                char due = theLastPartNumber.Substring(1, 1)[0];
                char tre = theLastPartNumber.Substring(2, 1)[0];
                char quattro = theLastPartNumber.Substring(3, 1)[0];
                char cinque = theLastPartNumber.Substring(4, 1)[0];
                char sei = theLastPartNumber.Substring(5, 1)[0];
                char sette = theLastPartNumber.Substring(6, 1)[0];
                char otto = theLastPartNumber.Substring(7, 1)[0];
                // Each test compares with the character just after the top of its range in ASCII
                // (':' follows '9', '[' follows 'Z'), so a match means that position overflowed
                // and must wrap and carry.
                tre++;
                // For example, from "AA9000AA" tre goes from '9' to ':', wraps to '0' and uno
                // moves from 'A' to 'B', giving "BA0000AA". From "ZA9000AA" uno also wraps and
                // sette carries, giving "AA0000BA".
                if (tre == ':')
                {
                    tre = '0';
                    uno++;
                    if (uno == '[')
                    {
                        uno = 'A';
                        sette++;
                        if (sette == '[')
                        {
                            sette = 'A';
                            cinque++;
                            if (cinque == ':')
                            {
                                cinque = '0';
                                sei++;
                                if (sei == ':')
                                {
                                    sei = '0';
                                    quattro++;
                                    if (quattro == ':')
                                    {
                                        quattro = '0';
                                        due++;
                                        if (due == '[')
                                        {
                                            due = 'A';
                                            // Position 8 is the last carry and has no wrap test,
                                            // so its character simply moves to the next code
                                            // point.
                                            otto++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Characters are joined back in their original positions, so the carry order
                // changes only which position moves, not the layout.
                PARTNUMB_TXC = uno.ToString() + due.ToString() + tre.ToString() + quattro.ToString() + cinque.ToString() + sei.ToString() + sette.ToString() + otto.ToString();
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the first column of the first row from PDM_GETLASTPART as text. If there are no
        /// rows, Rows[0] throws and the method returns false with a null value.
        /// </summary>
        private bool GetLastPart(SqlTransaction theSqlTransaction, out string theLastSerial, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!SqlServerDriver.ReadCustomTable("PDM_GETLASTPART", new System.Collections.Generic.List<SqlParameter>(), theSqlTransaction, out DataTable theData, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // A DBNull cell becomes an empty string here, and OnBeforeCreate then fails when
                // slicing it.
                theLastSerial = theData.Rows[0][0].ToString();

                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theLastSerial = null;
                return false;
            }
        }
    }
}
