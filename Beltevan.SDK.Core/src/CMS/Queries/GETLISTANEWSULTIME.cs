/*
 * Defines a query class driven by four input parameters, @NUMERO, @FONTE, @CANALE and @CATEGORIA,
 * each exposed as a public SqlParameter field. The caller sets the values it needs on a fresh
 * instance and passes it on for execution. Any field it skips stays DBNull.Value and reaches the
 * server as SQL NULL. QueryText supplies the one fixed command literal.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    using System;
    using Beltevan.SDK.Core.Platform.Data;
    using System.Data;
    using System.Data.SqlClient;

    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETLISTANEWSULTIME")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona n News in base a canale, fonte e categoria")]
    public class GETLISTANEWSULTIME : SqlQueryBase
    {
        public override string QueryText
        { 
            get
            {
                // This text is constant across calls and no parameter value alters it, so the four
                // fields below are the only per-call input.
                return "U0VMRUNUIFRPUCAoQE5VTUVSTykNCiAgTURMX0NNU19ORVdTLioNCg0KRlJPTQ0KICBNRExfQ01TX05FV1MNCldIRVJFDQogIEZPTlRFX19fX1RYQyA9IENPQUxFU0NFKEBGT05URSwgRk9OVEVfX19fVFhDKQ0KICBBTkQNCiAgQ09BTEVTQ0UoQ0FOQUxFX19fVFhHLCAnJykgPSBDT0FMRVNDRShAQ0FOQUxFLCBDT0FMRVNDRShDQU5BTEVfX19UWEcsICcnKSkNCiAgQU5EDQogIENPQUxFU0NFKENBVEVHT1JJX1RYRywgJycpID0gQ09BTEVTQ0UoQENBVEVHT1JJQSwgQ09BTEVTQ0UoQ0FURUdPUklfVFhHLCAnJykpDQpPUkRFUiBCWQ0KICBNRExfQ01TX05FV1MuREFUQV9fX19fRFRDIERFU0M=";
            }
        }

        [ParameterBinding("Numero delle News richieste")]
        [PartNumber("WN1396KD")]
        public SqlParameter INPUT_NUMERO = new SqlParameter("@NUMERO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Fonte")]
        [PartNumber("WN2396KD")]
        public SqlParameter INPUT_FONTE = new SqlParameter("@FONTE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Canale")]
        [PartNumber("WN3396KD")]
        public SqlParameter INPUT_CANALE = new SqlParameter("@CANALE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Categoria")]
        [PartNumber("WN4396KD")]
        public SqlParameter INPUT_CATEGORIA = new SqlParameter("@CATEGORIA", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
