/*
 * Stores a resource type with a class, code, name and description. Its only logic is
 * OnBeforeDelete, which removes the TRCN contact links that reference this type before the type
 * itself is deleted, within the caller's transaction.
 */
using Taldaro.Licence.Core;
using Taldaro.Logger.Core;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding(CLS_TRIS.TABLE_NAME)]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-TRIS")]
    public class TRIS : BoundEntity
    {
        /// <summary>
        /// Parent resource class id.
        /// </summary>
        [FieldBinding("IDCRIS___UID", null, false, false, "Id Classe di Risorsa")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CRIS))]
        [PartNumber("KN5376GD")]
        public string IDCRIS_UID;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50)]
        [PartNumber("KN2376GD")]
        public string CODICE_TXC;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("KN4376GD")]
        public string NOME_TXG;

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("KN3376GD")]
        public string DESCRIZ_TXG;

        /// <summary>
        /// TRCN rows are matched through a parent reference on IDTRIS___UID. If that delete fails,
        /// the method returns false with its error; otherwise it returns true.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                TRCN theTRCN = new TRCN();
                if (!theTRCN.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, CLS_TRIS.IDTRIS___UID), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }
    }
}
