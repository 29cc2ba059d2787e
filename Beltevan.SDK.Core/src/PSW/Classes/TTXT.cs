/*
 * Maps the MDL_PSW_TTXT table, where each row holds a name and a text for one KTIP parent in one
 * culture. The create and update hooks refuse to save a row if another row under the same KTIP
 * parent already has the same culture id. Both hooks follow the same path. They read the KTIP
 * parent, load every TTXT row under it and compare culture ids ignoring case. Only after that do
 * they hand over to the base hook. Update also skips the row being saved, so re-saving an
 * unchanged row is not seen as a clash.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_TTXT")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-TTXT")]
    public class TTXT : BoundEntity
    {
        /// <summary>
        /// Links the row to its KTIP parent. The duplicate check loads siblings through this
        /// column, named "IDKTIP___UID".
        /// </summary>
        [FieldBinding("IDKTIP___UID", null, false, false, "Id Tipo del Knowledge Base")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(KTIP))]
        [PartNumber("QN5376BD")]
        public string IDKTIP_UID;

        /// <summary>
        /// Both hooks compare this culture id with each sibling's, after calling ToLower on both.
        /// If either side is null, ToLower throws, and the catch turns that into a false result.
        /// </summary>
        [FieldBinding("IDCMSCUL_UID", null, false, true, "Id Culture CMS")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CULT))]
        [PartNumber("PN4376BD")]
        public string IDCMSCUL_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("PN2376BD")]
        public string NOME_TXG;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("WN7376BD")]
        public string TESTO_TXX;


        // === Metodi di Override ===

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                KTIP theKTIP = new KTIP();
                theKTIP.ID_RGD = IDKTIP_UID;
                // Reading the parent first means a missing or unreadable KTIP fails the create
                // with that read's error, before any sibling is loaded.
                if (!theKTIP.Read(theSqlTransaction, out theErrorMessage)) return false;             
                
                // Controllo univocità della lingua
                TTXT theTTXT = new TTXT();
                DataTable theDataTable = new DataTable();
                // Fills the table with every TTXT row whose IDKTIP___UID matches the parent. If
                // the table is empty, the loop never runs and the create goes on to the base hook.
                if (!theTTXT.Read(new ParentReference(theKTIP, "IDKTIP___UID"), theDataTable, theSqlTransaction, out theErrorMessage)) return false;

                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    theTTXT = new TTXT();
                    // Each row becomes its own TTXT, so its culture id can be read through the
                    // field bindings.
                    theTTXT.LoadFromDataRow(theDataRow);

                    // The case is folded before comparing. For example, a stored culture "AbC" and
                    // a new "abc" both become "abc", so they count as the same culture and the
                    // create is refused.
                    if (theTTXT.IDCMSCUL_UID.ToLower() == this.IDCMSCUL_UID.ToLower())
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare un nuovo Nome per il Tipo perché ne esiste già uno nella stessa lingua.");

                        return false;
                    }                  
                }
              
                // The base hook runs only when no sibling shares the culture, so its own checks
                // still apply after this one.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Any exception becomes the returned error, and false stops the create.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                KTIP theKTIP = new KTIP();
                theKTIP.ID_RGD = IDKTIP_UID;
                if (!theKTIP.Read(theSqlTransaction, out theErrorMessage)) return false;

                // Controllo univocità della lingua
                TTXT theTTXT = new TTXT();
                DataTable theDataTable = new DataTable();
                if (!theTTXT.Read(new ParentReference(theKTIP, "IDKTIP___UID"), theDataTable, theSqlTransaction, out theErrorMessage)) return false;

                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    theTTXT = new TTXT();
                    theTTXT.LoadFromDataRow(theDataRow);

                    // The ID_RGD test leaves out the row being updated. Without it, a row always
                    // matches its own culture and could never be saved. For example, row A kept at
                    // culture c1 passes. Row A changed to c2 fails if row B already has c2.
                    if (theTTXT.ID_RGD.ToLower() != this.ID_RGD.ToLower() && theTTXT.IDCMSCUL_UID.ToLower() == this.IDCMSCUL_UID.ToLower())
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile aggiornare il nuovo Nome per il Tipo perché ne esiste già uno nella stessa lingua.");

                        return false;
                    }
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
