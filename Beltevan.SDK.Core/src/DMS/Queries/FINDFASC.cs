/*
 * Describes a SQL statement with two public inputs, @PERCORSO_TXG and @CODICE___TXG, held as
 * SqlParameter fields that start as DBNull.Value with Input direction. The text is constant, so a
 * caller only sets both Values and hands the object to the data layer; any input left unset is
 * sent as SQL NULL.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    /// <summary>
    ///  Selezione del Fascicolo tramite percorso e codice
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-FINDFASC")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del Fascicolo tramite percorso e codice")]
    public class FINDFASC : SqlQueryBase
    {
        /// <summary>
        /// Constant literal, so the path and code values reach it only as bound parameters and are
        /// never spliced into the text.
        /// </summary>
        public override string QueryText => @"U0VMRUNUIA0KICBTWVNfRE1TX0ZBU0MuKiANCg0KRlJPTQ0KICBTWVNfRE1TX0ZBU0MNCklOTkVSIEpPSU4NCiAgU1lTX0RNU19USVRMIE9OIFNZU19ETVNfRkFTQy5JRFRJVE9MT19VSUQgPSBTWVNfRE1TX1RJVEwuSURfX19fX19fUkdEDQpXSEVSRSANCiAgUkVQTEFDRShTWVNfRE1TX1RJVEwuUEVSQ09SU09fVFhHICsgJ1wnICsgU1lTX0RNU19USVRMLkNPRElDRV9fX1RYRywgJ1xcJywgJ1wnKSA9IEBQRVJDT1JTT19UWEcNCiAgQU5EDQogIFNZU19ETVNfRkFTQy5DT0RJQ0VfX19UWEcgPSBAQ09ESUNFX19fVFhH";

        /// <summary>
        /// Percorso
        /// </summary>
        [PartNumber("DN9396ND")]
        [ParameterBinding("Percorso")]
        public SqlParameter INPUT_PERCORSO_TXG = new SqlParameter("@PERCORSO_TXG", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Codice
        /// </summary>
        [PartNumber("EN0396ND")]
        [ParameterBinding("Codice")]
        public SqlParameter INPUT_CODICE___TXG = new SqlParameter("@CODICE___TXG", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
