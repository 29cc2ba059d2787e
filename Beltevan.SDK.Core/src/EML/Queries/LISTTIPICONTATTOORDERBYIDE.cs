/*
 * Declares a query binding with one input parameter, @ID_LISTA, and a fixed query text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.EML.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i tipi di contatto di una lista")]
    [ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-LISTTIPICONTATTOORDERBYIDE")]
    public class LISTTIPICONTATTOORDERBYIDE : SqlQueryBase
    {
		[ParameterBinding("Id Lista")]
        [PartNumber("QN2396JD")]
		public SqlParameter INPUT_ID_LISTA = new SqlParameter("@ID_LISTA", DBNull.Value) { Direction = ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                // The same literal is returned on every get.
                return "U0VMRUNUDQogIE1ETF9FTUxfTElUQy4qDQoNCkZST00NCiAgTURMX0VNTF9MSVRDDQpXSEVSRQ0KICBNRExfRU1MX0xJVEMuSURMSVNUX19fVUlEID0gQElEX0xJU1RBDQpPUkRFUiBCWQ0KICBNRExfRU1MX0xJVEMuSURfX19fX19fSURF";
            }
        }
    }
}
