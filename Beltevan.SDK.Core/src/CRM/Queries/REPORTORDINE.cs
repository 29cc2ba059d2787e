/*
 * Describes one database query, the one the binding attribute labels as selecting an order's
 * general data for a report: a fixed query text plus a single input parameter, built on
 * SqlQueryBase. The attributes attach a model number and that description, and the
 * ParameterBinding attribute labels the public parameter field "Id Ordine".
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
    /// <summary>
    /// The model number and the query-type binding are metadata read elsewhere; changing either
    /// string may unlink this class from whatever looks it up.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-REPORTORDINE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dei dati generali di un Ordine per il report")]
    public class REPORTORDINE : SqlQueryBase
    {
        /// <summary>
        /// The text is an encoded literal returned unchanged on every call; nothing here builds or
        /// alters it, so any edit must keep the same encoding.
        /// </summary>
        public override string QueryText { get { return @"U0VMRUNUDQogIFNVQjEuT1JESU5FX0lELA0KICBTVUIxLk9SRElORV9OVU1FUk8sDQogIFNVQjEuT1JESU5FX0RBVEEsDQogIFNVQjEuT1JESU5FX1BSRVpaT19UT1RBTEUsDQogIFNVQjEuT1JESU5FX05PTUVfTUVSQ0FUTywNCiAgU1VCMS5PUkRJTkVfTk9NRV9DTElFTlRFDQoNCkZST00NCiAgKA0KCVNFTEVDVA0KCSAgTURMX0NSTV9PUkROLklEX19fX19fX1JHRCAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgQVMgT1JESU5FX0lELA0KCSAgUklHSFQoJzAwMDAwJyArIENBU1QoTURMX0NSTV9PUkROLk5VTUVST19fX0lORyBBUyBWQVJDSEFSKDUpKSwgNSkgQVMgT1JESU5FX05VTUVSTywNCgkgIE1ETF9DUk1fT1JETi5SRUdEQVRBX19EVFIgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgIEFTIE9SRElORV9EQVRBLA0KCSAgTURMX0NSTV9PUkROLlBSRklOT1JEX0lNUCAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgQVMgT1JESU5FX1BSRVpaT19UT1RBTEUsDQoJICBNRExfQ09NX01FUkMuTk9NRV9fX19fVFhHICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICBBUyBPUkRJTkVfTk9NRV9NRVJDQVRPLA0KCSAgTFRSSU0oUlRSSU0oQ09BTEVTQ0UgKGRiby5NRExfU0VHX0NPTlQuUEVSU0NPR05fQ09HLCAnJykgDQoJCSsgJyAnICsgQ09BTEVTQ0UgKGRiby5NRExfU0VHX0NPTlQuUEVSU1RJVExfVFhHLCAnJykgKyAnICcgDQoJCSAgKyBDT0FMRVNDRSAoZGJvLk1ETF9TRUdfQ09OVC5QRVJTTk9NRV9OT00sICcnKSArICcgICcgDQoJCQkrIENPQUxFU0NFIChkYm8uTURMX1NFR19DT05ULkFaTkROT01FX0ROTSwgJycpKSkgICAgICAgICAgICBBUyBPUkRJTkVfTk9NRV9DTElFTlRFDQoNCglGUk9NDQoJICBNRExfQ1JNX09SRE4NCglJTk5FUiBKT0lODQoJICBNRExfQ09NX01FUkMgT04gTURMX0NPTV9NRVJDLklEX19fX19fX1JHRCA9IE1ETF9DUk1fT1JETi5JRE1FUkNBVF9VSUQNCiAgICBJTk5FUiBKT0lODQogICAgICBNRExfQ05UX0NVU1QgT04gTURMX0NOVF9DVVNULklEX19fX19fX1JHRCA9IE1ETF9DUk1fT1JETi5JRENMSUVOVF9VSUQJCSAgDQogICAgSU5ORVIgSk9JTg0KICAgICAgTURMX1NFR19DT05UIE9OIE1ETF9TRUdfQ09OVC5JRF9fX19fX19SR0QgPSBNRExfQ05UX0NVU1QuSURDT05UQVRfVUlEDQoJV0hFUkUNCgkgIE1ETF9TRUdfQ09OVC5EQVRPQkxJT19EVEMgSVMgTlVMTA0KCSAgQU5EDQoJICBNRExfQ1JNX09SRE4uSURfX19fX19fUkdEID0gQElEX09SRElORQ0KICApIEFTIFNVQjE="; } }

        [PartNumber("SN1396MD")]
        [ParameterBinding("Id Ordine")]
        public SqlParameter INPUT_ID_ORDINE = new SqlParameter("@ID_ORDINE", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
