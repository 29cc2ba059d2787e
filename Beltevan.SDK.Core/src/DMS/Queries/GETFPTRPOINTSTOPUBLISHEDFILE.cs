/*
 * Declares a query driven by one file identifier, bound as @IDFILE through INPUT_IDFILE, with
 * QueryText supplying the command unchanged. Callers set the parameter's Value first. Nothing in
 * the class checks that value.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Select top 1 FPTR by Id file")]
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETFPTRPOINTSTOPUBLISHEDFILE")]
    public class GETFPTRPOINTSTOPUBLISHEDFILE : SqlQueryBase
    {
        /// <summary>
        /// The name has no underscore between ID and FILE, unlike the label. Binding uses the exact
        /// name, so this field and the command text must agree character for character.
        /// </summary>
        [ParameterBinding("Id file")]
        [PartNumber("IN6396ND")]
        public SqlParameter INPUT_IDFILE = new SqlParameter("@IDFILE", DBNull.Value) { Direction = ParameterDirection.Input };

        public override String QueryText
        {
            get
            {
                return @"U0VMRUNUIFRPUCgxKSANCiAgSURfX19fX19fUkdEIA0KRlJPTSANCiAgU1lTX0RNU19GUFRSIA0KV0hFUkUgDQogIElERklMRV9fX1VJRCA9IEBJREZJTEUNCiAgQU5EDQogIE5PVCBTWVNfRE1TX0ZQVFIuSURGUENQX19fVUlEIElTIE5VTEw=";
            }
        }
    }
}
