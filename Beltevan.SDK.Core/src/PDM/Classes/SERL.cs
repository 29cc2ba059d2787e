/*
 * Maps a serial-number record to MDL_PDM_SERL, tied through IDPARTNM_UID to a PART and through
 * IDSERREF_UID to another SERL. OnBeforeCreate reads the latest stored serial through
 * GetLastSerial, which queries PDM_GETLASTSERIAL, and overwrites SERLNUMB_TXC with the next value.
 * Errors from either step end in a false return with an ErrorMessage.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.PDM.Classes
{
    [TableBinding("MDL_PDM_SERL")]
    [ModelNumber("MSTMDL-PRJ-ERP-PDM-SERL")]
    public class SERL : BoundEntity
    {
        /// <summary>
        /// Id Part Number
        /// </summary>
        [FieldBinding("IDPARTNM_UID", "Id Part Number")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PART))]
        [PartNumber("VN7366WD")]
        public string IDPARTNM_UID;

        /// <summary>
        /// Id Serial Number di Riferimento
        /// </summary>
        [FieldBinding("IDSERREF_UID", "Id Serial Number di Riferimento")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(SERL))]
        [PartNumber("VN8366WD")]
        public string IDSERREF_UID;

        /// <summary>
        /// Serial Number
        /// </summary>
        [FieldBinding("SERLNUMB_TXC", "Serial Number")]
        [FieldRuleString(0, 50, null, true)]
        [PartNumber("BN5366BD")]
        public string SERLNUMB_TXC;

        /// <summary>
        /// Follows the same scheme as the part counter, but nine characters long. Positions 1, 2,
        /// 7, 8 and 9 run A to Z, positions 3, 5 and 6 run 0 to 9, and the carry order is 3, 1, 7,
        /// 5, 6, 2, 8, 9, 4.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // At least nine characters are needed; a shorter last serial throws in Substring
                // and the hook returns false.
                if (!GetLastSerial(theSqlTransaction, out string theLastSerial, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                char uno = theLastSerial.Substring(0, 1)[0];
                char due = theLastSerial.Substring(1, 1)[0];
                char tre = theLastSerial.Substring(2, 1)[0];
                char quattro = theLastSerial.Substring(3, 1)[0];
                char cinque = theLastSerial.Substring(4, 1)[0];
                char sei = theLastSerial.Substring(5, 1)[0];
                char sette = theLastSerial.Substring(6, 1)[0];
                char otto = theLastSerial.Substring(7, 1)[0];
                char nove = theLastSerial.Substring(8, 1)[0];
                // For example, "ZA9000AAA" becomes "AA0000BAA": tre wraps to '0', uno wraps to 'A'
                // and sette carries to 'B'. From "ZA9000ZAA" sette also wraps and cinque carries,
                // giving "AA0010AAA".
                tre++;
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
                                    // Unlike the part counter, position 4 is skipped at this step
                                    // and the carry goes from position 6 straight to the letter at
                                    // position 2.
                                    due++;
                                    if (due == '[')
                                    {
                                        due = 'A';
                                        otto++;
                                        // Positions 8 and 9 both wrap from Z to A before the carry
                                        // reaches position 4.
                                        if (otto == '[')
                                        {
                                            otto = 'A';
                                            nove++;
                                            if (nove == '[')
                                            {
                                                nove = 'A';
                                                // Position 4 is the last carry and has no wrap test,
                                                // so its character simply moves to the next code
                                                // point.
                                                quattro++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                SERLNUMB_TXC = uno.ToString() + due.ToString() + tre.ToString() + quattro.ToString() + cinque.ToString() + sei.ToString() + sette.ToString() + otto.ToString() + nove.ToString();
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the first column of the first row from PDM_GETLASTSERIAL as text, or false with
        /// a null value if the read fails or returns no rows.
        /// </summary>
        private bool GetLastSerial(SqlTransaction theSqlTransaction, out string theLastSerial, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!SqlServerDriver.ReadCustomTable("PDM_GETLASTSERIAL", new System.Collections.Generic.List<SqlParameter>(), theSqlTransaction, out DataTable theData, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // A DBNull cell becomes an empty string, which makes the Substring calls in
                // OnBeforeCreate throw.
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
