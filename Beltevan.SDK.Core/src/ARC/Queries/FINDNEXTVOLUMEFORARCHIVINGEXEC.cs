/*
 * Declares a query object that holds two input parameters, @MODEL_NUMBER and @ORDINALE, and a
 * fixed query text. A caller sets each parameter's Value and passes the object to the platform
 * data driver, the way ARCH.Enque does with GETPOLICYFORENQUEUE. Nothing in this class runs the
 * text itself.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ARC.Queries
{

    [ ModelNumber ( "TELNEREX-PRJ-ERP-ARC-QRY-FINDNEXTVOLUMEFORARCHIVINGEXEC" ) ]
    [ QueryBinding ( QueryBinding.QueryTypes.Query, "Ricerca il primo volume disponibile in base all'ordinale ed al model number" ) ]
    public class FINDNEXTVOLUMEFORARCHIVINGEXEC : SqlQueryBase
    {

        #region Input Parameters

        /// <summary>
        /// Starts as DBNull.Value, so a caller that never assigns Value sends SQL NULL for this
        /// parameter.
        /// </summary>
        [ ParameterBinding ( "Model Number" ) ]
        [ PartNumber ( "VN1396JD" ) ]
        public SqlParameter INPUT_MODEL_NUMBER = new SqlParameter ( "@MODEL_NUMBER", DBNull.Value ) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Set this together with INPUT_MODEL_NUMBER before the query runs; it has the same DBNull
        /// default.
        /// </summary>
        [ ParameterBinding ( "Ordinale" ) ]
        [ PartNumber ( "VN2396JD" ) ]
        public SqlParameter INPUT_ORDINALE = new SqlParameter ( "@ORDINALE", DBNull.Value ) { Direction = ParameterDirection.Input };
        #endregion

        #region Custom Query

        public override String QueryText
		{
            get
            {
// The getter returns the same literal on every read. No input is concatenated into it, so values
// reach the server only through the SqlParameter fields above.
return @"U0VMRUNUIFRPUCAxDQogIEVSUF9BUkNfVk9MVS4qDQoNCkZST00NCiAgRVJQX0FSQ19WT0xVDQpJTk5FUiBKT0lODQogIEVSUF9BUkNfVlNFVCBPTiBFUlBfQVJDX1ZTRVQuSURfX19fX19fUkdEID0gRVJQX0FSQ19WT0xVLklEVlNFVF9fX1VJRA0KSU5ORVIgSk9JTg0KICBFUlBfQVJDX1ZUUkcgT04gRVJQX0FSQ19WVFJHLklEVlNFVF9fX1VJRCA9IEVSUF9BUkNfVlNFVC5JRF9fX19fX19SR0QNCldIRVJFDQogIEVSUF9BUkNfVk9MVS5PUkRJTkFMRV9JTkcgPiBAT1JESU5BTEUNCiAgQU5EDQogIEVSUF9BUkNfVlRSRy5NT0RFTE5VTV9UWEcgPSBATU9ERUxfTlVNQkVSDQpPUkRFUiBCWQ0KICBFUlBfQVJDX1ZPTFUuT1JESU5BTEVfSU5HIEFTQw==";
            }
        }

		#endregion

	}
}
