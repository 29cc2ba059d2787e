/*
 * Declares a SqlQueryBase query, described as counting the users in one group. Its statement is
 * returned as an encoded literal, and its only input is a group id.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEC.Queries
{
        [ModelNumber("TELNEREX-PRJ-ERP-SEC-QRY-CONTAUTENTIINGRUPPO")]
        [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce il numero di utenti presenti in un gruppo")]
        public class CONTAUTENTIINGRUPPO : SqlQueryBase
        {
                public override string QueryText
                {
                        get
                        {
                                return "U0VMRUNUDQpDT1VOVCgxKQ0KRlJPTQ0KU1lTX1NFQ19VU0dSDQpXSEVSRQ0KU1lTX1NFQ19VU0dSLklER1JVUFBPX1VJRCA9IEBJREdSVVA=";
                        }
                }

                /// <summary>
                /// Starts as DBNull.Value, so a caller must set the group id before running the
                /// query or NULL is sent.
                /// </summary>
                [ParameterBinding("Id del Gruppo")]
                [PartNumber("VN8396QD")]
                public SqlParameter INPUT_IDGRUP = new SqlParameter("@IDGRUP", DBNull.Value)
                {
                        Direction = ParameterDirection.Input
                };
        }
}
