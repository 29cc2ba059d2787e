/*
 * Declares a query with one input parameter. The class attributes register it as a Query-type
 * binding. The public SqlParameter field carries the value labelled Id Canale under the name
 * @ID_CANALE, and QueryText supplies the fixed command text. A caller sets INPUT_ID_CANALE.Value
 * before the query runs. The getter never reads the field, so the text and the parameter are
 * linked only by the parameter name.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione FPTP da lavorare")]
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETFPTPDALAVORARE")]
    public class GETFPTPDALAVORARE : SqlQueryBase
    {
        /// <summary>
        /// Each instance gets its own parameter, created with DBNull.Value rather than a C# null.
        /// An unset query therefore still sends a database NULL instead of failing with a
        /// missing-parameter error. Input direction means nothing is read back after execution.
        /// </summary>
        [ParameterBinding("Id Canale")]
        [PartNumber("IN0396ND")]
        public SqlParameter INPUT_ID_CANALE = new SqlParameter("@ID_CANALE", DBNull.Value) { Direction = ParameterDirection.Input };

        public override String QueryText
        {
            get
            {
                // Returned from a constant literal on every call, so the getter costs nothing to
                // call repeatedly and does not depend on the parameter's current value.
                return @"U0VMRUNUDQogIFNZU19ETVNfRlBUUC4qDQoNCkZST00NCiAgU1lTX0RNU19GUFRQDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBSRUNPX0ZQVFAgT04gUkVDT19GUFRQLklEX19fX19fX1JHRCA9IFNZU19ETVNfRlBUUC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GUENQIE9OIFNZU19ETVNfRlBDUC5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0ZQVFAuSURGUENQX19fVUlEDQpXSEVSRQ0KICBTWVNfRE1TX0ZQVFAuSURGUENQX19fVUlEID0gQElEX0NBTkFMRQ0KICBBTkQNCiAgKFJFQ09fRlBUUC5TVE5BVElWT19UWEMgPSAnU0VMRUMnDQogIE9SDQogIChSRUNPX0ZQVFAuU1ROQVRJVk9fVFhDID0gJ0VJTlZJJyBBTkQgU1lTX0RNU19GUFRQLk5VTVJFVFJZX0lORyA8IFNZU19ETVNfRlBDUC5SRVRSWU1BWF9JTkcpKQ==";
            }
        }
    }
}
