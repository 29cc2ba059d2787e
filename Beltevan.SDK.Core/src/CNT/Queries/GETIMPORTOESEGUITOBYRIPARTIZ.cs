/*
 * Binds one input SqlParameter, @ID_RONE, to a constant query text exposed by QueryText.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETIMPORTOESEGUITOBYRIPARTIZ")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dell'importo eseguito di un'Onere")]
    public class GETIMPORTOESEGUITOBYRIPARTIZ : SqlQueryBase
    {
        [PartNumber("UN4396LD")]
        [ParameterBinding("Id RONE")]
        public SqlParameter INPUT_ID_RONE = new SqlParameter("@ID_RONE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                // A fixed literal, so @ID_RONE is supplied only through the parameter and never
                // through the text.
                return @"U0VMRUNUDQogIENPQUxFU0NFKFNVTShNRExfVEFYX0lNUk8uSU1QT1JUT19fSU1QKSwgMCkgQVMgVkFMT1JFDQoNCkZST00NCiAgTURMX1RBWF9JTVJPDQpXSEVSRQ0KICBNRExfVEFYX0lNUk8uSURST05FX19fVUlEID0gQElEX1JPTkU=";
            }
        }
    }
}
