/*
 * Stores one sort-order entry for a CMS document record: each row links to a parent CDMS through
 * IDCONDOC_UID and carries a type code, a level, a position, an optional field code and field
 * type, and an ascending flag. Before insert and before update, the type code drives validation.
 * CLASSEDOCDMS, FASCICOLODMS and STATODMS reload the parent document and its existing rows inside
 * the caller's transaction and refuse a second row of the same type. TITOLODMS and VALOREDMS only
 * reset or require fields. The base hook runs only after these checks pass, and two UI helpers
 * supply the fixed choices for the type code and field type that the checks expect.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    /// <summary>
    /// Classe gestione Dettagli ordinamento personalizzato per visualizzazione in CMS
    /// </summary>
    [TableBinding("MDL_CMS_CORD", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-CORD")]
	public class CORD : BoundEntity
    {
		/// <summary>
		/// Campo IDCONDOC_UID
		/// </summary>
		[FieldBinding("IDCONDOC_UID", null, false, false, "Id Contenuto Documentale DMS")]
		[ParentBinding(typeof(CDMS))]
		[FieldRuleString("UID", true)]
		[PartNumber("ON4366UD")]
		public string IDCONDOC_UID;

		/// <summary>
		/// Campo LIVELLO_ING
		/// </summary>
		[FieldBinding("LIVELLO__ING", null, true, true, "Livello")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("ON0366UD")]
		public long LIVELLO_ING;

		/// <summary>
		/// Campo POSIZION_ING
		/// </summary>
		[FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("ON2366UD")]
		public long POSIZION_ING;

		/// <summary>
		/// Campo CODCAMPO_TXG
		/// </summary>
		[FieldBinding("CODCAMPO_TXG", null, true, true, "Codice Campo")]
		[FieldRuleString("TXG", false)]
		[PartNumber("NN8366UD")]
		public string CODCAMPO_TXG;

		/// <summary>
		/// Campo TIPO_____TXC
		/// </summary>
		[FieldBinding("TIPO_____TXC", null, true, true, "Tipo")]
		[FieldRuleString(0, 50, null, true, null)]
		[PartNumber("ON3366UD")]
		public string TIPO_TXC;

		/// <summary>
		/// Campo TIPOCAMP_ING
		/// </summary>
		[FieldBinding("TIPOCAMP_ING", null, true, true, "Tipo Campo")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("TN6366VD")]
		public long TIPOCAMP_ING;

		/// <summary>
		/// Campo ORDERASC_SNG
		/// </summary>
		[FieldBinding("ORDERASC_SNG", null, true, true, "Ordinamento")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ON1366UD")]
		public bool ORDERASC_SNG;


        /// <summary>
        /// Modifica l'oggetto prima di inserirlo nel DB
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <returns></returns>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // The whole body runs in a try, so any exception ends as a false return carrying a new
            // ErrorMessage built from it instead of reaching the caller. This includes the
            // ErrorMessageException thrown when a read fails.
            try
            {
                // On insert the parent id is taken from the record's own IDCONDOC_UID, so it must
                // already be set; OnBeforeUpdate takes it from OwnerEntity instead.
                string documentId = this.IDCONDOC_UID;

                // CLASSEDOCDMS, FASCICOLODMS and STATODMS follow the same steps: load the parent,
                // list its existing rows, reject a second row of the same type, then clear the
                // field code and level. This keeps at most one row of each of these types per
                // parent document.
                if (this.TIPO_TXC == "CLASSEDOCDMS")
                {
                    // Reading the CDMS by ID_RGD gives the loaded parent that the ParentReference
                    // below needs; a failed read is thrown and turned into a false return by the
                    // catch.
                    CDMS oDoc = new CDMS();
                    oDoc.ID_RGD = documentId;
                    if (!oDoc.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    CORD oVer = new CORD();
                    DataTable dt = new DataTable();
                    // Fills dt with every stored CORD row whose IDCONDOC_UID points at this
                    // parent, read within the caller's transaction.
                    if (!oVer.Read(new BoundEntity.ParentReference(oDoc, "IDCONDOC_UID"), dt, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow dr in dt.Rows)
                    {
                        CORD oVer2 = new CORD();
                        // Each row is loaded into a fresh CORD so that its TIPO_TXC can be
                        // compared as a field.
                        oVer2.LoadFromDataRow(dr);

                        // Any existing row of this type blocks the insert; the new row is not yet
                        // stored, so unlike OnBeforeUpdate no self-exclusion is needed here.
                        if (oVer2.TIPO_TXC == "CLASSEDOCDMS")
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Ordinamento di tipo CLASSE DOCUMENTALE in quanto ne esiste già uno dello stesso tipo");
                            return false;
                        }
                    }

                    // These types use neither a field code nor a level, so they are stored as null
                    // and 0 whatever the caller supplied.
                    this.CODCAMPO_TXG = null;
                    this.LIVELLO_ING = 0;
                }
                else if (this.TIPO_TXC == "FASCICOLODMS") {
                    CDMS oDoc = new CDMS();
                    oDoc.ID_RGD = documentId;
                    if (!oDoc.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    CORD oVer = new CORD();
                    DataTable dt = new DataTable();
                    if (!oVer.Read(new BoundEntity.ParentReference(oDoc, "IDCONDOC_UID"), dt, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow dr in dt.Rows)
                    {
                        CORD oVer2 = new CORD();
                        oVer2.LoadFromDataRow(dr);

                        if (oVer2.TIPO_TXC == "FASCICOLODMS")
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Ordinamento di tipo FASCICOLO in quanto ne esiste già uno dello stesso tipo");
                            return false;
                        }
                    }

                    this.CODCAMPO_TXG = null;
                    this.LIVELLO_ING = 0;
                }
                else if (this.TIPO_TXC == "STATODMS")
                {
                    // Same duplicate check and reset, applied to STATODMS.
                    CDMS oDoc = new CDMS();
                    oDoc.ID_RGD = documentId;
                    if (!oDoc.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    CORD oVer = new CORD();
                    DataTable dt = new DataTable();
                    if (!oVer.Read(new BoundEntity.ParentReference(oDoc, "IDCONDOC_UID"), dt, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow dr in dt.Rows)
                    {
                        CORD oVer2 = new CORD();
                        oVer2.LoadFromDataRow(dr);

                        if (oVer2.TIPO_TXC == "STATODMS")
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Ordinamento di tipo STATO in quanto ne esiste già uno dello stesso tipo");
                            return false;
                        }
                    }

                    this.CODCAMPO_TXG = null;
                    this.LIVELLO_ING = 0;
                }
                else if (this.TIPO_TXC == "TITOLODMS")
                {
                    // TITOLODMS keeps its level but never a field code; it runs no duplicate
                    // check, so several may exist under one parent.
                    this.CODCAMPO_TXG = null;
                }
                else if (this.TIPO_TXC == "VALOREDMS")
                {
                    // VALOREDMS clears the level but requires both a field code and a field type.
                    this.LIVELLO_ING = 0;

                    // Both null and an empty string are rejected; a code made only of spaces
                    // passes this test.
                    if(this.CODCAMPO_TXG ==null || this.CODCAMPO_TXG == "")
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Ordinamento di tipo VALORE senza indicare un 'Codice Campo'");
                        return false;
                    }

                    // Zero is not among the keys offered by UIGetListaTipiCampo, which start at 1,
                    // so it is treated as no field type given.
                    if (this.TIPOCAMP_ING == 0)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Ordinamento di tipo VALORE senza indicare un 'Tipo Campo'");
                        return false;
                    }
                }

                // Reached by the types above once they pass, and by any other type code with no
                // checks of its own, such as the two POSIZIONE codes from UIGetListaTipi.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Metodo eseguito prima di eseguire l'update del dato
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // As on insert, every exception, including the ones thrown after failed reads, becomes
            // a false return with an ErrorMessage.
            try
            {

                // The update checks mirror the insert ones, but the parent id comes from
                // OwnerEntity cast to CDMS. A null or non-CDMS owner raises an exception that the
                // catch turns into a false return.
                if (this.TIPO_TXC == "CLASSEDOCDMS")
                {
                    string documentId = ((CDMS)this.OwnerEntity).ID_RGD;

                    CDMS oDoc = new CDMS();
                    oDoc.ID_RGD = documentId;
                    if (!oDoc.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    CORD oVer = new CORD();
                    DataTable dt = new DataTable();
                    // The list now also contains this record as it is currently stored, which the
                    // comparison below must allow for.
                    if (!oVer.Read(new BoundEntity.ParentReference(oDoc, "IDCONDOC_UID"), dt, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow dr in dt.Rows)
                    {
                        oVer = new CORD();
                        oVer.LoadFromDataRow(dr);

                        // The row being updated is skipped by comparing ID_RGD, so only another
                        // row of the same type blocks the save. Example: if this record is the
                        // only CLASSEDOCDMS row, its stored copy matches the type but has an equal
                        // ID_RGD, so no error is raised.
                        if (oVer.TIPO_TXC == "CLASSEDOCDMS" && oVer.ID_RGD != this.ID_RGD)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Ordinamento di tipo CLASSE DOCUMENTALE in quanto ne esiste già uno dello stesso tipo");
                            return false;
                        }
                    }

                    // Same reset as on insert, so an edit cannot give these types a field code or
                    // level.
                    this.CODCAMPO_TXG = null;
                    this.LIVELLO_ING = 0;
                }

                // This if and the CLASSEDOCDMS one stand apart from the else-if chain below. The
                // branches never change TIPO_TXC, so at most one branch runs for a given record.
                if (this.TIPO_TXC == "FASCICOLODMS")
                {
                    string documentId = ((CDMS)this.OwnerEntity).ID_RGD;

                    CDMS oDoc = new CDMS();
                    oDoc.ID_RGD = documentId;
                    if (!oDoc.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    CORD oVer = new CORD();
                    DataTable dt = new DataTable();
                    if (!oVer.Read(new BoundEntity.ParentReference(oDoc, "IDCONDOC_UID"), dt, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow dr in dt.Rows)
                    {
                        // The same reused variable holds each loaded row in turn; the parent list
                        // was already filled, so overwriting it does no harm.
                        oVer = new CORD();
                        oVer.LoadFromDataRow(dr);

                        if (oVer.TIPO_TXC == "FASCICOLODMS" && oVer.ID_RGD != this.ID_RGD)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Ordinamento di tipo FASCICOLO in quanto ne esiste già uno dello stesso tipo");
                            return false;
                        }
                    }

                    this.CODCAMPO_TXG = null;
                    this.LIVELLO_ING = 0;
                }

                // STATODMS heads the else-if chain that also covers TITOLODMS and VALOREDMS.
                if (this.TIPO_TXC == "STATODMS")
                {
                    string documentId = ((CDMS)this.OwnerEntity).ID_RGD;

                    CDMS oDoc = new CDMS();
                    oDoc.ID_RGD = documentId;
                    if (!oDoc.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    CORD oVer = new CORD();
                    DataTable dt = new DataTable();
                    if (!oVer.Read(new BoundEntity.ParentReference(oDoc, "IDCONDOC_UID"), dt, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow dr in dt.Rows)
                    {
                        oVer = new CORD();
                        oVer.LoadFromDataRow(dr);

                        if (oVer.TIPO_TXC == "STATODMS" && oVer.ID_RGD != this.ID_RGD)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Ordinamento di tipo STATO in quanto ne esiste già uno dello stesso tipo");
                            return false;
                        }
                    }

                    this.CODCAMPO_TXG = null;
                    this.LIVELLO_ING = 0;
                }
                else if (this.TIPO_TXC == "TITOLODMS")
                {
                    // As on insert, TITOLODMS keeps its level and has no duplicate limit.
                    this.CODCAMPO_TXG = null;
                }
                else if (this.TIPO_TXC == "VALOREDMS")
                {
                    // The VALOREDMS rules are applied again so that an edit cannot clear the
                    // required field code or field type.
                    this.LIVELLO_ING = 0;

                    if (this.CODCAMPO_TXG == null || this.CODCAMPO_TXG == "")
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Ordinamento di tipo VALORE senza indicare un 'Codice Campo'");
                        return false;
                    }

                    if (this.TIPOCAMP_ING == 0)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile creare un Ordinamento di tipo VALORE senza indicare un 'Tipo Campo'");
                        return false;
                    }
                }

                // Types without a branch, such as the POSIZIONE codes, reach the base hook
                // unchanged.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Ottiene la lista dei tipi disponibili
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaTipi"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaTipi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // All out parameters are set before any work so every path leaves them assigned;
                // the default stays null, so no type is proposed.
                theErrorMessage = null;
                theDefaultValue = null;

                theListaTipi = new List<KeyValuePair<object, string>>();

                // Each key is a TIPO_TXC code tested by the create and update hooks, paired with
                // the label to display, in list order.
                theListaTipi.Add(new KeyValuePair<object, string>("CLASSEDOCDMS", "CLASSE DOCUMENTALE"));
                theListaTipi.Add(new KeyValuePair<object, string>("TITOLODMS", "TITOLO"));
                theListaTipi.Add(new KeyValuePair<object, string>("FASCICOLODMS", "FASCICOLO"));
                // The two POSIZIONE codes have no branch in OnBeforeCreate or OnBeforeUpdate, so
                // rows of these types keep whatever level and field code they are given.
                theListaTipi.Add(new KeyValuePair<object, string>("POSIZIONEFASCICOLODMS", "NUMERO FASCICOLO"));
                theListaTipi.Add(new KeyValuePair<object, string>("POSIZIONEINFASCICOLODMS", "POSIZIONE DOCUMENTO IN FASCICOLO"));
                theListaTipi.Add(new KeyValuePair<object, string>("STATODMS", "STATO"));
                theListaTipi.Add(new KeyValuePair<object, string>("VALOREDMS", "VALORE"));

                return true;
            }
            catch (Exception e)
            {
                // On failure the list and default are set to null, so callers must check the
                // return value before using the list.
                theErrorMessage = new ErrorMessage(e);
                theListaTipi = null;
                theDefaultValue = null;

                return false;
            }
        }

        /// <summary>
        /// Ottiene la lista dei tipi campo disponibili
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaTipiCampo"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaTipiCampo(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiCampo, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaTipiCampo = new List<KeyValuePair<object, string>>();

                // Keys are boxed long values to match the long TIPOCAMP_ING field they fill;
                // numbering runs from 1 to 9, so 0 stays free and VALOREDMS rows reject it.
                theListaTipiCampo.Add(new KeyValuePair<object, string>(1L, "Testo 255"));
                theListaTipiCampo.Add(new KeyValuePair<object, string>(2L, "Si No"));
                theListaTipiCampo.Add(new KeyValuePair<object, string>(3L, "Intero"));
                theListaTipiCampo.Add(new KeyValuePair<object, string>(4L, "Valuta"));
                theListaTipiCampo.Add(new KeyValuePair<object, string>(5L, "Data"));
                theListaTipiCampo.Add(new KeyValuePair<object, string>(6L, "Testo Lungo"));
                theListaTipiCampo.Add(new KeyValuePair<object, string>(7L, "Link"));
                theListaTipiCampo.Add(new KeyValuePair<object, string>(8L, "Email"));
                theListaTipiCampo.Add(new KeyValuePair<object, string>(9L, "File"));
                
                return true;
            }
            catch (Exception e)
            {
                // As in UIGetListaTipi, failure leaves every out parameter null except the error
                // message.
                theErrorMessage = new ErrorMessage(e);
                theListaTipiCampo = null;
                theDefaultValue = null;

                return false;
            }
        }
    }

}
