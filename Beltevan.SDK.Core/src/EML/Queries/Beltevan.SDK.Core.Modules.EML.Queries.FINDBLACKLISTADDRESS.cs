/*
 * Defines a query object for the platform's SQL driver, tagged by its QueryBinding attribute as
 * checking whether an email address is in a given blacklist. Callers set the Value of both input
 * parameters before they pass an instance to the driver.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.EML.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-FINDBLACKLISTADDRESS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica se un indirizzo email è inserito in una specifica blacklist")]
    public class FINDBLACKLISTADDRESS : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // The same fixed encoded text comes back on every read, whatever the parameter
                // fields hold.
                return "U0VMRUNUDQogIE1ETF9FTUxfQkxLSS4qDQpGUk9NDQogIE1ETF9FTUxfQkxLSQ0KV0hFUkUNCiAgTURMX0VNTF9CTEtJLklEQkxLTF9fX1VJRCA9IEBJRF9CTEFDS0xJU1QNCiAgQU5EDQogIE1ETF9FTUxfQkxLSS5JTkRJUklaX19FTUwgPSBARU1BSUw=";
            }
        }

        /// <summary>
        /// Both parameters start as DBNull, so one the caller leaves unset is sent to the database
        /// as null.
        /// </summary>
        [PartNumber("LN9396JD")]
        [ParameterBinding("Id Blacklist")]
        public SqlParameter INPUT_ID_BLACKLIST = new SqlParameter("@ID_BLACKLIST", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [PartNumber("MN0396JD")]
        [ParameterBinding("Indirizzo email")]
        public SqlParameter INPUT_EMAIL = new SqlParameter("@EMAIL", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public FINDBLACKLISTADDRESS() { }
    }
}
