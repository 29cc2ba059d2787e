/*
 * Wraps a two-input SQL statement. The text is a constant property, and @IDENTITY_UID and
 * @CMPONOME_TXC are public SqlParameter fields that start as DBNull.Value with Input direction.
 * Callers set both Values before running it; either one left unset goes to the server as SQL NULL.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    /// <summary>
    /// Restituisce il numero di versioni precedenti in base a Entità e Campo
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-CONTAVERSIONIFPTRPRECEDENTI2")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce il numero di versioni precedenti in base a Entità e Campo")]
    public class CONTAVERSIONIFPTRPRECEDENTI2 : SqlQueryBase
    {
        /// <summary>
        /// Any parameter placeholder in this literal must match a field's ParameterName exactly,
        /// since SqlClient binds parameters by name.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQpDT1VOVCgxKQ0KRlJPTQ0KU1lTX0RNU19GUFRSDQpXSEVSRQ0KU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJREVOVElUWV9VSUQNCkFORA0KU1lTX0RNU19GUFRSLkNNUE9OT01FX1RYQyA9IEBDTVBPTk9NRV9UWEM=";


        /// <summary>
        /// Id Entità
        /// </summary>
        [PartNumber("LN7396OD")]
        [ParameterBinding("Id Entità")]
        public SqlParameter INPUT_IDENTITY_UID = new SqlParameter("@IDENTITY_UID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Nome del campo
        /// </summary>
        [PartNumber("LN8396OD")]
        [ParameterBinding("Nome del campo")]
        public SqlParameter INPUT_CMPONOME_TXC = new SqlParameter("@CMPONOME_TXC", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

    }
}
