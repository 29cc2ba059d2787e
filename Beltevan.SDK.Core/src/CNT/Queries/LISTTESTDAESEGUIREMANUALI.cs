using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-LISTTESTDAESEGUIREMANUALI]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-LISTTESTDAESEGUIREMANUALI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Elenco dei Test da eseguire manualmente sugli asset del Cliente")]
    public class LISTTESTDAESEGUIREMANUALI : SqlQueryBase
    {
        /// <summary>
        /// The tests of the test plans linked (MDL_ASS_PNDS) to the active devices of customer @ID_CLIENTE_CONTABIL, one row per test and device (ID_TEST, ID_DISPOSITIVO) and, when a system or component filter is given, per matching active system or component of the device (ID_SISTEMA_COMPONENTE, otherwise NULL). A filter left DBNull matches every value.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes("WITH DISP_TEST AS (SELECT MDL_ASS_TEST.ID_______RGD AS ID_TEST, MDL_ASS_DISP.ID_______RGD AS ID_DISPOSITIVO " +
                    "FROM MDL_ASS_DISP " +
                    "INNER JOIN MDL_ASS_SITO ON MDL_ASS_SITO.ID_______RGD = MDL_ASS_DISP.SITOID___UID " +
                    "INNER JOIN MDL_ASS_AREA ON MDL_ASS_AREA.ID_______RGD = MDL_ASS_SITO.IDAREA___UID " +
                    "INNER JOIN MDL_ASS_PRTD ON MDL_ASS_PRTD.ID_______RGD = MDL_ASS_DISP.IDPRTD___UID " +
                    "INNER JOIN MDL_ASS_PNDS ON MDL_ASS_PNDS.IDDISPOS_UID = MDL_ASS_DISP.ID_______RGD " +
                    "INNER JOIN MDL_ASS_TEST ON MDL_ASS_TEST.IDPNTEST_UID = MDL_ASS_PNDS.IDPNTEST_UID " +
                    "WHERE MDL_ASS_AREA.IDCLICNT_UID = @ID_CLIENTE_CONTABIL " +
                    "AND MDL_ASS_DISP.ATTIVO___SNG = 1 " +
                    "AND (@ID_AREA IS NULL OR MDL_ASS_AREA.ID_______RGD = @ID_AREA) " +
                    "AND (@ID_SITO IS NULL OR MDL_ASS_SITO.ID_______RGD = @ID_SITO) " +
                    "AND (@ID_TIPO_DISPOSITIVO IS NULL OR MDL_ASS_PRTD.IDTPDS___UID = @ID_TIPO_DISPOSITIVO) " +
                    "AND (@ID_PRODOTT_TIPO_DISP IS NULL OR MDL_ASS_DISP.IDPRTD___UID = @ID_PRODOTT_TIPO_DISP) " +
                    "AND (@ID_DISPOSITIVO IS NULL OR MDL_ASS_DISP.ID_______RGD = @ID_DISPOSITIVO)) " +
                    "SELECT DISP_TEST.ID_TEST, DISP_TEST.ID_DISPOSITIVO, NULL AS ID_SISTEMA_COMPONENTE FROM DISP_TEST " +
                    "WHERE (@ID_TIPO_SISTEMA IS NULL AND @ID_PRODOTT_TIPO_SIST IS NULL AND @ID_SISTEMA IS NULL) AND (@ID_TIPO_COMPONENTE IS NULL AND @ID_PRODOTT_TIPO_COMP IS NULL AND @ID_COMPONENTE IS NULL) " +
                    "UNION ALL " +
                    "SELECT DISP_TEST.ID_TEST, DISP_TEST.ID_DISPOSITIVO, MDL_ASS_SIST.ID_______RGD AS ID_SISTEMA_COMPONENTE FROM DISP_TEST " +
                    "INNER JOIN MDL_ASS_SIST ON MDL_ASS_SIST.DISPOSID_UID = DISP_TEST.ID_DISPOSITIVO " +
                    "INNER JOIN MDL_ASS_PRTS ON MDL_ASS_PRTS.ID_______RGD = MDL_ASS_SIST.IDPRTS___UID " +
                    "WHERE MDL_ASS_SIST.ATTIVO___SNG = 1 AND NOT (@ID_TIPO_SISTEMA IS NULL AND @ID_PRODOTT_TIPO_SIST IS NULL AND @ID_SISTEMA IS NULL) AND (@ID_TIPO_COMPONENTE IS NULL AND @ID_PRODOTT_TIPO_COMP IS NULL AND @ID_COMPONENTE IS NULL) " +
                    "AND (@ID_TIPO_SISTEMA IS NULL OR MDL_ASS_PRTS.IDTPSM___UID = @ID_TIPO_SISTEMA) " +
                    "AND (@ID_PRODOTT_TIPO_SIST IS NULL OR MDL_ASS_SIST.IDPRTS___UID = @ID_PRODOTT_TIPO_SIST) " +
                    "AND (@ID_SISTEMA IS NULL OR MDL_ASS_SIST.ID_______RGD = @ID_SISTEMA) " +
                    "UNION ALL " +
                    "SELECT DISP_TEST.ID_TEST, DISP_TEST.ID_DISPOSITIVO, MDL_ASS_COMP.ID_______RGD AS ID_SISTEMA_COMPONENTE FROM DISP_TEST " +
                    "INNER JOIN MDL_ASS_COMP ON MDL_ASS_COMP.DISPID___UID = DISP_TEST.ID_DISPOSITIVO " +
                    "INNER JOIN MDL_ASS_PRTC ON MDL_ASS_PRTC.ID_______RGD = MDL_ASS_COMP.IDPRTC___UID " +
                    "WHERE MDL_ASS_COMP.ATTIVO___SNG = 1 AND NOT (@ID_TIPO_COMPONENTE IS NULL AND @ID_PRODOTT_TIPO_COMP IS NULL AND @ID_COMPONENTE IS NULL) " +
                    "AND (@ID_TIPO_COMPONENTE IS NULL OR MDL_ASS_PRTC.IDTPCM___UID = @ID_TIPO_COMPONENTE) " +
                    "AND (@ID_PRODOTT_TIPO_COMP IS NULL OR MDL_ASS_COMP.IDPRTC___UID = @ID_PRODOTT_TIPO_COMP) " +
                    "AND (@ID_COMPONENTE IS NULL OR MDL_ASS_COMP.ID_______RGD = @ID_COMPONENTE)"));
            }
        }

        /// <summary>
        /// Id Cliente CNT; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Cliente CNT")]
        [PartNumber("QB1017CN")]
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Area; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Area")]
        [PartNumber("QB1018CN")]
        public SqlParameter INPUT_ID_AREA = new SqlParameter("@ID_AREA", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Sito; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Sito")]
        [PartNumber("QB1022CN")]
        public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Tipo Dispositivo; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Tipo Dispositivo")]
        [PartNumber("QB1023CN")]
        public SqlParameter INPUT_ID_TIPO_DISPOSITIVO = new SqlParameter("@ID_TIPO_DISPOSITIVO", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Prodotto del Tipo di Dispositivo; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Prodotto del Tipo di Dispositivo")]
        [PartNumber("QB1024CN")]
        public SqlParameter INPUT_ID_PRODOTT_TIPO_DISP = new SqlParameter("@ID_PRODOTT_TIPO_DISP", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Dispositivo; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Dispositivo")]
        [PartNumber("QB1025CN")]
        public SqlParameter INPUT_ID_DISPOSITIVO = new SqlParameter("@ID_DISPOSITIVO", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Tipo Sistema; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Tipo Sistema")]
        [PartNumber("QB1026CN")]
        public SqlParameter INPUT_ID_TIPO_SISTEMA = new SqlParameter("@ID_TIPO_SISTEMA", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Prodotto del Tipo di Sistema; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Prodotto del Tipo di Sistema")]
        [PartNumber("QB1027CN")]
        public SqlParameter INPUT_ID_PRODOTT_TIPO_SIST = new SqlParameter("@ID_PRODOTT_TIPO_SIST", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Sistema; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Sistema")]
        [PartNumber("QB1028CN")]
        public SqlParameter INPUT_ID_SISTEMA = new SqlParameter("@ID_SISTEMA", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Tipo Componente; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Tipo Componente")]
        [PartNumber("QB1029CN")]
        public SqlParameter INPUT_ID_TIPO_COMPONENTE = new SqlParameter("@ID_TIPO_COMPONENTE", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Prodotto del Tipo di Componente; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Prodotto del Tipo di Componente")]
        [PartNumber("QB1030CN")]
        public SqlParameter INPUT_ID_PRODOTT_TIPO_COMP = new SqlParameter("@ID_PRODOTT_TIPO_COMP", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Componente; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Componente")]
        [PartNumber("QB1031CN")]
        public SqlParameter INPUT_ID_COMPONENTE = new SqlParameter("@ID_COMPONENTE", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
