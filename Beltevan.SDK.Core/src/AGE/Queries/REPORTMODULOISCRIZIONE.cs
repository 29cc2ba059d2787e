/*
 * Declares a query that reads a single registration from MDL_AGE_APIS by its id and joins it to
 * its appointment. It returns flat, aliased columns for a registration form, together with a
 * banner value supplied by the caller and the text of the newest privacy notice. Only the two
 * SqlParameter fields feed the statement.
 */
namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Text;
	using Beltevan.SDK.Core.Platform.Data;


	/// <summary>
	///	Restituisce i dati di una determinata Iscrizione (con un solo partecipante, la persona iscritta) e dell'Appuntamento
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-REPORTMODULOISCRIZIONE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Restituisce i dati di una determinata Iscrizione e dell'Appuntamento")]
	public class REPORTMODULOISCRIZIONE : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {
        #region Implementation of QueryBase

        /// <summary>
        /// One row: the registration (its person is the participant), its company, the appointment with the banner
        /// passed in, and the text of the latest version of the privacy notice for compilers of the appointment type.
        /// </summary>
        public override string QueryText
        {
            // The statement is returned Base64-encoded from its UTF-8 bytes, not as plain SQL.
            get
            {
                // The inner join returns no row when the registration's appointment is missing.
                // The left join to the appointment type keeps the row even without a type, and in
                // that case the privacy subquery finds no match and yields NULL. TOP (1) with
                // VERSIONE_ING descending picks the highest version number, for example version 3
                // over versions 1 and 2.
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(@"SELECT
  MDL_AGE_APIS.ID_______RGD AS ISCRIZIONE_ID,
  MDL_AGE_APIS.TIPOPART_TXC AS ISCRIZIONE_TIPO_PARTECIPAZIONE,
  MDL_AGE_APIS.NOTE_____TXX AS ISCRIZIONE_NOTE,
  MDL_AGE_APIS.COGNOME__COG AS PARTECIPANTE_COGNOME,
  MDL_AGE_APIS.NOME_____NOM AS PARTECIPANTE_NOME,
  MDL_AGE_APIS.EMAIL____EML AS PARTECIPANTE_EMAIL,
  MDL_AGE_APIS.TELEFONO_TEL AS PARTECIPANTE_TELEFONO,
  MDL_AGE_APIS.FAX______FAX AS PARTECIPANTE_FAX,
  MDL_AGE_APIS.AZIENDA__DNM AS ISCRIZIONE_AZIENDA_DENOMINAZIONE,
  MDL_AGE_APIS.AZINDIR__IND AS ISCRIZIONE_AZIENDA_INDIRIZZO,
  MDL_AGE_APIS.AZCAP____CAP AS ISCRIZIONE_AZIENDA_CAP,
  MDL_AGE_APIS.CITTA____CIT AS ISCRIZIONE_AZIENDA_CITTA,
  MDL_AGE_APIS.AZTELEF__TEL AS ISCRIZIONE_AZIENDA_TELEFONO,
  MDL_AGE_APIS.AZFAX____FAX AS ISCRIZIONE_AZIENDA_FAX,
  MDL_AGE_APIS.FATINTES_TXG AS ISCRIZIONE_FATTURA_INTESTATARIO,
  MDL_AGE_APIS.FATINDIR_IND AS ISCRIZIONE_FATTURA_INDIRIZZO,
  MDL_AGE_APIS.FATCAP___CAP AS ISCRIZIONE_FATTURA_CAP,
  MDL_AGE_APIS.FATCITTA_CIT AS ISCRIZIONE_FATTURA_CITTA,
  MDL_AGE_APIS.FATPIVA__IVA AS ISCRIZIONE_FATTURA_PARTITA_IVA,
  MDL_AGE_APIS.FATCODFS_CFS AS ISCRIZIONE_FATTURA_CODICE_FISCALE,
  MDL_AGE_APPU.TITOLO___TXG AS APPUNTAMENTO_TITOLO,
  MDL_AGE_APPU.SOTTOTIT_TXX AS APPUNTAMENTO_SOTTOTITOLO,
  MDL_AGE_APPU.DATAINIZ_DTC AS APPUNTAMENTO_DATA_INIZIO,
  MDL_AGE_APPU.DATAFINE_DTC AS APPUNTAMENTO_DATA_FINE,
  MDL_AGE_APPU.INDIRIZZ_TXG AS APPUNTAMENTO_INDIRIZZO,
  MDL_AGE_APPU.CITTA____CIT AS APPUNTAMENTO_CITTA,
  @APPUNTAMENTO_BANNER AS APPUNTAMENTO_BANNER,
  (SELECT TOP (1) MDL_PRI_INFV.TESTO____TXX
     FROM MDL_PRI_INFV
     WHERE MDL_PRI_INFV.IDINFO___UID = MDL_AGE_TPAP.IDINFO___UID
     ORDER BY MDL_PRI_INFV.VERSIONE_ING DESC) AS TESTO_ULTIMA_VERSIONE_INFORMATIVA_PRIVACY
FROM
  MDL_AGE_APIS
  INNER JOIN MDL_AGE_APPU ON MDL_AGE_APIS.IDAPPUNT_UID = MDL_AGE_APPU.ID_______RGD
  LEFT OUTER JOIN MDL_AGE_TPAP ON MDL_AGE_APPU.IDTIPOAP_UID = MDL_AGE_TPAP.ID_______RGD
WHERE
  MDL_AGE_APIS.ID_______RGD = @ID_ISCRIZIONE"));
            }
        }

        #endregion

        #region Input and Output Parameters
        /// <summary>
        /// This is the only filter, the id of the registration; left at DBNull, the equality is
        /// unknown and no row is returned. The banner parameter below is never looked up, and its
        /// value is echoed back as APPUNTAMENTO_BANNER.
        /// </summary>
        [PartNumber("QN3426AD")]
        [ParameterBinding("Id Iscrizione")]
        public  SqlParameter INPUT_ID_ISCRIZIONE = new SqlParameter("@ID_ISCRIZIONE", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        ///	Array di Bytes del file del banner
        /// </summary>
        [PartNumber("QN4426AD")]
        [ParameterBinding("Array di Bytes del file del banner")]
        public  SqlParameter INPUT_APPUNTAMENTO_BANNER = new SqlParameter("@APPUNTAMENTO_BANNER", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion
    }
}
