using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.SEC.Classes;


namespace Beltevan.SDK.Core.Modules.WKS.Classes
{
    /// <summary>
    /// SDK Beltevan - Modulo Gestione Chiamate - Classe TEUS - Team Elemento User Security.
    /// </summary>
    [TableBinding("ERP_WKS_TEUS", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-WKS-TEUS")]
    public class TEUS : BoundEntity
    {
        /// <summary>
        /// Identificativo di riferimento al team.
        /// </summary>
        [FieldBinding("IDTEAM___UID", null, false, false, "Id Team")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TEAM))]
        [PartNumber("HN1396CD")]
        public string IDTEAM_UID;

        /// <summary>
        /// Identificativo dell'utente da mettere in relazione al team.
        /// </summary>
        [FieldBinding("IDUSER___UID", null, false, true, "Id User Security")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(USER))]
        [PartNumber("HN2396CD")]
        public string IDUSER_UID;

        /// <summary>
        /// Indicazione del ruolo occupato all'interno del team.
        /// </summary>
        [FieldBinding("RUOLO____TXC", null, true, true, "Ruolo")]
        [FieldRuleString(4, 4, null, true, null)]
        [PartNumber("HN3396CD")]
        public string RUOLO_TXC;

        /// <summary>
        /// Metodo per ottenere la lista dei ruoli disponibili per l'utente all'interno del team.
        /// </summary>
        /// <param name="theCustomData">Eventuali dati in input (non utilizzati).</param>
        /// <param name="theParentKeys">Chiavi del contesto corrente utilizzabili in input.</param>
        /// <param name="theListaRuoli">Lista delle chiavi-valori disponibili.</param>
        /// <param name="theDefaultValue">Chiave di default da presentare.</param>
        /// <param name="theErrorMessage">Eventuale errore restituito in output.</param>
        /// <returns>True se l'operazione ha successo, false altrimenti.</returns>
        public bool UIGetListaRuoli(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaRuoli, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaRuoli = new List<KeyValuePair<object, string>>();
                // The keys are four characters long, matching the fixed 4..4 length rule on
                // RUOLO_TXC. theDefaultValue stays null, so no role is preselected.
                theListaRuoli.Add(new KeyValuePair<object, string>("COMP", "Operatore"));
                theListaRuoli.Add(new KeyValuePair<object, string>("MNGR", "Manager"));
                theListaRuoli.Add(new KeyValuePair<object, string>("COOR", "Coordinatore"));
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaRuoli = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Metodo per verificare se l'utente sia un supervisore.
        /// </summary>
        /// <param name="theUserIsSupervisor">True qualora l'utente attivo sia un supervisore.</param>
        /// <param name="theErrorMessage">Eventuale errore restituito in output.</param>
        /// <returns>True se l'operazione ha successo, false altrimenti.</returns>
        public bool GetUserIsSupervisor(out bool theUserIsSupervisor, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable userSupervisor = new DataTable();
                List<SqlParameter> parameters = new List<SqlParameter>();
                // All three role checks work on the user of the active session, not on the fields
                // of this record; the instance is used only to reach the method.
                parameters.Add(new SqlParameter("@ID_USER", SESS.ActiveSession.IDUSER_UID));
                if (!SqlServerDriver.ReadCustomTable("WKS_GETUSERISSUPERVISOR", parameters, null, out userSupervisor, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The procedure is expected to return one row with a boolean first column. An
                // empty result or a non-boolean value throws and comes back as false along with an
                // error message.
                theUserIsSupervisor = (bool)userSupervisor.Rows[0][0];
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theUserIsSupervisor = false;
                return false;
            }
        }

        /// <summary>
        /// Metodo per verificare se l'utente sia un manager del team attivo.
        /// </summary>
        /// <param name="theUserIsManager">True qualora l'utente attivo sia manager del team attivo.</param>
        /// <param name="theErrorMessage">Eventuale errore restituito in output.</param>
        /// <returns>True se l'operazione ha successo, false altrimenti.</returns>
        public bool GetUserIsManagerActiveTeam(out bool theUserIsManager, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable userSupervisor = new DataTable();
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@ID_USER", SESS.ActiveSession.IDUSER_UID));
                if (!SqlServerDriver.ReadCustomTable("WKS_GETUSERISMANAGERACTIVETEAM", parameters, null, out userSupervisor, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theUserIsManager = (bool)userSupervisor.Rows[0][0];
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theUserIsManager = false;
                return false;
            }
        }

        /// <summary>
        /// Metodo per verificare se l'utente sia un operatore del team attivo.
        /// </summary>
        /// <param name="theUserIsComponent">True qualora l'utente attivo sia operatore del team attivo.</param>
        /// <param name="theErrorMessage">Eventuale errore restituito in output.</param>
        /// <returns>True se l'operazione ha successo, false altrimenti.</returns>
        public bool GetUserIsComponentActiveTeam(out bool theUserIsComponent, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable userSupervisor = new DataTable();
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@ID_USER", SESS.ActiveSession.IDUSER_UID));
                if (!SqlServerDriver.ReadCustomTable("WKS_GETUSERISCOMPONENTACTIVETEAM", parameters, null, out userSupervisor, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theUserIsComponent = (bool)userSupervisor.Rows[0][0];
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theUserIsComponent = false;
                return false;
            }
        }
    }
}
