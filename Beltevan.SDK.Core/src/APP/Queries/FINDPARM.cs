/*
 * Defines a query taking a parameter name, a workstation id and a user id. All three are
 * SqlParameter fields that a caller fills before execution, and QueryText supplies the command.
 * Each field's ParameterBinding attribute gives its label, and PartNumber gives it a separate
 * code.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca i valori di un parametro in base al nome")]
    [ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-FINDPARM")]
    public class FINDPARM : SqlQueryBase
    {
        [ParameterBinding("Nome del parametro")]
        [PartNumber("TN8396JD")]
        public SqlParameter INPUT_NOME_____TXG = new SqlParameter("@NOME_____TXG", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// No SqlDbType is set, so SqlClient infers the SQL type from the CLR value the caller
        /// assigns; for example, a string id is sent as nvarchar.
        /// </summary>
        [ParameterBinding("Id Workstation")]
        [PartNumber("TN9396JD")]
        public SqlParameter INPUT_IDWORKST_UID = new SqlParameter("@IDWORKST_UID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Id Utente")]
        [PartNumber("UN0396JD")]
        public SqlParameter INPUT_IDUSER___UID = new SqlParameter("@IDUSER___UID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };


        public override string QueryText
        {
            get
            {
                // Returns a constant with no string building, so the three inputs reach the server
                // only as bound parameters.
                return "U0VMRUNUIA0KICBTWVNfQVBQX1BBUk0uSURfX19fX19fUkdELA0KICBTWVNfQVBQX1BBUk0uSURfX19fX19fSURFLA0KICBTWVNfQVBQX1BBUk0uUkVHREFUQV9fRFRSLA0KICBTWVNfQVBQX1BBUk0uTk9NRV9fX19fVFhHLA0KICBDT0FMRVNDRShTWVNfQVBQX1BBUlcuVkFMT1JFX19fVFhFLCBDT0FMRVNDRShTWVNfQVBQX1BBUlUuVkFMT1JFX19fVFhFLCBTWVNfQVBQX1BBUk0uVkFMT1JFX19fVFhFKSkgQVMgVkFMT1JFX19fVFhFLA0KICBDT0FMRVNDRShTWVNfQVBQX1BBUlcuVkFMT1JFX19fVFhYLCBDT0FMRVNDRShTWVNfQVBQX1BBUlUuVkFMT1JFX19fVFhYLCBTWVNfQVBQX1BBUk0uVkFMT1JFX19fVFhYKSkgQVMgVkFMT1JFX19fVFhYLA0KICBTWVNfQVBQX1BBUk0uQ0lGUkFUT19fU05HDQpGUk9NDQogIFNZU19BUFBfUEFSTQ0KTEVGVCBPVVRFUiBKT0lODQogIFNZU19BUFBfUEFSVyBPTiBTWVNfQVBQX1BBUk0uSURfX19fX19fUkdEID0gU1lTX0FQUF9QQVJXLklEUEFSQU1FX1VJRCBBTkQgU1lTX0FQUF9QQVJXLklEV09SS1NUX1VJRCA9IEBJRFdPUktTVF9VSUQNCkxFRlQgT1VURVIgSk9JTg0KICBTWVNfQVBQX1BBUlUgT04gU1lTX0FQUF9QQVJNLklEX19fX19fX1JHRCA9IFNZU19BUFBfUEFSVS5JRFBBUkFNRV9VSUQgQU5EIFNZU19BUFBfUEFSVS5JRFVTRVJfX19VSUQgPSBASURVU0VSX19fVUlEDQpXSEVSRSANCiAgU1lTX0FQUF9QQVJNLk5PTUVfX19fX1RYRyA9IEBOT01FX19fX19UWEc=";
            }
        }
    }
}
