/*
 * Holds a production line of a producer, with an optional code and a name. Its summary text shows
 * the name, with the code and " - " in front only when the code is not null. For example, "L1" and
 * "Main" give "L1 - Main", and a null code gives just "Main".
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Platform;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Classe Linea di Produzione
    /// </summary>
    /// <remarks>Questa classe è la rappresentazione dei dati strutturali per l'entità Linea di Produzione.</remarks>
    [TableBinding("MDL_COM_PLIN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-PLIN")]
    public class PLIN : BoundEntity
    {
        /// <summary>
        /// Id Produttore 
        /// </summary>
        [FieldBinding("IDPRDR___UID", null, false, true, "Id Produttore")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PRDR))]
        [PartNumber("ZN7376LD")]
        public string IDPRDR_UID;

        /// <summary>
        /// Codice        
        /// </summary>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("ZN8376LD")]
        public string CODICE_TXC;

        /// <summary>
        /// Nome        
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("ZN9376LD")]
        public string NOME_TXG;

        /// <summary>
        /// Reads nothing from the database, so the transaction argument plays no part. Any
        /// exception yields false, with theSummaryText null.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.NOME_TXG;
                // Only null skips the prefix. An empty string is not null, so an empty code still
                // gives " - Main".
                if (this.CODICE_TXC != null)
                    theSummaryText = this.CODICE_TXC + " - " + theSummaryText;

                theErrorMessage = null;
                return true;
            }
            catch (Exception x)
            {
                // Both out parameters are assigned here, since C# requires them on every return
                // path.
                theErrorMessage = new ErrorMessage(x);
                theSummaryText = null;
                return false;
            }
        }
    }
}
