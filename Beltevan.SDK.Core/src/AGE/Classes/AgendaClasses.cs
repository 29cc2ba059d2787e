/*
 * Declares three table-bound entities whose fields are mapped to columns, rules and parents purely
 * through attributes, with persistence inherited from BoundEntity. TALS and TATR form a parent and
 * child pair: TATR.IDTALS_UID points back to a TALS, and deleting a TALS first deletes its TATR
 * rows within the caller's SqlTransaction. TATR checks its duration and quantity fields before
 * every create and update and refuses the write with an ErrorMessage when they conflict. APCN only
 * declares fields, including two parent references, and adds no behaviour of its own.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.SEG;

namespace Beltevan.SDK.Core.Modules.AGE.Classes
{
    #region TALS

    /// <summary>
    /// Parent of TATR rows, which store this entity's identifier in IDTALS___UID; that link is what
    /// OnBeforeDelete follows to cascade deletes.
    /// </summary>
    [TableBinding("MDL_AGE_TALS")]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-TALS")]
    public class TALS : BoundEntity
    {
        /// <summary>
        /// Bound as a child of TPAP through ParentBinding, and its string rule is declared with the
        /// required flag set.
        /// </summary>
        [FieldBinding("IDTPAP___UID", null, false, false, "Id Tipo di Appuntamento")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPAP))]
        [PartNumber("ON8376ED")] public string IDTPAP_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("PN0376ED")] public string NOME_TXG;

        [FieldBinding("IDONPRIV_SNG", null, true, true, "Idoneo per Privato")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("PN3376ED")] public bool IDONPRIV_SNG;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", false)]
        [PartNumber("PN1376ED")] public string DESCRIZ_TXX;

        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("PN2376ED")] public long POSIZION_ING;
        
        [FieldBinding("CODICE___TXG", null, true, true, "Codice")]
        [FieldRuleString("TXG", false)]
        [PartNumber("ON9376ED")] public string CODICE_TXG;

        [FieldBinding("IDONAZND_SNG", null, true, true, "Idoneo per Azienda")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("PN4376ED")] public bool IDONAZND_SNG;

        /// <summary>
        /// Deletes the children before calling base.OnBeforeDelete, so the parent row is only
        /// removed once every TATR row has been deleted. Every read and delete uses
        /// theSqlTransaction that was passed in. Any failure, whether thrown or reported, ends up
        /// as a false return.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                TATR SourceItem = new TATR();
                DataTable SourceItems = new DataTable();

                // Loads every TATR row whose IDTALS___UID refers to this instance. A failed read
                // is raised as an exception so that the single catch below handles it. An empty
                // result skips the loop and goes straight to the base call.
                if (!SourceItem.Read(new ParentReference(this, "IDTALS___UID"), SourceItems, theSqlTransaction, out theErrorMessage)) { throw (new ErrorMessageException(theErrorMessage)); }
                

                foreach (DataRow dr in SourceItems.Rows)
                {
                    // Each row becomes a full TATR instance so that its own Delete, with whatever
                    // hooks it runs, handles the child rather than a raw row removal.
                    TATR Item = new TATR();
                    Item.LoadFromDataRow(dr);
                    // The children are deleted with a null causal; theCausal is passed on only to
                    // the parent's base call.
                    if (!Item.Delete(theSqlTransaction, null, out theErrorMessage)) { throw (new ErrorMessageException(theErrorMessage)); }
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Covers both the ErrorMessageException thrown above and any unexpected exception,
                // reporting each through theErrorMessage.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }

    #endregion

    #region TATR

    /// <summary>
    /// Child of TALS through IDTALS_UID. It keeps its duration and quantity fields consistent
    /// through the create and update hooks below.
    /// </summary>
    [TableBinding("MDL_AGE_TATR")]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-TATR")]
    public class TATR : BoundEntity
    {
        [FieldBinding("IDTALS___UID", null, false, false, "Id Listino del Tipo di Appuntamento")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TALS))]
        [PartNumber("PN7376ED")] public string IDTALS_UID;

        [FieldBinding("QTAFINE__ING", null, true, true, "Quantità Fine")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN3376ED")] public long QTAFINE_ING;

        [FieldBinding("PREZZO___IMP", null, true, true, "Prezzo")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("QN2376ED")] public decimal PREZZO_IMP;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", false)]        
        [PartNumber("QN1376ED")] public string DESCRIZ_TXX;

        [FieldBinding("CODICE___TXG", null, true, true, "Codice")]
        [FieldRuleString("TXG", false)]
        [PartNumber("QN0376ED")] public string CODICE_TXG;

        [FieldBinding("GIORNI___ING", null, true, true, "Giorni")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ZN1376FD")] public long GIORNI_ING;

        [FieldBinding("QTAINIZ__ING", null, true, true, "Quantità Inizio")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("PN8376ED")] public long QTAINIZ_ING;

        [FieldBinding("DURATA___ING", null, true, true, "Durata")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ZN2376FD")] public long DURATA_ING;

        /// <summary>
        /// Runs four checks in order and returns false at the first one that fails, before
        /// base.OnBeforeCreate is called. A zero value counts as not set. DURATA_ING is compared
        /// with GIORNI_ING only when both are positive, so 5 against 3 is rejected while 5 against
        /// 0 passes. The quantities must be both zero or both positive, with start not above end.
        /// For example, start 10 with end 0 is rejected, start 0 with end 10 is rejected, start 10
        /// with end 5 is rejected, and start 5 with end 10 is accepted.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if(DURATA_ING > 0 && GIORNI_ING > 0 && DURATA_ING > GIORNI_ING)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La Durata non può essere superiore al numero di Giorni.");
                    return false;
                }
                if (QTAINIZ_ING > 0 && QTAFINE_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Se la Quantità di Inizio impostata per la Tariffa è superiore a zero, la Quantità di Fine non può essere uguale a zero.");
                    return false;
                }
                if (QTAFINE_ING > 0 && QTAINIZ_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Se la Quantità di Inizio impostata per la Tariffa è uguale a zero, la Quantità di Fine non può essere superiore a zero.");
                    return false;
                }
                if (QTAINIZ_ING > 0 && QTAFINE_ING > 0 && QTAINIZ_ING > QTAFINE_ING)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La Quantità di Inizio non può essere superiore alla Quantità di Fine.");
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
        /// Repeats exactly the four checks from OnBeforeCreate, so an update cannot bring in a
        /// combination that create refuses. Change both methods together to keep the rules aligned.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (DURATA_ING > 0 && GIORNI_ING > 0 && DURATA_ING > GIORNI_ING)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La Durata non può essere superiore al numero di Giorni.");
                    return false;
                }
                if (QTAINIZ_ING > 0 && QTAFINE_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Se la Quantità di Inizio impostata per la Tariffa è superiore a zero, la Quantità di Fine non può essere uguale a zero.");
                    return false;
                }
                if (QTAFINE_ING > 0 && QTAINIZ_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Se la Quantità di Inizio impostata per la Tariffa è uguale a zero, la Quantità di Fine non può essere superiore a zero.");
                    return false;
                }
                if (QTAINIZ_ING > 0 && QTAFINE_ING > 0 && QTAINIZ_ING > QTAFINE_ING)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La Quantità di Inizio non può essere superiore alla Quantità di Fine.");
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

    #endregion

    

    #region APCN

    /// <summary>
    /// Joins a CONT and an APPU through two ParentBinding fields. It overrides no hooks, so
    /// creates, updates and deletes follow BoundEntity unchanged.
    /// </summary>
    [TableBinding("MDL_AGE_APCN")] [ModelNumber("MSTMDL-PRJ-ERP-AGE-APCN")]
    public class APCN : BoundEntity
    {
        [FieldBinding("IDCONTAT_UID", null, false, true, "Id Contatto")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("IN1366VD")] public string IDCONTAT_UID;

        [FieldBinding("IDAPPUNT_UID", null, false, false, "Id Appuntamento")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(APPU))]
        [PartNumber("IN0366VD")] public string IDAPPUNT_UID;

        [FieldBinding("CONFNOTE_TXX", null, true, false, "Note di Conferma")]
        [FieldRuleString("TXX", false)]
        [PartNumber("DN1366ZD")] public string CONFNOTE_TXX;

        /// <summary>
        /// Declared as a nullable DateTime, so an APCN can exist without this value being set.
        /// </summary>
        [FieldBinding("CONFDATA_DTC", null, true, false, "Data di Conferma")]
        [FieldRuleDate(0, 3155378112000000000L, true, false, 0)]
        [PartNumber("DN0366ZD")] public DateTime? CONFDATA_DTC;


    }

    #endregion

}
