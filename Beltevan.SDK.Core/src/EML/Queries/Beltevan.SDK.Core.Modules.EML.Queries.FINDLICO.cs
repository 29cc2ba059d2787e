/*
 * Defines a query object, tagged by its QueryBinding attribute as returning the links between a
 * distribution list and a contact, for the platform's SQL driver to run. It carries one input
 * parameter for the contact id and one for the list id, and the caller sets each through its Value
 * before the query runs.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.EML.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-FINDLICO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce le associazioni tra una Lista di distribuzione ed un Contatto")]
    public class FINDLICO : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // Returns the same fixed encoded text on every call, independent of the
                // parameters.
                return "U0VMRUNUDQogIE1ETF9FTUxfTElDTy5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX0VNTF9MSUNPDQpJTk5FUiBKT0lODQogIE1ETF9TRUdfQ09OVCBPTiBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEID0gTURMX0VNTF9MSUNPLklEQ09OVEFUX1VJRA0KV0hFUkUNCiAgTURMX1NFR19DT05ULkRBVE9CTElPX0RUQyBJUyBOVUxMDQogIEFORA0KICBNRExfRU1MX0xJQ08uSURDT05UQVRfVUlEID0gQElEX0NPTlRBVFRPDQogIEFORA0KICBNRExfRU1MX0xJQ08uSURMSVNUQV9fVUlEID0gQElEX0xJU1RB";
            }
        }

        /// <summary>
        /// Defaults to DBNull until the caller assigns a value, so an unset id reaches the database
        /// as null.
        /// </summary>
        [PartNumber("MN2396JD")]
        [ParameterBinding("Id Contatto")]
        public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [PartNumber("MN3396JD")]
        [ParameterBinding("Id Lista di distribuzione")]
        public SqlParameter INPUT_ID_LISTA = new SqlParameter("@ID_LISTA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public FINDLICO() { }
    }
}
