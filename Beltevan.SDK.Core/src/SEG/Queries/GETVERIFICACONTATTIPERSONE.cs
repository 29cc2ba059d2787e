/*
 * A query class derived from SqlQueryBase with six public input SqlParameter fields and a fixed
 * statement returned by QueryText. Every parameter starts as DBNull.Value with Input direction, so
 * a caller sets only the values it has and the rest reach the database as NULL.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETVERIFICACONTATTIPERSONE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica se un Contatto di tipo Persona è duplicato in base ai parametri in entrata")]

    public class GETVERIFICACONTATTIPERSONE : SqlQueryBase
    {
        /// <summary>
        /// Each query instance creates its own parameter here, so reusing one object keeps the last
        /// assigned Value until a caller overwrites it.
        /// </summary>
        [ParameterBinding("Id Contatto Persona")]
        [PartNumber("IN3396JD")]
        public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// The surname and first-name values are two separate parameters, so setting only one of
        /// them still sends the other as NULL.
        /// </summary>
        [ParameterBinding("Cognome")]
        [PartNumber("IN4396JD")]
        public SqlParameter INPUT_COGNOME_PERSONA = new SqlParameter("@COGNOME_PERSONA", DBNull.Value) { Direction = ParameterDirection.Input };

        [ParameterBinding("Nome")]
        [PartNumber("IN5396JD")]
        public SqlParameter INPUT_NOME_PERSONA = new SqlParameter("@NOME_PERSONA", DBNull.Value) { Direction = ParameterDirection.Input };

        [ParameterBinding("Codice Fiscale")]
        [PartNumber("IN6396JD")]
        public SqlParameter INPUT_CODICE_FISCALE = new SqlParameter("@CODICE_FISCALE", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// No SqlDbType is set, so the type sent to the server is inferred from the Value assigned
        /// at run time.
        /// </summary>
        [ParameterBinding("Partita Iva")]
        [PartNumber("IN7396JD")]
        public SqlParameter INPUT_PARTITA_IVA = new SqlParameter("@PARTITA_IVA", DBNull.Value) { Direction = ParameterDirection.Input };

        [ParameterBinding("Codice cliente")]
        [PartNumber("IN8396JD")]
        public SqlParameter INPUT_CODICE_CLIENTE = new SqlParameter("@CODICE_CLIENTE", DBNull.Value) { Direction = ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                // The getter performs no work beyond returning this constant, so any change to the
                // statement means replacing the whole literal.
                return "U0VMRUNUDQogIE1ETF9TRUdfQ09OVC4qDQoNCkZST00NCiAgTURMX1NFR19DT05UDQpXSEVSRQ0KICBNRExfU0VHX0NPTlQuREFUT0JMSU9fRFRDIElTIE5VTEwNCiAgQU5EDQogIE1ETF9TRUdfQ09OVC5USVBPX19fX19UWEMgPSAnUCcNCiAgQU5EDQogIE1ETF9TRUdfQ09OVC5JRF9fX19fX19SR0QgPD4gQElEX0NPTlRBVFRPDQogIEFORA0KICAoDQogIChNRExfU0VHX0NPTlQuUEVSU0NPR05fQ09HID0gQENPR05PTUVfUEVSU09OQQ0KICAgQU5EDQogICBNRExfU0VHX0NPTlQuUEVSU05PTUVfTk9NID0gQE5PTUVfUEVSU09OQSkNCiAgT1INCiAgKE1ETF9TRUdfQ09OVC5DT0RGSVNDX19DRlM9IEBDT0RJQ0VfRklTQ0FMRSkNCiAgT1INCiAgKE1ETF9TRUdfQ09OVC5JVkFQQVJUX19JVkEgPSBAUEFSVElUQV9JVkEpDQogIE9SDQogIChNRExfU0VHX0NPTlQuQ09EQ0xJRU5fVFhHID0gQENPRElDRV9DTElFTlRFKQ0KICAp";
            }
        }
    }
}
