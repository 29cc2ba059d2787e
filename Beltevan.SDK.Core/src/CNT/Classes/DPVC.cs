using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    ///<summary>
    ///	Riferimento alla tabella «MDL_CNT_DPVC».
    ///	Descrizione tabella: Rapporto Altri Oneri Voci di Costo.
    ///</summary>
    [TableBinding("MDL_CNT_DPVC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-DPVC")]
    public class DPVC : BoundEntity
    {
        /* CAMPO CHIAVE DELLA TABELLA PARENT */

        /// <summary>
        ///Rappresenta il campo chiave della tabella Parent. Nome fisico: «IDDPON___UID».
        //Tipo: String.
        //Obbligatorietà: Si.
        //Lunghezza: 32.
        //Descrizione: Id Rapporto Altri Oneri.
        /// </summary>
        [FieldBinding("IDDPON___UID", null, false, false, "Id Rapporto Altri Oneri")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(DPON))]
        [PartNumber("NN0376LD")]
        public string IDDPON_UID;

        /* CAMPI RELATIVI AI RIFERIMENTI ESTERNI DELLA TABELLA */

        /// <summary>
        /// Rappresenta un campo riferimento verso altra tabella. Nome fisico: «IDCVOC___UID». Tipo: String.
        //Obbligatorietà: No. Lunghezza: 32. Descrizione: Id Voce di Costo.
        //Tabella di riferimento: «MDL_CNT_CVOC». Campo chiave della tabella di riferimento: «ID_RGD».
        /// </summary>
        [FieldBinding("IDCVOC___UID", null, false, true, "Id Voce di Costo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CVOC))]
        [PartNumber("NN2376LD")]
        public string IDCVOC_UID;

        /* CAMPI RELATIVI AI CAMPI DI DATI DELLA TABELLA */

        /// <summary>
        /// Rappresenta un campo di dati della tabella. Nome fisico: «PERCENT__ALI». Tipo: Double. Obbligatorietà: No.
        //Descrizione: Percentuale. Valore di default: 0.000000.
        /// </summary>
        [FieldBinding("PERCENT__ALI", null, true, true, "Percentuale")]
        [FieldRuleNumeric("ALI", 0.000000d)]
        [PartNumber("MN8376LD")]
        public decimal PERCENT_ALI = 0.000000M;

        /// <summary>
        /// Rappresenta un campo di dati della tabella. Nome fisico: «IMPORTO__IMP». Tipo: Double. Obbligatorietà:
        //No. Descrizione: Importo. Valore di default: 0.000000.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP", 0.000000d)]
        [PartNumber("MN9376LD")]
        public decimal IMPORTO_IMP = 0.000000M;

        /// <summary>
        /// Rejects the row unless its percentage plus those of every other row under the same DPON
        /// stays within 100. Returns false with the error message instead of throwing, including
        /// for exceptions caught below.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // A single value over 100 is rejected at once, before any database read.
                if (this.PERCENT_ALI > 100.0M)
                {
                    theErrorMessage = new ErrorMessage("Il campo 'Percentuale' non può essere maggiore di 100.");
                    return false;
                }

                //
                // Leggo la tabella parent.
                //

                DPON theDPON = new DPON();
                theDPON.ID_RGD = this.IDDPON_UID;
                // The parent is read only to build the reference for loading its child rows; a
                // failed read ends in the catch and returns false.
                if (!theDPON.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                DataTable theDataTable = new DataTable();
                DPVC theDPVC = new DPVC();

                // Loads every DPVC already stored under the same parent. The row being created is
                // not stored yet, so it is not in this table.
                if (!theDPVC.Read(new BoundEntity.ParentReference(theDPON, "IDDPON___UID"), theDataTable, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Starts from the new row's own share so the loop only has to add the stored
                // siblings.
                decimal totPercentAli = this.PERCENT_ALI;

                foreach (DataRow dr in theDataTable.Rows)
                {
                    theDPVC = new DPVC();
                    theDPVC.LoadFromDataRow(dr);

                    totPercentAli += theDPVC.PERCENT_ALI;
                }

                // Example: stored siblings at 60 and 30 plus a new 20 give 110, so the message
                // reports an excess of 10.
                if (totPercentAli > 100.0M)
                {
                    string s = (totPercentAli - 100.0M).ToString();
                    theErrorMessage = new ErrorMessage("Il campo 'Percentuale' eccede di " + s + " il valore Totale previsto.");
                    return false;
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Same 100 percent rule as on create, but the stored copy of this row is already in the
        /// sibling table and must not be counted twice.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (this.PERCENT_ALI > 100.0M)
                {
                    theErrorMessage = new ErrorMessage("Il campo 'Percentuale' non può essere maggiore di 100.");
                    return false;
                }

                //
                // Leggo la tabella parent.
                //

                DPON theDPON = new DPON();
                theDPON.ID_RGD = this.IDDPON_UID;
                if (!theDPON.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                DataTable theDataTable = new DataTable();
                DPVC theDPVC = new DPVC();

                if (!theDPVC.Read(new BoundEntity.ParentReference(theDPON, "IDDPON___UID"), theDataTable, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Starts from the edited value, not the stored one, so the check applies to what
                // is about to be saved.
                decimal totPercentAli = this.PERCENT_ALI;

                foreach (DataRow dr in theDataTable.Rows)
                {
                    theDPVC = new DPVC();
                    theDPVC.LoadFromDataRow(dr);

                    // Skips the stored copy of this row. IDs are compared case-insensitively, so a
                    // stored ID that differs only in letter case still counts as this row.
                    // Example: stored 40 edited to 50 with one sibling at 55 gives 105, not 145.
                    if (theDPVC.ID_RGD.ToLower() != this.ID_RGD.ToLower())
                    {
                        totPercentAli += theDPVC.PERCENT_ALI;
                    }
                }

                // The reported excess is the total minus 100, as on create.
                if (totPercentAli > 100.0M)
                {
                    string s = (totPercentAli - 100.0M).ToString();
                    theErrorMessage = new ErrorMessage("Il campo 'Percentuale' eccede di " + s + " il valore Totale previsto.");
                    return false;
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
