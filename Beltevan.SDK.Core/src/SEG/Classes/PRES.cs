/*
 * Keeps PRES rows of MDL_SEG_PRES, each linking a parent PROT through PROTID_UID to a PRAU through
 * IDPRAU_UID, and keeps the PROT's LISTESTE_TXG text in step with them. Before any create, update
 * or delete, it applies the same guard as PRDS: it reads the PROT in the caller's transaction,
 * refuses status "ANNUL" and requires ValidatePast12HoursUpdate, then defers to the base hook.
 * After each create, update or delete, CompilaListaEstensoriProtocollo rereads every PRES of that
 * PROT and joins the NOMECOMP_TXC of their PRAU rows with " - ". It truncates the result to at
 * most 255 characters and writes it back to the PROT.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Principal;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
    [TableBinding("MDL_SEG_PRES")]
    [ModelNumber("MSTMDL-PRJ-ERP-SEG-PRES")]
    public class PRES : BoundEntity
    {
        /// <summary>
        /// Nothing in this class assigns it.
        /// </summary>
        [FieldBinding("INDICE___ING", null, true, false, "Indice")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("BN4366OD")]
        public long INDICE_ING;

        [FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [FieldRuleString("TXX", false)]
        [PartNumber("BN5366OD")]
        public string NOTE_TXX;

        [FieldBinding("USERID___UID", null, true, true, "Id User")]
        [FieldRuleString("UID", false)]
        [PartNumber("BN7366OD")]
        public string USERID_UID;

        /// <summary>
        /// Parent key used by the guard hooks and by CompilaListaEstensoriProtocollo to find the
        /// PROT whose list is rebuilt.
        /// </summary>
        [FieldBinding("PROTID___UID", null, false, false, "Id Protocollo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PROT))]
        [PartNumber("BN8366OD")]
        public string PROTID_UID;

        /// <summary>
        /// Each PRES points to one PRAU, whose NOMECOMP_TXC supplies this row's entry in the PROT's
        /// LISTESTE_TXG.
        /// </summary>
        [FieldBinding("IDPRAU___UID", null, false, true, "Id Protocollo Estensori Potenziali")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PRAU))]
        [PartNumber("BN9366OD")]
        public string IDPRAU_UID;

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PROT aPROT = new PROT();
                aPROT.ID_RGD = this.PROTID_UID;
                if (!aPROT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (aPROT.GetNativeStatusCode() == "ANNUL")
                {
                    theErrorMessage = new ErrorMessage("Il Protocollo è stato annullato. Non è possibile apportare modifiche.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                if (!aPROT.ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The base check runs only after the PROT guard has passed, and its result is
                // returned as is.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PROT aPROT = new PROT();
                aPROT.ID_RGD = this.PROTID_UID;
                if (!aPROT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (aPROT.GetNativeStatusCode() == "ANNUL")
                {
                    theErrorMessage = new ErrorMessage("Il Protocollo è stato annullato. Non è possibile apportare modifiche.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                if (!aPROT.ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                PROT aPROT = new PROT();
                aPROT.ID_RGD = this.PROTID_UID;
                if (!aPROT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (aPROT.GetNativeStatusCode() == "ANNUL")
                {
                    theErrorMessage = new ErrorMessage("Il Protocollo è stato annullato. Non è possibile apportare modifiche.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                if (!aPROT.ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

        /// <summary>
        /// The list is rebuilt after every write, so it includes the row just created.
        /// theNeedReload is left as it was passed.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!this.CompilaListaEstensoriProtocollo(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return  true;
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!this.CompilaListaEstensoriProtocollo(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

        /// <summary>
        /// Unlike create and update, this path ends with the base OnAfterDelete result after the
        /// list has been rebuilt.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!this.CompilaListaEstensoriProtocollo(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds LISTESTE_TXG from scratch instead of editing it, so the outcome is the same
        /// whichever of create, update or delete called it.
        /// </summary>
        private bool CompilaListaEstensoriProtocollo(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                
                //recupero il protocollo padre
                PROT aPROT = new PROT();
                aPROT.ID_RGD = this.PROTID_UID;
                if (!aPROT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //elencoestensori
                DataTable aDataEstensori = new DataTable();
                PRES aPRES = new PRES();
                // Reads through the same transaction, so the rows written earlier in it, including
                // a delete, are already reflected.
                if (!aPRES.Read(new BoundEntity.ParentReference(aPROT, "PROTID___UID"), aDataEstensori, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                int aIndex = 0;
                string aElencoEstensori = null;

                if (aDataEstensori.Rows.Count > 0)
                {
                    foreach (DataRow aDataRow in aDataEstensori.Rows)
                    {
                        // One PRES instance is reused for every row; only IDPRAU_UID is read from
                        // it after loading.
                        aPRES.LoadFromDataRow(aDataRow);

                        //per la costruzione del campo elencoestensori
                        aIndex++;

                        PRAU aPRAU = new PRAU();
                        // Each row triggers its own PRAU read, so the number of reads grows with
                        // the number of PRES rows.
                        aPRAU.ID_RGD = aPRES.IDPRAU_UID;
                        if (!aPRAU.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // The separator goes before every entry but the first. For example, names
                        // A, B and C give "A - B - C".
                        if (aIndex > 1)
                        {
                            aElencoEstensori = aElencoEstensori + " - ";
                        }
                        // String concatenation treats null as empty, so a PRAU without
                        // NOMECOMP_TXC adds nothing but still adds its separator.
                        aElencoEstensori = aElencoEstensori + aPRAU.NOMECOMP_TXC;
                    }

                    if (aElencoEstensori != null)
                    {
                        // Cut to the first 255 characters. For example, a 300-character list keeps
                        // characters 0 to 254, which may split a name.
                        if (aElencoEstensori.Length > 255)
                        {
                            aPROT.LISTESTE_TXG = aElencoEstensori.Substring(0, 255);
                        }
                        else
                        {
                            aPROT.LISTESTE_TXG = aElencoEstensori;
                        }
                            
                        // Writing the PROT uses the same transaction; anything but Success is
                        // thrown and fails the caller's write.
                        if (aPROT.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    // With no PRES left, the list is cleared to null rather than to "", and the
                    // PROT is still updated.
                    aPROT.LISTESTE_TXG = null;
                    
                    if (aPROT.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }

    }
}
