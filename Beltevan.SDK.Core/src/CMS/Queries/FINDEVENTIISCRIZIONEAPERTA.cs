/*
 * Wraps one fixed SQL Server statement as a query object with five named inputs, CALENDARIO, TIPO,
 * TAG, RISERVATO and PUBBLICATO, which a caller fills before the statement runs. The QueryText
 * getter supplies the statement. The values travel separately in the public SqlParameter fields,
 * one per "@" name, so they never become part of the statement string. Each field starts as
 * DBNull.Value with direction Input, so any input the caller leaves alone reaches the server as
 * SQL NULL. The OUTPUT region is empty, so the class declares no output parameters.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The attributes give the class an identifier, a query kind and a description. Beyond them,
    /// the class adds only the statement text and the five parameter fields to SqlQueryBase. The
    /// fields are instance fields with initializers, so each new instance gets its own five
    /// SqlParameter objects. Values set on one instance never show up in another, while reusing one
    /// instance keeps whatever values were last assigned.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-FINDEVENTIISCRIZIONEAPERTA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona Appuntamenti considerati aperti entro le 48 ore dalla data di inizio")]
    public class FINDEVENTIISCRIZIONEAPERTA : SqlQueryBase
    {

        /// <summary>
        /// The override is read-only and fixed at compile time. Changing a parameter's value
        /// changes only what is bound to that name, never the statement itself.
        /// </summary>
        public override string QueryText
        {
            // The getter has no state and no side effects. Every call returns the same literal, so
            // it can be read any number of times.
            get
            {
                // The statement is kept as one opaque string. Change it only as a whole, and keep
                // its parameter list in step with the fields below.
                return "U0VMRUNUIA0KICBNRExfQUdFX0FQUFUuKg0KRlJPTQ0KICBNRExfQUdFX0FQUFUNCklOTkVSIEpPSU4NCiAgTURMX0FHRV9DQUxFIE9OIE1ETF9BR0VfQVBQVS5JRENBTEVORF9VSUQgPSBNRExfQUdFX0NBTEUuSURfX19fX19fUkdEDQpMRUZUIE9VVEVSIEpPSU4NCiAgTURMX0FHRV9UQUdHIE9OIE1ETF9BR0VfQVBQVS5JRFRBR19fX19VSUQgPSBNRExfQUdFX1RBR0cuSURfX19fX19fUkdEDQpMRUZUIE9VVEVSIEpPSU4NCiAgTURMX0FHRV9UUEFQIE9OIE1ETF9BR0VfQVBQVS5JRFRJUE9BUF9VSUQgPSBNRExfQUdFX1RQQVAuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQUdFX0FQUFUuUFVCQlNJVE9fU05HID0gQ09BTEVTQ0UoQFBVQkJMSUNBVE8sIE1ETF9BR0VfQVBQVS5QVUJCU0lUT19TTkcpDQogIEFORA0KICBHRVREQVRFKCkgQkVUV0VFTiBNRExfQUdFX0FQUFUuRFRJTklaSVNfRFRDIEFORCBEQVRFQUREKEhPVVIsIDQ4LCBDT0FMRVNDRShNRExfQUdFX0FQUFUuRFRGSU5FSVNfRFRDLCBNRExfQUdFX0FQUFUuREFUQUlOSVpfRFRDKSkNCiAgQU5EDQogIE1ETF9BR0VfQ0FMRS5OT01FX19fX19UWEcgPSBDT0FMRVNDRShAQ0FMRU5EQVJJTywgTURMX0FHRV9DQUxFLk5PTUVfX19fX1RYRykNCiAgQU5EDQogICgNCiAgICAoTURMX0FHRV9UQUdHLk5PTUVfX19fX1RYRyBJUyBOVUxMIEFORCBAVEFHIElTIE5VTEwpDQoJT1INCglNRExfQUdFX1RBR0cuTk9NRV9fX19fVFhHID0gQ09BTEVTQ0UoQFRBRywgTURMX0FHRV9UQUdHLk5PTUVfX19fX1RYRykNCiAgKQ0KICBBTkQNCiAgKA0KICAgIChNRExfQUdFX1RQQVAuTk9NRV9fX19fVFhHIElTIE5VTEwgQU5EIEBUSVBPIElTIE5VTEwpDQoJT1INCglNRExfQUdFX1RQQVAuTk9NRV9fX19fVFhHID0gQ09BTEVTQ0UoQFRJUE8sIE1ETF9BR0VfVFBBUC5OT01FX19fX19UWEcpDQogICkNCiAgQU5EDQogIE1ETF9BR0VfQVBQVS5SSVNFUlZBVF9TTkcgPSBDT0FMRVNDRShAUklTRVJWQVRPLCBNRExfQUdFX0FQUFUuUklTRVJWQVRfU05HKQ0KT1JERVIgQlkNCiAgTURMX0FHRV9BUFBVLkRBVEFJTklaX0RUQw==";
            }
        }

        #region INPUT

        // CALENDARIO

        [ParameterBinding("Calendario")]
        [PartNumber("RN7396KD")]
        public SqlParameter INPUT_CALENDARIO = new SqlParameter("@CALENDARIO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        
        // TIPO

        [ParameterBinding("Tipo")]
        [PartNumber("RN8396KD")]
        public SqlParameter INPUT_TIPO = new SqlParameter("@TIPO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // TAG

        [ParameterBinding("Tag")]
        [PartNumber("RN9396KD")]
        public SqlParameter INPUT_TAG = new SqlParameter("@TAG", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // RISERVATO

        [ParameterBinding("Riservato")]
        [PartNumber("SN0396KD")]
        public SqlParameter INPUT_RISERVATO = new SqlParameter("@RISERVATO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // PUBBLICATO

        [ParameterBinding("Pubblicato")]
        [PartNumber("SN1396KD")]
        public SqlParameter INPUT_PUBBLICATO = new SqlParameter("@PUBBLICATO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };


        #endregion

        #region OUTPUT

        #endregion
    }
}
