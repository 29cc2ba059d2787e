/*
 * Defines a query object, tagged by its QueryBinding attribute as returning the file pointers of a
 * signature's resources. It takes a single input, the signature id, which the caller sets before
 * it hands the instance to the SQL driver.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.EML.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETFILESRISORSEFIRMA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce gli FPTR delle risorse di una Firma")]
    public class GETFILESRISORSEFIRMA : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // Constant encoded text, not built from the parameter's value.
                return "U0VMRUNUDQogIFNZU19ETVNfRlBUUi4qDQoNCkZST00NCiAgU1lTX0RNU19GUFRSDQpJTk5FUiBKT0lODQogIFNZU19ETVNfRklMRSBPTiBTWVNfRE1TX0ZJTEUuSURfX19fX19fUkdEID0gU1lTX0RNU19GUFRSLklERklMRV9fX1VJRA0KV0hFUkUNCiAgU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJRF9GSVJNQQ0KICBBTkQNCiAgU1lTX0RNU19GUFRSLlJVT0xPX19fX1RYQyA9ICdSSVNJJw==";
            }
        }

        /// <summary>
        /// Starts as DBNull, so an id that is never assigned is sent as null.
        /// </summary>
        [PartNumber("MN5396JD")]
        [ParameterBinding("Id Firma")]
        public SqlParameter INPUT_ID_FIRMA = new SqlParameter("@ID_FIRMA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public GETFILESRISORSEFIRMA() { }
    }
}
