/*
 * Binds SYS_DMS_ESCH, the extension definition that CSCH rows hang from, holding an active flag, a
 * name and a model number of at most 50 characters. Before one is created, OnBeforeCreate reads
 * ESCH rows and rejects the new row if any of them has the same MODELNUM_TXC, ignoring case.
 */
using System;
using System.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    // Classe di Binding per la tabella SYS_DMS_ESCH
    [Platform.Data.TableBinding("SYS_DMS_ESCH", false, true, false)]
    [Platform.Data.ModelNumber("MSTSYS-PRJ-ERP-DMS-ESCH")]
    public class ESCH : Platform.Data.BoundEntity
    {
        [Platform.Data.FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [Platform.Data.FieldRuleBoolean("SNG")]
        [Platform.Data.PartNumber("PN8396HD")]
        public Boolean ATTIVA_SNG;

        [Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [Platform.Data.FieldRuleString("TXG", true)]
        [Platform.Data.PartNumber("PN9396HD")]
        public string NOME_TXG;

        [Platform.Data.FieldBinding("MODELNUM_TXC", null, false, true, "Model Number")]
        [Platform.Data.FieldRuleString("TXC", 0, 50, null, false, null)]
        [Platform.Data.PartNumber("QN0396HD")]
        public string MODELNUM_TXC;

        protected override bool OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                var theESCH = new ESCH();
                var theDT = new DataTable();
                // The ParentReference is built from nulls because ESCH declares no parent binding;
                // each row read is then compared in turn.
                if (!theESCH.Read(new Platform.Data.BoundEntity.ParentReference(null, null), theDT, theSqlTransaction, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                foreach (DataRow theDR in theDT.Rows)
                {
                    var anotherESCH = new ESCH();
                    anotherESCH.LoadFromDataRow(theDR);

                    // A null model number on either side never counts as a duplicate, so several
                    // rows may leave it null. Non-null values match ignoring case: "MOD-A" and
                    // "mod-a" collide.
                    if (anotherESCH.MODELNUM_TXC != null && MODELNUM_TXC != null && anotherESCH.MODELNUM_TXC.ToUpper() == MODELNUM_TXC.ToUpper())
                    {
                        theErrorMessage = new Platform.ErrorMessage($"Attenzione! Esiste già un'Estensione Scheda configurata con lo stesso Model Number.");
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new Platform.ErrorMessage(ex);
                return false;
            }
        }
    }
}
