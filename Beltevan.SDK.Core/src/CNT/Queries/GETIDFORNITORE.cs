/*
 * Holds one input SqlParameter, @ID_AZIENDA, and a constant query text returned by QueryText, and
 * is built the same way as the GETIDCLIENTE query.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETIDFORNITORE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del fornitore in base al contatto")]
    public class GETIDFORNITORE : SqlQueryBase
    {
        /// <summary>
        /// Each query instance owns its own parameter object, so a value assigned here stays on
        /// that instance until it is overwritten.
        /// </summary>
        [PartNumber("SN6396LD")]
        [ParameterBinding("Id contatto di tipo azienda")]
        public SqlParameter INPUT_ID_AZIENDA = new SqlParameter("@ID_AZIENDA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                // The getter returns the same literal on every call, and no parameter value
                // affects it.
                return @"U0VMRUNUICANCiAgTURMX0NOVF9GT1JOLklEX19fX19fX1JHRA0KRlJPTQ0KICBNRExfQ05UX0ZPUk4gDQpXSEVSRQ0KICBNRExfQ05UX0ZPUk4uSURDT05UQVRfVUlEID0gQElEX0FaSUVOREE=";
            }
        }
    }
}
