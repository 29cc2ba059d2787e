/*
 * Declares a query class derived from SqlQueryBase that pairs three public input SqlParameter
 * fields with a read-only QueryText override returning one constant string.
 */
namespace Beltevan.SDK.Core.Modules.COM.Queries
{
    using Beltevan.SDK.Core.Platform.Data;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    
    [ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-VERIFICANUMEROREVISIONE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica del numero di Revisione dell'Offerta")]
    public class VERIFICANUMEROREVISIONE : SqlQueryBase
    {
        #region PARAMETERS

        /// <summary>
        /// Each parameter starts as DBNull.Value, so a field whose Value is never assigned goes to
        /// SQL Server as NULL rather than as a C# null.
        /// </summary>
        [PartNumber("KN5396MD")]
        [ParameterBinding("Id Revisione")]
        public SqlParameter INPUT_ID_REVISIONE = new SqlParameter("@ID_REVISIONE", DBNull.Value) { Direction = ParameterDirection.Input };

        [PartNumber("KN6396MD")]
        [ParameterBinding("Numero")]
        public SqlParameter INPUT_NUMERO = new SqlParameter("@NUMERO", DBNull.Value) { Direction = ParameterDirection.Input };

        [PartNumber("KN7396MD")]
        [ParameterBinding("Id Offerta")]
        public SqlParameter INPUT_ID_OFFERTA = new SqlParameter("@ID_OFFERTA", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion PARAMETERS

        public override string QueryText
        {
            #region SQL

            get
            {
                // The same literal is returned on every read, and no caller value is joined into
                // it here, so inputs can reach the server only through the parameter fields above.
                return @"U0VMRUNUDQogIE1ETF9DT01fT0ZSVi5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfQ09NX09GUlYNCldIRVJFDQogIE1ETF9DT01fT0ZSVi5PRkZFUlRJRF9VSUQgPSBASURfT0ZGRVJUQQ0KICBBTkQNCiAgTURMX0NPTV9PRlJWLklEX19fX19fX1JHRCA8PiBASURfUkVWSVNJT05FDQogIEFORA0KICBNRExfQ09NX09GUlYuTlVNRVJPX19fSU5HID49IEBOVU1FUk8=";
            }

            #endregion SQL
        }
    }
}
