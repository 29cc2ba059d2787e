/*
 * Holds one constant query driven by a message priority and a sender address, which the caller
 * sets on public parameter fields before execution.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SMT.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SMT-QRY-GETSMTPCOMPATIBILE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona un SMTP in base ad un range di priorità")]
    public class GETSMTPCOMPATIBILE : SqlQueryBase
    {
        /// <summary>
        /// The text is returned verbatim, so any variation in results comes only from the two
        /// parameter values.
        /// </summary>
        public override string QueryText { get { return @"U0VMRUNUIFRPUCgxKQ0KICBTWVNfU01UX1NNVFAuKg0KRlJPTQ0KICBTWVNfU01UX1NNVFANCldIRVJFDQogIEBQUklPUklUQV9NRVNTQUdHSU8gQkVUV0VFTiBTWVNfU01UX1NNVFAuUFJJT0ZST01fTk1DIEFORCBTWVNfU01UX1NNVFAuUFJJT1RPX19fTk1DDQogIEFORA0KICBTWVNfU01UX1NNVFAuQVRUSVZPX19fU05HID0gMQ0KICBBTkQNCiAgKA0KICAgIFNZU19TTVRfU01UUC5NSVRUUFJFRl9UWEcgPSBATUlUVEVOVEVfTUVTU0FHR0lPDQoJT1INCglTWVNfU01UX1NNVFAuTUlUVFBSRUZfVFhHIElTIE5VTEwNCiAgKQ0KT1JERVIgQlkNCiAgQ0FTRSBXSEVOIFNZU19TTVRfU01UUC5NSVRUUFJFRl9UWEcgSVMgTlVMTCBUSEVOIDEgRUxTRSAwIEVORCwNCiAgU1lTX1NNVF9TTVRQLk9SRElOQUxFX0lORywNCiAgU1lTX1NNVF9TTVRQLk5PTUVfX19fX1RYRw==";} }

        /// <summary>
        /// Public mutable field: the caller writes Value directly on this SqlParameter, and leaving
        /// it unset sends NULL.
        /// </summary>
        [PartNumber("SN8396JD")]
        [ParameterBinding("Priorità di riferimento")]
        public SqlParameter INPUT_PRIORITA_MESSAGGIO = new SqlParameter("@PRIORITA_MESSAGGIO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Built like the priority input, so omitting either one sends NULL.
        /// </summary>
        [PartNumber("HN5396OD")]
        [ParameterBinding("Indirizzo mittente del messaggio")]
        public SqlParameter INPUT_MITTENTE_MESSAGGIO = new SqlParameter("@MITTENTE_MESSAGGIO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
