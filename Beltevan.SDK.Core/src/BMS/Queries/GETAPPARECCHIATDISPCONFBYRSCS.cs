/*
 * Defines the GETAPPARECCHIATDISPCONFBYRSCS query, a SqlQueryBase subclass that pairs a constant
 * QueryText with three input SqlParameter fields named @ID_CONFIGURAZIONE, @ID_SERVIZIO_SALA and
 * @ID_RESERVATION. The parameters are public instance fields that start at DBNull.Value. A caller
 * must assign each Value before the text is run, or SQL NULL is sent for that parameter.
 */
namespace Beltevan.SDK.Core.Modules.BMS.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;

	[ModelNumber("TELNEREX-PRJ-ERP-BMS-QRY-GETAPPARECCHIATDISPCONFBYRSCS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di apparecchiature disponibili per una configurazione")]
    public class GETAPPARECCHIATDISPCONFBYRSCS : SqlQueryBase
    {
        #region METODI
        public override string QueryText
        {
            get
            {
                // The getter builds nothing. It returns this same literal on every read, so the
                // text carries no per-call state, and any change to the query means replacing the
                // literal as a whole.
                return @"U0VMRUNUDQogIE1ETF9CTVNfUkNSRS5JRF9fX19fX19SR0QgQVMgSURfUkNSRQ0KICANCkZST00NCiAgTURMX0JNU19SQ1JFDQpJTk5FUiBKT0lOICANCiAgTURMX0JNU19SRVFQIE9OIE1ETF9CTVNfUkVRUC5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JDUkUuSURSRVFQX19fVUlEDQpJTk5FUiBKT0lOICANCiAgTURMX0JNU19SQ05GIE9OIE1ETF9CTVNfUkNORi5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JDUkUuSURSQ05GX19fVUlEDQpJTk5FUiBKT0lOICANCiAgTURMX0JNU19ST09NIE9OIE1ETF9CTVNfUk9PTS5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JDTkYuSURST09NX19fVUlEDQogICAgICAgICAgICAgIEFORCBNRExfQk1TX1JPT00uSURfX19fX19fUkdEID0gTURMX0JNU19SRVFQLklEUk9PTV9fX1VJRA0KTEVGVCBPVVRFUiBKT0lOICANCiAgTURMX0JNU19SU1JFIE9OIE1ETF9CTVNfUlNSRS5JRFJFUVBfX19VSUQgPSBNRExfQk1TX1JFUVAuSURfX19fX19fUkdEDQpMRUZUIE9VVEVSIEpPSU4gIA0KICBNRExfQk1TX1JFUlMgT04gTURMX0JNU19SRVJTLklEUkVRUF9fX1VJRCA9IE1ETF9CTVNfUkVRUC5JRF9fX19fX19SR0QgDQpMRUZUIE9VVEVSIEpPSU4gIA0KICBNRExfQk1TX1JTRVIgT04gTURMX0JNU19SU0VSLklEX19fX19fX1JHRCA9IE1ETF9CTVNfUlNSRS5JRFJTRVJfX19VSUQNCiAgICAgICAgICAgICAgIE9SIE1ETF9CTVNfUlNFUi5JRF9fX19fX19SR0QgPSBNRExfQk1TX1JFUlMuSURSU0VSX19fVUlEDQpXSEVSRQ0KICBNRExfQk1TX1JDTkYuSURfX19fX19fUkdEID0gQElEX0NPTkZJR1VSQVpJT05FDQogIEFORCAgDQogIE1ETF9CTVNfUlNFUi5JRF9fX19fX19SR0QgPSBASURfU0VSVklaSU9fU0FMQQ0KICBBTkQNCiAgTURMX0JNU19SQ1JFLklEX19fX19fX1JHRCBOT1QgSU4gKA0KICAgIFNFTEVDVA0KICAgICAgTURMX0JNU19SU0NFLklEUkNSRV9fX1VJRA0KICAgIEZST00NCiAgICAgIE1ETF9CTVNfUlNDRQ0KICAgIFdIRVJFDQogICAgICBNRExfQk1TX1JTQ0UuSURSU1JWX19fVUlEID0gQElEX1JFU0VSVkFUSU9ODQogICk=";
            }
        }

        #endregion

        #region PARAMETRI
        /// <summary>
        /// Field initializers run once per instance, so every new object gets its own SqlParameter.
        /// SqlClient lets a parameter belong to only one SqlParameterCollection at a time, so
        /// static fields would clash when two instances of this query are used together.
        /// </summary>
        [ParameterBinding("Id Configurazione")]
        [PartNumber ("GN9396KD") ]
        public SqlParameter INPUT_ID_CONFIGURAZIONE = new SqlParameter("@ID_CONFIGURAZIONE", DBNull.Value) { Direction = ParameterDirection.Input };

        [ParameterBinding("Id Servizio Sala")]
        [PartNumber ("HN0396KD") ]
        public SqlParameter INPUT_ID_SERVIZIO_SALA = new SqlParameter("@ID_SERVIZIO_SALA", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// SqlClient binds values by the '@' name, so this string must match how the query text
        /// refers to the parameter; renaming only one side leaves the value unbound.
        /// </summary>
        [ParameterBinding("Id Reservation")]
        [PartNumber ("HN1396KD") ]
        public SqlParameter INPUT_ID_RESERVATION = new SqlParameter("@ID_RESERVATION", DBNull.Value) { Direction = ParameterDirection.Input };
        #endregion

        #region CONSTRUCTORS
        public GETAPPARECCHIATDISPCONFBYRSCS() { }
        #endregion
    }
}
