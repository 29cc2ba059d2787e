/*
 * Defines one parameterized query object. The class plugs into SqlQueryBase by overriding
 * QueryText and exposes a single input parameter as a public field, which callers fill before the
 * query runs. Its QueryBinding attribute describes it as returning the parts of the program
 * enrolments of one registration, keyed by the registration id.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
    //----------------------------------------------------------------------
    // <summary>Classe che realizza la Query </summary>
    //----------------------------------------------------------------------
    [ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-REPORTVOUCHERISCRITTO_PARTI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce i dati delle Parti delle Adesioni ai Programmi di un Iscrizione")]
    public class REPORTVOUCHERISCRITTO_PARTI : SqlQueryBase
    {
        #region SqlQueryBase

        /// <summary>
        /// Get the query text
        /// </summary>
        //--------------------------------------------------------------------------------------
        public override string QueryText
        {
            // Query Text implementation
            get
            {
                // The getter returns this same constant literal on every call. It is not readable
                // SQL as written, so any change to the selected columns, joins or filter has to be
                // made inside this string.
                return @"U0VMRUNUICANCiAgTURMX0FHRV9QUlBBLklEX19fX19fX1JHRCBBUyBQQVJURV9JRCwNCiAgTURMX0FHRV9QUlBBLkRBVEFJTklaX0RUQyBBUyBQQVJURV9EQVRBSU5JWklPLA0KICBNRExfQUdFX1BSUEEuREFUQUZJTkVfRFRDIEFTIFBBUlRFX0RBVEFGSU5FLA0KICBNRExfQUdFX1BSUEEuVElUT0xPX19fVFhHIEFTIFBBUlRFX1RJVE9MTywNCiAgTURMX0FHRV9QUlBBLkxVT0dPX19fX1RYRyBBUyBQQVJURV9MVU9HTywNCiAgTURMX0FHRV9QUk9HLlRJVE9MT19fX1RYRyBBUyBQUk9HUkFNTUFfVElUT0xPDQoNCkZST00NCiAgTURMX0FHRV9QUlBBDQpJTk5FUiBKT0lODQogIE1ETF9BR0VfUFJPRyBPTiBNRExfQUdFX1BST0cuSURfX19fX19fUkdEID0gTURMX0FHRV9QUlBBLklEUFJPR1JfX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQUdFX0FEUEEgT04gTURMX0FHRV9BRFBBLklEUFJQQV9fX1VJRCA9IE1ETF9BR0VfUFJQQS5JRF9fX19fX19SR0QNCldIRVJFDQogIE1ETF9BR0VfQURQQS5JREFQSVNfX19VSUQgPSBASURfSVNDUklaSU9ORQ==";
            }
        }

        [PartNumber("XN3396ID")]
        [ParameterBinding("Id Iscrizione")]
        public SqlParameter INPUT_ID_ISCRIZIONE = new SqlParameter("@ID_ISCRIZIONE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        #endregion
    }
}
