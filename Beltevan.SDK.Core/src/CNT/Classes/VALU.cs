/*
 * Bound entity for table MDL_CNT_VALU that describes a currency by name, three-character code,
 * active flag and the countries where it is used. GetIdValutaEuro runs the GETRECORDVALUTAEURO
 * query. It succeeds only when the query returns exactly one row, and it hands back that row's id.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [Platform.Data.TableBinding("MDL_CNT_VALU", false, true)]
    [Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-CNT-VALU")]
    public class VALU : Platform.Data.BoundEntity
    {
        [Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [Platform.Data.FieldRuleString("TXG", true, null)]
        [Platform.Data.PartNumber("NN6396BD")]
        public string NOME_TXG;

        [Platform.Data.FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [Platform.Data.FieldRuleString(3, 3, null, false, null)]
        [Platform.Data.PartNumber("NN7396BD")]
        public string CODICE_TXC;

        [Platform.Data.FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [Platform.Data.FieldRuleBoolean("SNG", false)]
        [Platform.Data.PartNumber("NN8396BD")]
        public bool ATTIVA_SNG;

        [Platform.Data.FieldBinding("PAESIUSO_TXX", null, true, true, "Paesi in cui è in uso la valuta")]
        [Platform.Data.FieldRuleString("TXX", false, null)]
        [Platform.Data.PartNumber("NN9396BD")]
        public string PAESIUSO_TXX;

        /// <summary>
        /// Reads no instance fields, so any VALU object can call it. The query is run through the
        /// overload that takes no transaction.
        /// </summary>
        public bool GetIdValutaEuro(out string theId, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {                
                theId = null;

                DataTable theResult = null;
                if (!Platform.Data.SqlServerDriver.ReadCustomTable(new Queries.GETRECORDVALUTAEURO(), out theResult, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                // Zero rows and several rows are both failures, each with its own message, so
                // theId stays null unless exactly one row is returned.
                if (theResult.Rows.Count == 0)
                {
                    theErrorMessage = new Platform.ErrorMessage("Tra le Valute esistenti nel database non ne è stata trovata nessuna con codice 'EUR' oppure con nome 'Euro'.");
                    return false;
                }

                if (theResult.Rows.Count > 1)
                {
                    theErrorMessage = new Platform.ErrorMessage("Tra le Valute esistenti nel database ne sono state trovate più di una con codice 'EUR' oppure con nome 'Euro'.");
                    return false;
                }

                // The id is taken from column ID_______RGD of the single row and converted with
                // ToString.
                theId = theResult.Rows[0]["ID_______RGD"].ToString();                
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                theId = null;
                return false;
            }
        }
    }
}
