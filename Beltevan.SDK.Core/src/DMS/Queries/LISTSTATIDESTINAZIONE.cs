/*
 * Defines a query object with two inputs, INPUT_ID_STATO_CLAPROV and INPUT_ID_CLASSE_DOC, and a
 * constant QueryText on top of SqlQueryBase. Both inputs are public SqlParameter fields created
 * per instance with DBNull.Value, input direction and no explicit SqlDbType. The caller sets both
 * values before the query is used. If either is left unset, it is sent as SQL NULL while the other
 * keeps its assigned value. The class computes nothing; its result depends only on the literal and
 * these two values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTSTATIDESTINAZIONE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista di stati di destinazione in base a parametri")]
    public class LISTSTATIDESTINAZIONE : SqlQueryBase
    {
        /// <summary>
        /// A constant literal, identical for every instance, so the two parameter values are the
        /// only inputs that vary.
        /// </summary>
        public override string QueryText
        {
            get { return @"U0VMRUNUDQogIFNZU19ETVNfU1RDTC5JRF9fX19fX19SR0QsDQogIFNZU19ETVNfU1RUTy5OT01FX19fX19UWEcsDQogIFNZU19ETVNfU1RUTy5TSVNURU1BX19TTkcNCiAgDQpGUk9NDQogIFNZU19ETVNfU1RDTCAgDQpJTk5FUiBKT0lODQogIFNZU19ETVNfU1RUTyBPTiBTWVNfRE1TX1NUQ0wuSURTVEFHRU5fVUlEID0gU1lTX0RNU19TVFRPLklEX19fX19fX1JHRA0KV0hFUkUNCiAgU1lTX0RNU19TVENMLklEQ0xBRE9DX1VJRCA9IEBJRF9DTEFTU0VfRE9DDQogIEFORA0KICBTWVNfRE1TX1NUQ0wuSURfX19fX19fUkdEIE5PVCBJTg0KICAoDQogICAgU0VMRUNUDQogICAgICBTWVNfRE1TX1NUVFIuSURTVENMRFNfVUlEDQogICAgRlJPTQ0KICAgICAgU1lTX0RNU19TVFRSICANCiAgICBJTk5FUiBKT0lODQogICAgICBTWVNfRE1TX1NUQ0wgT04gU1lTX0RNU19TVFRSLklEU1RDTERTX1VJRCA9IFNZU19ETVNfU1RDTC5JRF9fX19fX19SR0QNCiAgICBJTk5FUiBKT0lODQogICAgICBTWVNfRE1TX0NMREMgT04gU1lTX0RNU19TVENMLklEQ0xBRE9DX1VJRCA9IFNZU19ETVNfQ0xEQy5JRF9fX19fX19SR0QgIA0KICAgIFdIRVJFDQogICAgICBTWVNfRE1TX0NMREMuSURfX19fX19fUkdEID0gQElEX0NMQVNTRV9ET0MNCiAgICAgIEFORA0KICAgICAgU1lTX0RNU19TVFRSLklEU1RDTFBSX1VJRCA9IEBJRF9TVEFUT19DTEFQUk9WDQogICkNCiAgQU5EDQogIFNZU19ETVNfU1RDTC5JRF9fX19fX19SR0QgPD4gQElEX1NUQVRPX0NMQVBST1Y="; }
        }

        #region Parameters
        /// <summary>
        /// Set Value before use; it otherwise remains DBNull.Value and is sent as SQL NULL. The
        /// type is inferred from the assigned value because no SqlDbType is set here. It is
        /// assigned independently of INPUT_ID_CLASSE_DOC.
        /// </summary>
        [PartNumber("QN7396ND")]
        [ParameterBinding("Id stato classe provenienza")]
        public SqlParameter INPUT_ID_STATO_CLAPROV = new SqlParameter
        {
            ParameterName = "@ID_STATO_CLAPROV",
            Direction = ParameterDirection.Input,
            Value = DBNull.Value,
        };
        /// <summary>
        /// A second, independent input that follows the same rules: it starts at DBNull.Value, is
        /// input only, and its type is inferred on assignment. Because it is created per instance,
        /// values set on one query object do not carry over to another.
        /// </summary>
        [PartNumber("QN8396ND")]
        [ParameterBinding("Id classe documentale")]
        public SqlParameter INPUT_ID_CLASSE_DOC = new SqlParameter
        {
            ParameterName = "@ID_CLASSE_DOC",
            Direction = ParameterDirection.Input,
            Value = DBNull.Value,
        };
        #endregion
    }
}
