/*
 * Declares a SqlQueryBase query, described as returning the class constraint entity for a given
 * privilege and object, with its statement held as an encoded literal.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEC.Queries
{
        [ModelNumber("TELNEREX-PRJ-ERP-SEC-QRY-GETVINCOLOCLASSE")]
        [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce l'entità Vincolo di Classe in base a privilegio e oggetto")]
        public class GETVINCOLOCLASSE : SqlQueryBase
        {
                public override string QueryText
                {
                        get
                        {
                                return "U0VMRUNUDQpTWVNfU0VDX0NMVkkuKg0KRlJPTQ0KU1lTX1NFQ19DTFZJDQpXSEVSRQ0KU1lTX1NFQ19DTFZJLklEQ0xQUl9fX1VJRCA9IEBJRENMUFINCkFORA0KU1lTX1NFQ19DTFZJLklET0JKQ19fX1VJRCA9IEBJRE9CSkM=";
                        }
                }

                /// <summary>
                /// These two ids carry the same kinds of ids as the IDCLPR_UID and IDOBJC_UID
                /// fields that CLVI stores. Each query instance owns its own parameters, and both
                /// start as DBNull.Value.
                /// </summary>
                [ParameterBinding("Id Privilegio della classe")]
                [PartNumber("WN0396QD")]
                public SqlParameter INPUT_IDCLPR = new SqlParameter("@IDCLPR", DBNull.Value)
                {
                        Direction = ParameterDirection.Input
                };

                [ParameterBinding("Id Oggetto della classe")]
                [PartNumber("WN1396QD")]
                public SqlParameter INPUT_IDOBJC = new SqlParameter("@IDOBJC", DBNull.Value)
                {
                        Direction = ParameterDirection.Input
                };
        }
}
