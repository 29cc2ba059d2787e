using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    ///<summary>
    ///	Riferimento alla tabella «MDL_CNT_FACI».
    ///	Descrizione tabella: Codici IVA.
    ///</summary>
    [TableBinding("MDL_CNT_FACI")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FACI")]
    public class FACI : BoundEntity
    {
        /* CAMPI RELATIVI AI CAMPI DI DATI DELLA TABELLA */

        /// <summary>
        /// Rappresenta un campo di dati della tabella. Nome fisico: «ALIQIVA__ALI». Tipo: Double. Obbligatorietà:
        //Si. Descrizione: Aliquota IVA. Valore di default: 0.000000.
        /// </summary>
        [FieldBinding("ALIQIVA__ALI", null, true, true, "Aliquota IVA")]
        [FieldRuleNumeric("ALI", 0.000000d)]
        [PartNumber("RN7356YD")]
        public decimal ALIQIVA_ALI;


        /* ALTRI CAMPI DELLA TABELLA */
        //
        // Questi campi vanno ad aggiungersi a quelli ereditati dalla «BoundEntity».
        //

        /// <summary>
        /// Rappresenta un campo o un altro elemento (definibile in tempo di design) della tabella. Nome fisico:
        //«DTR». Tipo: DateTime. Obbligatorietà: No. Lunghezza: 8. Descrizione: Data Creazione Record.
        //Valore di default: «GETDATE()».
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0L)]
        [PartNumber("RN5356YD")]
        public DateTime? REGDATA_DTR = null;

        /// <summary>
        /// Rappresenta un campo o un altro elemento (definibile in tempo di design) della tabella. Nome fisico:
        //«TXG». Tipo: String. Obbligatorietà: No. Lunghezza: 10. Descrizione: Codice IVA.
        /// </summary>
        [FieldBinding("CODIVA___TXG", null, false, true, "Codice IVA")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("RN6356YD")]
        public string CODIVA_TXG = null;

        /// <summary>
        /// Rappresenta un campo o un altro elemento (definibile in tempo di design) della tabella. Nome fisico:
        //«TXG». Tipo: String. Obbligatorietà: Si. Lunghezza: 100. Descrizione: Descrizione IVA.
        /// </summary>
        [FieldBinding("DECSRIVA_TXG", null, true, true, "Descrizione IVA")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("RN8356YD")]
        public string DECSRIVA_TXG = null;

        /* METODI PUBBLICHI PER VERIFICARE L'ALIQUOTA IVA E OTTENERE IL CODICE DOCUMENTO */

        /// <summary>
        /// Restituisce il codice documento IVA associato all'aliquota passata come parametro.
        /// Se viene rilevato un errore o non viene individuato alcun codice documento, questo metodo
        /// restituisce false e l'apposito messaggio d'errore tramite abuso dei parametri di output.
        /// </summary>
        public static bool GetCodiceIVAFromAliquota(SqlTransaction theSqlTransaction, decimal theAliquotaIVA,
            out string theCodiceIVA, out ErrorMessage theErrorMessage)
        {
            // Returns true both when a code is found and when none is; callers must test
            // theCodiceIVA for null. False means only that the query failed.
            try
            {
                theCodiceIVA = null;

                //
                // Creo una query e valorizzo il parametro di input con l'aliquota IVA.
                // Eseguo questa query ed ottengo come risultato un datatable.
                //

                GETCODICEIVAFROMALIQUOTA theGETCODICEIVAFROMALIQUOTA = new GETCODICEIVAFROMALIQUOTA();
                theGETCODICEIVAFROMALIQUOTA.INPUT_ALIQUOTA_IVA.Value = theAliquotaIVA;

                DataTable theResultDataTable = null;

                if (!SqlServerDriver.ReadCustomTable(theGETCODICEIVAFROMALIQUOTA, theSqlTransaction, out theResultDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Zero rows and more than one row both leave the code null, so an ambiguous rate
                // is treated as not found.
                if (theResultDataTable.Rows.Count == 1)
                {
                    theCodiceIVA = theResultDataTable.Rows[0]["CODIVA___TXG"].ToString();
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theCodiceIVA = null;
                return false;
            }
        }

        /// <summary>
        /// Carica nel FACI u.i. riferita a Codice IVA;
        /// </summary>
        public bool UIFromCodice(string theCodice, out FACI theFACI, out ErrorMessage theErrorMessage)
        {
            try
            {
                //
                // Cerco il record utilizzando gli attributi UI disponibili.
                //

                FACI theFACICurr = new FACI();

                //Leggendo la BE con una DataReference di base al suo interno recupero tutti i record della tabella.
                DataTable theDataTable = new DataTable();
                // Reads the whole table and filters in memory; no filtering is done by the
                // database query.
                if (!theFACICurr.Read(new BoundEntity.ParentReference(null, null), theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                //Esegue la ricerca nel datatable di tutti i record della tabella filtrando per la condizione espressa sotto. 
                //https://docs.microsoft.com/en-us/dotnet/api/system.data.datatable.select?view=net-5.0
                DataRow[] theDataRows = theDataTable.Select("CODIVA___TXG = '" + (theCodice ?? string.Empty).Replace("'", "''") + "'");

                // As with the rate lookup, zero or several matches give a null result while still
                // returning true.
                if (theDataRows.Length == 1)
                {
                    //
                    // Lo ottengo nel record Entity.
                    // 

                    theFACI = new FACI();
                    theFACI.LoadFromDataRow(theDataRows[0]);
                }
                else
                {
                    theFACI = null;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theFACI = null;
                return false;
            }
        }

        /// <summary>
        /// Carica nel FACI u.i. riferita a Aliquota IVA;
        /// </summary>
        public bool UIFromAliquota(decimal theAliquota, out FACI theFACI, out ErrorMessage theErrorMessage)
        {
            try
            {
                //
                // Cerco il record utilizzando gli attributi UI disponibili.
                //

                FACI theFACICurr = new FACI();

                //Leggendo la BE con una DataReference di base al suo interno recupero tutti i record della tabella.
                DataTable theDataTable = new DataTable();
                if (!theFACICurr.Read(new BoundEntity.ParentReference(null, null), theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                //Esegue la ricerca nel datatable di tutti i record della tabella filtrando per la condizione espressa sotto. 
                //https://docs.microsoft.com/en-us/dotnet/api/system.data.datatable.select?view=net-5.0
                DataRow[] theDataRows = theDataTable.Select("ALIQIVA__ALI = " + theAliquota.ToString().Replace(",", "."));

                // Two rows with the same rate give a null result, the same as no match.
                if (theDataRows.Length == 1)
                {
                    //
                    // Lo ottengo nel record Entity.
                    //

                    theFACI = new FACI();
                    theFACI.LoadFromDataRow(theDataRows[0]);
                }
                else
                {
                    theFACI = null;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theFACI = null;
                return false;
            }
        }

        /// <summary>
        /// Crea una KeyValue list corrispondente alla lista delle aliquote I.V.A.
        /// </summary>
        public static bool GetListaAliquoteIva(out List<KeyValuePair<object, string>> theListaAliquoteIva, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The list is created before the read so that, on success, callers get an empty
                // list rather than null when the table has no rows.
                theListaAliquoteIva = new List<KeyValuePair<object, string>>();

                FACI theFACICurr = new FACI();

                //
                // Leggo le aliquote.
                //

                DataTable theDataTable = new DataTable();

                if (!theFACICurr.Read(new BoundEntity.ParentReference(null, null), theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Distribuisco i risultati nelle diverse liste.
                //

                foreach (DataRow dr in theDataTable.Select("", "ALIQIVA__ALI ASC"))
                {
                    theFACICurr = new FACI();
                    theFACICurr.LoadFromDataRow(dr);

                    decimal theAliquota = theFACICurr.ALIQIVA_ALI;

                    // The key is the rate as a culture-formatted string, not the decimal, so
                    // consumers compare text. The value is the VAT code, which may be null.
                    theListaAliquoteIva.Add(new KeyValuePair<object, string>(theAliquota.ToString(), theFACICurr.CODIVA_TXG));
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);

                theListaAliquoteIva = null;

                return false;
            }
        }
    }
}
