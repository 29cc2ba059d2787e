/*
 * Entity holding a name and a free text, attached through IDSERV_UID to a SERV parent; it adds no
 * behaviour beyond what BoundEntity provides.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
    [TableBinding("ERP_LET_DEST", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-LET-DEST")]
    public class DEST : BoundEntity
    {
        /// <summary>
        /// Carries the parent SERV's identifier; ParentBinding ties this field to that type.
        /// </summary>
        [FieldBinding("IDSERV___UID", null, true, true, "Id Servizio")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(SERV))]
        [PartNumber("ON7396FD")]
        public string IDSERV_UID;
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("ON5396FD")]
        public string NOME_TXG;
        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false)]
        [PartNumber("ON6396FD")]
        public string TESTO_TXX;

    }
}
