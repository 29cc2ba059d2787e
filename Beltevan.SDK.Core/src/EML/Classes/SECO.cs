/*
 * Models a contact row of a session, stored in MDL_EML_SECO with parents SESS and CONT and up to
 * three TCON contact-type references. UIGetListaTipiContatto reads the TCON rows and keeps the
 * active ones whose MEZZO____TXC is EML or PEC. It returns their id and name pairs, ordered by
 * ORDINALE_ING.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.DDB.Classes;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	[TableBinding("MDL_EML_SECO", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-EML-SECO")]
	public class SECO : BoundEntity
    {
		[FieldBinding("SESSID___UID", null, false, false, "Id Sessione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(SESS))]
		[PartNumber("XN3396PD")]
		public string SESSID_UID;
		[FieldBinding("CONTID___UID", null, false, true, "Id Contatto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CONT))]
        [PartNumber("XN4396PD")]
		public string CONTID_UID; 
		[FieldBinding("TCONID1__UID", null, true, true, "Id tipo contatto 1")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TCON))]
        [PartNumber("XN5396PD")]
		public string TCONID1_UID; 
		[FieldBinding("TCONID2__UID", null, true, true, "Id tipo contatto 2")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(TCON))]
        [PartNumber("XN6396PD")]
		public string TCONID2_UID; 
		[FieldBinding("TCONID3__UID", null, true, true, "Id tipo contatto 3")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(TCON))]
        [PartNumber("XN7396PD")]
		public string TCONID3_UID; 

        /// <summary>
        /// Returns true with the filled list, or false with a null list and the wrapped exception;
        /// theDefaultValue is null in both cases.
        /// </summary>
        public bool UIGetListaTipiContatto(object theCustomData, SortedList theParentKeys, out System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>> theListaTipiContatto, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                //INIZIALIZZAZIONE
                theListaTipiContatto = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>>();

                //LETTURA TIPI CONTATTI
                TCON tConEntity = new TCON();
                System.Data.DataTable tableTCONS = new System.Data.DataTable();
                if (!(tConEntity.Read(new ParentReference(null, null), tableTCONS, out theErrorMessage)))
                    throw new ErrorMessageException(theErrorMessage);
                // DataTable.Select filters and sorts in memory, ascending by ORDINALE_ING, and a
                // row whose ATTIVO___SNG is null fails the test. Example: an active EML row with
                // ordinal 2, an active PEC row with ordinal 1 and an active TEL row give the list
                // PEC, EML, and TEL is left out.
                foreach (System.Data.DataRow t in tableTCONS.Select("ATTIVO___SNG = 1 AND (MEZZO____TXC = 'EML' OR MEZZO____TXC = 'PEC')", "ORDINALE_ING"))
                {
                    tConEntity = new TCON();
                    // Loading each row into a new TCON gives typed access to ID_RGD and NOME_TXG,
                    // which become the pair's key and text.
                    tConEntity.LoadFromDataRow(t);
                    theListaTipiContatto.Add(new System.Collections.Generic.KeyValuePair<object, string>(tConEntity.ID_RGD, tConEntity.NOME_TXG));
                }

                // An empty table, or one where no row passes the filter, still returns true with
                // an empty list.
                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theListaTipiContatto = null;
                theDefaultValue = null;
                return false;
            }
        }
	}
}
