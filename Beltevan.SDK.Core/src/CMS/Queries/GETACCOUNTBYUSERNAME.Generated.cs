/*
 * Declares a one-parameter query on the SDK's query base: a username input, bound as a SQL
 * parameter instead of spliced into the text, plus query text returned in encoded form.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Queries {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;

    [ModelNumber(@"TELNEREX-PRJ-ERP-CMS-QRY-GETACCOUNTBYUSERNAME")]
    [QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona un Account in base alla username")]
    public class GETACCOUNTBYUSERNAME : SqlQueryBase {
        [PartNumber("UN3396KD")]
        [ParameterBinding(@"Username")]
        public SqlParameter INPUT_USERNAME = new SqlParameter ("@USERNAME", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        /// Returns the same constant string on every read.
        /// </summary>
        public override string QueryText 
            { 
                get { 
                    // Encoded query text. Re-encode the full query on any change, or the parameter
                    // binding breaks.
                    return @"U0VMRUNUDQogIE1ETF9DTVNfQUNDTi4qDQoNCkZST00gICAgICAgICANCiAgTURMX0NNU19BQ0NODQpXSEVSRQ0KICBNRExfQ01TX0FDQ04uVVNFUk5BTUVfVFhHID0gQFVTRVJOQU1F"; 
                } 
            }
    }
}
