/*
 * Models a function record bound to the MDL_PSW_FUNZ table, with links to two VERS rows, a PROJ, a
 * parent FUNZ and a PROF. Before insert and update, the hooks check that the entry version does
 * not come after the exit version. They then fill a zero code or a zero position from stored
 * procedures run in the caller's transaction. Before this, create inherits the parent and project
 * ids, because the position procedures take those ids as parameters. Delete first removes the
 * FTXT, KBFU and FUVE rows that point at the function. The remaining methods load related rows or
 * lists of functions through named procedures into new entities.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.PSW;
using Beltevan.SDK.Core.Modules.PSW.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
	[TableBinding("MDL_PSW_FUNZ", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-PSW-FUNZ")]
	public class FUNZ : BoundEntity
	{

		#region "Campi database"

		/// <summary>
		/// Entry version, read together with IDVERSUS_UID in the before-create and before-update
		/// hooks to check that entry does not come after exit.
		/// </summary>
		[FieldBinding("IDVERSEN_UID", null, true, true, "Id Versione di Entrata")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(Modules.PSW.Classes.VERS))]
		[PartNumber("SN8376HD")]
		public string IDVERSEN_UID;
		
		[FieldBinding("IDVERSUS_UID", null, true, true, "Id Versione di Uscita")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(Modules.PSW.Classes.VERS))]
		[PartNumber("SN9376HD")]
		public string IDVERSUS_UID;
		
		[FieldBinding("IDPROGET_UID", null, false, false, "Id Progetto")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(Modules.PSW.Classes.PROJ))]
		[PartNumber("TN0376BD")]
		public string IDPROGET_UID;
		
		/// <summary>
		/// Parent function; when set on create, the project id is copied from that parent, and a
		/// zero position is looked up among sub-functions of that parent instead of top-level
		/// functions.
		/// </summary>
		[FieldBinding("IDFUNREF_UID", null, false, false, "Id Funzione Padre")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(Modules.PSW.Classes.FUNZ))]
		[PartNumber("TN1376BD")]
		public string IDFUNREF_UID;

		[FieldBinding("IDPROF___UID", null, true, true, "Id Profilo")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(Modules.PSW.Classes.PROF))]
		[PartNumber("RN7396ED")]
		public string IDPROF_UID;


		/// <summary>
		/// Zero means unassigned: the before-create and before-update hooks replace it with the
		/// value returned by a position procedure.
		/// </summary>
		[FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
		[FieldRuleNumeric("ING")]
		[PartNumber("MN5376HD")]
		public long POSIZION_ING;
		
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("MN3376HD")]
		public string NOME_TXG;
		
		/// <summary>
		/// Zero asks for an automatic code on save; any other value must not equal the code of
		/// another function row.
		/// </summary>
		[FieldBinding("CODICE___ING", null, true, true, "Codice")]
		[FieldRuleNumeric("ING")]
		[PartNumber("NN0376HD")]
		public long CODICE_ING;

		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX")]
		[PartNumber("MN4376HD")]
		public string TESTO_TXX;

		#endregion

        /// <summary>
        /// Not bound to a column; only GetFunzioniComplete fills it, from the LIVELLO column of its
        /// result.
        /// </summary>
        public int LIVELLO;

        #region "Metodi ereditati"

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The format pads the code to at least six digits, so code 42 with name X gives
                // "000042 - X"; a longer code is written in full.
                theSummaryText = CODICE_ING.ToString("000000") + " - " + NOME_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = "";
                return false;
            }
        }

        /// <summary>
        /// Runs before insert and reports failure by returning false with a message; every failure
        /// inside, including a duplicate code, is thrown and then turned into an ErrorMessage by
        /// the catch.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

                //Controllo che la versione di inizio non sia maggiore di quella di fine
                VERS vs1 = null;
                VERS vs2 = null;

                //Leggo il legame con la prima Versione
                if (IDVERSEN_UID != null)
                {
                    vs1 = new VERS();
                    vs1.ID_RGD = IDVERSEN_UID;

                    if (!vs1.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                //Leggo il legame con la seconda Versione
                if (IDVERSUS_UID != null)
                {
                    vs2 = new VERS();
                    vs2.ID_RGD = IDVERSUS_UID;

                    if (!vs2.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                //Eseguo il confronto se le versioni ci sono
                if (vs1 != null && vs2 != null)
                {
                    // Each version becomes one number, major times 1,000,000,000 plus minor: entry
                    // 2.5 gives 2000000005 and exit 1.999 gives 1000000999, so this pair is
                    // rejected. The order holds only while minor stays below 1,000,000,000. If
                    // either id is null the check is skipped.
                    long v1 = (vs1.MAJOR_ING * 1000000000) + vs1.MINOR_ING;
                    long v2 = (vs2.MAJOR_ING * 1000000000) + vs2.MINOR_ING;

                    if (v1 > v2)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! La Versione di Entrata non può essere maggiore della Versione di uscita e viceversa.");
                        return false;
                    }
                }

                //Carico il progetto della funzione
                if (IDFUNREF_UID != null)
				{
                    // An explicit parent id wins over the owner: the parent is read only to copy
                    // its project id. Both ids come from the owner only when no parent id is given
                    // and the entity was opened under another FUNZ. This must run before the
                    // position lookup below, which passes these ids.
                    FUNZ PadreFunc = new FUNZ();
                    PadreFunc.ID_RGD = IDFUNREF_UID;

                    if (!PadreFunc.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    IDPROGET_UID = PadreFunc.IDPROGET_UID;
                }
                else if (OwnerEntity is FUNZ)
				{
					IDFUNREF_UID = ((FUNZ)OwnerEntity).ID_RGD;
					IDPROGET_UID = ((FUNZ)OwnerEntity).IDPROGET_UID;
				}

				//Controllo localmente il codice della funzione
				if (CODICE_ING == 0)
				{
					// The procedure result is stored as the code without change.
					long TmpFunctionNumber = 0;

					//Recupero l'ultimo numero disponibile
					if (!GetLastFunctionCode(theSqlTransaction, out TmpFunctionNumber, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					//Imposto il codice di partenza
					CODICE_ING = TmpFunctionNumber;
				}
				else
				{
					//Leggo le funzioni
					FUNZ TmpFunc = new FUNZ();
					DataTable dt = new DataTable();

					// The empty parent reference reads function rows with no parent filter; the
					// code is then compared against every returned row.
					if (!TmpFunc.Read(new BoundEntity.ParentReference(null, null), dt, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					//Scorro le funzioni
					foreach (DataRow r in dt.Rows)
					{
						TmpFunc = new FUNZ();
						TmpFunc.LoadFromDataRow(r);

						if (TmpFunc.CODICE_ING == CODICE_ING)
						{
							theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare la Funzione con questo Codice perché ne esiste già uno uguale. Se si vuole attribuire un Codice in automatico occorre impostare il campo Codice a zero.");
							throw new ErrorMessageException(theErrorMessage);
						}
					}
				}

				//Controllo localmente la posizione della funzione
				if (POSIZION_ING == 0)
				{
					// Top-level functions (no parent id) get a position from the project-wide
					// procedure; sub-functions get it from the one that also takes the parent id.
					long TmpFunctionPosition = 0;

					//Recupero l'ultimo numero disponibile
					if (IDFUNREF_UID == null)
					{
						//Caso di funzioni padre
						if (!GetLastFunctionPosition(theSqlTransaction, out TmpFunctionPosition, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}
					else
					{
						//Caso di funzioni figlie
						if (!GetLastSubFunctionPosition(theSqlTransaction, out TmpFunctionPosition, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}

					//Imposto la posizione
					POSIZION_ING = TmpFunctionPosition;
				}

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Runs the same version, code and position checks as before create, but does not inherit
		/// parent or project; the code clash test skips this record's own row, comparing ids
		/// without regard to case.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				
				//Controllo che la versione di inizio non sia maggiore di quella di fine
				VERS vs1 = null;
				VERS vs2 = null;

				//Leggo il legame con la prima Versione
				if (IDVERSEN_UID != null)
				{
					vs1 = new VERS();
					vs1.ID_RGD = IDVERSEN_UID;

					if (!vs1.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				//Leggo il legame con la seconda Versione
				if (IDVERSUS_UID != null)
				{
					vs2 = new VERS();
					vs2.ID_RGD = IDVERSUS_UID;

					if (!vs2.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				//Eseguo il confronto se le versioni ci sono
				if (vs1 != null && vs2 != null)
				{
					long v1 = (vs1.MAJOR_ING * 1000000000) + vs1.MINOR_ING;
					long v2 = (vs2.MAJOR_ING * 1000000000) + vs2.MINOR_ING;

					if (v1 > v2)
					{
						theErrorMessage = new ErrorMessage("ATTENZIONE! La Versione di Entrata non può essere maggiore della Versione di uscita e viceversa.");
						return false;
					}
				}

				//Controllo localmente il codice della funzione
				if (CODICE_ING == 0)
				{
					long TmpFunctionNumber = 0;

					//Recupero l'ultimo numero disponibile
					if (!GetLastFunctionCode(theSqlTransaction, out TmpFunctionNumber, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					//Imposto il codice di partenza
					CODICE_ING = TmpFunctionNumber;
				}
				else
				{
					//Leggo le funzioni
					FUNZ TmpFunc = new FUNZ();
					DataTable dt = new DataTable();

					if (!TmpFunc.Read(new BoundEntity.ParentReference(null, null), dt, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					//Scorro le funzioni
					foreach (DataRow r in dt.Rows)
					{
						TmpFunc = new FUNZ();
						TmpFunc.LoadFromDataRow(r);

						if (TmpFunc.ID_RGD.ToLower() != this.ID_RGD.ToLower() && TmpFunc.CODICE_ING == CODICE_ING)
						{
							theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile aggiornare la Funzione con questo Codice perché ne esiste già uno uguale. Se si vuole attribuire un Codice in automatico occorre impostare il campo Codice a zero.");
							return false;
						}
					}
				}

				//Controllo localmente la posizione della funzione
				if (POSIZION_ING == 0)
				{
					long TmpFunctionPosition = 0;

					//Recupero l'ultimo numero disponibile
					if (IDFUNREF_UID == null)
					{
						//Caso di funzioni padre
						if (!GetLastFunctionPosition(theSqlTransaction, out TmpFunctionPosition, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}
					else
					{
						//Caso di funzioni figlie
						if (!GetLastSubFunctionPosition(theSqlTransaction, out TmpFunctionPosition, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}

					//Imposto la posizione
					POSIZION_ING = TmpFunctionPosition;
				}

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Removes the FTXT, KBFU and FUVE rows whose IDFUNZ___UID points at this function, in that
		/// order and inside the caller's transaction; the first failure stops the rest and returns
		/// false.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Elimino il testo della funzione
                FTXT fn = new FTXT();

                if (!fn.Delete(theSqlTransaction, new ParentReference(this, "IDFUNZ___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Elimino i KB di funzione
                KBFU kf = new KBFU();

                if (!kf.Delete(theSqlTransaction, new ParentReference(this, "IDFUNZ___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Elimino le versioni funzione
                FUVE fv = new FUVE();

                if (!fv.Delete(theSqlTransaction, new ParentReference(this, "IDFUNZ___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #endregion

        #region "Metodi pubblici specifici"

        /// <summary>
        /// Runs PSW_GETLASTFUNCTIONCODE with no parameters and casts the first cell of the first
        /// row to long; an empty result or a value of another type throws, so the method returns
        /// false with a zero code.
        /// </summary>
        private bool GetLastFunctionCode(SqlTransaction theSqlTransaction, out long theLastFunctionCode, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable dt = null;
				List<SqlParameter> LinqParams = new List<SqlParameter>();

				//Lancio la query
				if (!SqlServerDriver.ReadCustomTable("PSW_GETLASTFUNCTIONCODE", LinqParams, theSqlTransaction, out dt, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				theLastFunctionCode = (long)(dt.Rows[0][0]);

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theLastFunctionCode = 0;
				return false;
			}
		}

		private bool GetLastFunctionPosition(SqlTransaction theSqlTransaction, out long theLastFunctionPosition, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable dt = null;
				List<SqlParameter> LinqParams = new List<SqlParameter>();

				//Aggiungo i parametri
				LinqParams.Add(new SqlParameter("@ID_PROGETTO", IDPROGET_UID));

				//Lancio la query
				if (!SqlServerDriver.ReadCustomTable("PSW_GETLASTFUNCTIONPOSITION", LinqParams, theSqlTransaction, out dt, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				theLastFunctionPosition = (long)(dt.Rows[0][0]);

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theLastFunctionPosition = 0;
				return false;
			}
		}

		/// <summary>
		/// Passes both the project id and the parent function id, scoping the result to the
		/// children of one parent.
		/// </summary>
		private bool GetLastSubFunctionPosition(SqlTransaction theSqlTransaction, out long theLastSubFunctionPosition, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable dt = null;
				List<SqlParameter> LinqParams = new List<SqlParameter>();

				//Aggiungo i parametri
				LinqParams.Add(new SqlParameter("@ID_PROGETTO", IDPROGET_UID));
				LinqParams.Add(new SqlParameter("@ID_FUNZIONE_RIF", IDFUNREF_UID));

				//Lancio la query
				if (!SqlServerDriver.ReadCustomTable("PSW_GETLASTSUBFUNCTIONPOSITION", LinqParams, theSqlTransaction, out dt, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				theLastSubFunctionPosition = (long)(dt.Rows[0][0]);

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theLastSubFunctionPosition = 0;
				return false;
			}
		}

        /// <summary>
        /// Metodo per riportare l'elenco di File FPTR associati alla funzione
        /// </summary>
		public bool GetFilesRisorse(out List<FPTR> theFiles, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Unlike the private lookups, this overload runs without a transaction; each
				// returned row becomes one FPTR, and on failure the list is null rather than
				// empty.
				List<SqlParameter> LinqParams = new List<SqlParameter>();

				//Aggiungo i parametri
				LinqParams.Add(new SqlParameter("@ID_FUNZIONE", ID_RGD));

                DataTable dt = new DataTable();

				//Lancio la query
				if (!SqlServerDriver.ReadCustomTable("PSW_GETFILESRISORSEFUNZIONE", LinqParams, out dt, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

                theFiles = new List<FPTR>();

                foreach (DataRow r in dt.Rows)
                {
                    FPTR f = new FPTR();
                    f.LoadFromDataRow(r);

                    theFiles.Add(f);
                }

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theFiles = null;
				return false;
			}
		}

        /// <summary>
        /// Runs PSW_GETFUNZIONIPRINCIPALIFUNZIONE with this function's id and wraps each row in a
        /// new FUNZ; an empty result gives an empty list.
        /// </summary>
        public bool GetFunzioniPrincipali(out List<FUNZ> theFUNZs, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> LinqParams = new List<SqlParameter>();

                LinqParams.Add(new SqlParameter("@ID", ID_RGD));

                DataTable dt = new DataTable();

                if (!SqlServerDriver.ReadCustomTable("PSW_GETFUNZIONIPRINCIPALIFUNZIONE", LinqParams, out dt, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theFUNZs = new List<FUNZ>();

                foreach (DataRow r in dt.Rows)
                {
                    FUNZ f = new FUNZ();
                    f.LoadFromDataRow(r);

                    theFUNZs.Add(f);
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theFUNZs = null;
                return false;
            }
        }


        /// <summary>
        /// Works like GetFunzioniPrincipali with another procedure; each result row must carry an
        /// int LIVELLO column, which is copied onto its entity.
        /// </summary>
        public bool GetFunzioniComplete(out List<FUNZ> theFUNZs, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> LinqParams = new List<SqlParameter>();

                LinqParams.Add(new SqlParameter("@ID", ID_RGD));

                DataTable dt = new DataTable();

                if (!SqlServerDriver.ReadCustomTable("PSW_GETFUNZIONICOMPLETEFUNZIONE", LinqParams, out dt, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theFUNZs = new List<FUNZ>();

                foreach (DataRow r in dt.Rows)
                {
                    FUNZ f = new FUNZ();
                    f.LoadFromDataRow(r);

                    theFUNZs.Add(f);
                    // Setting the field after Add still reaches the list, since the list holds the
                    // same object.
                    f.LIVELLO = (int)r["LIVELLO"];
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theFUNZs = null;
                return false;
            }
        }

        /// <summary>
        /// Loads this instance's fields only when exactly one row matches the code; with none or
        /// several it still returns true and leaves the fields unchanged, so the return value alone
        /// does not show whether a function was found.
        /// </summary>
        public bool ReadByNumber(long theFunctionNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Cerco la funzione per codice
                List<SqlParameter> LinqParams = new List<SqlParameter>();

                LinqParams.Add(new SqlParameter("@CODICE", theFunctionNumber));

                DataTable dt = new DataTable();

                if (!SqlServerDriver.ReadCustomTable("PSW_GETFUNZIONEBYCODICE", LinqParams, out dt, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (dt.Rows.Count == 1)
                {
                    LoadFromDataRow(dt.Rows[0]);
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

		#endregion

		#region "Metodo per caricare elenco livelli profilo controllo"

		/// <summary>
		/// Builds key/name pairs from every PROF row. A default is set only when this entity was
		/// opened under another FUNZ, RequireCreate() is true, and the profile id of that function
		/// equals a listed profile id without regard to case; otherwise the default stays null.
		/// </summary>
		public bool UIGetListaProfili(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaProfili, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theDefaultValue = null;
				theErrorMessage = null;

				//Creo e riempio la lista dei profili disponibili
				theListaProfili = new List<KeyValuePair<object, string>>();

				PROF p = new PROF();

				DataTable dt = new DataTable();

				//Costruisco l'elenco tabella dall'archivio
				if (!p.Read(new ParentReference(null, null), dt, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				FUNZ f = null;

				//Controllo se sono in creazione o caricato
				if (OwnerEntity is FUNZ)
				{
					f = new FUNZ();
					// The owner is read again by its id, so the profile compared below comes from
					// the row that was read.
					f.ID_RGD = ((FUNZ)OwnerEntity).ID_RGD;

					//Ricarico
					if (!f.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				//Riempio la lista con i profili
				foreach (DataRow r in dt.Rows)
				{
					p = new PROF();
					p.LoadFromDataRow(r);

					theListaProfili.Add(new KeyValuePair<object, string>(p.ID_RGD, p.NOME_TXG));

					//Imposto il valore di default se sono in creazione
					if (f != null && RequireCreate() && f.IDPROF_UID.ToLower() == p.ID_RGD.ToLower())
					{
						theDefaultValue = p.ID_RGD;
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theListaProfili = null;
				theDefaultValue = null;
				return false;
			}
		}

		#endregion

	}
}
