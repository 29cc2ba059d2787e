/*
 * Declares a parameterised SqlQueryBase query that takes a class privilege id and an object id.
 * Its QueryBinding describes it as a count of groups, and the statement itself is returned as one
 * encoded literal rather than plain SQL text.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEC.Queries
{
        [ModelNumber("TELNEREX-PRJ-ERP-SEC-QRY-CONTAOGGETTICONPRIVILEGIO")]
        [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce il numero gruppi ai quali è stato attribuito in certo privilegio ad un certo oggetto")]
        public class CONTAOGGETTICONPRIVILEGIO : SqlQueryBase
        {
                public override string QueryText
                {
                        get
                        {
                                return "U0VMRUNUDQpDT1VOVCgxKQ0KRlJPTQ0KU1lTX1NFQ19PQkdSDQpXSEVSRQ0KU1lTX1NFQ19PQkdSLklEUFJJVl9fX1VJRCA9IEBJRENMUFINCkFORA0KU1lTX1NFQ19PQkdSLklET0JKQ19fX1VJRCA9IEBJRE9CSkM=";
                        }
                }

                /// <summary>
                /// Each instance gets its own SqlParameter objects, and a SqlParameter may belong
                /// to only one parameter collection at a time. Both parameters start as
                /// DBNull.Value, so an unset id is sent as NULL.
                /// </summary>
                [ParameterBinding("Id Privilegio della classe")]
                [PartNumber("WN3396QD")]
                public SqlParameter INPUT_IDCLPR = new SqlParameter("@IDCLPR", DBNull.Value)
                {
                        Direction = ParameterDirection.Input
                };

                [ParameterBinding("Id Oggetto della classe")]
                [PartNumber("WN4396QD")]
                public SqlParameter INPUT_IDOBJC = new SqlParameter("@IDOBJC", DBNull.Value)
                {
                        Direction = ParameterDirection.Input
                };
        }
}
