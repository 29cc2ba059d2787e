/*
 * Supplies SqlQueryBase with a fixed query text and two input parameters, declared as finding
 * another RDA that belongs to the same Procedimento. The caller sets both INPUT_ID_PROCEDIMENTO
 * and INPUT_ID_RDA before execution. Because parameters bind by name, the order of the two fields
 * does not matter.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;

#region Beltevan SDK

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETALTRERDAPROCEDIMENTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Cerca un'altra RDA che appartiene allo stesso Procedimento")]
    public class GETALTRERDAPROCEDIMENTO : SqlQueryBase
    {
        #region QUERY

        public override string QueryText
        {
            // Constant text, identical on every read; neither id is concatenated into it, and both
            // reach the server only as parameter values.
            get { return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BQ1FfUkRBQy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfQUNRX1JEQUMNCklOTkVSIEpPSU4NCiAgU1lTX1NFQ19SRUNPIE9OIFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QgPSBNRExfQUNRX1JEQUMuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIFNZU19XS0ZfU1JFQyBPTiBTWVNfV0tGX1NSRUMuSURSRUNPX19fVUlEID0gU1lTX1NFQ19SRUNPLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBTWVNfV0tGX1RIUkQgT04gU1lTX1dLRl9USFJELklEU1JFQ0NSX1VJRCA9IFNZU19XS0ZfU1JFQy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgU1lTX1dLRl9QUk1UIE9OIFNZU19XS0ZfUFJNVC5JRFRIUkRfX19VSUQgPSBTWVNfV0tGX1RIUkQuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIFNZU19XS0ZfUFJDRCBPTiBTWVNfV0tGX1BSQ0QuSURfX19fX19fUkdEID0gU1lTX1dLRl9QUk1ULklEUFJDRF9fX1VJRA0KV0hFUkUNCiAgU1lTX1dLRl9QUkNELklEX19fX19fX1JHRCA9IEBJRF9QUk9DRURJTUVOVE8NCiAgQU5EDQogIE1ETF9BQ1FfUkRBQy5JRF9fX19fX19SR0QgPD4gQElEX1JEQQ=="; }
        }

        #endregion

        #region Input Parameters

        [ParameterBinding("Id Procedimento")]
        [PartNumber("EN2396ID")]
        public SqlParameter INPUT_ID_PROCEDIMENTO = new SqlParameter("@ID_PROCEDIMENTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Id della RDA di partenza")]
        [PartNumber("EN3396ID")]
        public SqlParameter INPUT_ID_RDA = new SqlParameter("@ID_RDA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        #endregion
    }
}

#endregion
