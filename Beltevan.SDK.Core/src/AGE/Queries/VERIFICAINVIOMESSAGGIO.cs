/*
 * Declares a SqlQueryBase query that its QueryBinding attribute describes as checking an
 * appointment contact's messages in 'success' state. The fixed QueryText supplies the statement,
 * and one public input parameter carries the contact id.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
    //----------------------------------------------------------------------
    // <summary>Classe che realizza la Query </summary>
    //----------------------------------------------------------------------
    [ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-VERIFICAINVIOMESSAGGIO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica i messaggi di un Contattto in stato 'success'")]
    public class VERIFICAINVIOMESSAGGIO : SqlQueryBase
    {
        #region SqlQueryBase

        /// <summary>
        /// Get the query text
        /// </summary>
        //--------------------------------------------------------------------------------------
        public override string QueryText
        {
            // Query Text implementation
            get
            {
                // The getter returns this constant literal unchanged on every call. Edits to the
                // filter or selected columns have to be made within the string itself.
                return @"U0VMRUNUDQogIFNZU19TTVRfTUVTUy5JRF9fX19fX19SR0QNCkZST00NCiAgU1lTX1NNVF9NRVNTIA0KSU5ORVIgSk9JTiANCiAgTURMX0FHRV9BUENOIE9OIFNZU19TTVRfTUVTUy5JREVOVElUWV9VSUQgPSBNRExfQUdFX0FQQ04uSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQUdFX0FQQ04uSURfX19fX19fUkdEID0gQElEX0NPTlRBVFRPX0FQUFVOVEFNDQogIEFORA0KICBTWVNfU01UX01FU1MuU1RBVE9fX19fVFhDID0gJ1NVQ0NFU1Mn";
            }
        }

        [PartNumber("UN6396ID")]
        [ParameterBinding("Id Contatto Appuntamento")]
        public SqlParameter INPUT_ID_CONTATTO_APPUNTAM = new SqlParameter("@ID_CONTATTO_APPUNTAM", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        #endregion
    }
}
