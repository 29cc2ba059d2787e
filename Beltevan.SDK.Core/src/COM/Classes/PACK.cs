/*
 * Holds a pack's code, name and description, and builds its summary text as the code and name
 * joined by " - ". For example, "P01" and "Base" give "P01 - Base". A null part becomes empty
 * under C# string concatenation, so a missing code gives " - Base".
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Platform;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Classe Pacchetto
    /// </summary>
    /// <remarks>Questa classe è la rappresentazione dei dati strutturali per l'entità Pacchetto.</remarks>
    [TableBinding("MDL_COM_PACK",false,true,false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-PACK")]
    public class PACK : BoundEntity
    {  
        /// <summary>
        /// Descrizione
		/// </summary>
        [FieldBinding("DESCRIZ__TXX",null,true,true, "Descrizione")]
        [FieldRuleString("TXX",false)]
        [PartNumber("FN8376MD")]
        public string DESCRIZ_TXX;
        
        /// <summary>
        /// Codice
 		/// </summary>
        [FieldBinding("CODICE___TXC",null,true,true, "Codice")]
        [FieldRuleString(0,50,null,true,null)]
        [PartNumber("FN9376MD")]
        public string CODICE_TXC;
        
        /// <summary>
        /// Nome
		/// </summary>
        [FieldBinding("NOME_____TXG",null,true,true, "Nome")]
        [FieldRuleString("TXG",true)]
        [PartNumber("HN8376MD")]
        public string NOME_TXG;

        /// <summary>
        /// Never reads the database, so the transaction argument is unused. Errors come back as
        /// false, with theSummaryText null.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try 
            {
                theSummaryText = this.CODICE_TXC + " - " + this.NOME_TXG;

                theErrorMessage = null;
                return true;
            }
            catch (Exception x)
            {
                // On failure both outputs are set, because out parameters must be assigned on
                // every return path.
                theErrorMessage = new ErrorMessage(x);
                theSummaryText = null;
                return false;
            }
        }
    }
}
