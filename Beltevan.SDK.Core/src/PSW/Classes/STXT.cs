/*
 * A name for a KSTA state in one CMS culture, bound to MDL_PSW_STXT. Before both create and
 * update, it reads the parent KSTA, loads every STXT row under that state into a DataTable, and
 * rejects the write if another row has the same culture id, ignoring case. The base hook runs only
 * once that check passes, so each state keeps one name per culture through these two paths.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_STXT")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-STXT")]
    public class STXT : BoundEntity
    {
        [FieldBinding("IDCMSCUL_UID", null, false, true, "Id Culture CMS")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CULT))]
        [PartNumber("ON7376BD")]
        public string IDCMSCUL_UID;

        [FieldBinding("IDKSTA___UID", null,false, false, "Id Stato del Knowledge Base")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(KSTA))]
        [PartNumber("ON5376BD")]
        public string IDKSTA_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("ON6376BD")]
        public string NOME_TXG;

        /// <summary>
        /// If the parent read fails, the method returns false directly with the read's message
        /// instead of going through the catch.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                KSTA theParent= new KSTA();
                theParent.ID_RGD = IDKSTA_UID;
                if (!theParent.Read(theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }

                STXT myTXT= new STXT();
                DataTable theTable = new DataTable();

                // The parent reference names the padded column IDKSTA___UID, not the field
                // IDKSTA_UID, to select this state's rows.
                if (!myTXT.Read(new ParentReference(theParent, "IDKSTA___UID"), theTable, theSqlTransaction,
                    out theErrorMessage))
                {
                    return false;
                }

                foreach (DataRow row in theTable.Rows)
                {
                    STXT theSTXT= new STXT();
                    theSTXT.LoadFromDataRow(row);
                    // Both ids go through ToLower, so ids that differ only in case count as the
                    // same culture; a null IDCMSCUL_UID on a row or on this entity throws, and the
                    // catch turns it into false.
                    if (theSTXT.IDCMSCUL_UID.ToLower() == IDCMSCUL_UID.ToLower())
                    {
                        theErrorMessage= new ErrorMessage("ATTENZIONE! Non è possibile creare un nuovo Nome per lo Stato perché ne esiste già uno nella stessa lingua.");
                        return false;
                    }
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                KSTA theParent = new KSTA();
                theParent.ID_RGD = IDKSTA_UID;
                if (!theParent.Read(theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }

                STXT myTXT = new STXT();
                DataTable theTable = new DataTable();

                if (!myTXT.Read(new ParentReference(theParent, "IDKSTA___UID"), theTable, theSqlTransaction,
                    out theErrorMessage))
                {
                    return false;
                }

                foreach (DataRow row in theTable.Rows)
                {
                    myTXT = new STXT();
                    myTXT.LoadFromDataRow(row);
                    // On update, the row being edited is also in the table, so rows with this
                    // entity's own ID_RGD are skipped; without that check, every update would
                    // clash with itself.
                    if (myTXT.ID_RGD.ToLower() != ID_RGD.ToLower()&&myTXT.IDCMSCUL_UID.ToLower() == IDCMSCUL_UID.ToLower())
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile aggiornare il nuovo Nome per lo Stato perché ne esiste già uno nella stessa lingua.");
                        return false;
                    }
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }
    }
}
