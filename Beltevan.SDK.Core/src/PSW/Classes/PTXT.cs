/*
 * Stores the localized name and description of a project (PROJ) for one CMS culture, and blocks a
 * second text for the same project in the same culture. OnAfterValidate reads the project and
 * loads all its PTXT rows inside the caller's transaction. It then compares culture UIDs without
 * regard to case and calls the base validation only when no other row matches. Read failures and
 * exceptions come back as false plus an ErrorMessage.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_PTXT")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-PTXT")]
    public class PTXT : BoundEntity
    {
        [FieldBinding("IDCULTUR_UID", null, false, true, "Id Culture CMS")]
        [PartNumber("SN6376HD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CULT))]
        public string IDCULTUR_UID;

        [FieldBinding("IDPROJ___UID", null, false, false, "Id Progetto")]
        [PartNumber("SN7376HD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PROJ))]
        public string IDPROJ_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [PartNumber("SN5376HD")]
        [FieldRuleString("TXG", true, null)]
        public string NOME_TXG;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [PartNumber("SN4376HD")]
        [FieldRuleString("TXX", false, null)]
        public string DESCRIZ_TXX;
        protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Controllo se c'è già un titolo in quella lingua per il Progetto
                PROJ theProj = new PROJ();
                theProj.ID_RGD = this.IDPROJ_UID;
                // A project that cannot be read ends validation with its read error.
                if (!theProj.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                PTXT thePTXT = new PTXT();
                DataTable theDataTable = new DataTable();
                // The result includes this record's stored row on update; the check below skips it.
                if (!thePTXT.Read(new BoundEntity.ParentReference(theProj, "IDPROJ___UID"), theDataTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow singleRow in theDataTable.Rows)
                {
                    PTXT theSinglePTXT = new PTXT();
                    theSinglePTXT.LoadFromDataRow(singleRow);

                    // The record's own stored row is not a duplicate of itself.
                    if (!string.IsNullOrEmpty(this.ID_RGD) && string.Equals(theSinglePTXT.ID_RGD, this.ID_RGD, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // Lowercasing both UIDs makes cultures that differ only in letter case
                    // collide. For example, a stored "AB-CD" and an incoming "ab-cd" count as the
                    // same language and reject the save.
                    if (theSinglePTXT.IDCULTUR_UID.ToLower() == this.IDCULTUR_UID.ToLower())
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare/aggiornare un nuovo Titolo per il Progetto perché ne esiste già uno nella stessa lingua.");
                        return false;
                    }
                }

                return base.OnAfterValidate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }
    }
}
