/*
 * Represents one generic workflow state stored in table SYS_WKF_STTO, with its code, name, flags,
 * description, icon and colour fields. It also supplies the summary text, the choice lists the UI
 * uses for icons and colours, and checks that stop a state from being deleted or having its key
 * fields edited when its RECO record (read with the same ID_RGD) has SISTEMA_SNG set. Static
 * lookups by id or code go through a cache that LoadStati fills on first use; the instance lookups
 * share that cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using System.Drawing;
using Beltevan.SDK.Core.Modules.SEC.Classes;


namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    /// <summary>
    /// The unique constraint declared here is attached to CODICE_TXC through
    /// FieldUniqueConstraint("DN5386ZD"), so the constraint and the field must keep the same
    /// identifier.
    /// </summary>
    [TableBinding("SYS_WKF_STTO")]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-STTO")]
    [UniqueConstraint("DN5386ZD", "Vincolo per Codice univoco dello Stato generico del Workflow")]
    public class STTO : BoundEntity
    {
        /// <summary>
        /// Compared with == in GetByCode, so code lookups are case-sensitive. For system states,
        /// EvaluateSystemRecordUpdate refuses any change to it.
        /// </summary>
        [FieldBinding("CODICE___TXC", null, false, true, "Codice")]
        [FieldRuleString(5, 5, null, true, null)]
        [FieldUniqueConstraint("DN5386ZD")]
        [PartNumber("HN4376KD")]
        public string CODICE_TXC = null;

        [FieldBinding("NOME_____TXG", null, false, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("FN9376DD")]
        public string NOME_TXG = null;

        /// <summary>
        /// Shown in GetSummary as "Attivo" or "Non Attivo". It is one of the four fields locked on
        /// system states.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("JN9376DD")]
        public bool ATTIVO_SNG = false;

        /// <summary>
        /// Shown in GetSummary as "Terminale" or "Non Terminale". It is also locked on system
        /// states.
        /// </summary>
        [FieldBinding("TERMINAL_SNG", null, true, true, "Terminale")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("JN5376DD")]
        public bool TERMINAL_SNG = false;

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("RN8376ID")]
        public string DESCRIZ_TXG = null;

        [FieldBinding("ICONA____TXG", null, true, true, "Codice icona")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("RN7376ID")]
        public string ICONA_TXG = null;

        /// <summary>
        /// The initial value is the same number given to FieldRuleNumeric. UIGetListaColori offers
        /// -1 and the long values of the STATUS_* colours as alternatives.
        /// </summary>
        [FieldBinding("COLORE___ING", null, true, true, "Colore")]
        [FieldRuleNumeric("ING", 16581375)]
        [PartNumber("RN9376ID")]
        public long COLORE_ING = 16581375;


        /// <summary>
        /// UIGetListaIcone returns the member names, not their numeric values, as both key and
        /// label. Renaming or removing a member therefore changes the strings the UI offers.
        /// </summary>
        public enum ListIcons
        {
            at,
            attachment1,
            attachment2,
            bank,
            build,
            building,
            chart,
            chat,
            check,
            checked1,
            checked2,
            clock,
            computer,
            delete,
            dictionary,
            document1,
            document2,
            door_open,
            doublecheck,
            edit,
            euro,
            eye_scan,
            favorite1,
            favorite2,
            folder,
            forbidden1,
            forbidden2,
            gear,
            group,
            handshake,
            hourglass,
            information,
            key,
            livetv,
            locked,
            mail1,
            mail2,
            mailopen,
            notification,
            ok,
            photo,
            pause,
            play,
            problem,
            question,
            receipt,
            schedule,
            security1,
            security2,
            security3,
            security4,
            star1,
            star3,
            uncheck,
            unlocked,
            user,
            web,
            arrow_junction,
            arrow_up,
            trafficlight_green,
            arrow_merge2,
            sticky_note_text
        }

        /// <summary>
        /// Palette for state colours. UIGetListaColori turns each one into a long through
        /// Utility.GetColorValue and pairs it with an Italian label.
        /// </summary>
        public static Color STATUS_PENDING1 = Color.FromArgb(0xfc, 0xe8, 0x3a);
        public static Color STATUS_PENDING2 = Color.FromArgb(0xff, 0xcc, 0x00);
        public static Color STATUS_NORMAL1 = Color.FromArgb(0x56, 0xf0, 0x00);
        public static Color STATUS_NORMAL2 = Color.FromArgb(0x2d, 0xcc, 0xff);
        public static Color STATUS_NORMAL3 = Color.FromArgb(0x00, 0x7a, 0xcc);
        public static Color STATUS_WARNING1 = Color.FromArgb(0xff, 0xB3, 0x02);
        public static Color STATUS_WARNING2 = Color.FromArgb(0xca, 0x51, 0x00);
        public static Color STATUS_OK1 = Color.FromArgb(0x8d, 0xd2, 0x8a);
        public static Color STATUS_OK2 = Color.FromArgb(0x46, 0xb1, 0xb1);
        public static Color STATUS_OK3 = Color.FromArgb(0x5d, 0x7a, 0x5d);
        public static Color STATUS_INACTIVE1 = Color.FromArgb(0xc1, 0xbb, 0xcb);
        public static Color STATUS_INACTIVE2 = Color.FromArgb(0x9e, 0xa7, 0xad);
        public static Color STATUS_CRITICAL1 = Color.FromArgb(0xff, 0x38, 0x38);

        /// <summary>
        /// Builds the name followed by three flags in brackets. For example, an active, non-system,
        /// terminal state named "Chiuso" gives "Chiuso (Attivo - Non di Sistema - Terminale)". The
        /// system flag comes from RECO, not from this entity.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theSummaryText = "";
                SqlTransaction myTransaction = theSqlTransaction;
                // When the caller passes no transaction, the method opens its own and is the only
                // one that commits or rolls it back. A caller's transaction is left untouched.
                if (theSqlTransaction == null) myTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    // Nome
                    theSummaryText = NOME_TXG;

                    // Flags
                    RECO myRECO = new RECO();
                    myRECO.ID_RGD = ID_RGD;
                    // Reads RECO inside the same transaction the summary runs in, so it sees any
                    // uncommitted changes in the caller's transaction.
                    if (!myRECO.Read(myTransaction, out theErrorMessage))
                    {
                        throw (new ErrorMessageException(theErrorMessage));
                    }
                    theSummaryText += " (";
                    if (ATTIVO_SNG) theSummaryText += "Attivo - "; else theSummaryText += "Non Attivo - ";
                    if (myRECO.SISTEMA_SNG) theSummaryText += "di Sistema - "; else theSummaryText += "Non di Sistema - ";
                    if (TERMINAL_SNG) theSummaryText += "Terminale"; else theSummaryText += "Non Terminale";
                    theSummaryText += ")";

                    // Commits only the transaction opened at 144. Committing the caller's
                    // transaction here would end it early.
                    if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(myTransaction);
                }
                catch (Exception)
                {
                    // The inner rollback runs before rethrowing. The outer catch then turns every
                    // failure into a false result, a null summary and a new ErrorMessage.
                    if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(myTransaction);
                    throw (new ErrorMessageException(theErrorMessage));
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Vetoes deletion of system states by returning false with a user message. Other states go
        /// on to the base class check. This RECO read uses the overload without a transaction
        /// argument.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                RECO myRECO = new RECO();
                myRECO.ID_RGD = ID_RGD;
                if (!myRECO.Read(out theErrorMessage))
                {
                    throw (new ErrorMessageException(theErrorMessage));
                }
                if (myRECO.SISTEMA_SNG)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Lo Stato selezionato non si può eliminare perché è di 'Sistema'.");
                    return false;
                }
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }


        /// <summary>
        /// Returns one pair per ListIcons name, with key and label identical, in the order
        /// Enum.GetNames gives them. theDefaultValue is always null on return.
        /// </summary>
        public bool UIGetListaIcone(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaIcone, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaIcone = new List<KeyValuePair<object, string>>();
                foreach (string myValore in Enum.GetNames(typeof(ListIcons)))
                {
                    theListaIcone.Add(new KeyValuePair<object, string>(myValore, myValore));
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaIcone = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Returns 14 pairs: a blank entry, then 13 palette colours grouped as inactive, pending,
        /// normal, ok, warning and critical. Keys are boxed longs, matching the long type of
        /// COLORE_ING.
        /// </summary>
        public bool UIGetListaColori(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaColori, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaColori = new List<KeyValuePair<object, string>>();
                // Key -1 with an empty label gives the list a blank choice ahead of the palette.
                theListaColori.Add(new KeyValuePair<object, string>(-1L, ""));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_INACTIVE1), "Non attivo 1"));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_INACTIVE2), "Non attivo 2"));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_PENDING1), "In attesa 1"));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_PENDING2), "In attesa 2"));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_NORMAL1), "Normale 1"));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_NORMAL2), "Normale 2"));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_NORMAL3), "Normale 3"));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_OK1), "Ok 1"));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_OK2), "Ok 2"));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_OK3), "Ok 3"));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_WARNING1), "Attenzione 1"));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_WARNING2), "Attenzione 2"));
                theListaColori.Add(new KeyValuePair<object, string>((long)Utility.GetColorValue(STATUS_CRITICAL1), "Critico 1"));
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaColori = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Decides whether an edit to a system state is allowed. The true/false return value only
        /// reports whether the two reads succeeded; the decision itself is in theCanUpdate. For
        /// example, on a system state where only DESCRIZ_TXG, ICONA_TXG or COLORE_ING changed,
        /// theCanUpdate is true. If NOME_TXG also changed, it is false and the message lists the
        /// locked fields.
        /// </summary>
        public override bool EvaluateSystemRecordUpdate(SqlTransaction theSqlTransaction, out bool theCanUpdate, out string theCannotUpdateMessage, out ErrorMessage theErrorMessage)
        {
            try
            {
                STTO myOldSTTOData = new STTO();
                myOldSTTOData.ID_RGD = ID_RGD;
                // A fresh STTO with the same ID_RGD loads the stored values, so they can be
                // compared with the unsaved values held in this instance.
                if (!myOldSTTOData.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw (new ErrorMessageException(theErrorMessage));
                }
                RECO myRECO = new RECO();
                myRECO.ID_RGD = ID_RGD;
                if (!myRECO.Read(out theErrorMessage))
                {
                    throw (new ErrorMessageException(theErrorMessage));
                }
                if (myRECO.SISTEMA_SNG == true)
                {
                    // Flags are compared by plain inequality and strings through
                    // Utility.NullableStringEquals. Any single difference refuses the update.
                    if (myOldSTTOData.ATTIVO_SNG != ATTIVO_SNG ||
                        myOldSTTOData.TERMINAL_SNG != TERMINAL_SNG ||
                        !Utility.NullableStringEquals(myOldSTTOData.CODICE_TXC, CODICE_TXC) ||
                        !Utility.NullableStringEquals(myOldSTTOData.NOME_TXG, NOME_TXG))
                    {
                        theCanUpdate = false;
                        theCannotUpdateMessage = "Non è possibile modificare i campi Attivo, Terminale, Codice e Nome";
                    }
                    else
                    {
                        theCanUpdate = true;
                        theCannotUpdateMessage = "";
                    }
                }
                else
                {
                    theCanUpdate = true;
                    theCannotUpdateMessage = "";
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theCanUpdate = false;
                theCannotUpdateMessage = null;
                return false;
            }
        }

        /// <summary>
        /// Shared by every instance and every static lookup. Only LoadStati assigns it, and the
        /// lookups call LoadStati only while it is null.
        /// </summary>
        private static SortedList ourStati = null;

        /// <summary>
        /// Lower-cases the argument to match the keys built in LoadStati. An id not in the cache
        /// gives null through the SortedList indexer. A null argument throws at ToLower.
        /// </summary>
        public static STTO GetById(string theId)
        {
            if (ourStati == null) LoadStati();
            return (STTO)ourStati[theId.ToLower()];
        }
        /// <summary>
        /// Same lookup as GetById, exposed as an instance method over the same static cache.
        /// </summary>
        public STTO InstanceGetById(string theId)
        {
            if (ourStati == null) LoadStati();
            return (STTO)ourStati[theId.ToLower()];
        }

        /// <summary>
        /// Linear scan in key order (lower-cased id), returning the first state whose code equals
        /// theCode exactly, or null if none does. Each call costs O(n) over the cached states.
        /// </summary>
        public static STTO GetByCode(string theCode)
        {
            if (ourStati == null) LoadStati();
            for (int i = 0; i < ourStati.Count; i++)
            {
                if (((STTO)ourStati.GetByIndex(i)).CODICE_TXC == theCode)
                {
                    return (STTO)ourStati.GetByIndex(i);
                }
            }
            return null;
        }
        /// <summary>
        /// Same scan as GetByCode, exposed as an instance method.
        /// </summary>
        public STTO InstanceGetByCode(string theCode)
        {
            if (ourStati == null) LoadStati();
            for (int i = 0; i < ourStati.Count; i++)
            {
                if (((STTO)ourStati.GetByIndex(i)).CODICE_TXC == theCode)
                {
                    return (STTO)ourStati.GetByIndex(i);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the cache in a local list and publishes it only at the end. If Read or Add
        /// throws, ourStati stays null and the next lookup tries the load again. The exception
        /// reaches the caller of GetById or GetByCode, since none of the lookups catch it.
        /// </summary>
        private static void LoadStati()
        {
            SortedList myStati = new SortedList();
            DataTable myResult = new DataTable();
            ErrorMessage myErrorMessage = null;
            STTO myStatus = new STTO();
            // Reads rows into myResult through an empty ParentReference, then converts each row to
            // an entity below.
            if (!myStatus.Read(new ParentReference(null, ""), myResult, out myErrorMessage))
            {
                throw (new ErrorMessageException(myErrorMessage));
            }
            foreach (DataRow myRow in myResult.Rows)
            {
                // Each row needs its own instance because every instance is kept in the cache.
                // Reusing one object would make all entries point to the last row.
                myStatus = new STTO();
                myStatus.LoadFromDataRow(myRow);
                // Ids are stored lower-cased and GetById lower-cases its argument, so lookup by id
                // ignores case. A duplicate id would make SortedList.Add throw and leave the cache
                // unloaded.
                myStati.Add(myStatus.ID_RGD.ToLower(), myStatus);
            }
            // The single assignment makes the finished list visible only after every row has been
            // added.
            ourStati = myStati;
        }
    }
}
