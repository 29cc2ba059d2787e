/*
 * Declares a query class built on SqlQueryBase. Its SQL comes from QueryText, and its inputs are
 * two SqlParameter fields, @ID_AZIENDA and @USERNAME, each tagged with a ParameterBinding label
 * and a PartNumber. SqlClient matches parameters to command text by name, so the field names, the
 * parameter names and the query text must all agree. A caller sets each parameter's Value before
 * the query runs.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    /// <summary>
    /// This takes the same company and username inputs as the incomplete-record count but no
    /// session or contact codes.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETPRESENZAANAGRINUTILIZZCRM")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona il numero di dipendenti di un Azienda che hanno un'anagrafica inutilizzata")]
    public class GETPRESENZAANAGRINUTILIZZCRM : SqlQueryBase
    {
        /// <summary>
        /// Being expression-bodied, this returns the same string literal on every read, and nothing
        /// in this class changes it.
        /// </summary>
        public override string QueryText =>
            "U0VMRUNUIA0KICBDT1VOVChESVNUSU5DVCBNRExfU0VHX0NPTlRfRElQRU5ERU5USS5JRF9fX19fX19SR0QpDQpGUk9NDQogIE1ETF9TRUdfQ09OVCBNRExfU0VHX0NPTlRfRElQRU5ERU5USQ0KSU5ORVIgSk9JTg0KICBTWVNfU0VDX1JFQ08gT04gTURMX1NFR19DT05UX0RJUEVOREVOVEkuSURfX19fX19fUkdEID0gU1lTX1NFQ19SRUNPLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBTWVNfU0VDX1VTRVIgT04gU1lTX1NFQ19SRUNPLk9XTkVSX19fX09XTiA9IFNZU19TRUNfVVNFUi5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX1NFR19SQVBQIE9OIE1ETF9TRUdfUkFQUC5JRFBSSVZBVF9VSUQgPSBNRExfU0VHX0NPTlRfRElQRU5ERU5USS5JRF9fX19fX19SR0QNCkxFRlQgT1VURVIgSk9JTg0KICBNRExfT1JHX0NPTVAgT04gTURMX1NFR19DT05UX0RJUEVOREVOVEkuSURfX19fX19fUkdEID0gTURMX09SR19DT01QLklEQ09OUEVSX1VJRA0KV0hFUkUNCiAgTURMX1NFR19DT05UX0RJUEVOREVOVEkuREFUT0JMSU9fRFRDIElTIE5VTEwNCiAgQU5EDQogIE1ETF9TRUdfUkFQUC5JREFaSUVORF9VSUQgPSBASURfQVpJRU5EQQ0KICBBTkQNCiAgKA0KICAgIC0tSSBjb250YXR0aSBjcmVhdGkgdHJhbWl0ZSBDUk0NCiAgICBTWVNfU0VDX1VTRVIuVVNFUk5BTUVfVFhHID0gQFVTRVJOQU1FDQoJQU5EDQoJLS0gaSBjb250YXR0aSBjaGUgbm9uIHNvbm8gcHJlc2VudGkgaW4gb3JnYW5pDQoJTURMX09SR19DT01QLklEX19fX19fX1JHRCBJUyBOVUxMDQogICk=";
        /// <summary>
        /// Direction is Input, so the value is only sent to the server and nothing is read back
        /// into this object after execution.
        /// </summary>
        [ParameterBinding("Id Contatto di tipo Azienda")]
        [PartNumber("EN3396JD")]
        public SqlParameter INPUT_ID_AZIENDA = new SqlParameter("@ID_AZIENDA", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        /// This starts as DBNull.Value like the company id, so if it is left unset it reaches the
        /// server as NULL. These are instance field initializers, so each query object gets its own
        /// SqlParameter.
        /// </summary>
        [ParameterBinding("Username")]
        [PartNumber("EN4396JD")]
        public SqlParameter INPUT_USERNAME = new SqlParameter("@USERNAME", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
