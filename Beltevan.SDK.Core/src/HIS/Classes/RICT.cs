/*
 * Holds ticket data for a PREN: a number of up to 50 characters, a one-character type and an
 * optional requesting MEDI. GetSummary shows the ticket number as the record's label.
 * UIGetListaTipi gives the UI the fixed pairs of type code and caption that TIPO_TXC is meant to
 * take.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;

using Beltevan.SDK.Core.Modules.HIS.Classes;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    /// <summary>
    /// Dati del Ticket riguardante l’invio al MMG, per ogni prenotazione
    /// </summary>
	[TableBinding("ERP_HIS_RICT", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-RICT")]
	public class RICT : BoundEntity
    {
        #region Dati



        /// <summary>
		/// Id Prenotazione
		/// </summary>
		[FieldBinding("IDPREN___UID", null, false, false, "Id Prenotazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(PREN))]
		[PartNumber("EN5396FD")]
		public string IDPREN_UID;

        /// <summary>
		/// Id medico cui allegare la copia del ticket
		/// </summary>
		[FieldBinding("IDMEDIRC_UID", null, true, true, "Id Medico Richiedente")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(MEDI))]
		[PartNumber("CN4396GD")]
		public string IDMEDIRC_UID;

        /// <summary>
		/// Numero Ticket
		/// </summary>
		[FieldBinding("NUMERO___TXC", null, true, true, "Numero")]
		[FieldRuleString(0, 50, null, true, null)]
		[PartNumber("EN4396FD")]
		public string NUMERO_TXC;

        /// <summary>
		/// Tipo di ticket: S se del SSN, P se di un erogatore privato.
		/// </summary>
		[FieldBinding("TIPO_____TXC", null, true, true, "Tipo")]
		[FieldRuleString(1, 1, null, true, null)]
		[PartNumber("GN7396FD")]
		public string TIPO_TXC;


        #endregion



        /// <summary>
        /// Needs no database access: theSqlTransaction is not used, and the label is just the
        /// stored number.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {

                // Copied as it stands, so an unset number yields a null summary with a true
                // result.
                theSummaryText = NUMERO_TXC;

                theErrorMessage = null;
                return true;
            }
            catch (Exception vException)
            {
                theErrorMessage = new ErrorMessage(vException);
                theSummaryText = null;
                return false;
            }
        }

        #region Comportamento Gestionale
        /// <summary>
        /// Ignores theCustomData and theParentKeys and builds the same two-item list on every call.
        /// The keys "S" and "P" are single characters, matching the 1-to-1 length rule on TIPO_TXC.
        /// </summary>
        public bool UIGetListaTipi(
            object theCustomData,
            SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaTipi,
            out object theDefaultValue,
            out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // No default is offered, so this method does not preselect either type.
                theDefaultValue = null;
                theListaTipi = new List<KeyValuePair<object, string>>();
                // Key first, caption second: the key is the value to store in TIPO_TXC, and the
                // caption is what the list shows.
                theListaTipi.Add(new KeyValuePair<object, string>("S", "Servizio Sanitario Nazionale"));
                theListaTipi.Add(new KeyValuePair<object, string>("P", "Privato"));
                return true;
            }
            catch (Exception vException)
            {
                // On failure both outputs are cleared to null, so a caller must check the bool
                // before reading them.
                theErrorMessage = new ErrorMessage(vException);
                theListaTipi = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion
    }
}
