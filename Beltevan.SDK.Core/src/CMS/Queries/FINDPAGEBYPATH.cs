/*
 * Holds one fixed database query, typed by its attributes as a query binding, that takes a site id
 * and a page path. The command text comes from QueryText, and the two inputs are public
 * SqlParameter fields that callers set before the query runs.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// Both inputs start as DBNull.Value with Input direction. Any input left unset is sent as SQL
    /// NULL, and nothing is read back, since no output parameters are declared.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-FINDPAGEBYPATH")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di Pagine in base al percorso")]
    public class FINDPAGEBYPATH : SqlQueryBase
    {

        public override string QueryText
        {
            get
            {
                // The command text is kept in Base64-style encoded form rather than as plain SQL.
                // Editing the query means re-encoding this whole constant, and every read returns
                // it unchanged.
                return "U0VMRUNUDQogIE1ETF9DTVNfUEFHTi5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX0NNU19QQUdODQpJTk5FUiBKT0lODQogIE1ETF9DTVNfVEVNUCBPTiBNRExfQ01TX1BBR04uSURURU1QTF9fVUlEID0gTURMX0NNU19URU1QLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQ01TX1NJVFcgT04gTURMX0NNU19URU1QLklEU0lUV0VCX1VJRCA9IE1ETF9DTVNfU0lUVy5JRF9fX19fX19SR0QNCldIRVJFDQogIE1ETF9DTVNfU0lUVy5JRF9fX19fX19SR0QgPSBAU0lURUlEDQogIEFORA0KICBSRVBMQUNFKE1ETF9DTVNfUEFHTi5QRVJDT1JTT19UWFggKyAnLycgKyBNRExfQ01TX1BBR04uTk9NRV9fX19fVFhHLCAnLy8nLCAnLycpID0gQFBBR0VQQVRI";
            }
        }

        #region INPUT

        // SITEID

        [ParameterBinding("Id Sito")]
        [PartNumber("TN0396KD")]
        public SqlParameter INPUT_SITEID = new SqlParameter("@SITEID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // PAGEPATH

        [ParameterBinding("Percorso della pagina")]
        [PartNumber("TN1396KD")]
        public SqlParameter INPUT_PAGEPATH = new SqlParameter("@PAGEPATH", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        #endregion

        #region OUTPUT

        #endregion
    }
}
