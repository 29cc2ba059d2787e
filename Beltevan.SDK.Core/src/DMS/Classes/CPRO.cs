/*
 * Binds a profile record from the SYS_DMS_CPRO table to public fields and adds profile-level
 * checks and lookups on top of BoundEntity. Validate requires at least one holder flag and
 * non-zero document count, opening-day and size limits, and returns the first failure as an
 * ErrorMessage. The list and lookup methods share one pattern: a failed driver call is thrown as
 * ErrorMessageException, caught by the method's own catch block, and returned as false with the
 * out result set to null. The rule lookup goes through CRLO rows tied to this profile by
 * IDCPRO___UID, and the signing and relevant-document lookups pass ID_RGD to dedicated queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.DMS.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_CPRO")]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-CPRO")]
    public class CPRO : BoundEntity
    {
        /// <summary>
        /// Only profiles with this flag set are returned by GetListaProfiliAttivi.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean()]
        [PartNumber("NN6396GD")]
        public Boolean ATTIVO_SNG;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString()]
        [PartNumber("NN7396GD")]
        public String NOME_TXG;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, true)]
        [PartNumber("NN8396GD")]
        public String CODICE_TXC;

        /// <summary>
        /// Validate rejects exactly zero for this limit and for MAXGGAPE_ING and MAXSIZE_ING, while
        /// NUMCOPIE_ING, NGGVERIF_ING and NGGRIFIR_ING get no such check here.
        /// </summary>
        [FieldBinding("MAXDOCUM_ING", null, true, true, "Numero massimo di documenti")]
        [FieldRuleNumeric(0)]
        [PartNumber("NN9396GD")]
        public Int64 MAXDOCUM_ING;

        [FieldBinding("MAXSIZE__ING", null, true, true, "Grandezza massima del file in Byte")]
        [FieldRuleNumeric(0)]
        [PartNumber("ON0396GD")]
        public Int64 MAXSIZE_ING;

        [FieldBinding("MAXGGAPE_ING", null, true, true, "Massimo di giorni consentiti per apertura")]
        [FieldRuleNumeric(0)]
        [PartNumber("ON1396GD")]
        public Int64 MAXGGAPE_ING;

        [FieldBinding("NUMCOPIE_ING", null, true, true, "Numero di copie")]
        [FieldRuleNumeric(0)]
        [PartNumber("ON2396GD")]
        public Int64 NUMCOPIE_ING;

        [FieldBinding("NGGVERIF_ING", null, true, true, "Numero di giorni per la verifica")]
        [FieldRuleNumeric(0)]
        [PartNumber("ON3396GD")]
        public Int64 NGGVERIF_ING;

        [FieldBinding("NGGRIFIR_ING", null, true, true, "Numero di giorni per la rifirma")]
        [FieldRuleNumeric(0)]
        [PartNumber("ON4396GD")]
        public Int64 NGGRIFIR_ING;

        [FieldBinding("WORKFOLD_TXG", null, true, true, "Percorso Working Folder")]
        [FieldRuleString()]
        [PartNumber("ON5396GD")]
        public String WORKFOLD_TXG;

        /// <summary>
        /// At least one of the four holder flags must be true for Validate to succeed.
        /// </summary>
        [FieldBinding("HOLPRODU_SNG", null, true, true, "Holder Produttore")]
        [FieldRuleBoolean()]
        [PartNumber("TN8396GD")]
        public Boolean HOLPRODU_SNG;

        [FieldBinding("HOLPROPR_SNG", null, true, true, "Holder Proprietario")]
        [FieldRuleBoolean()]
        [PartNumber("TN9396GD")]
        public Boolean HOLPROPR_SNG;

        [FieldBinding("HOLPOSSE_SNG", null, true, true, "Holder Possessore")]
        [FieldRuleBoolean()]
        [PartNumber("UN0396GD")]
        public Boolean HOLPOSSE_SNG;

        [FieldBinding("HOLDETEN_SNG", null, true, true, "Holder Detentore")]
        [FieldRuleBoolean()]
        [PartNumber("UN1396GD")]
        public Boolean HOLDETEN_SNG;

        /// <summary>
        /// Bound as a parent reference to a TSPR record.
        /// </summary>
        [FieldBinding("IDTSPR___UID", null, true, true, "Id Provider Marche Temporali")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TSPR))]
        [PartNumber("TN9396ND")]
        public String IDTSPR_UID;

		[FieldBinding("FIRMRDV__SNG", null, true, true, "Richiesta firma Rapporto di Versamento")]
		[FieldRuleBoolean()]
        [PartNumber("TN7396PD")]
        public Boolean FIRMRDV_SNG;

		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // String concatenation turns a null name or code into empty text, so a profile
                // named Alpha with no code gives "Alpha (Codice: )". The transaction argument is
                // not used.
                theSummaryText = NOME_TXG + " (Codice: " + CODICE_TXC + ")";
                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theSummaryText = null;
                return false;
            }
        }

        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The checks run in a fixed order and stop at the first failure, so a profile with
                // no holder flag and a MAXDOCUM_ING of 0 reports only the holder message. A
                // negative limit passes, because only exact zero is tested.
                theErrorMessage = null;

                //Controllo esistenza di almeno un ruolo holder nel profilo
                if (!HOLPRODU_SNG && !HOLPROPR_SNG && !HOLPOSSE_SNG && !HOLDETEN_SNG)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Almeno un Ruolo Holder del Lotto deve essere valorizzato.");
                    return false;
                }

                //Controllo del numero massimo di documenti consentiti nel lotto
                if (MAXDOCUM_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile inserire il valore zero per il numero massimo di documenti del Lotto.");
                    return false;
                }

                //Controllo del numero massimo di gg per l'apertura del lotto
                if (MAXGGAPE_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile inserire il valore zero per il numero massimo di giorni di apertura del Lotto.");
                    return false;
                }

                //Controllo della dimensione massima della somma dei files del lotto
                if (MAXSIZE_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile inserire il valore zero come massimo di dimensione del Lotto.");
                    return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Ignores the current instance's field values. It reads CPRO rows through a fresh instance
        /// with a ParentReference that carries no parent, and keeps only the rows whose ATTIVO_SNG
        /// is true.
        /// </summary>
        public bool GetListaProfiliAttivi(out List<CPRO> theListaProfiliAttivi, out ErrorMessage theErrorMessage)
        {
            try
            {
                theListaProfiliAttivi = new List<CPRO>();

                CPRO theProfilo = new CPRO();

                DataTable theDataTableCPRO = new DataTable();

                // A false result from Read is rethrown so that the catch block below turns it into
                // a false return and a null list.
                if (!theProfilo.Read(new BoundEntity.ParentReference(null, null), theDataTableCPRO, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow theDataRow in theDataTableCPRO.Rows)
                {
                    // Each row gets its own instance, so the items in the list do not share field
                    // values.
                    theProfilo = new CPRO();
                    theProfilo.LoadFromDataRow(theDataRow);

                    if (theProfilo.ATTIVO_SNG)
                    {
                        theListaProfiliAttivi.Add(theProfilo);
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theListaProfiliAttivi = null;
                return false;
            }
        }

        /// <summary>
        /// Reads CRLO rows through a ParentReference naming this profile and the IDCPRO___UID
        /// column, then keeps only the rules with ATTIVA_SNG set.
        /// </summary>
        public bool GetListaRegoleAttive(out List<CRLO> theListaRegoleAttive, out ErrorMessage theErrorMessage)
        {
            try
            {
                theListaRegoleAttive = new List<CRLO>();
                CRLO theCRLO = new CRLO();
                DataTable theDataTableCRLO = new DataTable();

                if (!theCRLO.Read(new BoundEntity.ParentReference(this, "IDCPRO___UID"), theDataTableCRLO, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow theDataRow in theDataTableCRLO.Rows)
                {
                    theCRLO = new CRLO();
                    theCRLO.LoadFromDataRow(theDataRow);

                    if (theCRLO.ATTIVA_SNG)
                    {
                        theListaRegoleAttive.Add(theCRLO);
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theListaRegoleAttive = null;
                return false;
            }
        }

        /// <summary>
        /// Runs GETDOCRILEVANTIPROFILOVALIDI with this profile's ID_RGD as input and returns the
        /// driver's table unchanged, without a transaction.
        /// </summary>
        public bool GetDocRilevantiValidi(out System.Data.DataTable theDataTableDocRilevanti, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // This empty table is replaced by the one the driver hands back through its out
                // parameter.
                theDataTableDocRilevanti = new DataTable();

                GETDOCRILEVANTIPROFILOVALIDI theQuery = new GETDOCRILEVANTIPROFILOVALIDI();

                theQuery.INPUT_ID_PROFILO.Value = this.ID_RGD;

                if (!SqlServerDriver.ReadCustomTable(theQuery, out theDataTableDocRilevanti, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theDataTableDocRilevanti = null;
                return false;
            }
        }

        /// <summary>
        /// This overload takes no transaction and returns the raw table from
        /// GETRESPONSFIRMAPROFILOVALIDI for this profile's ID_RGD.
        /// </summary>
        public bool GetResponsabiliFirmaValidi(out System.Data.DataTable theDataTableResponsabiliFirma, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTableResponsabiliFirma = new DataTable();

                GETRESPONSFIRMAPROFILOVALIDI theQuery = new GETRESPONSFIRMAPROFILOVALIDI();

                theQuery.INPUT_ID_PROFILO.Value = this.ID_RGD;

                if (!SqlServerDriver.ReadCustomTable(theQuery, out theDataTableResponsabiliFirma, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theDataTableResponsabiliFirma = null;
                return false;
            }
        }

        public bool GetResponsabiliFirmaValidi(SqlTransaction theSqlTransaction, out List<string> theResponsabiliFirma, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theResponsabiliFirma = new List<string>();
                DataTable theDataTable = new DataTable();

                List<SqlParameter> theListOfParametersSP = new List<SqlParameter>();
                theListOfParametersSP.Add(new SqlParameter("@ID_PROFILO", this.ID_RGD));

				if (!SqlServerDriver.ReadCustomTable("DMS_GETRESPONSABILIFIRMAPROFILOVALIDI2", theListOfParametersSP, theSqlTransaction, out theDataTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

                foreach (DataRow theRow in theDataTable.Rows)
                {
                    // Only column 0 is kept, and a database null there becomes an empty string
                    // through DBNull.ToString.
                    theResponsabiliFirma.Add(theRow[0].ToString());
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theResponsabiliFirma = null;
                return false;
            }
        }
	}
}
