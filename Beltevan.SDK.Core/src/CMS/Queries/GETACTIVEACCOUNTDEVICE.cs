/*
 * Declares a query class for SqlQueryBase that returns a constant encoded query text and binds one
 * input parameter, @IDACCN. The SqlParameter is created per instance with value DBNull. A caller
 * that never sets INPUT_NUMCELL's counterpart here, INPUT_IDACCN, sends SQL NULL.
 */
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{

    /// <summary>
    /// The QueryBinding attribute declares this a Query with its description, and ModelNumber tags
    /// the class. No other members exist.
    /// </summary>
    [Beltevan.SDK.Core.Platform.Data.QueryBinding(Platform.Data.QueryBinding.QueryTypes.Query, "Restituisce i dispositivi attivi per un account")]
    [Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETACTIVEACCOUNTDEVICE")]

    /// <summary>
    /// Restituisce i dispositivi attivi per un account
    /// </summary>
    public class GETACTIVEACCOUNTDEVICE : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {


        /// <summary>
        /// Testo Query in formato Base64
        /// </summary>
        public override string QueryText
        {
            get
            {
                // This is the same string for every instance. Results vary only with the value set
                // on INPUT_IDACCN.
                return @"U0VMRUNUDQpNRExfQ01TX0RWQ0UuKg0KRlJPTSANCk1ETF9DTVNfRFZDRQ0KSU5ORVIgSk9JTg0KU1lTX1NFQ19SRUNPIE9OIE1ETF9DTVNfRFZDRS5JRF9fX19fX19SR0QgPSBTWVNfU0VDX1JFQ08uSURfX19fX19fUkdEDQpXSEVSRQ0KU1lTX1NFQ19SRUNPLlNUTkFUSVZPX1RYQyA9ICdBVFRJVicNCkFORA0KTURMX0NNU19EVkNFLklEQUNDTl9fX1VJRCA9IEBJREFDQ04=";

            }

        }

        /// <summary>
        /// Id Account
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Id Account")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("HN2396RD")]
        public SqlParameter INPUT_IDACCN = new SqlParameter("@IDACCN", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };



    }
}
