/*
 * Entity with an active flag, a link to an FPTR record, a name and three text lines. Before a
 * create or an update it reads FIRM rows in the same transaction and refuses to go on when another
 * active record has the same name, compared case-insensitively; only then does it hand over to the
 * BoundEntity hooks. Any failure, including a read error, ends as false with an ErrorMessage.
 */
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
    [TableBinding("ERP_LET_FIRM", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-LET-FIRM")]
    public class FIRM : BoundEntity
    {
        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [FieldRuleBoolean("SNG", true)]
        [PartNumber("MN3396FD")]
        public bool ATTIVA_SNG = true;
        [FieldBinding("IDFPTR___UID", null, true, true, "Id FPTR del File")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("MN2396FD")]
        public string IDFPTR_UID;
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("MN4396FD")]
        public string NOME_TXG;
        [FieldBinding("TESTO1___TXG", null, true, true, "Testo riga 1")]
        [FieldRuleString("TXG", true)]
        [PartNumber("MN5396FD")]
        public string TESTO1_TXG;
        [FieldBinding("TESTO2___TXG", null, true, true, "Testo riga 2")]
        [FieldRuleString("TXG", false)]
        [PartNumber("MN6396FD")]
        public string TESTO2_TXG;
        [FieldBinding("TESTO3___TXG", null, true, true, "Testo riga 3")]
        [FieldRuleString("TXG", false)]
        [PartNumber("MN7396FD")]
        public string TESTO3_TXG;

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The uniqueness check runs only for an active record, and inactive stored rows
                // never block: a stored inactive "Rossi" does not stop a new active "ROSSI".
                if (ATTIVA_SNG)
                {
                    // Controllo se il nome sia già utilizzato
                    var firmTemp = new FIRM();
                    var dtTemp = new DataTable();

                    // Reads with a ParentReference of two nulls in the caller's transaction; if
                    // the read fails, its error message is returned as is.
                    if (!firmTemp.Read(new ParentReference(null, null), dtTemp, theSqlTransaction, out theErrorMessage))
                        return false;
                    foreach (DataRow row in dtTemp.Rows)
                    {
                        firmTemp = new FIRM();
                        firmTemp.LoadFromDataRow(row);
                        // Both names go through ToLower, so "Rossi" and "ROSSI" clash; a null
                        // NOME_TXG here or in a stored row throws, and the catch turns that into
                        // false.
                        if (firmTemp.ATTIVA_SNG && NOME_TXG.ToLower() == firmTemp.NOME_TXG.ToLower())
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Impossibile procedere in quanto esiste già un Estensore con questo Nome.");
                            return false;
                        }
                    }
                }

                // The base hook runs only when no clash was found.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (ATTIVA_SNG)
                {
                    // Controllo se il nome sia già utilizzato
                    var firmTemp = new FIRM();
                    var dtTemp = new DataTable();

                    if (!firmTemp.Read(new ParentReference(null, null), dtTemp, theSqlTransaction, out theErrorMessage))
                        return false;
                    foreach (DataRow row in dtTemp.Rows)
                    {
                        firmTemp = new FIRM();
                        firmTemp.LoadFromDataRow(row);
                        // Unlike the create check, rows with the same ID_RGD are skipped, so
                        // saving a record under its own unchanged name is not rejected.
                        if (firmTemp.ATTIVA_SNG && NOME_TXG.ToLower() == firmTemp.NOME_TXG.ToLower() && ID_RGD != firmTemp.ID_RGD)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Impossibile procedere in quanto esiste già un Estensore con questo Nome.");
                            return false;
                        }
                    }
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
    }
}
