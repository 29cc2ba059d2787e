/*
 * Wraps one fixed SQL Server statement as a query object with thirteen named inputs. These are
 * four shared in name and label with the open-registration query (CALENDARIO, TIPO, TAG,
 * RISERVATO), SOLOPUBBLICATO in place of PUBBLICATO, a year (ANNO), a date pair (INIZIO, FINE),
 * two paging inputs (FIRST, PAGE), ORDERDESC, and the pair VALUTADATAINIZIO and VALUTADATAFINE.
 * QueryText returns the statement unchanged on every call, and the inputs reach the server only
 * through the public SqlParameter fields. Every field starts as DBNull.Value with direction Input,
 * so an input left unset is sent as SQL NULL. How NULL affects the result is decided inside the
 * statement, not here.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// None of the thirteen parameters sets an SqlDbType or size, so the server-side type follows
    /// the .NET type of whatever is later assigned to Value. For example, assigning
    /// INPUT_FIRST.Value = 11 sends an int, while assigning "11" sends text. Callers should
    /// therefore assign values of the kind each input expects. Each instance builds its own set of
    /// parameter objects, so filters set for one search do not carry over to a freshly created
    /// query.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-FINDEVENTIPROGRAMMI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona Programmi di specifici appuntamenti selezionati in base ai parametri in entrata")]
    public class FINDEVENTIPROGRAMMI : SqlQueryBase
    {

        /// <summary>
        /// The statement is fixed at compile time and does not depend on any field. Paging,
        /// ordering and the date-choice inputs change only the bound values, never the SQL text.
        /// The OUTPUT region is empty, so no value comes back through the parameters.
        /// </summary>
        public override string QueryText
        {
            // The getter has no side effects and returns the same literal on every call.
            get
            {
                // The statement is kept as one opaque string. Adding or removing an input here
                // means adding or removing the matching SqlParameter field below, with the same
                // "@" name.
                return "U0VMRUNUIFRPUChAUEFHRSkNCiAgKg0KRlJPTQ0KICAoDQogICAgU0VMRUNUDQogICAgICBST1dfTlVNQkVSKCkgT1ZFUihPUkRFUiBCWSBDQVNFIFdIRU4gQE9SREVSREVTQz0xIFRIRU4gTURMX0FHRV9QUk9HLkRBVEFJTklaX0RUQyBFTFNFIG51bGwgRU5EIERFU0MsIENBU0UgV0hFTiBAT1JERVJERVNDPTAgVEhFTiBNRExfQUdFX1BST0cuREFUQUlOSVpfRFRDIEVMU0UgbnVsbCBFTkQgQVNDKSBBUyBOVU1FUk8sDQogICAgICBNRExfQUdFX1BST0cuKg0KICAgIEZST00NCiAgICAgIE1ETF9BR0VfUFJPRw0KICAgIElOTkVSIEpPSU4NCiAgICAgIE1ETF9BR0VfQVBQVSBPTiBNRExfQUdFX1BST0cuSURBUFBVTlRfVUlEID0gTURMX0FHRV9BUFBVLklEX19fX19fX1JHRA0KICAgIElOTkVSIEpPSU4NCiAgICAgIE1ETF9BR0VfQ0FMRSBPTiBNRExfQUdFX0FQUFUuSURDQUxFTkRfVUlEID0gTURMX0FHRV9DQUxFLklEX19fX19fX1JHRA0KICAgIExFRlQgT1VURVIgSk9JTg0KICAgICAgTURMX0FHRV9UQUdHIE9OIE1ETF9BR0VfQVBQVS5JRFRBR19fX19VSUQgPSBNRExfQUdFX1RBR0cuSURfX19fX19fUkdEDQogICAgTEVGVCBPVVRFUiBKT0lODQogICAgICBNRExfQUdFX1RQQVAgT04gTURMX0FHRV9BUFBVLklEVElQT0FQX1VJRCA9IE1ETF9BR0VfVFBBUC5JRF9fX19fX19SR0QNCiAgICBXSEVSRQ0KICAgICAgKA0KICAgICAgICBAU09MT1BVQkJMSUNBVE8gPSAwIA0KICAgICAgICBPUiANCiAgICAgICAgTURMX0FHRV9BUFBVLlBVQkJTSVRPX1NORyA9IENPQUxFU0NFKEBTT0xPUFVCQkxJQ0FUTywgMSkNCiAgICAgICkNCiAgICAgIEFORA0KICAgICAgKA0KICAgICAgICAoDQogICAgICAgICAgQFZBTFVUQURBVEFJTklaSU8gPSAxDQogICAgICAgICAgQU5EDQogICAgICAgICAgWUVBUihNRExfQUdFX0FQUFUuREFUQUlOSVpfRFRDKSA9IENPQUxFU0NFKEBBTk5PLCBZRUFSKE1ETF9BR0VfQVBQVS5EQVRBSU5JWl9EVEMpKQ0KICAgICAgICApDQogICAgICAgIE9SDQogICAgICAgICgNCiAgICAgICAgICBAVkFMVVRBREFUQUZJTkUgPSAxDQogICAgICAgICAgQU5EDQogICAgICAgICAgWUVBUihNRExfQUdFX0FQUFUuREFUQUZJTkVfRFRDKSA9IENPQUxFU0NFKEBBTk5PLCBZRUFSKE1ETF9BR0VfQVBQVS5EQVRBRklORV9EVEMpKQ0KICAgICAgICApDQogICAgICApDQogICAgICBBTkQNCiAgICAgICgNCiAgICAgICAgKA0KICAgICAgICAgIEBWQUxVVEFEQVRBSU5JWklPID0gMQ0KICAgICAgICAgIEFORA0KICAgICAgICAgIE1ETF9BR0VfQVBQVS5EQVRBSU5JWl9EVEMgQkVUV0VFTiBASU5JWklPIEFORCBARklORQ0KICAgICAgICApDQogICAgICAgIE9SDQogICAgICAgICgNCiAgICAgICAgICBAVkFMVVRBREFUQUZJTkUgPSAxDQogICAgICAgICAgQU5EDQogICAgICAgICAgTURMX0FHRV9BUFBVLkRBVEFGSU5FX0RUQyBCRVRXRUVOIEBJTklaSU8gQU5EIEBGSU5FDQogICAgICAgICkNCiAgICAgICkNCiAgICAgIEFORA0KICAgICAgTURMX0FHRV9DQUxFLk5PTUVfX19fX1RYRyA9IENPQUxFU0NFKEBDQUxFTkRBUklPLCBNRExfQUdFX0NBTEUuTk9NRV9fX19fVFhHKQ0KICAgICAgQU5EDQogICAgICAoDQogICAgICAgIChNRExfQUdFX1RBR0cuTk9NRV9fX19fVFhHIElTIE5VTEwgQU5EIEBUQUcgSVMgTlVMTCkNCiAgICAgICAgT1INCiAgICAgICAgTURMX0FHRV9UQUdHLk5PTUVfX19fX1RYRyA9IENPQUxFU0NFKEBUQUcsIE1ETF9BR0VfVEFHRy5OT01FX19fX19UWEcpDQogICAgICApDQogICAgICBBTkQNCiAgICAgICgNCiAgICAgICAgKE1ETF9BR0VfVFBBUC5OT01FX19fX19UWEcgSVMgTlVMTCBBTkQgQFRJUE8gSVMgTlVMTCkNCiAgICAgICAgT1INCiAgICAgICAgTURMX0FHRV9UUEFQLk5PTUVfX19fX1RYRyA9IENPQUxFU0NFKEBUSVBPLCBNRExfQUdFX1RQQVAuTk9NRV9fX19fVFhHKQ0KICAgICAgKQ0KICAgICAgQU5EDQogICAgICBNRExfQUdFX0FQUFUuUklTRVJWQVRfU05HID0gQ09BTEVTQ0UoQFJJU0VSVkFUTywgTURMX0FHRV9BUFBVLlJJU0VSVkFUX1NORykNCiAgKSBBUyBTVUIxDQpXSEVSRQ0KICBOVU1FUk8gPj0gQEZJUlNU";
            }
        }

        #region INPUT

        // CALENDARIO

        [ParameterBinding("Calendario")]
        [PartNumber("QN0396KD")]
        public SqlParameter INPUT_CALENDARIO = new SqlParameter("@CALENDARIO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        
        // TIPO

        [ParameterBinding("Tipo")]
        [PartNumber("QN1396KD")]
        public SqlParameter INPUT_TIPO = new SqlParameter("@TIPO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // TAG

        [ParameterBinding("Tag")]
        [PartNumber("QN2396KD")]
        public SqlParameter INPUT_TAG = new SqlParameter("@TAG", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // RISERVATO

        [ParameterBinding("Riservato")]
        [PartNumber("QN3396KD")]
        public SqlParameter INPUT_RISERVATO = new SqlParameter("@RISERVATO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // SOLOPUBBLICATO

        [ParameterBinding("Solo Pubblicato")]
        [PartNumber("QN5396KD")]
        public SqlParameter INPUT_SOLOPUBBLICATO = new SqlParameter("@SOLOPUBBLICATO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // ANNO

        [ParameterBinding("Anno")]
        [PartNumber("QN6396KD")]
        public SqlParameter INPUT_ANNO = new SqlParameter("@ANNO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // INIZIO

        [ParameterBinding("Data inizio")]
        [PartNumber("QN7396KD")]
        public SqlParameter INPUT_INIZIO = new SqlParameter("@INIZIO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // FINE

        [ParameterBinding("Data fine")]
        [PartNumber("QN8396KD")]
        public SqlParameter INPUT_FINE = new SqlParameter("@FINE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // FIRST

        [ParameterBinding("Primo Appuntamento")]
        [PartNumber("QN9396KD")]
        public SqlParameter INPUT_FIRST = new SqlParameter("@FIRST", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // PAGE

        [ParameterBinding("Numero di appuntamenti")]
        [PartNumber("RN0396KD")]
        public SqlParameter INPUT_PAGE = new SqlParameter("@PAGE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // ORDERDESC

        [ParameterBinding("booleano Order Desc")]
        [PartNumber("RN1396KD")]
        public SqlParameter INPUT_ORDERDESC = new SqlParameter("@ORDERDESC", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        
        // VALUTADATAINIZIO

        [ParameterBinding("Valuta data inizio")]
        [PartNumber("RN4396KD")]
        public SqlParameter INPUT_VALUTADATAINIZIO = new SqlParameter("@VALUTADATAINIZIO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // VALUTADATAFINE

        [ParameterBinding("Valuta data di fine")]
        [PartNumber("RN5396KD")]
        public SqlParameter INPUT_VALUTADATAFINE = new SqlParameter("@VALUTADATAFINE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        #endregion

        #region OUTPUT

        #endregion
    }
}
