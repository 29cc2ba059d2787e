/*
 * Declares the query text and twelve named input parameters for a count query built on
 * SqlQueryBase. It shares the calendar, type, tag, reserved, acts, published and date-range
 * parameters with the year-listing query, using the same names and defaults, and adds @ANNO,
 * @PROGRAMMI, @VALUTADATAINIZIO and @VALUTADATAFINE. Values reach the database only through these
 * SqlParameter fields and never through the text. Any field the caller leaves alone is sent as SQL
 * NULL, and each instance owns its own parameter objects.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// Conteggio totale di Appuntamenti in agenda ricercati tramite parametri specifici
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-FINDEVENTICOUNT")]
    [QueryBinding(QueryBinding.QueryTypes.Query,
           "Conteggio totale di Appuntamenti in agenda ricercati tramite parametri specifici")]
    public class FINDEVENTICOUNT : SqlQueryBase
    {
        /// <summary>
        /// QueryText is a read-only override with no backing state, so every call returns the same
        /// string and nothing set on the parameter fields can alter it.
        /// </summary>
        public override string QueryText
        {
            get
            {
                // As in the year query, the text is one literal with no substitution; its @ names
                // must keep matching the parameter names declared below, since SqlClient binds
                // parameters to the command text by name, not by position or field order.
                return @"SUYgQEFUVEkgPSAxIEJFR0lODQogIFNFTEVDVA0KICAgIENPVU5UKDEpDQogIEZST00NCiAgICAoDQogICAgICBTRUxFQ1QgRElTVElOQ1QNCiAgICAgICAgTURMX0FHRV9BUFBVLklEX19fX19fX1JHRA0KICAgICAgRlJPTQ0KICAgICAgICBNRExfQUdFX0FQUFUNCiAgICAgIElOTkVSIEpPSU4NCiAgICAgICAgTURMX0FHRV9DQUxFIE9OIE1ETF9BR0VfQVBQVS5JRENBTEVORF9VSUQgPSBNRExfQUdFX0NBTEUuSURfX19fX19fUkdEDQogICAgICBMRUZUIE9VVEVSIEpPSU4NCiAgICAgICAgTURMX0FHRV9UQUdHIE9OIE1ETF9BR0VfQVBQVS5JRFRBR19fX19VSUQgPSBNRExfQUdFX1RBR0cuSURfX19fX19fUkdEDQogICAgICBMRUZUIE9VVEVSIEpPSU4NCiAgICAgICAgTURMX0FHRV9UUEFQIE9OIE1ETF9BR0VfQVBQVS5JRFRJUE9BUF9VSUQgPSBNRExfQUdFX1RQQVAuSURfX19fX19fUkdEDQogICAgICBJTk5FUiBKT0lODQogICAgICAgIFNZU19ETVNfRlBUUiBPTiBNRExfQUdFX0FQUFUuSURfX19fX19fUkdEID0gU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCBBTkQgKFNZU19ETVNfRlBUUi5SVU9MT19fX19UWEMgPSAnQVRBUCcgT1IgU1lTX0RNU19GUFRSLlJVT0xPX19fX1RYQyA9ICdBVFBBJykNCiAgICAgIFdIRVJFDQogICAgICAgICgNCiAgICAgICAgICBAU09MT1BVQkJMSUNBVE8gPSAwIA0KICAgICAgICAgIE9SIA0KICAgICAgICAgIE1ETF9BR0VfQVBQVS5QVUJCU0lUT19TTkcgPSBDT0FMRVNDRShAU09MT1BVQkJMSUNBVE8sIDEpDQogICAgICAgICkNCiAgICAgICAgQU5EDQogICAgICAgIFlFQVIoTURMX0FHRV9BUFBVLkRBVEFJTklaX0RUQykgPSBDT0FMRVNDRShAQU5OTywgWUVBUihNRExfQUdFX0FQUFUuREFUQUlOSVpfRFRDKSkNCiAgICAgICAgQU5EDQogICAgICAgIE1ETF9BR0VfQVBQVS5EQVRBSU5JWl9EVEMgQkVUV0VFTiBASU5JWklPIEFORCBARklORQ0KICAgICAgICBBTkQNCiAgICAgICAgTURMX0FHRV9DQUxFLk5PTUVfX19fX1RYRyA9IENPQUxFU0NFKEBDQUxFTkRBUklPLCBNRExfQUdFX0NBTEUuTk9NRV9fX19fVFhHKQ0KICAgICAgICBBTkQNCiAgICAgICAgKA0KICAgICAgICAgIE1ETF9BR0VfVEFHRy5OT01FX19fX19UWEcgSVMgTlVMTA0KICAgICAgICAgIE9SDQogICAgICAgICAgTURMX0FHRV9UQUdHLk5PTUVfX19fX1RYRyA9IENPQUxFU0NFKEBUQUcsIE1ETF9BR0VfVEFHRy5OT01FX19fX19UWEcpDQogICAgICAgICkNCiAgICAgICAgQU5EDQogICAgICAgICgNCiAgICAgICAgICBNRExfQUdFX1RQQVAuTk9NRV9fX19fVFhHIElTIE5VTEwNCiAgICAgICAgICBPUg0KICAgICAgICAgIE1ETF9BR0VfVFBBUC5OT01FX19fX19UWEcgPSBDT0FMRVNDRShAVElQTywgTURMX0FHRV9UUEFQLk5PTUVfX19fX1RYRykNCiAgICAgICAgKQ0KICAgICAgICBBTkQNCiAgICAgICAgICBNRExfQUdFX0FQUFUuUklTRVJWQVRfU05HID0gQ09BTEVTQ0UoQFJJU0VSVkFUTywgTURMX0FHRV9BUFBVLlJJU0VSVkFUX1NORykNCiAgICAgICkgQVMgU1VCMg0KRU5EDQpFTFNFIEJFR0lODQogIFNFTEVDVCBESVNUSU5DVA0KICAgIENPVU5UKDEpDQogIEZST00NCiAgICBNRExfQUdFX0FQUFUNCiAgSU5ORVIgSk9JTg0KICAgIE1ETF9BR0VfQ0FMRSBPTiBNRExfQUdFX0FQUFUuSURDQUxFTkRfVUlEID0gTURMX0FHRV9DQUxFLklEX19fX19fX1JHRA0KICBMRUZUIE9VVEVSIEpPSU4NCiAgICBNRExfQUdFX1RBR0cgT04gTURMX0FHRV9BUFBVLklEVEFHX19fX1VJRCA9IE1ETF9BR0VfVEFHRy5JRF9fX19fX19SR0QNCiAgTEVGVCBPVVRFUiBKT0lODQogICAgTURMX0FHRV9UUEFQIE9OIE1ETF9BR0VfQVBQVS5JRFRJUE9BUF9VSUQgPSBNRExfQUdFX1RQQVAuSURfX19fX19fUkdEDQogIExFRlQgT1VURVIgSk9JTg0KICAgIE1ETF9BR0VfUFJPRyBPTiBNRExfQUdFX0FQUFUuSURfX19fX19fUkdEID0gTURMX0FHRV9QUk9HLklEQVBQVU5UX1VJRCANCiAgV0hFUkUNCiAgICAoDQogICAgICBAU09MT1BVQkJMSUNBVE8gPSAwIA0KICAgICAgT1IgDQogICAgICBNRExfQUdFX0FQUFUuUFVCQlNJVE9fU05HID0gQ09BTEVTQ0UoQFNPTE9QVUJCTElDQVRPLCAxKQ0KICAgICkNCiAgICBBTkQNCiAgICAgICgNCiAgICAgICAgKA0KICAgICAgICAgIEBWQUxVVEFEQVRBSU5JWklPID0gMQ0KICAgICAgICAgIEFORA0KICAgICAgICAgIFlFQVIoTURMX0FHRV9BUFBVLkRBVEFJTklaX0RUQykgPSBDT0FMRVNDRShAQU5OTywgWUVBUihNRExfQUdFX0FQUFUuREFUQUlOSVpfRFRDKSkNCiAgICAgICAgKQ0KICAgICAgICBPUg0KICAgICAgICAoDQogICAgICAgICAgQFZBTFVUQURBVEFGSU5FID0gMQ0KICAgICAgICAgIEFORA0KICAgICAgICAgIFlFQVIoTURMX0FHRV9BUFBVLkRBVEFGSU5FX0RUQykgPSBDT0FMRVNDRShAQU5OTywgWUVBUihNRExfQUdFX0FQUFUuREFUQUZJTkVfRFRDKSkNCiAgICAgICAgKQ0KICAgICAgKQ0KICAgIEFORA0KICAgICAgKA0KICAgICAgICAoDQogICAgICAgICAgQFZBTFVUQURBVEFJTklaSU8gPSAxDQogICAgICAgICAgQU5EDQogICAgICAgICAgTURMX0FHRV9BUFBVLkRBVEFJTklaX0RUQyBCRVRXRUVOIEBJTklaSU8gQU5EIEBGSU5FDQogICAgICAgICkNCiAgICAgICAgT1INCiAgICAgICAgKA0KICAgICAgICAgIEBWQUxVVEFEQVRBRklORSA9IDENCiAgICAgICAgICBBTkQNCiAgICAgICAgICBNRExfQUdFX0FQUFUuREFUQUZJTkVfRFRDIEJFVFdFRU4gQElOSVpJTyBBTkQgQEZJTkUNCiAgICAgICAgKQ0KICAgICAgICBPUg0KICAgICAgICAoDQogICAgICAgICAgQFBST0dSQU1NSSA9IDENCiAgICAgICAgICBBTkQNCiAgICAgICAgICAoDQogICAgICAgICAgICAoDQogICAgICAgICAgICAgIEBWQUxVVEFEQVRBSU5JWklPID0gMQ0KICAgICAgICAgICAgICBBTkQNCiAgICAgICAgICAgICAgTURMX0FHRV9QUk9HLkRBVEFJTklaX0RUQyBCRVRXRUVOIEBJTklaSU8gQU5EIEBGSU5FDQogICAgICAgICAgICApDQogICAgICAgICAgICBPUg0KICAgICAgICAgICAgKA0KICAgICAgICAgICAgICBAVkFMVVRBREFUQUZJTkUgPSAxDQogICAgICAgICAgICAgIEFORA0KICAgICAgICAgICAgICBNRExfQUdFX1BST0cuREFUQUZJTkVfRFRDIEJFVFdFRU4gQElOSVpJTyBBTkQgQEZJTkUNCiAgICAgICAgICAgICkNCiAgICAgICAgICApDQogICAgICAgICkNCiAgICAgICkNCiAgICBBTkQNCiAgICBNRExfQUdFX0NBTEUuTk9NRV9fX19fVFhHID0gQ09BTEVTQ0UoQENBTEVOREFSSU8sIE1ETF9BR0VfQ0FMRS5OT01FX19fX19UWEcpDQogICAgQU5EDQogICAgKA0KICAgICAgKE1ETF9BR0VfVEFHRy5OT01FX19fX19UWEcgSVMgTlVMTCBBTkQgQFRBRyBJUyBOVUxMKQ0KICAgICAgT1INCiAgICAgIE1ETF9BR0VfVEFHRy5OT01FX19fX19UWEcgPSBDT0FMRVNDRShAVEFHLCBNRExfQUdFX1RBR0cuTk9NRV9fX19fVFhHKQ0KICAgICkNCiAgICBBTkQNCiAgICAoDQogICAgICAoTURMX0FHRV9UUEFQLk5PTUVfX19fX1RYRyBJUyBOVUxMIEFORCBAVElQTyBJUyBOVUxMKQ0KICAgICAgT1INCiAgICAgIE1ETF9BR0VfVFBBUC5OT01FX19fX19UWEcgPSBDT0FMRVNDRShAVElQTywgTURMX0FHRV9UUEFQLk5PTUVfX19fX1RYRykNCiAgICApDQogICAgQU5EDQogICAgICBNRExfQUdFX0FQUFUuUklTRVJWQVRfU05HID0gQ09BTEVTQ0UoQFJJU0VSVkFUTywgTURMX0FHRV9BUFBVLlJJU0VSVkFUX1NORykNCkVORA==";
            }
        }

        /// <summary>
        /// The first six parameters keep the same @ names as in the year query, so a caller filling
        /// both queries can assign the same values to each; the parameter objects themselves cannot
        /// be moved between the two, because each instance creates its own.
        /// </summary>
        [ParameterBinding("Calendario")]
        [PartNumber("ON3396KD")]
        public SqlParameter INPUT_CALENDARIO = new SqlParameter("@CALENDARIO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Tipo")]
        [PartNumber("ON4396KD")]
        public SqlParameter INPUT_TIPO = new SqlParameter("@TIPO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Tag")]
        [PartNumber("ON5396KD")]
        public SqlParameter INPUT_TAG = new SqlParameter("@TAG", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Riservato")]
        [PartNumber("ON6396KD")]
        public SqlParameter INPUT_RISERVATO = new SqlParameter("@RISERVATO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Solo con Atti")]
        [PartNumber("ON7396KD")]
        public SqlParameter INPUT_ATTI = new SqlParameter("@ATTI", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Solo Pubblicato")]
        [PartNumber("ON8396KD")]
        public SqlParameter INPUT_SOLOPUBBLICATO = new SqlParameter("@SOLOPUBBLICATO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Anno")]
        [PartNumber("ON9396KD")]
        public SqlParameter INPUT_ANNO = new SqlParameter("@ANNO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        
        [ParameterBinding("Data inizio")]
        [PartNumber("PN0396KD")]
        public SqlParameter INPUT_INIZIO = new SqlParameter("@INIZIO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Data fine")]
        [PartNumber("PN1396KD")]
        public SqlParameter INPUT_FINE = new SqlParameter("@FINE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("filtro booleano per i Programmi")]
        [PartNumber("PN6396KD")]
        public SqlParameter INPUT_PROGRAMMI = new SqlParameter("@PROGRAMMI", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Like every other field, the two date switches start as DBNull.Value, so a caller that
        /// sets only one of them leaves the other as SQL NULL rather than false.
        /// </summary>
        [ParameterBinding("Valuta data inizio")]
        [PartNumber("PN7396KD")]
        public SqlParameter INPUT_VALUTADATAINIZIO = new SqlParameter("@VALUTADATAINIZIO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Direction Input means no value is read back after execution, and since a SqlParameter
        /// can sit in only one SqlParameterCollection at a time, a single instance's twelve
        /// parameters cannot serve two commands at once.
        /// </summary>
        [ParameterBinding("Valuta data di fine")]
        [PartNumber("PN8396KD")]
        public SqlParameter INPUT_VALUTADATAFINE = new SqlParameter("@VALUTADATAFINE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
