/*
 * A query class derived from SqlQueryBase that exposes seven public input SqlParameter fields and
 * returns a fixed statement from QueryText. Each field is created with DBNull.Value up front, so a
 * caller fills only the values it has, and every parameter it leaves untouched is still sent to
 * the database as NULL rather than being dropped. Instances are independent: each new object
 * builds its own seven parameters.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETVERIFICACONTATTIAZIENDE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica se un'Azienda è duplicata in base ai parametri in entrata")]

    public class GETVERIFICACONTATTIAZIENDE : SqlQueryBase
    {
        [ParameterBinding("Id Contatto Azienda")]
        [PartNumber("HN5396JD")]
        public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", DBNull.Value) { Direction = ParameterDirection.Input };

        [ParameterBinding("Denominazione azienda")]
        [PartNumber("HN6396JD")]
        public SqlParameter INPUT_DENOMINAZIONE_AZIEND = new SqlParameter("@DENOMINAZIONE_AZIEND", DBNull.Value) { Direction = ParameterDirection.Input };

        [ParameterBinding("Comune azienda")]
        [PartNumber("HN7396JD")]
        public SqlParameter INPUT_CITTA_AZIENDA = new SqlParameter("@CITTA_AZIENDA", DBNull.Value) { Direction = ParameterDirection.Input };

        [ParameterBinding("REA azienda")]
        [PartNumber("HN8396JD")]
        public SqlParameter INPUT_REA_AZIENDA = new SqlParameter("@REA_AZIENDA", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// No SqlDbType is given, so SqlClient infers the database type from whatever Value is
        /// later assigned; assigning a string rather than a number here changes the type sent.
        /// </summary>
        [ParameterBinding("Codice Fiscale")]
        [PartNumber("HN9396JD")]
        public SqlParameter INPUT_CODICE_FISCALE = new SqlParameter("@CODICE_FISCALE", DBNull.Value) { Direction = ParameterDirection.Input };

        [ParameterBinding("Partita Iva")]
        [PartNumber("IN0396JD")]
        public SqlParameter INPUT_PARTITA_IVA = new SqlParameter("@PARTITA_IVA", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Like the other inputs, this stays NULL unless a caller assigns a value before the query
        /// runs.
        /// </summary>
        [ParameterBinding("Codice cliente")]
        [PartNumber("IN1396JD")]
        public SqlParameter INPUT_CODICE_CLIENTE = new SqlParameter("@CODICE_CLIENTE", DBNull.Value) { Direction = ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                // A constant literal returned unchanged on every call; editing the statement means
                // replacing the whole string in the same form.
                return "U0VMRUNUDQogIE1ETF9TRUdfQ09OVC4qDQoNCkZST00NCiAgTURMX1NFR19DT05UDQpXSEVSRQ0KICBNRExfU0VHX0NPTlQuREFUT0JMSU9fRFRDIElTIE5VTEwNCiAgQU5EDQogIE1ETF9TRUdfQ09OVC5USVBPX19fX19UWEMgPSAnQScNCiAgQU5EDQogIE1ETF9TRUdfQ09OVC5JRF9fX19fX19SR0QgPD4gQElEX0NPTlRBVFRPDQogIEFORA0KICAoDQogIChNRExfU0VHX0NPTlQuQVpORE5PTUVfRE5NID0gQERFTk9NSU5BWklPTkVfQVpJRU5EDQogICBBTkQNCiAgIChDT0FMRVNDRShNRExfU0VHX0NPTlQuQVpDT01VTkVfQ0lULCAnJykgPSBDT0FMRVNDRShAQ0lUVEFfQVpJRU5EQSwgJycpKSkNCiAgT1INCiAgKE1ETF9TRUdfQ09OVC5SRUFfX19fX19SRUEgPSBAUkVBX0FaSUVOREEpDQogIE9SDQogIChNRExfU0VHX0NPTlQuQ09ERklTQ19fQ0ZTID0gQENPRElDRV9GSVNDQUxFKQ0KICBPUg0KICAoTURMX1NFR19DT05ULklWQVBBUlRfX0lWQSA9IEBQQVJUSVRBX0lWQSkNCiAgT1INCiAgKE1ETF9TRUdfQ09OVC5DT0RDTElFTl9UWEcgPSBAQ09ESUNFX0NMSUVOVEUpDQogICk=";
            }
        }
    }
}
