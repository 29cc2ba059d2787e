/*
 * Supplies one fixed query text and eight named SQL input parameters to the SqlQueryBase
 * machinery, which this class extends. The query text is a constant string returned unchanged, so
 * values set by a caller never reach it by string concatenation and travel only through the public
 * SqlParameter fields. Each field starts as SQL NULL, and a caller sets only the filters it needs
 * before the query runs. Every new instance runs the field initializers again and builds its own
 * parameter objects, so two instances never share parameter values.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// Seleziona una distinct degli anni di appuntamenti specifici
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-FINDEVENTIANNI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, 
           "Seleziona una distinct degli anni di appuntamenti specifici")]
    public class FINDEVENTIANNI : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // The literal is returned exactly as written, with no formatting or substitution,
                // so any change to the query must be made inside this string and kept in step with
                // the @ names declared below, because SqlClient binds parameters to the command
                // text by name.
                return @"SUYgQEFUVEkgPSAxIEJFR0lODQogIFNFTEVDVCBESVNUSU5DVA0KICAgIFlFQVIoTURMX0FHRV9BUFBVLkRBVEFJTklaX0RUQykgQVMgQU5OTw0KICBGUk9NDQogICAgTURMX0FHRV9BUFBVDQogIElOTkVSIEpPSU4NCiAgICBNRExfQUdFX0NBTEUgT04gTURMX0FHRV9BUFBVLklEQ0FMRU5EX1VJRCA9IE1ETF9BR0VfQ0FMRS5JRF9fX19fX19SR0QNCiAgTEVGVCBPVVRFUiBKT0lODQogICAgTURMX0FHRV9UQUdHIE9OIE1ETF9BR0VfQVBQVS5JRFRBR19fX19VSUQgPSBNRExfQUdFX1RBR0cuSURfX19fX19fUkdEDQogIExFRlQgT1VURVIgSk9JTg0KICAgIE1ETF9BR0VfVFBBUCBPTiBNRExfQUdFX0FQUFUuSURUSVBPQVBfVUlEID0gTURMX0FHRV9UUEFQLklEX19fX19fX1JHRA0KICBJTk5FUiBKT0lODQogICAgU1lTX0RNU19GUFRSIE9OIE1ETF9BR0VfQVBQVS5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0ZQVFIuSURFTlRJVFlfVUlEIEFORCAoU1lTX0RNU19GUFRSLlJVT0xPX19fX1RYQyA9ICdBVEFQJyBPUiBTWVNfRE1TX0ZQVFIuUlVPTE9fX19fVFhDID0gJ0FUUEEnKQ0KICBXSEVSRQ0KICAgICgNCiAgICAgIEBTT0xPUFVCQkxJQ0FUTyA9IDAgDQogICAgICBPUiANCiAgICAgIE1ETF9BR0VfQVBQVS5QVUJCU0lUT19TTkcgPSBDT0FMRVNDRShAU09MT1BVQkJMSUNBVE8sIDEpDQogICAgKQ0KICAgIEFORA0KICAgIE1ETF9BR0VfQVBQVS5EQVRBSU5JWl9EVEMgQkVUV0VFTiBASU5JWklPIEFORCBARklORQ0KICAgIEFORA0KICAgIE1ETF9BR0VfQ0FMRS5OT01FX19fX19UWEcgPSBDT0FMRVNDRShAQ0FMRU5EQVJJTywgTURMX0FHRV9DQUxFLk5PTUVfX19fX1RYRykNCiAgICBBTkQNCiAgICAoDQogICAgICBNRExfQUdFX1RBR0cuTk9NRV9fX19fVFhHIElTIE5VTEwNCgkgICAgT1INCgkgICAgTURMX0FHRV9UQUdHLk5PTUVfX19fX1RYRyA9IENPQUxFU0NFKEBUQUcsIE1ETF9BR0VfVEFHRy5OT01FX19fX19UWEcpDQogICAgKQ0KICAgIEFORA0KICAgICgNCiAgICAgIE1ETF9BR0VfVFBBUC5OT01FX19fX19UWEcgSVMgTlVMTA0KICAJICBPUg0KCSAgICBNRExfQUdFX1RQQVAuTk9NRV9fX19fVFhHID0gQ09BTEVTQ0UoQFRJUE8sIE1ETF9BR0VfVFBBUC5OT01FX19fX19UWEcpDQogICAgKQ0KICAgIEFORA0KICAgIE1ETF9BR0VfQVBQVS5SSVNFUlZBVF9TTkcgPSBDT0FMRVNDRShAUklTRVJWQVRPLCBNRExfQUdFX0FQUFUuUklTRVJWQVRfU05HKQ0KRU5EDQpFTFNFIEJFR0lODQogIFNFTEVDVCBESVNUSU5DVA0KICAgIFlFQVIoTURMX0FHRV9BUFBVLkRBVEFJTklaX0RUQykgQVMgQU5OTw0KICBGUk9NDQogICAgTURMX0FHRV9BUFBVDQogIElOTkVSIEpPSU4NCiAgICBNRExfQUdFX0NBTEUgT04gTURMX0FHRV9BUFBVLklEQ0FMRU5EX1VJRCA9IE1ETF9BR0VfQ0FMRS5JRF9fX19fX19SR0QNCiAgTEVGVCBPVVRFUiBKT0lODQogICAgTURMX0FHRV9UQUdHIE9OIE1ETF9BR0VfQVBQVS5JRFRBR19fX19VSUQgPSBNRExfQUdFX1RBR0cuSURfX19fX19fUkdEDQogIExFRlQgT1VURVIgSk9JTg0KICAgIE1ETF9BR0VfVFBBUCBPTiBNRExfQUdFX0FQUFUuSURUSVBPQVBfVUlEID0gTURMX0FHRV9UUEFQLklEX19fX19fX1JHRA0KICBXSEVSRQ0KICAgICgNCiAgICAgIEBTT0xPUFVCQkxJQ0FUTyA9IDAgDQogICAgICBPUiANCiAgICAgIE1ETF9BR0VfQVBQVS5QVUJCU0lUT19TTkcgPSBDT0FMRVNDRShAU09MT1BVQkJMSUNBVE8sIDEpDQogICAgKQ0KICAgIEFORA0KICAgIE1ETF9BR0VfQVBQVS5EQVRBSU5JWl9EVEMgQkVUV0VFTiBASU5JWklPIEFORCBARklORQ0KICAgIEFORA0KICAgIE1ETF9BR0VfQ0FMRS5OT01FX19fX19UWEcgPSBDT0FMRVNDRShAQ0FMRU5EQVJJTywgTURMX0FHRV9DQUxFLk5PTUVfX19fX1RYRykNCiAgICBBTkQNCiAgICAoDQogICAgICAoTURMX0FHRV9UQUdHLk5PTUVfX19fX1RYRyBJUyBOVUxMIEFORCBAVEFHIElTIE5VTEwpDQoJICAgIE9SDQoJICAgIE1ETF9BR0VfVEFHRy5OT01FX19fX19UWEcgPSBDT0FMRVNDRShAVEFHLCBNRExfQUdFX1RBR0cuTk9NRV9fX19fVFhHKQ0KICAgICkNCiAgICBBTkQNCiAgICAoDQogICAgICAoTURMX0FHRV9UUEFQLk5PTUVfX19fX1RYRyBJUyBOVUxMIEFORCBAVElQTyBJUyBOVUxMKQ0KICAJICBPUg0KCSAgICBNRExfQUdFX1RQQVAuTk9NRV9fX19fVFhHID0gQ09BTEVTQ0UoQFRJUE8sIE1ETF9BR0VfVFBBUC5OT01FX19fX19UWEcpDQogICAgKQ0KICAgIEFORA0KICAgIE1ETF9BR0VfQVBQVS5SSVNFUlZBVF9TTkcgPSBDT0FMRVNDRShAUklTRVJWQVRPLCBNRExfQUdFX0FQUFUuUklTRVJWQVRfU05HKQ0KRU5E";
            }
        }

        /// <summary>
        /// Each parameter is created with DBNull.Value rather than C# null because SqlClient sends
        /// DBNull.Value as SQL NULL, while a null Value counts as no value supplied; a caller
        /// clearing a filter should assign DBNull.Value again, not null.
        /// </summary>
        [ParameterBinding("Calendario")]
        [PartNumber("NN4396KD")]
        public SqlParameter INPUT_CALENDARIO = new SqlParameter("@CALENDARIO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Tipo")]
        [PartNumber("NN5396KD")]
        public SqlParameter INPUT_TIPO = new SqlParameter("@TIPO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Tag")]
        [PartNumber("NN6396KD")]
        public SqlParameter INPUT_TAG = new SqlParameter("@TAG", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Direction Input on every field means nothing is read back from the server into these
        /// objects, so after execution each field still holds what the caller set.
        /// </summary>
        [ParameterBinding("Riservato")]
        [PartNumber("NN7396KD")]
        public SqlParameter INPUT_RISERVATO = new SqlParameter("@RISERVATO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        
        [ParameterBinding("Solo con Atti")]
        [PartNumber("NN8396KD")]
        public SqlParameter INPUT_ATTI = new SqlParameter("@ATTI", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Solo Pubblicato")]
        [PartNumber("NN9396KD")]
        public SqlParameter INPUT_SOLOPUBBLICATO = new SqlParameter("@SOLOPUBBLICATO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Data inizio")]
        [PartNumber("ON0396KD")]
        public SqlParameter INPUT_INIZIO = new SqlParameter("@INIZIO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// A SqlParameter can belong to only one SqlParameterCollection at a time, so the fields of
        /// a single instance cannot be attached to two commands at once; each concurrent execution
        /// needs its own instance.
        /// </summary>
        [ParameterBinding("Data fine")]
        [PartNumber("ON1396KD")]
        public SqlParameter INPUT_FINE = new SqlParameter("@FINE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
