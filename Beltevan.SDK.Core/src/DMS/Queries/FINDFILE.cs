/*
 * A query object built on SqlQueryBase. It pairs one constant query string with four public input
 * parameters named @DATA_____DTC, @DIMENS___ING, @HASH_____TXG and @NOME_____TXG. Every parameter
 * starts out holding DBNull.Value, so any field a caller does not assign still takes part in the
 * query as SQL NULL, not as a missing value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-FINDFILE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di un file in base ai suoi parametri")]
    public class FINDFILE : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // The getter returns the same literal on every read, whatever the parameter fields
                // hold, so the query text can only change by editing this literal.
                return 
@"U0VMRUNUIA0KICBJRF9fX19fX19SR0QgDQoNCkZST00NCiAgU1lTX0RNU19GSUxFDQpXSEVSRSANCiAgU1lTX0RNU19GSUxFLkRBVEFfX19fX0RUQyA9IEBEQVRBX19fX19EVEMNCiAgQU5EDQogIFNZU19ETVNfRklMRS5ESU1FTlNfX19JTkcgPSBARElNRU5TX19fSU5HDQogIEFORA0KICBTWVNfRE1TX0ZJTEUuSEFTSF9fX19fVFhHID0gQEhBU0hfX19fX1RYRw0KICBBTkQNCiAgU1lTX0RNU19GSUxFLk5PTUVfX19fX1RYRyA9IEBOT01FX19fX19UWEc="; }
        }

        [PartNumber("EN2396ND")]
        [ParameterBinding("Data")]
        public SqlParameter INPUT_DATA_____DTC  = new SqlParameter("@DATA_____DTC", DBNull.Value) { Direction = ParameterDirection.Input } ;

        [PartNumber("EN3396ND")]
        [ParameterBinding("Dimensione")]
        public SqlParameter INPUT_DIMENS___ING  = new SqlParameter("@DIMENS___ING", DBNull.Value) { Direction = ParameterDirection.Input } ;

        [PartNumber("EN4396ND")]
        [ParameterBinding("Hash")]
        public SqlParameter INPUT_HASH_____TXG  = new SqlParameter("@HASH_____TXG", DBNull.Value) { Direction = ParameterDirection.Input } ;

        [PartNumber("EN5396ND")]
        [ParameterBinding("Nome del file")]
        public SqlParameter INPUT_NOME_____TXG  = new SqlParameter("@NOME_____TXG", DBNull.Value) { Direction = ParameterDirection.Input } ;

        public FINDFILE() : base()
        {
        }
    }
}
