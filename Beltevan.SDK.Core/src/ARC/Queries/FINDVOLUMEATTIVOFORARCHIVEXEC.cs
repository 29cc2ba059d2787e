/*
 * Declares a query object with a single input parameter, @MODEL_NUMBER, and a fixed query text. It
 * is used like the other query classes: set the parameter's Value, then hand the object to the
 * platform data driver.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ARC.Queries
{

    [ ModelNumber ( "TELNEREX-PRJ-ERP-ARC-QRY-FINDVOLUMEATTIVOFORARCHIVEXEC" ) ]
    [ QueryBinding ( QueryBinding.QueryTypes.Query, "Seleziona il volume attivo in base al model number" ) ]
    public class FINDVOLUMEATTIVOFORARCHIVEXEC : SqlQueryBase
    {

        #region Input Parameters

        /// <summary>
        /// Stays DBNull.Value until the caller assigns it, and is then sent as SQL NULL.
        /// </summary>
        [ ParameterBinding ( "Model Number" ) ]
        [ PartNumber ( "VN4396JD" ) ]
        public SqlParameter INPUT_MODEL_NUMBER = new SqlParameter ( "@MODEL_NUMBER", DBNull.Value ) { Direction = ParameterDirection.Input };
        #endregion

        #region Custom Query

        public override String QueryText
		{
            get
            {
// Returned unchanged on every read. The model number reaches the server only as a bound parameter
// and is never spliced into this string.
return @"U0VMRUNUDQogIEVSUF9BUkNfVk9MVS4qDQoNCkZST00NCiAgRVJQX0FSQ19WT0xVDQpJTk5FUiBKT0lODQogIEVSUF9BUkNfVlNFVCBPTiBFUlBfQVJDX1ZTRVQuSURfX19fX19fUkdEID0gRVJQX0FSQ19WT0xVLklEVlNFVF9fX1VJRA0KSU5ORVIgSk9JTg0KICBFUlBfQVJDX1ZUUkcgT04gRVJQX0FSQ19WVFJHLklEVlNFVF9fX1VJRCA9IEVSUF9BUkNfVlNFVC5JRF9fX19fX19SR0QNCldIRVJFDQogIEVSUF9BUkNfVk9MVS5BVFRJVk9fX19TTkcgPSAxDQogIEFORA0KICBFUlBfQVJDX1ZUUkcuTU9ERUxOVU1fVFhHID0gQE1PREVMX05VTUJFUg==";
            }
        }

		#endregion

	}
}
