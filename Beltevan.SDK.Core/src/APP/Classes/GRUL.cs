/*
 * Holds a rule record in SYS_APP_GRUL with a day count, an hour count, a level and an active flag,
 * and checks it before each insert or update. OnBeforeCreate and OnBeforeUpdate run the same
 * checks in the same order. Hours above 23 are rejected, then a zero total of days and hours is
 * rejected. The level is then either filled from GetLastLivello when it is zero or tested for a
 * clash through FINDLIVELLOINSERITO. Only after every check passes is the base hook called.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.APP.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.SDK.Core.Modules.APP.Classes
{
    [ModelNumber("MSTSYS-PRJ-ERP-APP-GRUL")]
    [TableBinding("SYS_APP_GRUL", false, true)]
    public class GRUL : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("RN7376KD")]
        public string NOME_TXG;


        [FieldBinding("GIORNI___ING", null, true, true, "Giorni dopo i quali effettuare il Garbage")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("RN8376KD")]
        public long GIORNI_ING;


        [FieldBinding("ORE______ING", null, true, true, "Ore dopo le quali effettuare il Garbage")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("RN9376KD")]
        public long ORE_ING;


        [FieldBinding("LIVELLO__ING", null, true, true, "Livello")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("SN0376KD")]
        public long LIVELLO_ING;


        [FieldBinding("MODNUMB__TXC", null, false, true, "Model Number")]
        [FieldRuleString(0, 50, null, true)]
        [PartNumber("SN1376KD")]
        public string MODNUMB_TXC;


        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("SN2376KD")]
        public bool ATTIVA_SNG;


		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {

				// Hours are capped at 23, so a longer span has to go through GIORNI_ING; for
				// example 30 hours is rejected here and must be entered as GIORNI_ING 1 with
				// ORE_ING 6.
				if (ORE_ING > 23)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Le 'Ore' per l'attivazione del Garbage non possono essere superiori a 23. In alternativa indicare i giorni in più.");
					return false;
				}

				// A rule needs a non-zero span: GIORNI_ING 0 with ORE_ING 0 fails, while
				// GIORNI_ING 0 with ORE_ING 5 passes.
				if (GIORNI_ING == 0 && ORE_ING == 0)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Per poter impostare una Regola la somma tra Giorni ed Ore deve essre maggiore di zero.");
					return false;
				}

				// Zero means no level was chosen, so the value from GetLastLivello is written into
				// LIVELLO_ING before the base hook runs; a failed read is rethrown and becomes a
				// false result in the catch below.
				if (LIVELLO_ING == 0)
				{
					long aLastLivello = 0;
					if (!GetLastLivello(theSqlTransaction, out aLastLivello, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					LIVELLO_ING = aLastLivello;
				}
				else
				{
					DataTable aDataTable = null;
					// A level chosen by the caller is tested against stored rules, and any
					// returned row refuses the create. The rule id passed here is a newly
					// generated Guid string, whereas the update path passes ID_RGD.
					if (!SqlServerDriver.ReadCustomTable(new FINDLIVELLOINSERITO()
					{
						INPUT_LIVELLO = { Value = LIVELLO_ING },
						INPUT_ID_REGOLA = { Value = Guid.NewGuid().ToString() }
					}, theSqlTransaction, out aDataTable, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					if (aDataTable.Rows.Count > 0)
					{
						theErrorMessage = new ErrorMessage("Attenzione! Il livello inserito è già occupato da un'altra Regola.");
						return false;
					}
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception aEx)
            {
                // Every exception, including the ErrorMessageException thrown after a failed
                // query, ends as a false result with the exception wrapped in a new ErrorMessage.
                theErrorMessage = new ErrorMessage(aEx);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {

				if (ORE_ING > 23)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Le 'Ore' per l'attivazione del Garbage non possono essere superiori a 23. In alternativa indicare i giorni in più.");
					return false;
				}

				if (GIORNI_ING == 0 && ORE_ING == 0)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Per poter impostare una Regola la somma tra Giorni ed Ore deve essre maggiore di zero.");
					return false;
				}

				if (LIVELLO_ING == 0)
				{
					long aLastLivello = 0;
					if (!GetLastLivello(theSqlTransaction, out aLastLivello, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					LIVELLO_ING = aLastLivello;
				}
				else
				{
					DataTable aDataTable = null;
					// Same clash test as on create, but this record's own ID_RGD is passed as the
					// rule id.
					if (!SqlServerDriver.ReadCustomTable(new FINDLIVELLOINSERITO()
					{
						INPUT_LIVELLO = { Value = LIVELLO_ING },
						INPUT_ID_REGOLA = { Value = ID_RGD }
					}, theSqlTransaction, out aDataTable, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					if (aDataTable.Rows.Count > 0)
					{
						theErrorMessage = new ErrorMessage("Attenzione! Il livello inserito è già occupato da un'altra Regola.");
						return false;
					}
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception aEx)
            {
                theErrorMessage = new ErrorMessage(aEx);
                return false;
            }
        }

        /// <summary>
        /// Runs GETLASTLIVELLOGARBAGE in the caller's transaction and takes column 0 of row 0 as
        /// the level. An empty result, or a value that is not a boxed long, makes the read or the
        /// cast throw; that is caught and reported as false with theLastLivello set to 0.
        /// </summary>
        private bool GetLastLivello(SqlTransaction theSqlTransaction, out long theLastLivello, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable aDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new GETLASTLIVELLOGARBAGE(), theSqlTransaction, out aDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theLastLivello = (long)aDataTable.Rows[0][0];
                return true;
            }
            catch (Exception aEx)
            {
				theErrorMessage = new ErrorMessage(aEx);
                theLastLivello = 0;
                return false;
            }
        }

        /// <summary>
        /// Uses the ReadCustomTable overload that takes no transaction, so the read is separate
        /// from any open insert or update; on failure theDataTable is null and false is returned.
        /// </summary>
        public bool GetRegoleAttive(out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new GETREGOLEGARBAGEATTIVE(), out theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                return true;
            }
            catch (Exception aEx)
            {
                theErrorMessage = new ErrorMessage(aEx);
                theDataTable = null;
                return false;
            }
        }
    }
}
