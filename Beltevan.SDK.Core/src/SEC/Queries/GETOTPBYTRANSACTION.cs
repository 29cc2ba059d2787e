/*
 * Declares a SqlQueryBase query, described as returning the OTP still to be validated for a
 * transaction, with its statement held as an encoded literal.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEC.Queries
{
        [ModelNumber("TELNEREX-PRJ-ERP-SEC-QRY-GETOTPBYTRANSACTION")]
        [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce l'OTP da validare per la transazione specificata")]
        public class GETOTPBYTRANSACTION : SqlQueryBase
        {
                public override string QueryText
                {
                        get
                        {
                                return "U0VMRUNUDQpTWVNfU0VDX09UUEMuKg0KRlJPTQ0KU1lTX1NFQ19PVFBDDQpJTk5FUiBKT0lODQpTWVNfU0VDX1JFQ08gT04gU1lTX1NFQ19PVFBDLklEX19fX19fX1JHRCA9IFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QNCldIRVJFDQpTWVNfU0VDX09UUEMuSURPVFBUX19fVUlEID0gQElET1RQVA0KQU5EDQpTWVNfU0VDX1JFQ08uU1ROQVRJVk9fVFhDID0gJ0NSRUFUJw0KQU5EDQpTWVNfU0VDX09UUEMuRFRTQ0FERU5fRFRDID4gR0VUREFURSgp";
                        }
                }

                /// <summary>
                /// Takes a transaction id: the ID_RGD of an OTPT row, which is the same value OTPT
                /// writes into IDOTPT_UID of each OTPC it creates. It stays DBNull.Value until set.
                /// </summary>
                [ParameterBinding("Id Transazione")]
                [PartNumber("FN6396RD")]
                public SqlParameter INPUT_IDOTPT = new SqlParameter("@IDOTPT", DBNull.Value)
                {
                        Direction = ParameterDirection.Input
                };
        }
}
