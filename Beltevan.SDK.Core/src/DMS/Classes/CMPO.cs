/*
 * Binds the SYS_DMS_CMPO table to a BoundEntity whose public fields map to columns through
 * attributes, with parent keys to TCMP and CLDC. Each create, update and delete first reads the
 * parent CLDC row and refuses the operation when its CLDISIST_SNG flag is true. A delete then
 * removes the VASC rows and then the VADC rows that point to this record through IDCAMPO__UID, all
 * in the caller's transaction, before the base delete runs. A static, lazily filled Hashtable
 * keyed by lowercased ID_RGD backs GetById, and UIGetListaCardinalita supplies the fixed codes
 * stored in CARDINAL_TXC.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_CMPO", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-CMPO")]
    public class CMPO : BoundEntity
    {
        #region SDK-Specific Constants

        public static string INBOUND_SOUURCEPATH_FIELD_ID = "A8E541F4-26DB-41e9-9E3A-01450F17AEA7";
        #endregion

        #region Local Variables

        /// <summary>
        /// Cache of every row read by LoadCampi, keyed by lowercased ID_RGD and shared by all
        /// instances; it stays null until the first GetById, and nothing in this class clears it,
        /// so rows written afterwards are not seen through GetById.
        /// </summary>
        static private Hashtable ourCampi = null;
        #endregion

        #region Fields

        [FieldBinding("IDTIPCAM_UID", null, false, true, "Id Tipo Campo")]
        [PartNumber("SN6366ID")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TCMP))]
        public string IDTIPCAM_UID;
        /// <summary>
        /// Key of the CLDC row that VerificaClasseDocumentale reads before every create, update and
        /// delete; that row's system flag decides whether the write may go ahead.
        /// </summary>
        [FieldBinding("IDCLADOC_UID", null, false, false, "Id Classe Documentale")]
        [PartNumber("SN5366ID")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CLDC))]
        public string IDCLADOC_UID;
        [FieldBinding("OCRLKCAM_TXG", null, true, true, "Nome campo OCR")]
        [PartNumber("NN1366LD")]
        [FieldRuleString("TXG", false)]
        public string OCRLKCAM_TXG;
        [FieldBinding("OCRREGOL_TXX", null, true, true, "Regole OCR")]
        [PartNumber("ZN0366JD")]
        [FieldRuleString("TXX", false)]
        public string OCRREGOL_TXX;
        /// <summary>
        /// Column names pad the prefix with underscores to nine characters before the type suffix
        /// (DATANOW__SNG, NOME_____TXG), while field names drop the padding; the mapping follows
        /// the attribute string, not the field name.
        /// </summary>
        [FieldBinding("DATANOW__SNG", null, true, true, "Inizializzazione con Data odierna")]
        [PartNumber("WN8376BD")]
        [FieldRuleBoolean("SNG", false)]
        public bool DATANOW_SNG;
        [FieldBinding("INFO_____TXX", null, true, true, "Informazioni generiche")]
        [PartNumber("RN8366ID")]
        [FieldRuleString("TXX", false)]
        public string INFO_TXX;
        [FieldBinding("ROOTFTAG_TXX", null, true, true, "Root Tag")]
        [PartNumber("UN0376DD")]
        [FieldRuleString("TXX", false)]
        public string ROOTFTAG_TXX;
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [PartNumber("RN9366ID")]
        [FieldRuleString("TXG", true)]
        public string NOME_TXG;
        /// <summary>
        /// Holds one of the two-character codes listed by UIGetListaCardinalita, such as 1N.
        /// </summary>
        [FieldBinding("CARDINAL_TXC", null, true, true, "Cardinalità")]
        [PartNumber("SN7366VD")]
        [FieldRuleString(2, 2, null, true)]
        public string CARDINAL_TXC;
        /// <summary>
        /// Nullable, and its binding carries the SQL Server expression GETDATE() where every other
        /// field here passes null.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione record")]
        [PartNumber("SN1366ID")]
        [FieldRuleDate("DTR", true, 0)]
        public System.DateTime? REGDATA_DTR;
        [FieldBinding("CODICE___TXG", null, false, true, "Codice")]
        [PartNumber("RN4366ID")]
        [FieldRuleString("TXG", true)]
        public string CODICE_TXG;
        [FieldBinding("LOOKCAMP_TXG", null, true, true, "Nome campo lookup")]
        [PartNumber("KN7366MD")]
        [FieldRuleString("TXG", false)]
        public string LOOKCAMP_TXG;
        [FieldBinding("LKSQL____TXX", null, true, true, "Query SQL per lookup")]
        [PartNumber("MN1376CD")]
        [FieldRuleString("TXX", false)]
        public string LKSQL_TXX;
        [FieldBinding("OCRPARAM_TXG", null, true, true, "Nome parametro OCR")]
        [PartNumber("KN6366MD")]
        [FieldRuleString("TXG", false)]
        public string OCRPARAM_TXG;
        [FieldBinding("POSIZ____ING", null, true, true, "Posizione")]
        [PartNumber("HN0366MD")]
        [FieldRuleNumeric("ING", 0)]
        public long POSIZ_ING;
        [FieldBinding("LOOKPARM_TXG", null, true, true, "Nome parametro lookup")]
        [PartNumber("KN8366MD")]
        [FieldRuleString("TXG", false)]
        public string LOOKPARM_TXG;
        [FieldBinding("DATANOTH_SNG", null, true, true, "Esclusione parte oraria")]
        [PartNumber("WN9376BD")]
        [FieldRuleBoolean("SNG", false)]
        public bool DATANOTH_SNG;
        [FieldBinding("RICERCAB_SNG", null, true, true, "Ricercabile")]
        [PartNumber("SN2366ID")]
        [FieldRuleBoolean("SNG", false)]
        public bool RICERCAB_SNG;
        #endregion

        #region Inherited Methods
        /// <summary>
        /// When the parent class is a system class or cannot be read, this returns false and the
        /// base hook is never reached; the throw only routes the failure into the catch, which
        /// rebuilds the message from the exception.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                if (!VerificaClasseDocumentale(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException); return false;
			}
		}

		/// <summary>
		/// Runs four steps in one transaction and stops at the first failure: the system-class
		/// check, removal of VASC rows, removal of VADC rows, then the base delete. Because
		/// dependants go first, a failing base delete leaves them removed unless the caller rolls
		/// the transaction back.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
                if (!VerificaClasseDocumentale(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

                if (!EliminaValoriScelta(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (!EliminaValori(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch(Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException); return false;
			}
		}

        /// <summary>
        /// Same guard as on create; the check reads CLDC by the in-memory IDCLADOC_UID, so moving a
        /// record to another class is judged by the new class.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                if (!VerificaClasseDocumentale(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException); return false;
			}
		}

        /// <summary>
        /// Ignores theCustomData and theParentKeys and always leaves theDefaultValue null. Each
        /// code gives a lower and an upper bound on the number of values: 11 means exactly one, 01
        /// at most one, 1N at least one, 0N any number.
        /// </summary>
        public bool UIGetListaCardinalita(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaCardinalita, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null; theDefaultValue = null; theListaCardinalita = new List<KeyValuePair<object, string>>();

                theListaCardinalita.Add(new KeyValuePair<object, string>("11", "Un solo valore obbligatorio"));
                theListaCardinalita.Add(new KeyValuePair<object, string>("01", "Al massimo un valore"));
                theListaCardinalita.Add(new KeyValuePair<object, string>("1N", "Almeno un valore"));
                theListaCardinalita.Add(new KeyValuePair<object, string>("0N", "Nessun vincolo"));

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException); theListaCardinalita = null; theDefaultValue = null; return false;
            }
        }
        #endregion
        
        #region Local Methods

        /// <summary>
        /// Reads the parent CLDC inside the caller's transaction: a failed read gives false with a
        /// message built from the exception, a system class gives false with a fixed warning,
        /// anything else gives true.
        /// </summary>
        private bool VerificaClasseDocumentale(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                CLDC theCLDC = new CLDC() { ID_RGD = IDCLADOC_UID };

                if (!theCLDC.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (theCLDC.CLDISIST_SNG == true)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Impossibile eseguire l'operazione richiesta. La classe documentale di appartenenza risulta essere di 'Sistema'");
                    return false;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException); return false;
            }
        }

        /// <summary>
        /// Re-reads this record from the database by ID_RGD and uses that copy as the parent for
        /// reading VASC rows through column IDCAMPO__UID; if the record is missing, the read fails
        /// and the whole delete stops.
        /// </summary>
        private bool EliminaValoriScelta(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                CMPO theCMPO = new CMPO(); theCMPO.ID_RGD = this.ID_RGD;

                if (!theCMPO.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                VASC theVASC = new VASC();
                DataTable theDataTable = new DataTable();

                if (!theVASC.Read(new ParentReference(theCMPO, "IDCAMPO__UID"), theDataTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Each row is loaded into its own VASC and deleted one at a time with a null
                // causal, unlike EliminaValori, which issues one Delete by parent reference.
                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    VASC theVASC2 = new VASC();
                    theVASC2.LoadFromDataRow(theDataRow);

                    if (!theVASC2.Delete(theSqlTransaction, null, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException); return false;
            }
        }

        private bool EliminaValori(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                VADC theVADC = new VADC();
                DataTable theDataTable = new DataTable();

                // One call removes the VADC rows whose IDCAMPO__UID refers to this in-memory
                // record, without re-reading it first.
                if (!theVADC.Delete(theSqlTransaction, new ParentReference(this, "IDCAMPO__UID"), out theErrorMessage))
                {
                	throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException); return false;
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Lookup ignores case because both the keys and the argument are lowercased. An unknown id
        /// returns null, as the Hashtable indexer does. A null id throws, and a failed load reaches
        /// the caller as the ErrorMessageException from LoadCampi.
        /// </summary>
        public static CMPO GetById(string theId)
        {
            if (ourCampi == null)
            {
                LoadCampi();
            }

            return (CMPO)ourCampi[theId.ToLower()];
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The cache is assigned only after being filled, so if reading fails a later call finds it
        /// still null and reloads.
        /// </summary>
        private static void LoadCampi()
        {
            ErrorMessage theErrorMessage = null;

            Hashtable theCampi = new Hashtable();

            DataTable theDataTable = new DataTable();

            CMPO theCMPO = new CMPO();

            // Reads through an empty parent reference and with no transaction, unlike the instance
            // hooks, and turns a failed read into an exception for GetById's caller.
            if (!theCMPO.Read(new ParentReference(null, null), theDataTable, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }

            foreach (DataRow theDataRow in theDataTable.Rows)
            {
                theCMPO = new CMPO();

                theCMPO.LoadFromDataRow(theDataRow);

                // Hashtable.Add throws on a repeated key, so two ids that differ only in letter
                // case would stop the load and leave the cache null.
                theCampi.Add(theCMPO.ID_RGD.ToLower(), theCMPO);
            }

            ourCampi = theCampi;
        }
        #endregion
    }
}
