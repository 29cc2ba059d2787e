/*
 * Defines a query that selects appointments from MDL_AGE_APPU through a chain of optional filters,
 * numbers the rows that pass with ROW_NUMBER in a chosen order, and keeps one page of them by that
 * number. The public SqlParameter fields each start as DBNull and feed the named placeholders of
 * the statement, so a caller sets the filters it needs plus the switches that the statement
 * compares with 0.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// Pagina di Appuntamenti in agenda ricercati tramite parametri specifici (APPU.FindEventi; the count is
    /// FINDEVENTICOUNT, the programmes FINDEVENTIPROGRAMMI). Kept in the AGE folder, whose caller it serves.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-FINDEVENTI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli Appuntamenti in agenda in base ai parametri in entrata")]
    public class FINDEVENTI : SqlQueryBase
    {
        /// <summary>
        /// Every column of MDL_AGE_APPU (rows load into APPU) plus ROWNUMBER. Calendar, type and tag are matched by
        /// name, as in APPU's portal list; a NULL filter is not applied. The start and end dates bound the start of
        /// the appointment when their switches are set. FIRST is the 1-based row the page starts at; a PAGE of
        /// NULL or 0 returns every row.
        /// </summary>
        public override string QueryText
        {
            // The statement is returned Base64-encoded from its UTF-8 bytes rather than as plain
            // SQL, so the value of QueryText is not directly runnable text.
            get
            {
                // The inner join drops appointments with no matching calendar, while the left
                // joins keep those without a type or tag; when @TIPO or @TAG is set, such rows
                // have a NULL name and fail the match. ID_______RGD closes the sort so ROWNUMBER
                // is stable between calls, and each CASE key yields NULL when its switch is not 1,
                // which leaves the order to the plain start date.
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(@"SELECT PAGED.*
FROM (
  SELECT
    MDL_AGE_APPU.*,
    ROW_NUMBER() OVER (ORDER BY
      CASE WHEN @ORDERTAG = 1 THEN MDL_AGE_TAGG.NOME_____TXG END,
      CASE WHEN @ORDERDESC = 1 THEN MDL_AGE_APPU.DATAINIZ_DTC END DESC,
      MDL_AGE_APPU.DATAINIZ_DTC,
      MDL_AGE_APPU.ID_______RGD) AS ROWNUMBER
  FROM
    MDL_AGE_APPU
    INNER JOIN MDL_AGE_CALE ON MDL_AGE_APPU.IDCALEND_UID = MDL_AGE_CALE.ID_______RGD
    LEFT OUTER JOIN MDL_AGE_TPAP ON MDL_AGE_APPU.IDTIPOAP_UID = MDL_AGE_TPAP.ID_______RGD
    LEFT OUTER JOIN MDL_AGE_TAGG ON MDL_AGE_APPU.IDTAG____UID = MDL_AGE_TAGG.ID_______RGD
  WHERE
    (@CALENDARIO IS NULL OR MDL_AGE_CALE.NOME_____TXG = @CALENDARIO)
    AND (@TIPO IS NULL OR MDL_AGE_TPAP.NOME_____TXG = @TIPO)
    AND (@TAG IS NULL OR MDL_AGE_TAGG.NOME_____TXG = @TAG)
    AND (@RISERVATO IS NULL OR MDL_AGE_APPU.RISERVAT_SNG = @RISERVATO)
    AND (@SOLOPUBBLICATO IS NULL OR @SOLOPUBBLICATO = 0 OR MDL_AGE_APPU.PUBBSITO_SNG = 1)
    AND (@ANNO IS NULL OR YEAR(MDL_AGE_APPU.DATAINIZ_DTC) = @ANNO)
    AND (@VALUTADATAINIZIO = 0 OR MDL_AGE_APPU.DATAINIZ_DTC >= @INIZIO)
    AND (@VALUTADATAFINE = 0 OR MDL_AGE_APPU.DATAINIZ_DTC <= @FINE)
    AND (@ATTI = 0 OR EXISTS (SELECT 1 FROM SYS_DMS_FPTR
                              WHERE SYS_DMS_FPTR.IDENTITY_UID = MDL_AGE_APPU.ID_______RGD
                              AND (SYS_DMS_FPTR.RUOLO____TXC = 'ATAP' OR SYS_DMS_FPTR.RUOLO____TXC = 'ATPA')))
    AND (@PROGRAMMI = 0 OR EXISTS (SELECT 1 FROM MDL_AGE_PROG
                                   WHERE MDL_AGE_PROG.IDAPPUNT_UID = MDL_AGE_APPU.ID_______RGD))
) AS PAGED
WHERE
  @PAGE IS NULL OR @PAGE <= 0 OR PAGED.ROWNUMBER BETWEEN @FIRST AND @FIRST + @PAGE - 1
ORDER BY
  PAGED.ROWNUMBER"));
            }
        }

        #region INPUT
        [ParameterBinding("Calendario")]
        [PartNumber("QN5426AD")]
        public SqlParameter INPUT_CALENDARIO = new SqlParameter("@CALENDARIO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Tipo")]
        [PartNumber("QN6426AD")]
        public SqlParameter INPUT_TIPO = new SqlParameter("@TIPO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Tag")]
        [PartNumber("QN7426AD")]
        public SqlParameter INPUT_TAG = new SqlParameter("@TAG", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Riservato")]
        [PartNumber("QN8426AD")]
        public SqlParameter INPUT_RISERVATO = new SqlParameter("@RISERVATO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Solo con Atti")]
        [PartNumber("QN9426AD")]
        public SqlParameter INPUT_ATTI = new SqlParameter("@ATTI", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// NULL or 0 leaves publication unfiltered; any other value keeps only rows whose
        /// PUBBSITO_SNG is 1.
        /// </summary>
        [ParameterBinding("Solo Pubblicato")]
        [PartNumber("QN0436AD")]
        public SqlParameter INPUT_SOLOPUBBLICATO = new SqlParameter("@SOLOPUBBLICATO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Anno")]
        [PartNumber("QN1436AD")]
        public SqlParameter INPUT_ANNO = new SqlParameter("@ANNO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Data inizio")]
        [PartNumber("QN2436AD")]
        public SqlParameter INPUT_INIZIO = new SqlParameter("@INIZIO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Data fine")]
        [PartNumber("QN3436AD")]
        public SqlParameter INPUT_FINE = new SqlParameter("@FINE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// When PAGE is positive, FIRST must be set, because a NULL bound makes BETWEEN unknown and
        /// no row is returned. For example, FIRST 21 and PAGE 10 return ROWNUMBER 21 through 30.
        /// </summary>
        [ParameterBinding("Primo Appuntamento")]
        [PartNumber("QN4436AD")]
        public SqlParameter INPUT_FIRST = new SqlParameter("@FIRST", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Numero di appuntamenti")]
        [PartNumber("QN5436AD")]
        public SqlParameter INPUT_PAGE = new SqlParameter("@PAGE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("booleano Order Desc")]
        [PartNumber("QN6436AD")]
        public SqlParameter INPUT_ORDERDESC = new SqlParameter("@ORDERDESC", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// A value of 1 sorts by tag name before the date; appointments without a tag have a NULL
        /// name and come first in ascending order.
        /// </summary>
        [ParameterBinding("booleano Ordina per Tag")]
        [PartNumber("QN7436AD")]
        public SqlParameter INPUT_ORDERTAG = new SqlParameter("@ORDERTAG", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("filtro booleano per i Programmi")]
        [PartNumber("QN8436AD")]
        public SqlParameter INPUT_PROGRAMMI = new SqlParameter("@PROGRAMMI", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Valuta data inizio")]
        [PartNumber("QN9436AD")]
        public SqlParameter INPUT_VALUTADATAINIZIO = new SqlParameter("@VALUTADATAINIZIO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [ParameterBinding("Valuta data di fine")]
        [PartNumber("QN0446AD")]
        public SqlParameter INPUT_VALUTADATAFINE = new SqlParameter("@VALUTADATAFINE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        #endregion
    }
}
