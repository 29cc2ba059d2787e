using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using D360V4.Core;
using Taldaro.Logger.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    /// <summary>
    /// Questa classe rappresenta una condizione associata a un report.
    /// </summary>
    [TableBinding("MDL_RIL_RCON")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-RCON")]
    public class RCON : BoundEntity
    {
        /// <summary>
        /// The UniqueIdentifier of the related REPO.
        /// </summary>
        [FieldBinding("IDREPO___UID", null, false, false, "Id Report")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(REPO))]
        [PartNumber("EN0376ID")]
        public String IDREPO_UID;

        /// <summary>
        /// The UniqueIdentifier of the related SPDS.
        /// </summary>
        [FieldBinding("IDSPDS___UID", null, true, true, "Id Specifica Descrittiva")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(SPDS))]
        [PartNumber("EN1376ID")]
        public String IDSPDS_UID;

        /// <summary>
        /// The old datatype(TXC) of the related database table record
        /// </summary>
        [FieldBinding("TIPO_____TXC", null, true, true, "Tipo")]
        [FieldRuleString(0, 10, null, true)]
        [PartNumber("DN5376ID")]
        public String TIPO_TXC;

        /// <summary>
        /// The old datatype(TXG) of the related database table record
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("DN6376ID")]
        public String NOME_TXG;

        /// <summary>
        /// The old datatype(TXX) of the related database table record
        /// </summary>
        [FieldBinding("TXTSQL___TXX", null, true, true, "Testo SQL")]
        [FieldRuleString("TXX", false)]
        [PartNumber("DN7376ID")]
        public String TXTSQL_TXX;

        /// <summary>
        /// The old datatype(TXX) of the related database table record
        /// </summary>
        [FieldBinding("PARSQL___TXX", null, true, true, "Parametri SQL")]
        [FieldRuleString("TXX", false)]
        [PartNumber("WN2376JD")]
        public String PARSQL_TXX;

        /// <summary>
        /// The old datatype(TXX) of the related database table record
        /// </summary>
        [FieldBinding("VALTESTO_TXX", null, true, true, "Valore Testuale della Condizione")]
        [FieldRuleString("TXX", false)]
        [PartNumber("EN2376ID")]
        public String VALTESTO_TXX;

        /// <summary>
        /// The old datatype(SNG) of the related database table record
        /// </summary>
        [FieldBinding("VALBOOL__SNG", null, true, true, "Valore Booleano della Condizione")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("EN3376ID")]
        public Boolean VALBOOL_SNG;

        /// <summary>
        /// The new datatype(NMC) of the related database table record
        /// </summary>
        [FieldBinding("VALMINNM_NMC", null, true, true, "Valore Numerico Minimo della Condizione")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0.000000)]
        [PartNumber("EN4376ID")]
        public Decimal VALMINNM_NMC = 0.000000M;

        /// <summary>
        /// The new datatype(NMC) of the related database table record
        /// </summary>
        [FieldBinding("VALMAXNM_NMC", null, true, true, "Valore Numerico Massimo della Condizione")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0.000000)]
        [PartNumber("EN5376ID")]
        public Decimal VALMAXNM_NMC = 0.000000M;

        /// <summary>
        /// The old datatype(SNG) of the related database table record
        /// </summary>
        [FieldBinding("VALNOPRE_SNG", null, true, true, "Valore Non Presente")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("HN2376ID")]
        public Boolean VALNOPRE_SNG;

        /// <summary>
        /// The old datatype(SNG) of the related database table record
        /// </summary>
        [FieldBinding("VALNOAPP_SNG", null, true, true, "Valore Non Applicabile")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("HN3376ID")]
        public Boolean VALNOAPP_SNG;

        /// <summary>
        /// The old datatype(SNG) of the related database table record
        /// </summary>
        [FieldBinding("VALNODIS_SNG", null, true, true, "Valore Non Disponibile")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("HN4376ID")]
        public Boolean VALNODIS_SNG;

        /// <summary>
        /// The old datatype(SNG) of the related database table record
        /// </summary>
        [FieldBinding("VALVALUT_SNG", null, true, true, "Valore da Valutare")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("HN5376ID")]
        public Boolean VALVALUT_SNG;

        /// <summary>
        /// The new datatype(SNG) of the related database table record
        /// </summary>
        [FieldBinding("VALPRES__SNG", null, true, true, "Valore Presente")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("VN9376JD")]
        public Boolean VALPRES_SNG;

        /// <summary>
        /// The new datatype(SNG) of the related database table record
        /// </summary>
        [FieldBinding("VALMAGZE_SNG", null, true, true, "Valore Maggiore di Zero")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("WN0376JD")]
        public Boolean VALMAGZE_SNG;

        #region Subordinate class methods
        //Autogeneration Begin
        /// <summary>
        /// Verifica se vi sono subordinazioni o collegamenti ad altri records in altre tabelle. Se si, restituisce un testo che descrive l'oggetto.
        /// </summary>
        /// <param name="theSqlTransaction">La transazione SQL da usare per l'accesso al database.</param>
        /// <param name="theSummaryText">Il testo di riepilogo da restituire se l'oggetto è ancora in uso.</param>
        /// <param name="theErrorMessage">Un attributo contenente un messaggio di errore, se l'operazione non è eseguita correttamente.</param>
        /// <returns>Un valore Boolean che indica se l'operazione è stata eseguita con successo.</returns>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            // Any exception thrown while building the summary is caught below, so the caller only
            // ever gets false with an ErrorMessage and a null summary, never an exception.
            try
            {
                // The summary starts from the name alone; when NOME_TXG is null and the type is
                // recognised, string concatenation treats null as empty, so the result is just the
                // type suffix.
                theSummaryText = NOME_TXG;

                // Only the two codes also offered by UIGetListaTipi are mapped to a display label;
                // any other TIPO_TXC, including null, leaves the label empty so no type suffix is
                // added. For example, NOME_TXG "Età" with TIPO_TXC "FORMULA" gives "Età (Tipo:
                // 'Formula')".
                string i_TmpNameTIPO_TXC = ""; switch (TIPO_TXC) { case "DIRETTA": i_TmpNameTIPO_TXC = "Diretta"; break; case "FORMULA": i_TmpNameTIPO_TXC = "Formula"; break; }
                if (i_TmpNameTIPO_TXC != "")
                {
                    theSummaryText += " (Tipo: '" + i_TmpNameTIPO_TXC + "')";
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                theSummaryText = null;
                return false;
            }
        }

        //Autogeneration End

        //Autogeneration Begin
        /// <summary>
        /// Metodo da sovrascrivere (richiamato quando l'oggetto è sul punto di essere creato).
        /// </summary>
        /// <param name="theSqlTransaction">La transazione SQL da usare per l'accesso al database.</param>
        /// <param name="theErrorMessage">Un attributo contenente un messaggio di errore, se l'operazione non è eseguita correttamente.</param>
        /// <returns>Un valore Boolean che indica se l'operazione è stata eseguita con successo.</returns>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Create validation. Keep it identical to OnBeforeUpdate, because both paths must
            // enforce the same rules; a change made in only one of them lets a record be saved
            // through the other path with values the first would reject.
            try
            {
                theErrorMessage = null;

                // A 'DIRETTA' condition reads a field, so it must reference an SPDS. Its SQL text
                // is cleared so that a saved record never carries both a field and a formula.
                if(TIPO_TXC == "DIRETTA")
                {
                    if(IDSPDS_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Condizione è 'Diretta' occorre obbligatoriamente indicare il Campo di riferimento.");
                        return false;
                    }                    
                    TXTSQL_TXX = null;
                }
                else if (TIPO_TXC == "FORMULA")
                {
                    if (TXTSQL_TXX == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Condizione è 'Formula' occorre obbligatoriamente indicare il Testo SQL di riferimento.");
                        return false;
                    }
                    IDSPDS_UID = null;
                }

                // This runs only after the block above has guaranteed IDSPDS_UID is not null, so
                // the Read below always has a key to look up.
                if (TIPO_TXC == "DIRETTA")
                {
                    SPDS i_SPDS = new SPDS();
                    i_SPDS.ID_RGD = IDSPDS_UID;
                    // The SPDS is read without theSqlTransaction. A failed read leaves its own
                    // ErrorMessage in theErrorMessage, and that message is returned unchanged.
                    if (!i_SPDS.Read(out theErrorMessage))
                    {
                        return false;
                    }
                    // Value compatibility is checked only when VALVALUT_SNG is set. With it unset,
                    // the numeric, boolean and text values are saved without any check against the
                    // field's input type.
                    if (VALVALUT_SNG)
                    {
                        // For a text field, min and max must both stay at their 0 default and
                        // both VALMAGZE_SNG and VALBOOL_SNG must be false; only the text value is
                        // left unchecked. Because zero counts as "unset", a genuine bound of 0
                        // cannot be told apart from no bound here.
                        if(i_SPDS.TIPO_ING == 1)       //1 - Testo
                        {
                            if(VALMINNM_NMC != 0.000000M || VALMAXNM_NMC != 0.000000M || VALMAGZE_SNG || VALBOOL_SNG)
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! Il 'Campo' selezionato non è compatibile con il 'Tipo di Confronto'.");
                                return false;
                            }
                        }
                        else if(i_SPDS.TIPO_ING == 2 || i_SPDS.TIPO_ING == 3 || i_SPDS.TIPO_ING == 4)  //2 - Intero, 3 - Importo, 4 - Percentuale
                        {
                            if(VALBOOL_SNG || (VALTESTO_TXX != null))
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! Il 'Campo' selezionato non è compatibile con il 'Tipo di Confronto'.");
                                return false;
                            }
                        }
                        else if(i_SPDS.TIPO_ING == 5)  //5 - Si/No
                        {
                            if (VALMINNM_NMC != 0.000000M || VALMAXNM_NMC != 0.000000M || VALMAGZE_SNG || (VALTESTO_TXX != null))
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! Il 'Campo' selezionato non è compatibile con il 'Tipo di Confronto'.");
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

        //Autogeneration End

        //Autogeneration Begin
        /// <summary>
        /// Metodo da sovrascrivere (richiamato quando l'oggetto è sul punto di essere aggiornato).
        /// </summary>
        /// <param name="theSqlTransaction">La transazione SQL da usare per l'accesso al database.</param>
        /// <param name="theErrorMessage">Un attributo contenente un messaggio di errore, se l'operazione non è eseguita correttamente.</param>
        /// <returns>Un valore Boolean che indica se l'operazione è stata eseguita con successo.</returns>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Update validation, which mirrors OnBeforeCreate line for line; the notes there on
            // type rules, the cleared fields and the compatibility checks apply here too.
            try
            {
                theErrorMessage = null;

                if(TIPO_TXC == "DIRETTA")
                {
                    if(IDSPDS_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Condizione è 'Diretta' occorre obbligatoriamente indicare il Campo di riferimento.");
                        return false;
                    }                    
                    // Clearing the SQL text on update also removes a formula left over from a
                    // record that was switched from 'FORMULA' to 'DIRETTA'.
                    TXTSQL_TXX = null;
                }
                else if (TIPO_TXC == "FORMULA")
                {
                    if (TXTSQL_TXX == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Condizione è 'Formula' occorre obbligatoriamente indicare il Testo SQL di riferimento.");
                        return false;
                    }
                    // Clearing the field link on update likewise removes a field left over from a
                    // record that was switched to 'FORMULA'.
                    IDSPDS_UID = null;
                }

                if (TIPO_TXC == "DIRETTA")
                {
                    SPDS i_SPDS = new SPDS();
                    i_SPDS.ID_RGD = IDSPDS_UID;
                    // As in the create path, the SPDS read does not use theSqlTransaction; on
                    // failure its ErrorMessage is returned as is.
                    if (!i_SPDS.Read(out theErrorMessage))
                    {
                        return false;
                    }
                    // These compatibility rules must stay the same as those in OnBeforeCreate.
                    if (VALVALUT_SNG)
                    {
                        if(i_SPDS.TIPO_ING == 1)       //1 - Testo
                        {
                            if(VALMINNM_NMC != 0.000000M || VALMAXNM_NMC != 0.000000M || VALMAGZE_SNG || VALBOOL_SNG)
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! Il 'Campo' selezionato non è compatibile con il 'Tipo di Confronto'.");
                                return false;
                            }
                        }
                        else if(i_SPDS.TIPO_ING == 2 || i_SPDS.TIPO_ING == 3 || i_SPDS.TIPO_ING == 4)  //2 - Intero, 3 - Importo, 4 - Percentuale
                        {
                            if(VALBOOL_SNG || (VALTESTO_TXX != null))
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! Il 'Campo' selezionato non è compatibile con il 'Tipo di Confronto'.");
                                return false;
                            }
                        }
                        else if(i_SPDS.TIPO_ING == 5)  //5 - Si/No
                        {
                            if (VALMINNM_NMC != 0.000000M || VALMAXNM_NMC != 0.000000M || VALMAGZE_SNG || (VALTESTO_TXX != null))
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! Il 'Campo' selezionato non è compatibile con il 'Tipo di Confronto'.");
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

        //Autogeneration End

        //Autogeneration Begin
        /// <summary>
        /// Metodo da sovrascrivere (richiamato quando l'oggetto è sul punto di essere cancellato).
        /// </summary>
        /// <param name="theSqlTransaction">La transazione SQL da usare per l'accesso al database.</param>
        /// <param name="theCausal">La causale di cancellazione.</param>
        /// <param name="theErrorMessage">Un attributo contenente un messaggio di errore, se l'operazione non è eseguita correttamente.</param>
        /// <returns>Un valore Boolean che indica se l'operazione è stata eseguita con successo.</returns>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, String theCausal, out ErrorMessage theErrorMessage)
        {
            // Child RRCO rows that point to this condition through IDRCON___UID are deleted first,
            // inside the same transaction, and only then does the base delete run.
            try
            {
                RRCO i_RRCO = new RRCO();
                if (!i_RRCO.Delete(theSqlTransaction, new ParentReference(this, "IDRCON___UID"), out theErrorMessage))
                {
                    // Throwing sends the child-delete error to the catch below, where it is
                    // wrapped as a new ErrorMessage(E) instead of being returned unchanged.
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The base OnBeforeDelete is called only after the RRCO rows have been removed.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

        //Autogeneration End

        #endregion

        #region UI Utility methods
        //Autogeneration Begin

        /// <summary>
        /// Metodo per leggere la lista dei tipi ammessi.
        /// </summary>
        /// <param name="theCustomData">Dati aggiuntivi, così come restituiti dal form.</param>
        /// <param name="theParentKeys">Le chiavi dell'oggetto padre.</param>
        /// <param name="theListaTipi">La lista dei tipi ammessi.</param>
        /// <param name="theDefaultValue">Il valore predefinito.</param>
        /// <param name="theErrorMessage">L'errore occorso.</param>
        /// <returns>Risultato booleano che indica se l'operazione è andata a buon fine o meno.</returns>
        public Boolean UIGetListaTipi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                // The codes offered here must match the strings tested in the validation methods
                // and mapped in GetSummary. No default is set, so theDefaultValue is always null.
                theListaTipi = new List<KeyValuePair<object, string>>();
                //Diretta
                theListaTipi.Add(new KeyValuePair<object, string>("DIRETTA", "Diretta"));
                //Formula
                theListaTipi.Add(new KeyValuePair<object, string>("FORMULA", "Formula"));

                return true;
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                theListaTipi = null;
                theDefaultValue = null;
                return false;
            }
        }

        //Autogeneration End
        #endregion
    }
}
