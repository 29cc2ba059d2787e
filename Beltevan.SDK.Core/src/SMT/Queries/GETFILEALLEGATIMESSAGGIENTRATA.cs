using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SMT.Queries
{
    /// <summary>
    /// Questa Query recupera gli allegati di un SMTP Message in Entrata identificato dall'id.
    /// Ritorna una tabella SYS_DMS_FPTR di parametro. Dopodichè bisogna verificare se il file è un allegato o una risorsa.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SMT-QRY-GETFILEALLEGATIMESSAGGIENTRATA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli FPTR degli allegati di un messaggio in entrata")]
    public class GETFILEALLEGATIMESSAGGIENTRATA : SqlQueryBase 
    {
        /// <summary>
        /// The query text is returned exactly as stored. The result rows still need checking to
        /// tell attachments from resources.
        /// </summary>
        public override string QueryText 
        {
            get
            {
                return "U0VMRUNUDQogIFNZU19ETVNfRlBUUi4qDQoNCkZST00NCiAgU1lTX0RNU19GUFRSDQpJTk5FUiBKT0lODQogIFNZU19ETVNfRklMRSBPTiBTWVNfRE1TX0ZQVFIuSURGSUxFX19fVUlEID0gU1lTX0RNU19GSUxFLklEX19fX19fX1JHRA0KV0hFUkUNCiAgU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJRCANCiAgQU5EDQogIFNZU19ETVNfRlBUUi5SVU9MT19fX19UWEMgPSAnQU1TVSc=";
            }
        }

        /// <summary>
        /// Id of the incoming message. The default is DBNull and must be replaced before running,
        /// or no row can match.
        /// </summary>
        [PartNumber("QN7396JD")]
        [ParameterBinding("Id Messaggio in entrata")]
        public SqlParameter INPUT_ID = new SqlParameter("@ID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        
    }
}
