/*
 * Defines a query object, tagged by its QueryBinding attribute as returning the file pointers of a
 * template's resources. Its one input, the template id, has to be given a Value before the SQL
 * driver runs the instance.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.EML.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETFILESRISORSEMODELLO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce gli FPTR delle risorse di un Modello")]
    public class GETFILESRISORSEMODELLO : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // Fixed encoded text, returned unchanged on every read of the property.
                return "U0VMRUNUDQogIFNZU19ETVNfRlBUUi4qDQoNCkZST00NCiAgU1lTX0RNU19GUFRSDQpJTk5FUiBKT0lODQogIFNZU19ETVNfRklMRSBPTiBTWVNfRE1TX0ZJTEUuSURfX19fX19fUkdEID0gU1lTX0RNU19GUFRSLklERklMRV9fX1VJRA0KV0hFUkUNCiAgU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJRF9NT0RFTExPDQogIEFORA0KICBTWVNfRE1TX0ZQVFIuUlVPTE9fX19fVFhDID0gJ1JJTU8n";
            }
        }

        /// <summary>
        /// Holds DBNull until a caller sets Value, so an unset id is passed to the database as
        /// null.
        /// </summary>
        [PartNumber("MN7396JD")]
        [ParameterBinding("Id Modello")]
        public SqlParameter INPUT_ID_MODELLO = new SqlParameter("@ID_MODELLO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public GETFILESRISORSEMODELLO() { }
    }
}
