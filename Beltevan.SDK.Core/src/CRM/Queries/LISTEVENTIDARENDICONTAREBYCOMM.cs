/*
 * A SqlQueryBase subclass whose query takes one input, a commessa id, through the public
 * INPUT_ID_COMMESSA field. Each instance creates its own SqlParameter object when it is
 * constructed. As a result, every new query object starts with the value unset (DBNull.Value), and
 * a caller must assign Value before running it.
 */
namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
    using Beltevan.SDK.Core;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Xml.Serialization;

    /// <summary>
    /// Selezione di eventi da rendicontare in base alla Commessa
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-LISTEVENTIDARENDICONTAREBYCOMM")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione di eventi da rendicontare in base alla Commessa")]
    public class LISTEVENTIDARENDICONTAREBYCOMM : SqlQueryBase
    {
        /// <summary>
        /// As an expression-bodied property over a literal, QueryText holds no state and cannot
        /// vary with the parameter value, so results differ between runs only through the bound
        /// parameter and the data.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQogIE1ETF9DUk1fRVZFTi4qDQogIA0KRlJPTQ0KICBNRExfQ1JNX0VWRU4NCklOTkVSIEpPSU4NCiAgTURMX0NSTV9USUNLIE9OIE1ETF9DUk1fVElDSy5JRF9fX19fX19SR0QgPSBNRExfQ1JNX0VWRU4uSURUSUNLRVRfVUlEIA0KSU5ORVIgSk9JTg0KICBNRExfQ09NX0NPTU0gT04gTURMX0NPTV9DT01NLklEX19fX19fX1JHRCA9IE1ETF9DUk1fVElDSy5JRENPTU1FU19VSUQgIA0KTEVGVCBPVVRFUiBKT0lODQogIE1ETF9DUk1fRVZSQyBPTiBNRExfQ1JNX0VWRU4uSURfX19fX19fUkdEID0gTURMX0NSTV9FVlJDLklERVZFTlRPX1VJRA0KV0hFUkUNCiAgTURMX0NSTV9FVkVOLklOU01JTlVUX0lORyA+IDAgDQogIEFORA0KICBOT1QgTURMX0NSTV9FVkVOLkRUSU5JQVRUX0RUQyBJUyBOVUxMIA0KICBBTkQgIA0KICBNRExfQ1JNX0VWUkMuSURFVkVOVE9fVUlEIElTIE5VTEwNCiAgQU5EDQogIE1ETF9DT01fQ09NTS5JRF9fX19fX19SR0QgPSBASURfQ09NTUVTU0ENCk9SREVSIEJZDQogIE1ETF9DUk1fRVZFTi5EVElOSUFUVF9EVEMgQVND";

        //INPUT-OUTPUTS----------------------------------------------


        #region PARAMETERS

        [PartNumber("QN5396MD")]
        [ParameterBinding("Id Commessa")]
        public SqlParameter INPUT_ID_COMMESSA = new SqlParameter("@ID_COMMESSA", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion

	}
}
