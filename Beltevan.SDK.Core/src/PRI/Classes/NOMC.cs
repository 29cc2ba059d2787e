/*
 * Holds a nomination row in MDL_PRI_NOMC, keyed to a contact (CONT) and optionally to a treatment
 * profile (TMRR), with dates, a reference, a classification and a direction. On create, a missing
 * name is copied from the profile. On update, a set profile is refused while NOSC rows already
 * point to this nomination. This mirrors the NOSC create hook, which refuses new rows under a
 * nomination that has a profile. Two UI helpers supply the choice lists for the direction and
 * classification columns, built from the contact's data, the DMS_ENTE parameter and a fixed pair
 * of keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_NOMC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-NOMC")]
	public class NOMC: BoundEntity
	{
        [FieldBinding("IDCONT___UID", null, false, false, "Id Contatto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Modules.SEG.Classes.CONT))]
        [PartNumber("MN0376ID")]
        public string IDCONT_UID;
        
        [FieldBinding("IDFPTR___UID", null, true, true, "Id Puntatore al File")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(Modules.DMS.Classes.FPTR))]
        [PartNumber("MN5376ID")]
        public string IDFPTR_UID;
        
        /// <summary>
        /// When non-null, this drives both the name default on create and the NOSC check on update.
        /// </summary>
        [FieldBinding("IDTMRR___UID", null, true, true, "Id Profilo Trattamenti Responsabile")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(TMRR))]
        [PartNumber("JN4376OD")]
        public string IDTMRR_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("MN2376ID")]
        public string NOME_TXG;
        
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio")]
        [FieldRuleDate(DateRule.NotEarlierThan1900, DateRule.NotLaterThan2100, false, false, DateRule.Undefined)]
        [PartNumber("MN3376ID")]
        public DateTime? DATAINIZ_DTC;
        
        [FieldBinding("DATATERM_DTC", null, true, true, "Data di Termine")]
        [FieldRuleDate(DateRule.NotEarlierThan1900, DateRule.NotLaterThan2100, false, false, DateRule.Undefined)]
        [PartNumber("MN4376ID")]
        public DateTime? DATATERM_DTC;
        
        [FieldBinding("RIFERIM__TXG", null, true, true, "Riferimento")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("NN1376ID")]
        public string RIFERIM_TXG;
        
        /// <summary>
        /// Length 0 to 12; both keys from UIGetListaClassificazioni fit, PROPOSTA with 8 characters
        /// and DIRETTA with 7.
        /// </summary>
        [FieldBinding("CLASSIF__TXC", null, true, true, "Classificazione")]
        [FieldRuleString(0, 12, null, true, null)]
        [PartNumber("CN3376ND")]
        public string CLASSIF_TXC;
        
        /// <summary>
        /// Exactly one character, matching the E and U keys built by UIGetListaDirezioniNomina.
        /// </summary>
        [FieldBinding("DIREZION_TXC", null, false, true, "Direzione della Nomina")]
        [FieldRuleString(1, 1, null, true, null)]
        [PartNumber("JN1376OD")]
        public string DIREZION_TXC;
        
        [FieldBinding("DATAACCE_DTC", null, true, true, "Data di Accettazione")]
        [FieldRuleDate(DateRule.NotEarlierThan1900, DateRule.NotLaterThan2100, false, false, DateRule.Undefined)]
        [PartNumber("JN2376OD")]
        public DateTime? DATAACCE_DTC;
        
        [FieldBinding("DATARIF__DTC", null, true, true, "Data di Rifiuto")]
        [FieldRuleDate(DateRule.NotEarlierThan1900, DateRule.NotLaterThan2100, false, false, DateRule.Undefined)]
        [PartNumber("JN3376OD")]
        public DateTime? DATARIF_DTC;
        
        [FieldBinding("DATAINRI_DTC", null, true, true, "Data di Invio/Ricezione")]
        [FieldRuleDate(DateRule.NotEarlierThan1900, DateRule.NotLaterThan2100, false, false, DateRule.Undefined)]
        [PartNumber("JN5376OD")]
        public DateTime? DATAINRI_DTC;

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                // Only a null name is filled from the profile; an empty string counts as set and
                // is kept.
                if(this.NOME_TXG == null && this.IDTMRR_UID != null)
                {
                    TMRR aTMRR = new TMRR();
                    aTMRR.ID_RGD = this.IDTMRR_UID;
					// Reads the profile within the same transaction; a failed read aborts the
					// create.
					if(aTMRR.Read(theSqlTransaction, out theErrorMessage) == false) 
						throw new ErrorMessageException(theErrorMessage);

                    this.NOME_TXG = aTMRR.NOME_TXG;
                }

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}		
		}

		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                // The check runs whenever a profile is set at update time, whether or not it
                // changed in this edit.
                if(this.IDTMRR_UID != null)
                {
                    NOSC aNOSC = new NOSC();
                    DataTable aDataTable = new DataTable();
                    // Loads into aDataTable the NOSC rows whose IDNOMC___UID refers to this
                    // nomination.
                    if(aNOSC.Read(new ParentReference(this, "IDNOMC___UID"), aDataTable, theSqlTransaction, out theErrorMessage) == false) 
						throw new ErrorMessageException(theErrorMessage);

                    if(aDataTable.Rows.Count > 0)
                    {
                        // Any existing NOSC row blocks the update. The message says treatments can
                        // be added only from the list or by associating a profile with the
                        // nomination.
                        theErrorMessage = new ErrorMessage("Attenzione! I Trattamenti della Nomina possono essere aggiunti solo dalla lista o in alternativa associando un Profilo di Trattamenti alla Nomina.");
                        return false;
                    }
                }

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

        /// <summary>
        /// Returns the two direction choices for DIREZION_TXC, worded from the contact and the
        /// entity name. With no contact set, the list stays empty and the call still returns true.
        /// theDefaultValue is null on every path.
        /// </summary>
        public bool UIGetListaDirezioniNomina(object theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaDirezioniNomina, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaDirezioniNomina = new List<KeyValuePair<object, string>>();

                Modules.SEG.Classes.CONT aCONT = null;
                if(this.IDCONT_UID != null)
                {
                    aCONT = new Modules.SEG.Classes.CONT();
                    aCONT.ID_RGD = this.IDCONT_UID;
                    // Uses the Read overload without a transaction, unlike the create and update
                    // hooks.
                    if (aCONT.Read(out theErrorMessage) == false)
                        throw new ErrorMessageException(theErrorMessage);
                }

                if(aCONT != null)
                {
                    String aDirezione = null;
                    // TIPO_TXC A uses the company name, and P uses the surname followed by the
                    // first name. Any other value leaves aDirezione null, which string
                    // concatenation treats as empty.
                    if(aCONT.TIPO_TXC == "A")
                    {
                        aDirezione = aCONT.AZNDNOME_DNM;
                    }
                    else if(aCONT.TIPO_TXC == "P")
                    {
                        aDirezione = aCONT.PERSCOGN_COG + " " + aCONT.PERSNOME_NOM;
                    }

                    String aNomeEnte;
                    // A failed read of the DMS_ENTE parameter fails the whole call and empties the
                    // outputs.
                    if (Modules.APP.Classes.PARM.StaticGetValore("DMS_ENTE", out aNomeEnte, out theErrorMessage) == false)
                        throw new ErrorMessageException(theErrorMessage);

                    // E makes the contact the Titolare and the entity the Responsabile; U reverses
                    // the two roles. For a P contact, E reads "<surname> <name> in qualità di
                    // Titolare nomina <entity> Responsabile".
                    theListaDirezioniNomina.Add(new KeyValuePair<object, string>("E", aDirezione + " in qualità di Titolare nomina " + aNomeEnte + " Responsabile"));
                    theListaDirezioniNomina.Add(new KeyValuePair<object, string>("U", aNomeEnte + " in qualità di Titolare nomina " + aDirezione + " Responsabile"));
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theListaDirezioniNomina = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Builds a fixed list of two classification keys with Italian labels; no default value is
        /// offered.
        /// </summary>
        public bool UIGetListaClassificazioni(object theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaClassificazioni, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaClassificazioni = new List<KeyValuePair<object, string>>();

                theListaClassificazioni.Add(new KeyValuePair<object, string>("PROPOSTA", "Proposta di Nomina"));
                theListaClassificazioni.Add(new KeyValuePair<object, string>("DIRETTA", "Nomina diretta"));

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theListaClassificazioni = null;
                theDefaultValue = null;
                return false;
            }
        }
	}
}
