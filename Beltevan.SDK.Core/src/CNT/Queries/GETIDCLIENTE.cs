/*
 * Pairs one input SqlParameter, @ID_AZIENDA, with a fixed query text exposed through the
 * overridden QueryText property, and leaves running it to the SqlQueryBase machinery.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETIDCLIENTE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del cliente in base al contatto")]
    public class GETIDCLIENTE : SqlQueryBase
    {
        /// <summary>
        /// Starts at DBNull.Value, so if a caller never assigns Value the parameter is still sent,
        /// as SQL NULL, rather than being left out.
        /// </summary>
        [PartNumber("SN4396LD")]
        [ParameterBinding("Id Azienda")]
        public SqlParameter INPUT_ID_AZIENDA = new SqlParameter("@ID_AZIENDA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                // The text is a constant, so no caller value is ever spliced into it; the Id
                // reaches the server only through the parameter field.
                return @"U0VMRUNUICANCiAgTURMX0NOVF9DVVNULklEX19fX19fX1JHRA0KRlJPTQ0KICBNRExfQ05UX0NVU1QgDQpXSEVSRQ0KICBNRExfQ05UX0NVU1QuSURDT05UQVRfVUlEID0gQElEX0FaSUVOREE=";
            }
        }
    }
}
