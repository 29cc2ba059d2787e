/*
 * Declares a query class for the platform's SqlQueryBase. It supplies a fixed encoded query text
 * and one public input parameter, @NOMEURL. The parameter is created per instance with the value
 * DBNull, so the server gets SQL NULL unless the caller sets its Value first.
 */
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{

    /// <summary>
    /// These attributes give the platform the query kind, a description and a model number. The
    /// class itself holds no logic beyond QueryText and the parameter field.
    /// </summary>
    [Beltevan.SDK.Core.Platform.Data.QueryBinding(Platform.Data.QueryBinding.QueryTypes.Query, "Seleziona una News in base ad una specifica URL")]
    [Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-ARTICOLOCHECKNOMEURL")]

    /// <summary>
    /// Seleziona una News in base ad una specifica URL
    /// </summary>
    public class ARTICOLOCHECKNOMEURL : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {


        /// <summary>
        /// Testo Query in formato Base64
        /// </summary>
        public override string QueryText
        {
            get
            {
                // This is a constant literal, so every instance returns the same text. Results
                // change between runs only through the value placed in INPUT_NOMEURL.
                return @"U0VMRUNUDQogIE1ETF9DTVNfTkVXUy5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX0NNU19ORVdTDQpXSEVSRQ0KICBNRExfQ01TX05FV1MuTk9NRVVSTF9fVFhHID0gQE5PTUVVUkw=";

            }

        }

        /// <summary>
        /// Nome URL
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Nome URL")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("LN0396KD")]
        public SqlParameter INPUT_NOMEURL = new SqlParameter("@NOMEURL", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };



    }
}
