/*
 * Query object that its QueryBinding label describes as returning every reference id tied to a
 * comune. It takes one input, @IDCOMUNE, and a long constant query text held in a single literal.
 * Unlike the other lookups here, its text is not split into pieces.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce tutti gli id referenziali relativi ad un comune")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETRIFERIMENTICOMUNE")]
    public class GETRIFERIMENTICOMUNE : SqlQueryBase
    {
        [PartNumber("ON1396PD")]
        [ParameterBinding("Id del comune")]
        public SqlParameter INPUT_IDCOMUNE = new SqlParameter("@IDCOMUNE", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // One literal string, so the text is identical on every call. The comune id is
                // passed only through INPUT_IDCOMUNE and never written into this text.
                return "U0VMRUNUDQpNRExfRERCX1BSVk4uSURfX19fX19fUkdEIEFTIElEUFJPVklOQ0lBLA0KTURMX0REQl9SRUdJLklEX19fX19fX1JHRCBBUyBJRFJFR0lPTkUsDQpNRExfRERCX1NUQVQuSURfX19fX19fUkdEIEFTIElEU1RBVE8sDQpNRExfRERCX05BWkkuSURfX19fX19fUkdEIEFTIElETkFaSU9ORQ0KRlJPTQ0KTURMX0REQl9DT01VDQpJTk5FUiBKT0lODQpNRExfRERCX1BSVk4gT04gTURMX0REQl9DT01VLklEUFJPVklOX1VJRCA9IE1ETF9EREJfUFJWTi5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCk1ETF9EREJfUkVHSSBPTiBNRExfRERCX1BSVk4uSURSRUdJT05fVUlEID0gTURMX0REQl9SRUdJLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KTURMX0REQl9TVEFUIE9OIE1ETF9EREJfUkVHSS5JRFNUQVRPX19VSUQgPSBNRExfRERCX1NUQVQuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQpNRExfRERCX05BWkkgT04gTURMX0REQl9TVEFULklETkFaSU9OX1VJRCA9IE1ETF9EREJfTkFaSS5JRF9fX19fX19SR0QNCldIRVJFDQpNRExfRERCX0NPTVUuSURfX19fX19fUkdEID0gQElEQ09NVU5F";
            }
        }
    }
}
