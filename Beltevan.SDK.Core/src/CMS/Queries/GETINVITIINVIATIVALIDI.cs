/*
 * Defines a query class with two input parameters, @ID_CONTATTO and @ID_PROFILO, both held as
 * public fields on the instance. A caller creates the object, assigns Value on each field, and
 * passes it on for execution. QueryText never changes, so every difference between runs comes from
 * these two parameter values.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    using System;
    using Beltevan.SDK.Core.Platform.Data;
    using System.Data;
    using System.Data.SqlClient;

    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETINVITIINVIATIVALIDI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona Inviti validi di un contatto in base al profilo")]
    public class GETINVITIINVIATIVALIDI : SqlQueryBase
    {
        public override string QueryText
        { 
            get
            {
                // This literal is the whole command and is not readable as SQL in its written
                // form, so any edit to the query means replacing the entire string.
                return "U0VMRUNUDQogIE1ETF9DTVNfSU5WSS5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX0NNU19JTlZJDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBSRUNPX0lOVkkgT04gUkVDT19JTlZJLklEX19fX19fX1JHRCA9IE1ETF9DTVNfSU5WSS5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0NNU19JTlBSIE9OIE1ETF9DTVNfSU5QUi5JRF9fX19fX19SR0QgPSBNRExfQ01TX0lOVkkuSURJTlBSX19fVUlEDQpXSEVSRQ0KICBNRExfQ01TX0lOVkkuSURDT05UX19fVUlEID0gQElEX0NPTlRBVFRPDQogIEFORA0KICBNRExfQ01TX0lOVkkuSURJTlBSX19fVUlEID0gQElEX1BST0ZJTE8NCiAgQU5EDQogICgNCiAgICAoDQogICAgICBSRUNPX0lOVkkuU1ROQVRJVk9fVFhDID0gJ0lOVklBJw0KICAgICAgQU5EDQogICAgICBHRVREQVRFKCkgPCBEQVRFQUREKERBWSwgTURMX0NNU19JTlBSLlNDQURHSU9SX0lORywgTURMX0NNU19JTlZJLkRUSU5WSU9fX0RUQykNCiAgICApDQogICAgT1INCiAgICBSRUNPX0lOVkkuU1ROQVRJVk9fVFhDID0gJ0JPWlpBJw0KICAp";
            }
        }

        [ParameterBinding("Id Contatto")]
        [PartNumber("VN8396KD")]
        public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Id Profilo")]
        [PartNumber("VN9396KD")]
        public SqlParameter INPUT_ID_PROFILO = new SqlParameter("@ID_PROFILO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
