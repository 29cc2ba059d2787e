/*
 * Wraps a lookup that takes a single record id through @ID and returns its command text from
 * QueryText. The caller fills INPUT_ID before execution and reads whatever rows come back.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione FPTR by Id")]
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETFPTRDROPINFO")]
    public class GETFPTRDROPINFO : SqlQueryBase
    {
        [ParameterBinding("Id")]
        [PartNumber("IN4396ND")]
        public SqlParameter INPUT_ID = new SqlParameter("@ID", DBNull.Value) { Direction = ParameterDirection.Input };

        public override String QueryText
        {
            get
            {
                // SqlClient matches parameters to command text by name, so any rename of @ID has
                // to be made here as well.
                return @"U0VMRUNUDQpTWVNfRE1TX0ZQVFIuSURGUENQX19fVUlEIEFTIENBTkFMRSwNClNZU19ETVNfRlBUUi5JREZJTEVDUF9UWEcgQVMgSURQUk9WSURFUg0KRlJPTQ0KU1lTX0RNU19GUFRSDQpXSEVSRQ0KU1lTX0RNU19GUFRSLklEX19fX19fX1JHRCA9IEBJRA==";
            }
        }
    }
}
