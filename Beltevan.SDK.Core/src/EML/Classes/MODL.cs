using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.EML.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.EML.Classes {
	/// <summary>
	/// MODL
	/// </summary>
	[TableBinding("MDL_EML_MODL", false, true)]
	[ModelNumber("MSTMDL-PRJ-ERP-EML-MODL")]
	public class MODL : BoundEntity {
		/// <summary>
		/// Gets or sets the mittente_ TXG.
		/// </summary>
		/// <value>The mittente_ TXG.</value>
		[FieldBinding(@"MITTENTE_TXG", null, true, true, @"Mittente")]
		[FieldRuleString(@"TXG", false)]
		[PartNumber("FN6376FD")]
		public string		MITTENTE_TXG;


		/// <summary>
		/// Gets or sets the regdata_ DTR.
		/// </summary>
		/// <value>The regdata_ DTR.</value>
		[FieldBinding(@"REGDATA__DTR", @"GETDATE()", false, false, @"Data Creazione Record")]
		[FieldRuleDate(@"DTR", true, 0)]
		[PartNumber("HN7366MD")]
		public DateTime?		REGDATA_DTR;


		/// <summary>
		/// Gets or sets the pubblico_ SNG.
		/// </summary>
		/// <value>The pubblico_ SNG.</value>
		[FieldBinding(@"PUBBLICO_SNG", null, true, true, @"Pubblico")]
		[FieldRuleBoolean(@"SNG", false)]
		[PartNumber("IN3366MD")]
		public bool		PUBBLICO_SNG;


		/// <summary>
		/// Gets or sets the testo_ TXX.
		/// </summary>
		/// <value>The testo_ TXX.</value>
		[FieldBinding(@"TESTO____TXX", null, true, true, @"Testo")]
		[FieldRuleString(@"TXX", true)]
		[PartNumber("IN0366MD")]
		public string		TESTO_TXX;


		/// <summary>
		/// Gets or sets the oggetto_ TXG.
		/// </summary>
		/// <value>The oggetto_ TXG.</value>
		[FieldBinding(@"OGGETTO__TXG", null, true, true, @"Oggetto")]
		[FieldRuleString(@"TXG", true)]
		[PartNumber("HN9366MD")]
		public string		OGGETTO_TXG;


		/// <summary>
		/// Gets or sets the predefin_ SNG.
		/// </summary>
		/// <value>The predefin_ SNG.</value>
		[FieldBinding(@"PREDEFIN_SNG", null, true, true, @"Predefinito")]
		[FieldRuleBoolean(@"SNG", false)]
		[PartNumber("IN4366MD")]
		public bool		PREDEFIN_SNG;


		/// <summary>
		/// Gets or sets the ambitapp_ TXC.
		/// </summary>
		/// <value>The ambitapp_ TXC.</value>
		[FieldBinding(@"AMBITAPP_TXC", null, true, true, @"Ambito Applicativo")]
		[FieldRuleString(4, 4, null, true)]
		[PartNumber("SN0376FD")]
		public string		AMBITAPP_TXC;


		/// <summary>
		/// Gets or sets the nome_ TXG.
		/// </summary>
		/// <value>The nome_ TXG.</value>
		[FieldBinding(@"NOME_____TXG", null, true, true, @"Nome")]
		[FieldRuleString(@"TXG", true)]
		[PartNumber("HN8366MD")]
		public string		NOME_TXG;


		/// <summary>
		/// Gets or sets the attivo_ SNG.
		/// </summary>
		/// <value>The attivo_ SNG.</value>
		[FieldBinding(@"ATTIVO___SNG", null, true, true, @"Attivo")]
		[FieldRuleBoolean(@"SNG", false)]
		[PartNumber("IN2366MD")]
		public bool		ATTIVO_SNG;


		/// <summary>
		/// Gets or sets the owner_ OWN.
		/// </summary>
		/// <value>The owner_ OWN.</value>
		[FieldBinding(@"OWNER____OWN", @"NEWID()", false, false, @"Utente Owner")]
		[FieldRuleString(@"OWN", false)]
		[PartNumber("IN1366MD")]
		public string		OWNER_OWN;


		/// <summary>
		/// Gets or sets the codice_ TXC.
		/// </summary>
		/// <value>The codice_ TXC.</value>
		[FieldBinding(@"CODICE___TXC", null, true, true, @"Codice")]
		[FieldRuleString(0, 50, null, false)]
		[PartNumber("DN1396DD")]
		public string		CODICE_TXC;

        /// <summary>
        /// Gets the summary.
        /// </summary>
        /// <param name="theSqlTransaction">The SQL transaction.</param>
        /// <param name="theSummaryText">The Summary Text.</param>
        /// <param name="theErrorMessage">The error message.</param>
        /// <returns>
        ///   <c>true</c> if successful, <c>false</c> otherwise.
        /// </returns>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage) {
            try {
                theSummaryText = NOME_TXG;

                // Only the five scopes listed here get a suffix, e.g. a name "Benvenuto" with
                // scope "MAIL" becomes "Benvenuto (Invio massivo)". ORGS is offered by
                // UIGetListaAmbitiApplicazione but has no case, so it falls through to the
                // default.
                switch (AMBITAPP_TXC) {
                    case "AGIS":
                        theSummaryText += " (Agenda Iscrizioni)";
                        break;
                    case "MAIL":
                        theSummaryText += " (Invio massivo)";
                        break;
                    case "PRIV":
                        theSummaryText += " (Privacy)";
                        break;
                    case "WKFW":
                        theSummaryText += " (Workflow)";
                        break;
                    case "ALER":
                        theSummaryText += " (Alert)";
                        break;
                    default:
                        // Any other scope, or a null one, leaves the bare name, with a null name
                        // turned into an empty string. Null only ever comes back from the catch
                        // branch.
                        theSummaryText = (theSummaryText ?? "");
                        break;
                }

                // Must be assigned on every path that returns true, because it is an out
                // parameter.
                theErrorMessage = null;

                return true;
            } catch (Exception ex) {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Guards creation so that an owner never gets a second template flagged as default. The
        /// check runs only when the new record itself has PREDEFIN_SNG set.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            try {
                if (PREDEFIN_SNG) {
                    DataTable _dtbPreDef = new DataTable();
                    //Legge il modello predefinito
                    GETMODELLOPREDEFINITO theReadModelQuery = new GETMODELLOPREDEFINITO {
                                                                                         INPUT_ID_OWNER = { Value = OWNER_OWN }
                                                                                         };
                    // The read runs inside the caller's transaction, so it sees rows already
                    // written earlier in that same transaction. A failed read is thrown and
                    // reported through the catch, and creation is refused.
                    if (!SqlServerDriver.ReadCustomTable(theReadModelQuery, theSqlTransaction, out _dtbPreDef, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    // Any row for this owner refuses the create. The owner must first clear the
                    // flag on the existing default.
                    if (_dtbPreDef.Rows.Count > 0) {
                        theErrorMessage = new ErrorMessage(
                                                           "Attenzione! Impossibile creare il Modello perché ne esiste già uno predefinito creato da questo utente");
                        return false;
                    }
                }

                // Base validation runs only after the default-template check has passed.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            } catch (Exception ex) {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

		/// <summary>
		/// Same guard as on create, applied when a record is saved with PREDEFIN_SNG set.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
			try {
                if (PREDEFIN_SNG) {
                    DataTable _dtbPreDef = new DataTable();
                    //Legge il modello predefinito
                    GETMODELLOPREDEFINITO theReadModelQuery = new GETMODELLOPREDEFINITO {
                                                                                         INPUT_ID_OWNER = { Value = OWNER_OWN }
                                                                                         };
                    // The query is filtered only by owner and does not exclude the record being
                    // updated. If this record is already stored as that owner's default, the row
                    // it returns is skipped by the count below.
                    if (!SqlServerDriver.ReadCustomTable(theReadModelQuery, theSqlTransaction, out _dtbPreDef, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    // An update that keeps or sets the default flag is refused whenever the query
                    // returns any row for the owner other than this record.
                    int theOtherDefaults = 0;
                    foreach (DataRow theRow in _dtbPreDef.Rows) {
                        if (!string.Equals(theRow["ID_______RGD"].ToString(), ID_RGD, StringComparison.OrdinalIgnoreCase)) {
                            theOtherDefaults++;
                        }
                    }
                    if (theOtherDefaults > 0) {
                        theErrorMessage = new ErrorMessage(
                                                           "Attenzione! Impossibile aggiornare il Modello perché ne esiste già uno predefinito per questo utente");
                        return false;
                    }
                }

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			} catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

        /// <summary>
        /// Loads the resource files linked to this template through its ID_RGD. On success the list
        /// is empty, never null, when the template has no files. On failure it is null and the
        /// error is set.
        /// </summary>
        public bool GetFilesRisorse(out List<FPTR> theFiles, out ErrorMessage theErrorMessage) {
            try {
                DataTable _dtbFiles;
                GETFILESRISORSEMODELLO theReadModelQuery = new GETFILESRISORSEMODELLO {
                                                                                      INPUT_ID_MODELLO = { Value = ID_RGD }
                                                                                      };
                // This overload takes no transaction, so it reads committed data outside any open
                // save.
                if (!SqlServerDriver.ReadCustomTable(theReadModelQuery, out _dtbFiles, out theErrorMessage)) {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theFiles = new List<FPTR>();

                foreach (DataRow theRow in _dtbFiles.Rows) {
                    FPTR theFile = new FPTR();
                    // Each row is mapped onto an FPTR by its own loader, so the query's columns
                    // must match what LoadFromDataRow expects.
                    theFile.LoadFromDataRow(theRow);
                    theFiles.Add(theFile);
                }

                return true;
            } catch (Exception ex) {
                theErrorMessage = new ErrorMessage(ex);
                theFiles = null;
                return false;
            }
        }



       #region GUI Field Events
		#region Ambiti Applicazione
		/// <summary>
		/// Supplies the fixed choices for the scope field. Every key is four characters long, which
		/// matches the 4..4 length rule on AMBITAPP_TXC. A new scope should keep that length and
		/// should also get a case in GetSummary.
		/// </summary>
		public bool UIGetListaAmbitiApplicazione(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaAmbitiApplicazione, out Object theDefaultValue, out ErrorMessage theErrorMessage) {
			try {
				theErrorMessage = null;
				// A null default means the field is not pre-filled with any scope.
				theDefaultValue = null;
				theListaAmbitiApplicazione = new List<KeyValuePair<Object, String>>();
				theListaAmbitiApplicazione.Add(new KeyValuePair<Object, String>("AGIS", "Agenda Iscrizioni"));
                theListaAmbitiApplicazione.Add(new KeyValuePair<Object, String>("ALER", "Alert"));
                theListaAmbitiApplicazione.Add(new KeyValuePair<Object, String>("MAIL", "Invio massivo"));
                theListaAmbitiApplicazione.Add(new KeyValuePair<object, string>("PRIV", "Privacy"));
                theListaAmbitiApplicazione.Add(new KeyValuePair<Object, String>("WKFW", "Workflow"));
                theListaAmbitiApplicazione.Add(new KeyValuePair<Object, String>("ORGS", "Organi"));


				return true;
			} catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				theListaAmbitiApplicazione = null;
				theDefaultValue = null;
				return false;
			}
		}
		#endregion
		#endregion
	}
}
