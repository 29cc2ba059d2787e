/*
 * A query object built on SqlQueryBase. It has one constant QueryText and two public input
 * parameters, @ID_RECORD and @ID_CLASSE_EXTSCHEDA. Both are created per instance with
 * DBNull.Value, so each must be set on its own. Assigning one leaves the other at SQL NULL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETDOCUMENTIBYDCSC")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione documenti della classe documentale")]
    public class GETDOCUMENTIBYDCSC : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return 
@"U0VMRUNUDQogIFNZU19ETVNfR1NEQy5JRF9fX19fX19SR0QNCiAgDQpGUk9NDQogIFNZU19ETVNfR1NEQw0KSU5ORVIgSk9JTg0KICBTWVNfRE1TX0RDU0MgT04gU1lTX0RNU19HU0RDLklEX19fX19fX1JHRCA9IFNZU19ETVNfRENTQy5JREdTRENfX19VSUQNCldIRVJFDQogIFNZU19ETVNfRENTQy5JRFJFQ09fX19VSUQgPSBASURfUkVDT1JEDQogIEFORA0KICBTWVNfRE1TX0RDU0MuSURDU0NIX19fVUlEID0gQElEX0NMQVNTRV9FWFRTQ0hFREE="; }
        }

        [PartNumber("GN4396ND")]
        [ParameterBinding("Id record")]
        public SqlParameter INPUT_ID_RECORD  = new SqlParameter("@ID_RECORD", DBNull.Value) { Direction = ParameterDirection.Input } ;

        [PartNumber("GN5396ND")]
        [ParameterBinding("Id classe esterna scheda")]
        public SqlParameter INPUT_ID_CLASSE_EXTSCHEDA  = new SqlParameter("@ID_CLASSE_EXTSCHEDA", DBNull.Value) { Direction = ParameterDirection.Input } ;
         
        public GETDOCUMENTIBYDCSC() : base()
        {
        }
    }
}
