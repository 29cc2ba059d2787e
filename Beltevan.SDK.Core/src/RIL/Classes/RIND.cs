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
    /// Questa classe rappresenta un indicatore associato a un report.
    /// </summary>
    [TableBinding("MDL_RIL_RIND")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-RIND")]
    public class RIND : BoundEntity
    {
        /// <summary>
        /// The UniqueIdentifier of the related REPO.
        /// </summary>
        [FieldBinding("IDREPO___UID", null, false, false, "Id Report del Questionario")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(REPO))]
        [PartNumber("EN9376ID")]
        public String IDREPO_UID;

        /// <summary>
        /// The UniqueIdentifier of the related SPDS.
        /// </summary>
        [FieldBinding("IDSPDS___UID", null, true, true, "Id Specifica Descrittiva")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(SPDS))]
        [PartNumber("FN4376ID")]
        public String IDSPDS_UID;

        /// <summary>
        /// The old datatype(TXC) of the related database table record
        /// </summary>
        [FieldBinding("TIPO_____TXC", null, true, true, "Tipo")]
        [FieldRuleString(0, 10, null, true)]
        [PartNumber("FN0376ID")]
        public String TIPO_TXC;

        /// <summary>
        /// The old datatype(TXX) of the related database table record
        /// </summary>
        [FieldBinding("TXTSQL___TXX", null, true, true, "Testo SQL")]
        [FieldRuleString("TXX", false)]
        [PartNumber("FN1376ID")]
        public String TXTSQL_TXX;

        /// <summary>
        /// The old datatype(TXX) of the related database table record
        /// </summary>
        [FieldBinding("PARSQL___TXX", null, true, true, "Parametri SQL")]
        [FieldRuleString("TXX", false)]
        [PartNumber("WN1376JD")]
        public String PARSQL_TXX;

        /// <summary>
        /// The old datatype(TXG) of the related database table record
        /// </summary>
        [FieldBinding("FORMATO__TXG", null, true, true, "Formato")]
        [FieldRuleString("TXG", false)]
        [PartNumber("FN2376ID")]
        public String FORMATO_TXG;

        /// <summary>
        /// The old datatype(TXG) of the related database table record
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("FN3376ID")]
        public String NOME_TXG;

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
            // Only 'DIRETTO' and 'FORMULA' get a display label, and any other TIPO_TXC yields just
            // the name. These are masculine forms, unlike RCON's 'DIRETTA', so the two types'
            // codes are not interchangeable.
            try
            {
                theSummaryText = NOME_TXG;

                string i_TmpNameTIPO_TXC = ""; switch (TIPO_TXC) { case "DIRETTO": i_TmpNameTIPO_TXC = "Diretto"; break; case "FORMULA": i_TmpNameTIPO_TXC = "Formula"; break; }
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
            try
            {
                // Indicator validation is the same as in OnBeforeUpdate and must be kept in step
                // with it. Unlike RCON, there is no SPDS read and no value-compatibility check.
                theErrorMessage = null;

                // A 'DIRETTO' indicator must name a field, and its SQL text is dropped so that
                // only one data source is saved.
                if (TIPO_TXC == "DIRETTO")
                {
                    if (IDSPDS_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Indicatore è 'Diretto' occorre obbligatoriamente indicare il Campo di riferimento.");
                        return false;
                    }
                    TXTSQL_TXX = null;
                }
                else if (TIPO_TXC == "FORMULA")
                {
                    if (TXTSQL_TXX == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Indicatore è 'Formula' occorre obbligatoriamente indicare il Testo SQL di riferimento.");
                        return false;
                    }
                    IDSPDS_UID = null;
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
            // Update validation mirrors OnBeforeCreate; the same type rules and cleared fields
            // apply, and both must stay identical.
            try
            {
                theErrorMessage = null;

                if (TIPO_TXC == "DIRETTO")
                {
                    if (IDSPDS_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Indicatore è 'Diretto' occorre obbligatoriamente indicare il Campo di riferimento.");
                        return false;
                    }
                    TXTSQL_TXX = null;
                }
                else if (TIPO_TXC == "FORMULA")
                {
                    if (TXTSQL_TXX == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Indicatore è 'Formula' occorre obbligatoriamente indicare il Testo SQL di riferimento.");
                        return false;
                    }
                    IDSPDS_UID = null;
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
            // Child RRIN rows that point to this indicator through IDRIND___UID are deleted within
            // the transaction before the base delete runs.
            try
            {
                RRIN i_RRIN = new RRIN();
                if (!i_RRIN.Delete(theSqlTransaction, new ParentReference(this, "IDRIND___UID"), out theErrorMessage))
                {
                    // Throwing sends the child-delete error to the catch, which wraps it as a new
                    // ErrorMessage.
                    throw new ErrorMessageException(theErrorMessage);
                }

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

                // These codes must match the masculine 'DIRETTO' and 'FORMULA' tested in
                // validation and in GetSummary. No default is set, so theDefaultValue is always
                // null.
                theListaTipi = new List<KeyValuePair<object, string>>();
                //Diretto
                theListaTipi.Add(new KeyValuePair<object, string>("DIRETTO", "Diretto"));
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
