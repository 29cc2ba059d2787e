/*
 * Declares a SEG query type on SqlQueryBase with two public input parameters and a constant
 * QueryText. Field initializers create the parameters per instance, each with Direction set to
 * Input and value DBNull.Value, so a new instance carries nulls until a caller assigns values. The
 * class adds no constructor or methods. Everything it contributes is these two fields, its
 * attributes and the text.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    /// <summary>
    /// ModelNumber carries the identifier string, and QueryBinding marks the class as a plain Query
    /// with the Italian text as its description.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETSUGGESTEDUSERNAME")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Suggerisce una Username in base ad uno specifico tipo di indirizzo email del Contatto")]
    public class GETSUGGESTEDUSERNAME : SqlQueryBase
    {
        #region Constructors
        #endregion

        #region Properties
        [PartNumber("GN4396JD")]
        [ParameterBinding("Id Contatto")]
        public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", DBNull.Value) { Direction = ParameterDirection.Input };

        [PartNumber("GN5396JD")]
        [ParameterBinding("Id Tipo di contatto")]
        public SqlParameter INPUT_ID_TIPOCONTATTO = new SqlParameter("@ID_TIPOCONTATTO", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion

        #region Methods
        #endregion

        #region Query Body
        public override string QueryText
        {
            get
            {
                // Returns the encoded text unchanged on each read, the same constant-string
                // approach as the other SEG queries.
                return "U0VMRUNUDQogIE1ETF9EREJfQ05UVC5QRUNFTUFJTF9FTUwNCkZST00NCiAgTURMX1NFR19DT05UDQpJTk5FUiBKT0lODQogIE1ETF9EREJfQ05UVCBPTiBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEID0gTURMX0REQl9DTlRULklEUkVDT1JEX1VJRA0KTEVGVCBPVVRFUiBKT0lODQogIE1ETF9DTVNfQUNDTiBPTiBNRExfRERCX0NOVFQuUEVDRU1BSUxfRU1MID0gTURMX0NNU19BQ0NOLlVTRVJOQU1FX1RYRw0KV0hFUkUNCiAgTURMX1NFR19DT05ULklEX19fX19fX1JHRCA9IEBJRF9DT05UQVRUTw0KICBBTkQNCiAgTURMX0REQl9DTlRULklEVENPTl9fX1VJRCA9IEBJRF9USVBPQ09OVEFUVE8NCiAgQU5EDQogIE1ETF9DTVNfQUNDTi5JRF9fX19fX19SR0QgSVMgTlVMTA0KR1JPVVAgQlkNCiAgTURMX0REQl9DTlRULlBFQ0VNQUlMX0VNTA0KSEFWSU5HIENPVU5UKDEpID0gMQ==";
            }
        }
        #endregion
    }
}
