/*
 * Holds one order row and runs its life cycle through the BoundEntity hooks. Creation checks the
 * quantity and the status of the parent ORDN, copies part and model numbers from the RECO item,
 * prices the row through CalcolaPrezziRiga and links an offer revision. Updates recompute the
 * row's status and total. After every create, update or delete, the parent ORDN recomputes its own
 * status. The UI methods build cascading pick lists. AccettaRiga, ConsegnaRiga and AnnullaRiga
 * each stamp a server date on a freshly read copy, with ourIsTransitionUpdate set; ConsegnaRiga
 * also generates serials and LICN or SOTT records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Mail;
using Taldaro.Logger.Core;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.LIC.Classes;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.COM.Queries;
using Beltevan.SDK.Core.Modules.CRM.Queries;
using Beltevan.SDK.Core.Modules.PSW.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SUP.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

using System.ServiceModel;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
	/// <summary>
	/// Each public field maps to the column named in its FieldBinding, and column names may pad
	/// underscores differently from the field names: UTENZA_UID is stored as UTENZA___UID and
	/// REGDATA_DTR as REGDATA__DTR. Raw queries, ParentReference calls and row lookups must
	/// therefore use the binding strings, as the code in this class does.
	/// </summary>
	[TableBinding("MDL_CRM_ORRG", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CRM-ORRG")]
	public class ORRG : BoundEntity
	{
		/// <summary>
		/// Parent ORDN id. Its status decides whether rows may be created or deleted. Every
		/// after-hook reads this ORDN again to recompute its state, so the field must hold a
		/// readable id before any CRUD call.
		/// </summary>
		[FieldBinding("IDORDINE_UID", null, false, false, "Id Ordine")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(ORDN))]
		[PartNumber("GN8366AD")]
		public string IDORDINE_UID;

		/// <summary>
		/// Chosen UTEN id. CalcolaPrezziRiga compares it, ignoring case, with the UTENZA1..3 slots
		/// of the price record. ConsegnaRiga copies it into each LICN or SOTT it creates and reads
		/// that UTEN for its terms.
		/// </summary>
		[FieldBinding("UTENZA___UID", null, false, true, "Id Utenza")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(UTEN))]
		[PartNumber("ON6366YD")]
		public string UTENZA_UID;

		/// <summary>
		/// PROD id. CalcolaPrezziRiga only considers CLLS rows whose product equals this value
		/// ignoring case, and CercaRevisioneOfferta passes it to the offer revision lookup.
		/// </summary>
		[FieldBinding("IDPRODOT_UID", null, false, true, "Id Prodotto")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(PROD))]
		[PartNumber("ON7366YD")]
		public string IDPRODOT_UID;

		/// <summary>
		/// Filled in OnBeforeCreate only when the offer revision query returns exactly one row.
		/// Otherwise the value the instance already holds is saved unchanged, which may be null.
		/// </summary>
		[FieldBinding("IDOFRV___UID", null, true, true, "Id Revisione Offerta commerciale")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(OFRV))]
		[PartNumber("ON3376ID")]
		public string IDOFRV_UID;

		[FieldBinding("NOTE_____TXG", null, true, true, "Note")]
		[FieldRuleString("TXG", false)]
		[PartNumber("HN3366DD")]
		public string NOTE_TXG;

		/// <summary>
		/// One of the three dates that AggiornaStatoRiga turns into STATORIG_TXC. ConsegnaRiga
		/// stamps it with the server date once generation has finished.
		/// </summary>
		[FieldBinding("DATACONS_DTC", null, true, false, "Data di Consegna")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false)]
		[PartNumber("HN2366DD")]
		public DateTime? DATACONS_DTC;

		/// <summary>
		/// RECO id. The RECO's SCHDNOME_TXG names the table that holds the item, and
		/// OnBeforeCreate, CalcolaPrezziRiga and ConsegnaRiga all branch on that schema name.
		/// </summary>
		[FieldBinding("IDRECOAR_UID", null, false, true, "Id RECO dell'Articolo")]
		[FieldRuleString("UID", true)]
		[PartNumber("ON8366YD")]
		public string IDRECOAR_UID;

		/// <summary>
		/// Exactly four characters by its rule. The UI lists recognise only the codes LICN and SOTT
		/// offered by UIGetListaTipiProdotto; any other code yields empty product, item and user
		/// lists.
		/// </summary>
		[FieldBinding("TIPOARTI_TXC", null, false, true, "Tipo Articolo")]
		[FieldRuleString(4, 4, null, true)]
		[PartNumber("UN5366CD")]
		public string TIPOARTI_TXC;

		[FieldBinding("DATAACCE_DTC", null, true, false, "Data di Accettazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false)]
		[PartNumber("HN1366DD")]
		public DateTime? DATAACCE_DTC;

		/// <summary>
		/// Derived field. AggiornaStatoRiga rewrites it from the three dates on every create and
		/// update, so a value assigned directly is replaced before saving. That method produces
		/// only the four constants below.
		/// </summary>
		[FieldBinding("STATORIG_TXC", null, true, false, "Stato della Riga")]
		[FieldRuleString(0, 50, null, true)]
		[PartNumber("UN4366CD")]
		public string STATORIG_TXC;
		/// <summary>
		/// These literals are what STATORIG_TXC holds. The transition properties at the end of the
		/// class compare against them with exact, case-sensitive string equality.
		/// </summary>
		public const string STATO_ATTESA = "In Attesa";
		public const string STATO_ACCETTATO = "Accettato";
		public const string STATO_CONSEGNATO = "Consegnato";
		public const string STATO_ANNULLATO = "Annullato";

		/// <summary>
		/// Unit price after discount. On create it comes from CalcolaPrezziRiga. On update it is
		/// kept as stored and only the total is rebuilt from it.
		/// </summary>
		[FieldBinding("PREZSCON_IMP", null, false, false, "Prezzo Unitario Scontato")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
		[PartNumber("HN0366AD")]
		public decimal PREZSCON_IMP = 0.000000m;

		/// <summary>
		/// List unit price for the chosen UTEN, written only on create. AccettaRiga refuses a row
		/// when this price, the discounted price and the total are all zero.
		/// </summary>
		[FieldBinding("PREZLIST_IMP", null, false, false, "Prezzo Unitario di Listino per l'Utenza")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
		[PartNumber("HN8366AD")]
		public decimal PREZLIST_IMP = 0.000000m;

		/// <summary>
		/// Equals the discounted unit price times the quantity, minus EXTRASCO_IMP. For example,
		/// 12.50 × 4 − 5.00 = 45.00.
		/// </summary>
		[FieldBinding("PREZTOTA_IMP", null, true, false, "Prezzo Totale")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
		[PartNumber("HN9366AD")]
		public decimal PREZTOTA_IMP = 0.000000m;

		/// <summary>
		/// When set, this date outranks the other two in AggiornaStatoRiga. AnnullaRiga stamps it
		/// with the server date.
		/// </summary>
		[FieldBinding("DATAANNU_DTC", null, true, false, "Data di Annullamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false)]
		[PartNumber("HN0366DD")]
		public DateTime? DATAANNU_DTC;

		/// <summary>
		/// A flat amount subtracted once from the line total, not per unit. With quantity 3 and a
		/// unit price of 20.00, an extra discount of 6.00 gives 54.00, not 42.00.
		/// </summary>
		[FieldBinding("EXTRASCO_IMP", null, true, true, "Extra Sconto")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
		[PartNumber("NN4366DD")]
		public decimal EXTRASCO_IMP = 0.000000m;

		/// <summary>
		/// Filled in OnBeforeCreate from the MODL reached through the item's PROD, but only for
		/// MDL_LIC_SUIT and MDL_SUP_PACK items. Other schema names keep whatever value was already
		/// set.
		/// </summary>
		[FieldBinding("MNPRODOT_TXC", null, false, false, "Model Number Prodotto")]
		[FieldRuleString(0, 50, null, false)]
		[PartNumber("UN7366CD")]
		public string MNPRODOT_TXC;

		/// <summary>
		/// Zero is refused by both create and update. ConsegnaRiga repeats its generation loop this
		/// many times, so each unit gets its own serial and its own LICN or SOTT record.
		/// </summary>
		[FieldBinding("QUANTITA_ING", null, true, true, "Quantità")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("HN2366AD")]
		public long QUANTITA_ING;

		/// <summary>
		/// Bound with a GETDATE() default. AccettaRiga measures the row's age from it, and
		/// QuantitaModificabile treats a null value as editable.
		/// </summary>
		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[FieldRuleDate("DTR", true)]
		[PartNumber("GN5366AD")]
		public DateTime? REGDATA_DTR;

		/// <summary>
		/// Set in OnBeforeCreate to the PART number of the SUIT or PACK item. The other schema
		/// names leave it untouched.
		/// </summary>
		[FieldBinding("PNARTIC__TXC", null, false, false, "Part Number Articolo")]
		[FieldRuleString(0, 50, null, false)]
		[PartNumber("UN8366CD")]
		public string PNARTIC_TXC;


	// gestione Custom

		public bool ourIsTransitionUpdate = false;

		#region Before CRUD

		//Create
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Validates and enriches the row before insert, in a fixed order: quantity, parent
			// ORDN status, part and model numbers, status, prices, offer revision, then the base
			// hook. A failed read throws ErrorMessageException. The catch then returns false with
			// a message built from that exception.
			try
			{
				// A zero quantity stops creation before anything is read. CalcolaPrezziRiga would
				// also price such a row at 0.
				if (QUANTITA_ING == 0)
				{
					theErrorMessage = new ErrorMessage("Non è possibile aggiungere l'Articolo in quanto la quantità immessa è zero");
					return false;
				}

				// The order is read inside theSqlTransaction, so changes made earlier in the same
				// transaction are visible here.
				ORDN ordine = new ORDN
				{
					ID_RGD = IDORDINE_UID
				};

				if (!ordine.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Rows may be added only while the order status is exactly Carrello or Preventivo.
				// The comparison is case-sensitive, and a null status fails it.
				if (ordine.STATOORD_TXC != "Carrello" && ordine.STATOORD_TXC != "Preventivo")
				{
					theErrorMessage = new ErrorMessage("Non è possibile aggiungere l'Articolo in quanto lo stato dell'Ordine non è nella condizione 'Carrello' oppure 'Preventivo'");
					return false;
				}

				RECO reco = new RECO
				{
					ID_RGD = IDRECOAR_UID
				};

				if (!reco.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// The RECO schema name selects the item's table. For the two handled schemas, the
				// item gives the PART number, and the chain item, plan, PROD, MODL gives the model
				// number. MDL_LIC_SUUP, MDL_SUP_PAUP and any other name leave PNARTIC_TXC and
				// MNPRODOT_TXC as they are.
				switch (reco.SCHDNOME_TXG)
				{
					case "MDL_LIC_SUIT":
						{
							SUIT suit = new SUIT()
							{
								ID_RGD = reco.ID_RGD
							};

							if (!suit.Read(out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							PART part = new PART()
							{
								ID_RGD = suit.IDPARTNU_UID
							};

							if (!part.Read(out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							// A SUIT reaches its product through its license plan (IDPIALIC_UID).
							// The PACK branch below goes through SUPP (IDPIASUP_UID) instead.
							PLAN piano = new PLAN()
							{
								ID_RGD = suit.IDPIALIC_UID
							};

							if (!piano.Read(out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							PROD prodotto = new PROD()
							{
								ID_RGD = piano.IDPRODOT_UID
							};

							if (!prodotto.Read(out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							MODL model = new MODL
							{
								ID_RGD = prodotto.IDMODNUM_UID
							};

							if (!model.Read(out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							// Both fields are assigned only after all five reads succeed, so a
							// failed read leaves them unchanged.
							PNARTIC_TXC = part.PARTNUMB_TXC;
							MNPRODOT_TXC = model.MODLNUMB_TXC;

							break;
						}
					case "MDL_SUP_PACK":
						{
							Beltevan.SDK.Core.Modules.SUP.Classes.PACK pack = new Beltevan.SDK.Core.Modules.SUP.Classes.PACK()
							{
								ID_RGD = reco.ID_RGD
							};

							if (!pack.Read(out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							PART part = new PART()
							{
								ID_RGD = pack.IDPARTNU_UID
							};

							if (!part.Read(out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							SUPP supp = new SUPP()
							{
								ID_RGD = pack.IDPIASUP_UID
							};

							if (!supp.Read(out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							PROD prodotto = new PROD()
							{
								ID_RGD = supp.IDPRODOT_UID
							};

							if (!prodotto.Read(out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							MODL model = new MODL
							{
								ID_RGD = prodotto.IDMODNUM_UID
							};

							if (!model.Read(out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							PNARTIC_TXC = part.PARTNUMB_TXC;
							MNPRODOT_TXC = model.MODLNUMB_TXC;

							break;
						}
					default:
						{
							break;
						}
				}


				// Status is derived before pricing. A new row with no dates becomes In Attesa
				// here.
				AggiornaStatoRiga();

				// AssegnaPrezziRiga writes PREZLIST_IMP, PREZSCON_IMP and PREZTOTA_IMP directly
				// through out parameters, overwriting any values the caller set. When no CLLS row
				// or price slot matches, all three end up at 0.
				if (!AssegnaPrezziRiga(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				string idRevisioneOfferta;

				if (!CercaRevisioneOfferta(theSqlTransaction, out idRevisioneOfferta, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// A null result means the query returned zero rows or several. In that case the
				// current IDOFRV_UID is kept rather than cleared.
				if (idRevisioneOfferta != null)
				{
					IDOFRV_UID = idRevisioneOfferta;
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		//Update
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Unlike create, update does not reprice from the catalog. It keeps PREZLIST_IMP and
			// PREZSCON_IMP and only rebuilds the status and the total, so editing the quantity or
			// the extra discount changes PREZTOTA_IMP alone.
			try
			{
				if (QUANTITA_ING == 0)
				{
					theErrorMessage = new ErrorMessage("Non è possibile aggiornare l'Articolo in quanto la quantità immessa è zero");
					return false;
				}

				// This check reads STATORIG_TXC as held by the instance, before AggiornaStatoRiga
				// recomputes it. The transition methods set ourIsTransitionUpdate on their copy so
				// an Accettato row can still be saved. Without the flag, for example,
				// ConsegnaRiga's update of an Accettato row would be refused here.
				if (STATORIG_TXC != STATO_ATTESA && !ourIsTransitionUpdate)
				{
					theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile aggiornare l'Articolo in quanto lo stato dell'Articolo non è nella condizione '" + STATO_ATTESA + "'");
					return false;
				}

				// Both derived values are set before the base hook runs, so the saved status and
				// total always match the saved dates, quantity and prices.
				AggiornaStatoRiga();
				AggiornaPrezzoTotaleRiga();

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		//Delete
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			// Deletion follows the same order-status rule as creation and does not look at the
			// row's own status. An Accettato row in a Carrello order therefore passes this check.
			try
			{
				ORDN ordine = new ORDN
				{
					ID_RGD = IDORDINE_UID
				};

				if (!ordine.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (ordine.STATOORD_TXC != "Carrello" && ordine.STATOORD_TXC != "Preventivo")
				{
					theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile eliminare l'Articolo in quanto lo stato dell'Ordine non è nella condizione 'Carrello' oppure 'Preventivo'.");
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
		#endregion


		#region After CRUD

		//Create
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			// Runs inside the same transaction as the insert, so ORDN.AggiornaStatoOrdineDaRighe
			// sees the new row. A failure returns false with the message.
			try
			{
				if (!AggiornaOrdine(theSqlTransaction, out theErrorMessage))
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

		//Update
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			// Every update passes through here, including those made by AccettaRiga, ConsegnaRiga
			// and AnnullaRiga. This is how a row transition reaches the parent order's status.
			try
			{
				if (!AggiornaOrdine(theSqlTransaction, out theErrorMessage))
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

		//Delete
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// After deletion, IDORDINE_UID is still held in memory. That lets AggiornaOrdine find
			// the parent and recompute it without this row.
			try
			{
				if (!AggiornaOrdine(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		#endregion

		#region UI

		/// <summary>
		/// Returns the fixed pair of type codes offered for TIPOARTI_TXC. It ignores the parent
		/// keys and custom data and proposes no default value.
		/// </summary>
		public bool UIGetListaTipiProdotto(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiProdotto, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				// PREPARAZIONE

				theErrorMessage = null;
				theDefaultValue = null;
				theListaTipiProdotto = new List<KeyValuePair<object, string>>();

				// IMPOSTO I TIPI PRODOTTO DISPONIBILI

				theListaTipiProdotto.Add(new KeyValuePair<object, string>("LICN", "Licenza"));
				theListaTipiProdotto.Add(new KeyValuePair<object, string>("SOTT", "Abbonamento"));

				return true;

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theListaTipiProdotto = null;
				theDefaultValue = null;

				return false;
			}
		}

		/// <summary>
		/// First link of the pick-list cascade. Given a type code in theParentKeys, it returns PROD
		/// ids labelled with model number and name. Absent keys produce an empty list and true
		/// rather than an error, so the UI can call it before anything is chosen.
		/// </summary>
		public bool UIGetListaProdotti(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaProdotti, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				// PREPARAZIONE

				theErrorMessage = null;
				theDefaultValue = null;
				theListaProdotti = new List<KeyValuePair<object, string>>();

				// The non-generic SortedList indexer returns null for an absent key, so this
				// single test covers both an absent and a null TIPOARTI_TXC.
				if (theParentKeys == null || theParentKeys["TIPOARTI_TXC"] == null)
				{
					return true;
				}

				// SE IL TIPO ARTICOLO E' UGUALE A LICENZA O ABBONAMENTO, PRENDENDO L'ID CLIENTE E L'ID MERCATO DALL'ORDINE, OPPURE DAI PARENTKEYS, RICAVO LA SCHEDA PEPRODOTTO

				if (theParentKeys["TIPOARTI_TXC"].ToString() == "LICN" || theParentKeys["TIPOARTI_TXC"].ToString() == "SOTT")
				{
					ORDN ordine = null;

					// When the row already belongs to an order, that order's client and market
					// take precedence over any keys supplied by the UI.
					if (IDORDINE_UID != null)
					{
						ordine = new ORDN();
						ordine.ID_RGD = IDORDINE_UID;

						if (!ordine.Read(out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}

					string idCliente = null, idMercato = null;

					if (ordine != null)
					{
						idCliente = ordine.IDCLIENT_UID;
						idMercato = ordine.IDMERCAT_UID;
					}
					else if (theParentKeys.ContainsKey("IDCLIENT_UID") && theParentKeys.ContainsKey("IDMERCAT_UID"))
					{
						// Both keys must be present. With only one of them, nothing is looked up
						// and the list stays empty.
						idCliente = theParentKeys["IDCLIENT_UID"].ToString();
						idMercato = theParentKeys["IDMERCAT_UID"].ToString();
					}

					if (idCliente != null && idMercato != null)
					{
						DataTable listaProdotti = null;

						if (!SqlServerDriver.ReadCustomTable(new LISTPRODOTTIORDINE
						{
							INPUT_ID_CLIENTE_CONTABIL = { Value = idCliente },
							INPUT_ID_MERCATO = { Value = idMercato }
						}, out listaProdotti, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						// Each row becomes an id with a label. For example, MODLNUMB_TXC X1 and
						// NOME_____TXG Base give the label "X1 - Base". Rows keep the order the
						// query returns them in.
						foreach (DataRow dataRow in listaProdotti.Rows)
						{
							string idProdotto = dataRow["ID_______RGD"].ToString();
							string nomeProdotto = dataRow["NOME_____TXG"].ToString();
							string modelNumber = dataRow["MODLNUMB_TXC"].ToString();

							theListaProdotti.Add(new KeyValuePair<object, string>(
								idProdotto, $"{modelNumber} - {nomeProdotto}"
							));

						}

					}
				}

				return true;

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theListaProdotti = null;
				theDefaultValue = null;

				return false;
			}
		}

		/// <summary>
		/// Second link of the cascade. It needs the type and product keys and lists RECO item ids
		/// for that product, client and market. The client and market are resolved as in
		/// UIGetListaProdotti. The PROD read only confirms the chosen product before its id is
		/// passed on.
		/// </summary>
		public bool UIGetListaArticoli(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaArticoli, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				// PREPARAZIONE

				theErrorMessage = null;
				theDefaultValue = null;
				theListaArticoli = new List<KeyValuePair<object, string>>();

				if (theParentKeys == null || theParentKeys["TIPOARTI_TXC"] == null || theParentKeys["IDPRODOT_UID"] == null)
				{
					return true;
				}

				// PRENDENDO L'ID CLIENTE E L'ID MERCATO DALL'ORDINE, OPPURE DAI PARENTKEYS, RICAVO L'ID RECO CORRETTO IN RISPETTO AL PRODOTTO SELEZIONATO

				ORDN ordine = null;

				if (IDORDINE_UID != null)
				{
					ordine = new ORDN();
					ordine.ID_RGD = IDORDINE_UID;

					if (!ordine.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				string idCliente = null, idMercato = null;

				if (ordine != null)
				{
					idCliente = ordine.IDCLIENT_UID;
					idMercato = ordine.IDMERCAT_UID;
				}
				else if (theParentKeys.ContainsKey("IDCLIENT_UID") && theParentKeys.ContainsKey("IDMERCAT_UID"))
				{
					idCliente = theParentKeys["IDCLIENT_UID"].ToString();
					idMercato = theParentKeys["IDMERCAT_UID"].ToString();
				}

				if (idCliente != null && idMercato != null)
				{
					PROD prodotto = new PROD();
					prodotto.ID_RGD = theParentKeys["IDPRODOT_UID"].ToString();

					if (!prodotto.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}


					// SE IL TIPO ARTICOLO E' UGUALE A LICENZA, RICAVO TUTTI I RECO DI TIPO SUIT

					if (theParentKeys["TIPOARTI_TXC"].ToString() == "LICN")
					{
						// LICN and SOTT use two different stored queries with the same three
						// inputs and the same ID_RECO and NOME columns. Any other type code leaves
						// the list empty, even though the product was read.
						DataTable listaArticoli = null;

						if (!SqlServerDriver.ReadCustomTable(new LISTARTICOLIORDINE1
						{
							INPUT_ID_PRODOTTO = { Value = prodotto.ID_RGD },
							INPUT_ID_MERCATO = { Value = idMercato },
							INPUT_ID_CLIENTE_CONTABIL = { Value = idCliente }
						}, out listaArticoli, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						foreach (DataRow dataRow in listaArticoli.Rows)
						{
							string idRecoArticolo = dataRow["ID_RECO"].ToString();
							string nomeRecoArticolo = dataRow["NOME"].ToString();

							theListaArticoli.Add(new KeyValuePair<object, string>(
								idRecoArticolo, $"{nomeRecoArticolo}"
							));

						}
					}

					// SE IL TIPO ARTICOLO E' UGUALE A ABBONAMENTO, RICAVO TUTTI I RECO DI TIPO SUUP

					else if (theParentKeys["TIPOARTI_TXC"].ToString() == "SOTT")
					{
						DataTable listaArticoli = null;

						if (!SqlServerDriver.ReadCustomTable(new LISTARTICOLIORDINE2
						{
							INPUT_ID_PRODOTTO = { Value = prodotto.ID_RGD },
							INPUT_ID_MERCATO = { Value = idMercato },
							INPUT_ID_CLIENTE_CONTABIL = { Value = idCliente }
						}, out listaArticoli, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						foreach (DataRow dataRow in listaArticoli.Rows)
						{
							string idRecoArticolo = dataRow["ID_RECO"].ToString();
							string nomeRecoArticolo = dataRow["NOME"].ToString();

							theListaArticoli.Add(new KeyValuePair<object, string>(
								idRecoArticolo, $"{nomeRecoArticolo}"
							));

						}
					}
				}

				return true;

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theListaArticoli = null;
				theDefaultValue = null;

				return false;
			}
		}

		/// <summary>
		/// Last link of the cascade. For a chosen RECO item it lists the allowed UTEN ids and
		/// names, using one query for LICN and another for SOTT. No order or client is consulted.
		/// </summary>
		public bool UIGetListaUtenze(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaUtenze, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				// PREPARAZIONE

				theErrorMessage = null;
				theDefaultValue = null;
				theListaUtenze = new List<KeyValuePair<object, string>>();

				if (theParentKeys == null || theParentKeys["TIPOARTI_TXC"] == null || theParentKeys["IDRECOAR_UID"] == null)
				{
					return true;
				}

				// The RECO read fails the call when the chosen id cannot be read. Its id, the same
				// string as the key, is what the query receives.
				RECO reco = new RECO();
				reco.ID_RGD = theParentKeys["IDRECOAR_UID"].ToString();

				if (!reco.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// SE IL TIPO ARTICOLO E' UGUALE A LICENZA, RICAVO LE UTENZE ASSOCIATE AL PACCHETTO SELEZIONATO

				if (theParentKeys["TIPOARTI_TXC"].ToString() == "LICN")
				{
					DataTable listaUtenze = null;

					if (!SqlServerDriver.ReadCustomTable(new LISTUTENZEORDINE1
					{
						INPUT_ID_RECO = { Value = reco.ID_RGD }

					}, out listaUtenze, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					foreach (DataRow dataRow in listaUtenze.Rows)
					{
						string idUtenza = dataRow["ID_UTENZA"].ToString();
						string nomeUtenza = dataRow["NOME_UTENZA"].ToString();

						theListaUtenze.Add(new KeyValuePair<object, string>(
							idUtenza, $"{nomeUtenza}"
						));

					}
				}

				// SE IL TIPO ARTICOLO E' UGUALE AD ABBONAMENTO, RICAVO LE UTENZE ASSOCIATE AL SUPPORTO SELEZIONATO

				else if (theParentKeys["TIPOARTI_TXC"].ToString() == "SOTT")
				{
					DataTable listaUtenze = null;

					if (!SqlServerDriver.ReadCustomTable(new LISTUTENZEORDINE2
					{
						INPUT_ID_RECO = { Value = reco.ID_RGD }

					}, out listaUtenze, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					foreach (DataRow dataRow in listaUtenze.Rows)
					{
						string idUtenza = dataRow["ID_UTENZA"].ToString();
						string nomeUtenza = dataRow["NOME_UTENZA"].ToString();

						theListaUtenze.Add(new KeyValuePair<object, string>(
							idUtenza, $"{nomeUtenza}"
						));

					}
				}

				return true;

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theListaUtenze = null;
				theDefaultValue = null;

				return false;
			}
		}

		/// <summary>
		/// Looks up an offer revision for the order's client and market and this row's product,
		/// within the given transaction. It succeeds with a null id unless exactly one row comes
		/// back, so zero candidates and several candidates both mean none. Only the first column of
		/// that row is used.
		/// </summary>
		public bool CercaRevisioneOfferta(SqlTransaction theSqlTransaction, out string theIdRevisioneOfferta, out ErrorMessage theErrorMessage)
		{
			try
			{
				theIdRevisioneOfferta = null;

				ORDN ordine = new ORDN()
				{
					ID_RGD = IDORDINE_UID
				};

				if (!ordine.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				DataTable idRevisioneOfferta = null;

				if (!SqlServerDriver.ReadCustomTable(new GETREVISIONEOFFERTABYCLIENTE
				{
					INPUT_ID_CLIENTE_CONTABIL = { Value = ordine.IDCLIENT_UID },
					INPUT_ID_MERCATO = { Value = ordine.IDMERCAT_UID },
					INPUT_ID_PRODOTTO = { Value = IDPRODOT_UID }
				}, theSqlTransaction, out idRevisioneOfferta, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (idRevisioneOfferta.Rows.Count == 1)
				{
					theIdRevisioneOfferta = idRevisioneOfferta.Rows[0][0].ToString();
				}

				return true;

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theIdRevisioneOfferta = null;

				return false;
			}
		}

		/// <summary>
		/// Sets STATORIG_TXC from the dates with a fixed priority: cancellation, then delivery,
		/// then acceptance, otherwise waiting. For example, a row with both DATAACCE_DTC and
		/// DATACONS_DTC set is Consegnato, and setting DATAANNU_DTC on it makes it Annullato.
		/// </summary>
		public void AggiornaStatoRiga()
		{
			if (DATAANNU_DTC != null)
			{
				STATORIG_TXC = STATO_ANNULLATO;
				return;
			}
			if (DATACONS_DTC != null)
			{
				STATORIG_TXC = STATO_CONSEGNATO;
				return;
			}
			if (DATAACCE_DTC != null)
			{
				STATORIG_TXC = STATO_ACCETTATO;
				return;
			}

			STATORIG_TXC = STATO_ATTESA;
		}

		/// <summary>
		/// Recomputes the line total from the stored discounted unit price, the quantity and the
		/// flat extra discount. It runs on update only; on create the total comes from
		/// CalcolaPrezziRiga.
		/// </summary>
		private void AggiornaPrezzoTotaleRiga()
		{
			PREZTOTA_IMP = 0;
			PREZTOTA_IMP = (PREZSCON_IMP * QUANTITA_ING) - EXTRASCO_IMP;
		}

		/// <summary>
		/// Reads the parent ORDN in the current transaction and hands the status recomputation to
		/// it. A false from AggiornaStatoOrdineDaRighe is passed back with its own message, while
		/// read failures and exceptions are rewrapped by the catch.
		/// </summary>
		private bool AggiornaOrdine(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				ORDN ordine = new ORDN()
				{
					ID_RGD = IDORDINE_UID,
				};

				if (!ordine.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (!ordine.AggiornaStatoOrdineDaRighe(theSqlTransaction, out theErrorMessage))
				{
					return false;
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
		/// Feeds CalcolaPrezziRiga with this row's values plus its order's client and market,
		/// letting it write the three price fields directly.
		/// </summary>
		private bool AssegnaPrezziRiga(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				ORDN ordine = new ORDN
				{
					ID_RGD = IDORDINE_UID
				};

				if (!ordine.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return CalcolaPrezziRiga(theSqlTransaction, TIPOARTI_TXC, ordine.IDCLIENT_UID, IDPRODOT_UID, IDRECOAR_UID, UTENZA_UID, QUANTITA_ING, EXTRASCO_IMP, ordine.IDMERCAT_UID, out PREZLIST_IMP, out PREZSCON_IMP, out PREZTOTA_IMP, out theErrorMessage);

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Public, so prices can be computed for values not yet stored in a row. It reads the RECO
		/// item and all CLLS rows of the client. For each row whose product and market match
		/// ignoring case, it loads the price record named by the schema and tests a 3×3 grid of
		/// user slots against channel slots.
		/// </summary>
		public bool CalcolaPrezziRiga(SqlTransaction theSqlTransaction, string theTipoProdotto, string theIdCliente, string theIdProdotto, string theIdRECOArticolo, string theUtenzaId, long theQuantity, decimal theExtraSconto, string theIdMercato, out decimal thePrezzoListino, out decimal thePrezzoScontato, out decimal thePrezzoTotale, out ErrorMessage theErrorMessage)
		{
			try
			{
				// PREPARAZIONE

				theErrorMessage = null;
				thePrezzoListino = 0;
				thePrezzoScontato = 0;
				thePrezzoTotale = 0;

				// Zero quantity returns true with all three prices at 0, without reading anything.
				if (theQuantity == 0)
				{
					return true;
				}

				// The four price objects are created once and reused for every matching CLLS row.
				// Only the one named by the RECO schema is ever read.
				CUST cliente = new CUST();
				CLLS cliprod = new CLLS();
				SUUP subupgPrice = new SUUP();
				SUIT suitPrice = new SUIT();
				PAUP packupgPrice = new PAUP();
				Beltevan.SDK.Core.Modules.SUP.Classes.PACK packPrice = new Beltevan.SDK.Core.Modules.SUP.Classes.PACK();

				RECO reco = new RECO()
				{
					ID_RGD = theIdRECOArticolo
				};

				if (!reco.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				cliente.ID_RGD = theIdCliente;

				if (!cliente.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				DataTable dtbClientiProdotti = new DataTable();

				// CLLS rows are read as children of the CUST through the IDCLICNT_UID column, then
				// loaded one at a time into the same cliprod object.
				if (!cliprod.Read(new CLLS.ParentReference(cliente, "IDCLICNT_UID"), dtbClientiProdotti, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// SE TROVO LA RELAZIONE CONTABILE CORRETTA IN BASE ALL'ARTICOLO, PRODOTTO E MERCATO SELEZIONATI RICAVO E ASSEGNO IL PREZZO DI LISTINO, SCONTATO E TOTALE DELL'ARTICOLO

				foreach (DataRow dataRow in dtbClientiProdotti.Rows)
				{
					cliprod.LoadFromDataRow(dataRow);

					// Several CLLS rows can match the same product and market. Each pass may
					// overwrite the prices, so the channel of the last matching row decides.
					if (cliprod.IDPRODOT_UID.ToLower() == theIdProdotto.ToLower() && cliprod.IDMERCAT_UID.ToLower() == theIdMercato.ToLower())
					{
						// An unrecognised schema name loads no price record.
						switch (reco.SCHDNOME_TXG)
						{
							case "MDL_LIC_SUIT":
								{
									suitPrice.ID_RGD = reco.ID_RGD;

									if (!suitPrice.Read(out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									break;
								}
							case "MDL_LIC_SUUP":
								{
									subupgPrice.ID_RGD = reco.ID_RGD;

									if (!subupgPrice.Read(out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									break;
								}
							case "MDL_SUP_PACK":
								{
									packPrice.ID_RGD = reco.ID_RGD;

									if (!packPrice.Read(out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									break;
								}
							case "MDL_SUP_PAUP":
								{
									packupgPrice.ID_RGD = reco.ID_RGD;

									if (!packupgPrice.Read(out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									break;
								}
							default:
								{
									break;
								}

						}

						// Each block pairs one user slot (UTENZA1..3) with one channel slot
						// (CANALE1..3) against the CLLS row's IDCANALE_UID. A match takes the list
						// price and that pair's PRUT price, then a positive CRUT price replaces
						// it. Blocks are not exclusive, so a later match overwrites an earlier
						// one. Example: PRUT2CN1 = 100, CRUT2CN1 = 80, quantity 3, extra 10 gives
						// discounted 80 and total 230; with CRUT2CN1 = 0 it gives 100 and 290.
						if (suitPrice.UTENZA1_UID != null && suitPrice.CANALE1_UID != null && suitPrice.UTENZA1_UID.ToLower() == theUtenzaId.ToLower() && suitPrice.CANALE1_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = suitPrice.PRSUILIS_IMP;
							thePrezzoScontato = suitPrice.PRUT1CN1_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							// A CRUT value of zero or below leaves the PRUT price in force.
							if (suitPrice.CRUT1CN1_IMP > 0)
							{
								thePrezzoScontato = suitPrice.CRUT1CN1_IMP;
								thePrezzoTotale = (suitPrice.CRUT1CN1_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (suitPrice.UTENZA1_UID != null && suitPrice.CANALE2_UID != null && suitPrice.UTENZA1_UID.ToLower() == theUtenzaId.ToLower() && suitPrice.CANALE2_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = suitPrice.PRSUILIS_IMP;
							thePrezzoScontato = suitPrice.PRUT1CN2_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (suitPrice.CRUT1CN2_IMP > 0)
							{
								thePrezzoScontato = suitPrice.CRUT1CN2_IMP;
								thePrezzoTotale = (suitPrice.CRUT1CN2_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (suitPrice.UTENZA1_UID != null && suitPrice.CANALE3_UID != null && suitPrice.UTENZA1_UID.ToLower() == theUtenzaId.ToLower() && suitPrice.CANALE3_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = suitPrice.PRSUILIS_IMP;
							thePrezzoScontato = suitPrice.PRUT1CN3_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (suitPrice.CRUT1CN3_IMP > 0)
							{
								thePrezzoScontato = suitPrice.CRUT1CN3_IMP;
								thePrezzoTotale = (suitPrice.CRUT1CN3_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (suitPrice.UTENZA2_UID != null && suitPrice.CANALE1_UID != null && suitPrice.UTENZA2_UID.ToLower() == theUtenzaId.ToLower() && suitPrice.CANALE1_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = suitPrice.PRSUILIS_IMP;
							thePrezzoScontato = suitPrice.PRUT2CN1_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (suitPrice.CRUT2CN1_IMP > 0)
							{
								thePrezzoScontato = suitPrice.CRUT2CN1_IMP;
								thePrezzoTotale = (suitPrice.CRUT2CN1_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (suitPrice.UTENZA2_UID != null && suitPrice.CANALE2_UID != null && suitPrice.UTENZA2_UID.ToLower() == theUtenzaId.ToLower() && suitPrice.CANALE2_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = suitPrice.PRSUILIS_IMP;
							thePrezzoScontato = suitPrice.PRUT2CN2_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (suitPrice.CRUT2CN2_IMP > 0)
							{
								thePrezzoScontato = suitPrice.CRUT2CN2_IMP;
								thePrezzoTotale = (suitPrice.CRUT2CN2_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (suitPrice.UTENZA2_UID != null && suitPrice.CANALE3_UID != null && suitPrice.UTENZA2_UID.ToLower() == theUtenzaId.ToLower() && suitPrice.CANALE3_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = suitPrice.PRSUILIS_IMP;
							thePrezzoScontato = suitPrice.PRUT2CN3_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (suitPrice.CRUT2CN3_IMP > 0)
							{
								thePrezzoScontato = suitPrice.CRUT2CN3_IMP;
								thePrezzoTotale = (suitPrice.CRUT2CN3_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (suitPrice.UTENZA3_UID != null && suitPrice.CANALE1_UID != null && suitPrice.UTENZA3_UID.ToLower() == theUtenzaId.ToLower() && suitPrice.CANALE1_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = suitPrice.PRSUILIS_IMP;
							thePrezzoScontato = suitPrice.PRUT3CN1_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (suitPrice.CRUT3CN1_IMP > 0)
							{
								thePrezzoScontato = suitPrice.CRUT3CN1_IMP;
								thePrezzoTotale = (suitPrice.CRUT3CN1_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (suitPrice.UTENZA3_UID != null && suitPrice.CANALE2_UID != null && suitPrice.UTENZA3_UID.ToLower() == theUtenzaId.ToLower() && suitPrice.CANALE2_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = suitPrice.PRSUILIS_IMP;
							thePrezzoScontato = suitPrice.PRUT3CN2_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (suitPrice.CRUT3CN2_IMP > 0)
							{
								thePrezzoScontato = suitPrice.CRUT3CN2_IMP;
								thePrezzoTotale = (suitPrice.CRUT3CN2_IMP * theQuantity) - theExtraSconto;
							}
						}
						
						if (suitPrice.UTENZA3_UID != null && suitPrice.CANALE3_UID != null && suitPrice.UTENZA3_UID.ToLower() == theUtenzaId.ToLower() && suitPrice.CANALE3_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = suitPrice.PRSUILIS_IMP;
							thePrezzoScontato = suitPrice.PRUT3CN3_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (suitPrice.CRUT3CN3_IMP > 0)
							{
								thePrezzoScontato = suitPrice.CRUT3CN3_IMP;
								thePrezzoTotale = (suitPrice.CRUT3CN3_IMP * theQuantity) - theExtraSconto;
							}
						}

						// The same grid for the SUUP price record, which also takes its list price
						// from PRSUILIS_IMP.
						if (subupgPrice.UTENZA1_UID != null && subupgPrice.CANALE1_UID != null && subupgPrice.UTENZA1_UID.ToLower() == theUtenzaId.ToLower() && subupgPrice.CANALE1_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = subupgPrice.PRSUILIS_IMP;
							thePrezzoScontato = subupgPrice.PRUT1CN1_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (subupgPrice.CRUT1CN1_IMP > 0)
							{
								thePrezzoScontato = subupgPrice.CRUT1CN1_IMP;
								thePrezzoTotale = (subupgPrice.CRUT1CN1_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (subupgPrice.UTENZA1_UID != null && subupgPrice.CANALE2_UID != null && subupgPrice.UTENZA1_UID.ToLower() == theUtenzaId.ToLower() && subupgPrice.CANALE2_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = subupgPrice.PRSUILIS_IMP;
							thePrezzoScontato = subupgPrice.PRUT1CN2_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (subupgPrice.CRUT1CN2_IMP > 0)
							{
								thePrezzoScontato = subupgPrice.CRUT1CN2_IMP;
								thePrezzoTotale = (subupgPrice.CRUT1CN2_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (subupgPrice.UTENZA1_UID != null && subupgPrice.CANALE3_UID != null && subupgPrice.UTENZA1_UID.ToLower() == theUtenzaId.ToLower() && subupgPrice.CANALE3_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = subupgPrice.PRSUILIS_IMP;
							thePrezzoScontato = subupgPrice.PRUT1CN3_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (subupgPrice.CRUT1CN3_IMP > 0)
							{
								thePrezzoScontato = subupgPrice.CRUT1CN3_IMP;
								thePrezzoTotale = (subupgPrice.CRUT1CN3_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (subupgPrice.UTENZA2_UID != null && subupgPrice.CANALE1_UID != null && subupgPrice.UTENZA2_UID.ToLower() == theUtenzaId.ToLower() && subupgPrice.CANALE1_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = subupgPrice.PRSUILIS_IMP;
							thePrezzoScontato = subupgPrice.PRUT2CN1_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (subupgPrice.CRUT2CN1_IMP > 0)
							{
								thePrezzoScontato = subupgPrice.CRUT2CN1_IMP;
								thePrezzoTotale = (subupgPrice.CRUT2CN1_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (subupgPrice.UTENZA2_UID != null && subupgPrice.CANALE2_UID != null && subupgPrice.UTENZA2_UID.ToLower() == theUtenzaId.ToLower() && subupgPrice.CANALE2_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = subupgPrice.PRSUILIS_IMP;
							thePrezzoScontato = subupgPrice.PRUT2CN2_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (subupgPrice.CRUT2CN2_IMP > 0)
							{
								thePrezzoScontato = subupgPrice.CRUT2CN2_IMP;
								thePrezzoTotale = (subupgPrice.CRUT2CN2_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (subupgPrice.UTENZA2_UID != null && subupgPrice.CANALE3_UID != null && subupgPrice.UTENZA2_UID.ToLower() == theUtenzaId.ToLower() && subupgPrice.CANALE3_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = subupgPrice.PRSUILIS_IMP;
							thePrezzoScontato = subupgPrice.PRUT2CN3_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (subupgPrice.CRUT2CN3_IMP > 0)
							{
								thePrezzoScontato = subupgPrice.CRUT2CN3_IMP;
								thePrezzoTotale = (subupgPrice.CRUT2CN3_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (subupgPrice.UTENZA3_UID != null && subupgPrice.CANALE1_UID != null && subupgPrice.UTENZA3_UID.ToLower() == theUtenzaId.ToLower() && subupgPrice.CANALE1_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = subupgPrice.PRSUILIS_IMP;
							thePrezzoScontato = subupgPrice.PRUT3CN1_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (subupgPrice.CRUT3CN1_IMP > 0)
							{
								thePrezzoScontato = subupgPrice.CRUT3CN1_IMP;
								thePrezzoTotale = (subupgPrice.CRUT3CN1_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (subupgPrice.UTENZA3_UID != null && subupgPrice.CANALE2_UID != null && subupgPrice.UTENZA3_UID.ToLower() == theUtenzaId.ToLower() && subupgPrice.CANALE2_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = subupgPrice.PRSUILIS_IMP;
							thePrezzoScontato = subupgPrice.PRUT3CN2_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (subupgPrice.CRUT3CN2_IMP > 0)
							{
								thePrezzoScontato = subupgPrice.CRUT3CN2_IMP;
								thePrezzoTotale = (subupgPrice.CRUT3CN2_IMP * theQuantity) - theExtraSconto;
							}
						}
						
						if (subupgPrice.UTENZA3_UID != null && subupgPrice.CANALE3_UID != null && subupgPrice.UTENZA3_UID.ToLower() == theUtenzaId.ToLower() && subupgPrice.CANALE3_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = subupgPrice.PRSUILIS_IMP;
							thePrezzoScontato = subupgPrice.PRUT3CN3_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (subupgPrice.CRUT3CN3_IMP > 0)
							{
								thePrezzoScontato = subupgPrice.CRUT3CN3_IMP;
								thePrezzoTotale = (subupgPrice.CRUT3CN3_IMP * theQuantity) - theExtraSconto;
							}
						}

						// PACK and PAUP records take the list price from PRLIPACK_IMP instead. The
						// slot and override rules are the same.
						if (packPrice.UTENZA1_UID != null && packPrice.CANALE1_UID != null && packPrice.UTENZA1_UID.ToLower() == theUtenzaId.ToLower() && packPrice.CANALE1_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packPrice.PRLIPACK_IMP;
							thePrezzoScontato = packPrice.PRUT1CN1_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packPrice.CRUT1CN1_IMP > 0)
							{
								thePrezzoScontato = packPrice.CRUT1CN1_IMP;
								thePrezzoTotale = (packPrice.CRUT1CN1_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packPrice.UTENZA1_UID != null && packPrice.CANALE2_UID != null && packPrice.UTENZA1_UID.ToLower() == theUtenzaId.ToLower() && packPrice.CANALE2_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packPrice.PRLIPACK_IMP;
							thePrezzoScontato = packPrice.PRUT1CN2_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packPrice.CRUT1CN2_IMP > 0)
							{
								thePrezzoScontato = packPrice.CRUT1CN2_IMP;
								thePrezzoTotale = (packPrice.CRUT1CN2_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packPrice.UTENZA1_UID != null && packPrice.CANALE3_UID != null && packPrice.UTENZA1_UID.ToLower() == theUtenzaId.ToLower() && packPrice.CANALE3_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packPrice.PRLIPACK_IMP;
							thePrezzoScontato = packPrice.PRUT1CN3_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packPrice.CRUT1CN3_IMP > 0)
							{
								thePrezzoScontato = packPrice.CRUT1CN3_IMP;
								thePrezzoTotale = (packPrice.CRUT1CN3_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packPrice.UTENZA2_UID != null && packPrice.CANALE1_UID != null && packPrice.UTENZA2_UID.ToLower() == theUtenzaId.ToLower() && packPrice.CANALE1_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packPrice.PRLIPACK_IMP;
							thePrezzoScontato = packPrice.PRUT2CN1_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packPrice.CRUT2CN1_IMP > 0)
							{
								thePrezzoScontato = packPrice.CRUT2CN1_IMP;
								thePrezzoTotale = (packPrice.CRUT2CN1_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packPrice.UTENZA2_UID != null && packPrice.CANALE2_UID != null && packPrice.UTENZA2_UID.ToLower() == theUtenzaId.ToLower() && packPrice.CANALE2_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packPrice.PRLIPACK_IMP;
							thePrezzoScontato = packPrice.PRUT2CN2_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packPrice.CRUT2CN2_IMP > 0)
							{
								thePrezzoScontato = packPrice.CRUT2CN2_IMP;
								thePrezzoTotale = (packPrice.CRUT2CN2_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packPrice.UTENZA2_UID != null && packPrice.CANALE3_UID != null && packPrice.UTENZA2_UID.ToLower() == theUtenzaId.ToLower() && packPrice.CANALE3_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packPrice.PRLIPACK_IMP;
							thePrezzoScontato = packPrice.PRUT2CN3_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packPrice.CRUT2CN3_IMP > 0)
							{
								thePrezzoScontato = packPrice.CRUT2CN3_IMP;
								thePrezzoTotale = (packPrice.CRUT2CN3_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packPrice.UTENZA3_UID != null && packPrice.CANALE1_UID != null && packPrice.UTENZA3_UID.ToLower() == theUtenzaId.ToLower() && packPrice.CANALE1_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packPrice.PRLIPACK_IMP;
							thePrezzoScontato = packPrice.PRUT3CN1_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packPrice.CRUT3CN1_IMP > 0)
							{
								thePrezzoScontato = packPrice.CRUT3CN1_IMP;
								thePrezzoTotale = (packPrice.CRUT3CN1_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packPrice.UTENZA3_UID != null && packPrice.CANALE2_UID != null && packPrice.UTENZA3_UID.ToLower() == theUtenzaId.ToLower() && packPrice.CANALE2_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packPrice.PRLIPACK_IMP;
							thePrezzoScontato = packPrice.PRUT3CN2_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packPrice.CRUT3CN2_IMP > 0)
							{
								thePrezzoScontato = packPrice.CRUT3CN2_IMP;
								thePrezzoTotale = (packPrice.CRUT3CN2_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packPrice.UTENZA3_UID != null && packPrice.CANALE3_UID != null && packPrice.UTENZA3_UID.ToLower() == theUtenzaId.ToLower() && packPrice.CANALE3_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packPrice.PRLIPACK_IMP;
							thePrezzoScontato = packPrice.PRUT3CN3_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packPrice.CRUT3CN3_IMP > 0)
							{
								thePrezzoScontato = packPrice.CRUT3CN3_IMP;
								thePrezzoTotale = (packPrice.CRUT3CN3_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packupgPrice.UTENZA1_UID != null && packupgPrice.CANALE1_UID != null && packupgPrice.UTENZA1_UID.ToLower() == theUtenzaId.ToLower() && packupgPrice.CANALE1_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packupgPrice.PRLIPACK_IMP;
							thePrezzoScontato = packupgPrice.PRUT1CN1_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packupgPrice.CRUT1CN1_IMP > 0)
							{
								thePrezzoScontato = packupgPrice.CRUT1CN1_IMP;
								thePrezzoTotale = (packupgPrice.CRUT1CN1_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packupgPrice.UTENZA1_UID != null && packupgPrice.CANALE2_UID != null && packupgPrice.UTENZA1_UID.ToLower() == theUtenzaId.ToLower() && packupgPrice.CANALE2_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packupgPrice.PRLIPACK_IMP;
							thePrezzoScontato = packupgPrice.PRUT1CN2_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packupgPrice.CRUT1CN2_IMP > 0)
							{
								thePrezzoScontato = packupgPrice.CRUT1CN2_IMP;
								thePrezzoTotale = (packupgPrice.CRUT1CN2_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packupgPrice.UTENZA1_UID != null && packupgPrice.CANALE3_UID != null && packupgPrice.UTENZA1_UID.ToLower() == theUtenzaId.ToLower() && packupgPrice.CANALE3_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packupgPrice.PRLIPACK_IMP;
							thePrezzoScontato = packupgPrice.PRUT1CN3_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packupgPrice.CRUT1CN3_IMP > 0)
							{
								thePrezzoScontato = packupgPrice.CRUT1CN3_IMP;
								thePrezzoTotale = (packupgPrice.CRUT1CN3_IMP * theQuantity) - theExtraSconto;
							}
						}
						
						if (packupgPrice.UTENZA2_UID != null && packupgPrice.CANALE1_UID != null && packupgPrice.UTENZA2_UID.ToLower() == theUtenzaId.ToLower() && packupgPrice.CANALE1_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packupgPrice.PRLIPACK_IMP;
							thePrezzoScontato = packupgPrice.PRUT2CN1_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packupgPrice.CRUT2CN1_IMP > 0)
							{
								thePrezzoScontato = packupgPrice.CRUT2CN1_IMP;
								thePrezzoTotale = (packupgPrice.CRUT2CN1_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packupgPrice.UTENZA2_UID != null && packupgPrice.CANALE2_UID != null && packupgPrice.UTENZA2_UID.ToLower() == theUtenzaId.ToLower() && packupgPrice.CANALE2_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packupgPrice.PRLIPACK_IMP;
							thePrezzoScontato = packupgPrice.PRUT2CN2_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packupgPrice.CRUT2CN2_IMP > 0)
							{
								thePrezzoScontato = packupgPrice.CRUT2CN2_IMP;
								thePrezzoTotale = (packupgPrice.CRUT2CN2_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packupgPrice.UTENZA2_UID != null && packupgPrice.CANALE3_UID != null && packupgPrice.UTENZA2_UID.ToLower() == theUtenzaId.ToLower() && packupgPrice.CANALE3_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packupgPrice.PRLIPACK_IMP;
							thePrezzoScontato = packupgPrice.PRUT2CN3_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packupgPrice.CRUT2CN3_IMP > 0)
							{
								thePrezzoScontato = packupgPrice.CRUT2CN3_IMP;
								thePrezzoTotale = (packupgPrice.CRUT2CN3_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packupgPrice.UTENZA3_UID != null && packupgPrice.CANALE1_UID != null && packupgPrice.UTENZA3_UID.ToLower() == theUtenzaId.ToLower() && packupgPrice.CANALE1_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packupgPrice.PRLIPACK_IMP;
							thePrezzoScontato = packupgPrice.PRUT3CN1_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packupgPrice.CRUT3CN1_IMP > 0)
							{
								thePrezzoScontato = packupgPrice.CRUT3CN1_IMP;
								thePrezzoTotale = (packupgPrice.CRUT3CN1_IMP * theQuantity) - theExtraSconto;
							}
						}

						if (packupgPrice.UTENZA3_UID != null && packupgPrice.CANALE2_UID != null && packupgPrice.UTENZA3_UID.ToLower() == theUtenzaId.ToLower() && packupgPrice.CANALE2_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packupgPrice.PRLIPACK_IMP;
							thePrezzoScontato = packupgPrice.PRUT3CN2_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packupgPrice.CRUT3CN2_IMP > 0)
							{
								thePrezzoScontato = packupgPrice.CRUT3CN2_IMP;
								thePrezzoTotale = (packupgPrice.CRUT3CN2_IMP * theQuantity) - theExtraSconto;
							}
						}
						
						// Within each group this user-3, channel-3 test comes last. If the same
						// user and channel appear in several slots, the highest-numbered pair
						// wins.
						if (packupgPrice.UTENZA3_UID != null && packupgPrice.CANALE3_UID != null && packupgPrice.UTENZA3_UID.ToLower() == theUtenzaId.ToLower() && packupgPrice.CANALE3_UID.ToLower() == cliprod.IDCANALE_UID.ToLower())
						{
							thePrezzoListino = packupgPrice.PRLIPACK_IMP;
							thePrezzoScontato = packupgPrice.PRUT3CN3_IMP;
							thePrezzoTotale = (thePrezzoScontato * theQuantity) - theExtraSconto;

							if (packupgPrice.CRUT3CN3_IMP > 0)
							{
								thePrezzoScontato = packupgPrice.CRUT3CN3_IMP;
								thePrezzoTotale = (packupgPrice.CRUT3CN3_IMP * theQuantity) - theExtraSconto;
							}
						}
					}
				}

				return true;

			}
			catch (Exception ex)
			{
				// The out parameters may alias fields, as they do in AssegnaPrezziRiga. Resetting
				// them to 0 here means a failure never leaves partial prices behind.
				thePrezzoListino = 0;
				thePrezzoScontato = 0;
				thePrezzoTotale = 0;

				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		#endregion

		#region Buttons

		/// <summary>
		/// Accepts the stored row with this ID_RGD. It reads a fresh copy, checks its age and
		/// prices, and saves the server date into DATAACCE_DTC. The save runs the update hooks, so
		/// the status becomes Accettato unless a later-stage date is already set, and the order is
		/// recomputed. The row's status is not checked here; Accettabile exposes it to callers.
		/// </summary>
		public bool AccettaRiga(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Working on a separate copy leaves this instance's fields unchanged. This object
				// is not refreshed after the update.
				ORRG rigaUpdate = new ORRG
				{
					ID_RGD = ID_RGD
				};

				if (!rigaUpdate.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// The flag lets OnBeforeUpdate accept a row whose status is not In Attesa. The
				// finally block clears it even when an exception exits early.
				rigaUpdate.ourIsTransitionUpdate = true;

				try
				{
					DateTime? dataOdierna = null;

					// The date comes from the database server, not the local clock. The same value
					// is used for the age check and for the stamp.
					if (!SqlServerDriver.GetServerDate(out dataOdierna, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					DateTime? dataSistemaRiga = rigaUpdate.REGDATA_DTR;

					// Rows older than 30 days must be regenerated first. The test is strictly
					// greater than 30 on fractional days: exactly 30.0 days passes, while 30 days
					// and one hour (about 30.04) fails. A null REGDATA_DTR makes .Value throw,
					// which the outer catch turns into false.
					if (dataOdierna.Value.Subtract(dataSistemaRiga.Value).TotalDays > 30)
					{
						theErrorMessage = new ErrorMessage("ATTENZIONE! La data di ricezione dell'articolo è superiore a 30 giorni. Prima di accettare l'articolo premere il pulsante Rigenera Righe per aggiornare i prezzi");
						throw new ErrorMessageException(theErrorMessage);
					}

					// Acceptance is blocked only when all three prices are zero, as
					// CalcolaPrezziRiga leaves them when no slot matched. A single non-zero price
					// is enough to pass.
					if (rigaUpdate.PREZLIST_IMP == 0 && rigaUpdate.PREZSCON_IMP == 0 && rigaUpdate.PREZTOTA_IMP == 0)
					{
						theErrorMessage = new ErrorMessage("ATTENZIONE! Prima di accettare l'articolo premere il pulsante Rigenera Righe e controllare eventuali prezzi non congrui");
						throw new ErrorMessageException(theErrorMessage);
					}

					rigaUpdate.DATAACCE_DTC = dataOdierna;

					if (rigaUpdate.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					return true;
				}
				finally
				{
					rigaUpdate.ourIsTransitionUpdate = false;
				}
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Delivers an accepted row. For each unit it creates a serial and a LICN (SUIT or SUUP
		/// items) or a SOTT (PACK or PAUP items), plus child serials and records for modules,
		/// activities or benefits. It then stamps DATACONS_DTC, moving the row to Consegnato. All
		/// writes use theSqlTransaction; any failure throws to the outer catch and returns false.
		/// </summary>
		public bool ConsegnaRiga(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				ORRG rigaUpdate = new ORRG
				{
					ID_RGD = ID_RGD
				};

				if (!rigaUpdate.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Tested on the freshly read copy, so it reflects the stored status. Only
				// Accettato qualifies.
				if (rigaUpdate.Consegnabile)
				{
					ORDN ordineCollegatoRiga = new ORDN
					{
						ID_RGD = rigaUpdate.IDORDINE_UID
					};

					if (!ordineCollegatoRiga.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					CUST cliente = new CUST
					{
						ID_RGD = ordineCollegatoRiga.IDCLIENT_UID
					};

					if (!cliente.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Fallback request code, used when the customer has no CLIECODI_TXG, formatted
					// to six zero-padded digits: 42 becomes "000042". It is read once, so every
					// record created in the loop carries the same code.
					long nextKeyClient = cliente.CLIECDIN_ING;

					// The contact supplies the request name: its company name when that is
					// non-empty, otherwise surname and first name joined by a space.
					CONT contatto = new CONT()
					{
						ID_RGD = cliente.IDCONTAT_UID
					};

					if (!contatto.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// At most one of these four gets set, according to the RECO schema name. The
					// loop tests them in this order.
					SUIT suit = null;
					SUUP subupg = null;
					Beltevan.SDK.Core.Modules.SUP.Classes.PACK pack = null;
					PAUP packupg = null;

					RECO reco = new RECO
					{
						ID_RGD = IDRECOAR_UID
					};

					
					if (!reco.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// There is no default case. With any other schema name all four stay null, the
					// loop creates nothing, and the row is still stamped as delivered.
					switch (reco.SCHDNOME_TXG)
					{
						case "MDL_LIC_SUIT":
							{
								suit = new SUIT()
								{
									ID_RGD = reco.ID_RGD
								};

								if (!suit.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								break;
							}
						case "MDL_LIC_SUUP":
							{
								subupg = new SUUP()
								{
									ID_RGD = reco.ID_RGD
								};

								if (!subupg.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								break;
							}
						case "MDL_SUP_PACK":
							{
								pack = new Beltevan.SDK.Core.Modules.SUP.Classes.PACK()
								{
									ID_RGD = reco.ID_RGD
								};

								if (!pack.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								break;
							}
						case "MDL_SUP_PAUP":
							{
								packupg = new PAUP()
								{
									ID_RGD = reco.ID_RGD
								};

								if (!packupg.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								break;
							}
					}


					// Set before the loop because the final Update happens only after every record
					// is created. The finally below clears it whatever the outcome.
					rigaUpdate.ourIsTransitionUpdate = true;

					try
					{
						long quantita = QUANTITA_ING;

						// One full set of records per unit. For example, quantity 3 on a SUIT with
						// two modules creates 3 main serials, 3 LICN, 6 module serials and 6 LICM
						// records.
						for (int currentChiave = 0; currentChiave < quantita; currentChiave++)
						{
							if (suit != null)
							{
								PLAN pianoCollegatoSuit = new PLAN()
								{
									ID_RGD = suit.IDPIALIC_UID
								};

								if (!pianoCollegatoSuit.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								// Main serial for the SUIT's part number. It is created first
								// because the LICN and every module serial refer to its id.
								SERL serial = new SERL
								{
									IDPARTNM_UID = suit.IDPARTNU_UID
								};

								if (serial.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								LICN licenza = new LICN
								{
									IDSERNUM_UID = serial.ID_RGD,
									IDSUIT_UID = suit.ID_RGD,
									UTENID_UID = rigaUpdate.UTENZA_UID,
									IDRIGAOR_UID = rigaUpdate.ID_RGD,
									IDPIALIC_UID = suit.IDPIALIC_UID,
									SUITNAME_TXG = suit.NOME_TXG,
									SUITTERM_TXX = suit.TERMS_TXX
								};

								// The request-code and request-name rules are repeated the same
								// way in all four branches.
								if (cliente.CLIECODI_TXG != null && cliente.CLIECODI_TXG != "")
								{
									licenza.REQCODE_TXG = cliente.CLIECODI_TXG;
								}
								else
								{
									licenza.REQCODE_TXG = nextKeyClient.ToString("000000");
								}
								
								if (contatto.AZNDNOME_DNM == null || contatto.AZNDNOME_DNM == "")
								{
									licenza.REQNAME_TXG = contatto.PERSCOGN_COG + " " + contatto.PERSNOME_NOM;
								}
								else
								{
									licenza.REQNAME_TXG = contatto.AZNDNOME_DNM;
								}

								

								DataTable mercatoPianoLicenzaCrr = null;

								// Plan terms are copied only when the market and plan lookup
								// returns exactly one row. Otherwise PLANTERM_TXX stays unset on
								// the LICN.
								if (!SqlServerDriver.ReadCustomTable(new FINDMERCATOPIANOLICENZA
								{
									INPUT_ID_MERCATO = { Value = suit.IDMERCAT_UID },
									INPUT_ID_PIANO_LICENZA = { Value = suit.IDPIALIC_UID }
								}, theSqlTransaction, out mercatoPianoLicenzaCrr, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								if (mercatoPianoLicenzaCrr.Rows.Count == 1)
								{
									string idPianoLicenzaMercato = mercatoPianoLicenzaCrr.Rows[0][0].ToString();

									PLME pianoLicenzaMercatoCrr = new PLME()
									{
										ID_RGD = idPianoLicenzaMercato
									};

									if (!pianoLicenzaMercatoCrr.Read(theSqlTransaction, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									licenza.PLANTERM_TXX = pianoLicenzaMercatoCrr.TERMINI_TXX;
								}

								// The chosen user's terms are copied onto the LICN. This UTEN is
								// read again on every pass of the loop.
								UTEN utenzaScelta = new UTEN()
								{
									ID_RGD = rigaUpdate.UTENZA_UID
								};

								if (!utenzaScelta.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								licenza.UTENTERM_TXX = utenzaScelta.TERMS_TXX;

								// The LICN must exist before the module loop, because each LICM
								// carries its ID_RGD.
								if (licenza.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								SUMO modulo = new SUMO();

								DataTable modulo_dtb = new DataTable();

								// The SUMO rows are the modules attached to this SUIT, read
								// through the IDSUIT___UID column.
								if (!modulo.Read(new SUMO.ParentReference(suit, "IDSUIT___UID"), modulo_dtb, theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								MODL modelloSuit = new MODL()
								{
									ID_RGD = pianoCollegatoSuit.IDMODNUM_UID
								};

								if (!modelloSuit.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								foreach (DataRow dataRowSuitModulo in modulo_dtb.Rows)
								{
									modulo = new SUMO();
									modulo.LoadFromDataRow(dataRowSuitModulo);

									string idSuitModulo = modulo.IDMODULO_UID;

									MODU moduloPianoCollegatoSuit = new MODU()
									{
										ID_RGD = idSuitModulo
									};

									if (!moduloPianoCollegatoSuit.Read(theSqlTransaction, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									// This MODL read only lets a failed read stop delivery. The
									// object itself is not kept.
									if (!new MODL()
									{
										ID_RGD = moduloPianoCollegatoSuit.IDMODNUM_UID
									}.Read(theSqlTransaction, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									string idPartNmModulo = null;

									PART parties = new PART();

									parties.IDMODNUM_UID = pianoCollegatoSuit.IDMODNUM_UID;

									DataTable parties_dtb = new DataTable();

									// Each module's part number is chosen among the PART children
									// of the SUIT plan's model: the one whose IDMODREF_UID equals
									// the module's model id. Zero matches or several stop delivery
									// with "Modulo non trovato".
									if (!parties.Read(new PART.ParentReference(modelloSuit, "IDMODNUM_UID"), parties_dtb, theSqlTransaction, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									DataRow[] rowFilterModuli = parties_dtb.Select("IDMODREF_UID = '" + moduloPianoCollegatoSuit.IDMODNUM_UID + "'", "");

									if (rowFilterModuli.Length != 1)
									{
										theErrorMessage = new ErrorMessage("Modulo non trovato");
										throw new ErrorMessageException(theErrorMessage);
									}

									idPartNmModulo = rowFilterModuli[0]["ID_______RGD"].ToString();

									SERL serialeModulo = new SERL
									{
										IDPARTNM_UID = idPartNmModulo,
										IDSERREF_UID = licenza.IDSERNUM_UID
									};

									if (serialeModulo.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									// Module quantities come from the SUMO row. Module terms are
									// added below only when the market lookup finds exactly one
									// row.
									LICM licenzaModulo = new LICM
									{
										IDSERNUM_UID = serialeModulo.ID_RGD,
										IDPNSUMO_UID = idPartNmModulo,
										IDMNMODU_UID = moduloPianoCollegatoSuit.IDMODNUM_UID,
										IDLICENZ_UID = licenza.ID_RGD,
										MODUNAME_TXG = moduloPianoCollegatoSuit.NOME_TXG,
										QUANTITA_ING = modulo.QUANTITA_ING,
										QUANTMAX_ING = modulo.QUANTMAX_ING
									};

									DataTable mercatoModuloCrr = null;
									if (!SqlServerDriver.ReadCustomTable(new FINDMERCATOMODULO
									{
										INPUT_ID_MERCATO = { Value = suit.IDMERCAT_UID },
										INPUT_ID_MODULO = { Value = moduloPianoCollegatoSuit.ID_RGD }
									}, theSqlTransaction, out mercatoModuloCrr, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									if (mercatoModuloCrr.Rows.Count == 1)
									{
										string idModuloMercato = mercatoModuloCrr.Rows[0][0].ToString();

										MOME moduloMercatoCrr = new MOME()
										{
											ID_RGD = idModuloMercato
										};

										if (!moduloMercatoCrr.Read(theSqlTransaction, out theErrorMessage))
										{
											throw new ErrorMessageException(theErrorMessage);
										}

										licenzaModulo.MODUTERM_TXX = moduloMercatoCrr.TERMS_TXX;
									}

									if (licenzaModulo.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
									{
										throw new ErrorMessageException(theErrorMessage);
									}
								}
							}
							else if (subupg != null)
							{
								// SUUP upgrade. The serial uses the SUUP's own part number. Plan,
								// market and modules come from the SUIT in IDSUIT_UID, while the
								// name and terms come from the base SUIT in IDSUITBS_UID, with a
								// fixed prefix on the name.
								SERL serial = new SERL
								{
									IDPARTNM_UID = subupg.IDPARTNM_UID
								};

								if (serial.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								LICN licenza = new LICN
								{
									IDSERNUM_UID = serial.ID_RGD,
									IDSUUP_UID = subupg.ID_RGD,
									UTENID_UID = rigaUpdate.UTENZA_UID,
									IDRIGAOR_UID = rigaUpdate.ID_RGD
								};

								SUIT suita = new SUIT()
								{
									ID_RGD = subupg.IDSUIT_UID
								};

								if (!suita.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								licenza.IDPIALIC_UID = suita.IDPIALIC_UID;

								SUIT suitb = new SUIT()
								{
									ID_RGD = subupg.IDSUITBS_UID
								};

								if (!suitb.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								licenza.SUITNAME_TXG = "Upgrade dalla Suite Base " + suitb.NOME_TXG;
								licenza.SUITTERM_TXX = suitb.TERMS_TXX;

								if (cliente.CLIECODI_TXG != null && cliente.CLIECODI_TXG != "")
								{
									licenza.REQCODE_TXG = cliente.CLIECODI_TXG;
								}
								else
								{
									licenza.REQCODE_TXG = nextKeyClient.ToString("000000");
								}

								if (contatto.AZNDNOME_DNM == null || contatto.AZNDNOME_DNM == "")
								{
									licenza.REQNAME_TXG = contatto.PERSCOGN_COG + " " + contatto.PERSNOME_NOM;
								}
								else
								{
									licenza.REQNAME_TXG = contatto.AZNDNOME_DNM;
								}



								DataTable mercatoPianoLicenzaCrr = null;

								if (!SqlServerDriver.ReadCustomTable(new FINDMERCATOPIANOLICENZA
								{
									INPUT_ID_MERCATO = { Value = suita.IDMERCAT_UID },
									INPUT_ID_PIANO_LICENZA = { Value = suita.IDPIALIC_UID }
								}, theSqlTransaction, out mercatoPianoLicenzaCrr, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								if (mercatoPianoLicenzaCrr.Rows.Count == 1)
								{
									string idPianoLicenzaMercato = mercatoPianoLicenzaCrr.Rows[0][0].ToString();

									PLME pianoLicenzaMercatoCrr = new PLME()
									{
										ID_RGD = idPianoLicenzaMercato
									};

									if (!pianoLicenzaMercatoCrr.Read(theSqlTransaction, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									licenza.PLANTERM_TXX = pianoLicenzaMercatoCrr.TERMINI_TXX;
								}

								UTEN utenzaScelta = new UTEN()
								{
									ID_RGD = rigaUpdate.UTENZA_UID
								};

								if (!utenzaScelta.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								licenza.UTENTERM_TXX = utenzaScelta.TERMS_TXX;

								if (licenza.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								SUMO modulo = new SUMO();

								DataTable modulo_dtb = new DataTable();

								if (!modulo.Read(new SUMO.ParentReference(suita, "IDSUIT___UID"), modulo_dtb, theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								foreach (DataRow dataRowSuitModulo in modulo_dtb.Rows)
								{
									modulo = new SUMO();
									modulo.LoadFromDataRow(dataRowSuitModulo);

									string idSuitModulo = modulo.IDMODULO_UID;

									MODU moduloPianoCollegatoSuit = new MODU()
									{
										ID_RGD = idSuitModulo
									};

									if (!moduloPianoCollegatoSuit.Read(theSqlTransaction, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									// Unlike the SUIT branch, the module part number comes
									// straight from the SUMO row, and the LICM gets no quantity
									// values.
									SERL serialeModulo = new SERL
									{
										IDPARTNM_UID = modulo.IDPARTNM_UID,
										IDSERREF_UID = serial.ID_RGD
									};

									if (serialeModulo.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									LICM licenzaModulo = new LICM
									{
										IDSERNUM_UID = serialeModulo.ID_RGD,
										IDPNSUMO_UID = modulo.IDPARTNM_UID,
										IDMNMODU_UID = moduloPianoCollegatoSuit.IDMODNUM_UID,
										IDLICENZ_UID = licenza.ID_RGD,
										MODUNAME_TXG = moduloPianoCollegatoSuit.NOME_TXG
									};

									DataTable mercatoModuloCrr = null;
									if (!SqlServerDriver.ReadCustomTable(new FINDMERCATOMODULO
									{
										INPUT_ID_MERCATO = { Value = suita.IDMERCAT_UID },
										INPUT_ID_MODULO = { Value = moduloPianoCollegatoSuit.ID_RGD }
									}, theSqlTransaction, out mercatoModuloCrr, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									if (mercatoModuloCrr.Rows.Count == 1)
									{
										string idModuloMercato = mercatoModuloCrr.Rows[0][0].ToString();

										MOME moduloMercatoCrr = new MOME()
										{
											ID_RGD = idModuloMercato
										};

										if (!moduloMercatoCrr.Read(theSqlTransaction, out theErrorMessage))
										{
											throw new ErrorMessageException(theErrorMessage);
										}

										licenzaModulo.MODUTERM_TXX = moduloMercatoCrr.TERMS_TXX;
									}

									if (licenzaModulo.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
									{
										throw new ErrorMessageException(theErrorMessage);
									}
								}
							}
							else if (pack != null)
							{
								// PACK item. Its part number is not read from the PACK itself; it
								// is looked up from the SUPP model and the PACK model together.
								SUPP supp = new SUPP()
								{
									ID_RGD = pack.IDPIASUP_UID
								};

								if (!supp.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								DataTable ottieniPartNumberPiano = null;

								if (!SqlServerDriver.ReadCustomTable(new GETPARTNUMBERSUPPPACK
								{
									INPUT_ID_MODEL_SUPP = { Value = supp.IDMODNUM_UID },
									INPUT_ID_MODEL_PACKAGE = { Value = pack.IDMODNUM_UID }
								}, theSqlTransaction, out ottieniPartNumberPiano, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								// Only the first row is used. An empty result makes Rows[0] throw,
								// which ends delivery through the outer catch.
								string idPartNumber = ottieniPartNumberPiano.Rows[0]["ID_______RGD"].ToString();

								PART partNumber = new PART
								{
									ID_RGD = idPartNumber
								};

								if (!partNumber.Read(theSqlTransaction, out theErrorMessage))
								{

									throw new ErrorMessageException(theErrorMessage);
								}

								SERL serial = new SERL
								{
									IDPARTNM_UID = partNumber.ID_RGD
								};

								if (serial.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								// SOTT plays the role that LICN plays for SUIT items. The SOTA and
								// SOTB records created below point back to it through
								// IDSOTTOS_UID.
								SOTT soft = new SOTT
								{
									IDSERNUM_UID = serial.ID_RGD,
									IDPACK_UID = pack.ID_RGD,
									UTENID_UID = rigaUpdate.UTENZA_UID,
									IDRIGAOR_UID = rigaUpdate.ID_RGD,
									IDPIASUP_UID = pack.IDPIASUP_UID,
									PACKNAME_TXG = pack.NOME_TXG,
									PACKTERM_TXX = pack.TERMS_TXX
								};

								if (cliente.CLIECODI_TXG != null && cliente.CLIECODI_TXG != "")
								{
									soft.REQCODE_TXG = cliente.CLIECODI_TXG;
								}
								else
								{
									soft.REQCODE_TXG = nextKeyClient.ToString("000000");
								}

								if (contatto.AZNDNOME_DNM == null || contatto.AZNDNOME_DNM == "")
								{
									soft.REQNAME_TXG = contatto.PERSCOGN_COG + " " + contatto.PERSNOME_NOM;
								}
								else
								{
									soft.REQNAME_TXG = contatto.AZNDNOME_DNM;
								}



								DataTable mercatoPianoSupportoCrr = null;

								if (!SqlServerDriver.ReadCustomTable(new FINDMERCATOPIANOSUPPORTO
								{
									INPUT_ID_MERCATO = { Value = pack.IDMERCAT_UID },
									INPUT_ID_PIANO_SUPPORTO = { Value = pack.IDPIASUP_UID }
								}, theSqlTransaction, out mercatoPianoSupportoCrr, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								if (mercatoPianoSupportoCrr.Rows.Count == 1)
								{
									string idPianoSupportoMercato = mercatoPianoSupportoCrr.Rows[0][0].ToString();

									SUME pianoSupportoMercatoCrr = new SUME()
									{
										ID_RGD = idPianoSupportoMercato
									};

									if (!pianoSupportoMercatoCrr.Read(theSqlTransaction, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									soft.SUPPTERM_TXX = pianoSupportoMercatoCrr.TERMINI_TXX;
								}

								UTEN utenzaScelta = new UTEN()
								{
									ID_RGD = rigaUpdate.UTENZA_UID
								};

								if (!utenzaScelta.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								soft.UTENTERM_TXX = utenzaScelta.TERMS_TXX;

								if (soft.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								PAAT attivita = new PAAT();

								DataTable attivita_dtb = new DataTable();

								// Each PAAT activity and each PABE benefit of the PACK gets its
								// own serial referencing the main serial. It also gets a SOTA or
								// SOTB record whose DURATA_ING is the QUANTITA_ING of that PAAT or
								// PABE row.
								if (!attivita.Read(new PAAT.ParentReference(pack, "IDPACK___UID"), attivita_dtb, theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								foreach (DataRow dataRowAttivita in attivita_dtb.Rows)
								{
									attivita = new PAAT();
									attivita.LoadFromDataRow(dataRowAttivita);

									string idPackAttivita = attivita.IDATTIV_UID;

									ATTI attivitaCollegata = new ATTI()
									{
										ID_RGD = idPackAttivita
									};

									if (!attivitaCollegata.Read(theSqlTransaction, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									SERL serialeAttivita = new SERL
									{
										IDPARTNM_UID = attivita.IDPARTNM_UID,
										IDSERREF_UID = serial.ID_RGD
									};

									if (serialeAttivita.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									SOTA ordineAttivita = new SOTA
									{
										IDSERNUM_UID = serialeAttivita.ID_RGD,
										IDPNPAAT_UID = attivita.IDPARTNM_UID,
										IDMNATTI_UID = attivitaCollegata.IDMODNUM_UID,
										IDSOTTOS_UID = soft.ID_RGD,
										ATTINAME_TXG = attivitaCollegata.NOME_TXG,
										DURATA_ING = attivita.QUANTITA_ING
									};

									DataTable mercatoAttivitaCrr = null;
									if (!SqlServerDriver.ReadCustomTable(new FINDMERCATOATTIVITA
									{
										INPUT_ID_MERCATO = { Value = pack.IDMERCAT_UID },
										INPUT_ID_ATTIVITA = { Value = attivitaCollegata.ID_RGD }
									}, theSqlTransaction, out mercatoAttivitaCrr, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									if (mercatoAttivitaCrr.Rows.Count == 1)
									{
										string idAttivitaMercato = mercatoAttivitaCrr.Rows[0][0].ToString();

										ATME attivitaMercatoCrr = new ATME()
										{
											ID_RGD = idAttivitaMercato
										};

										if (!attivitaMercatoCrr.Read(theSqlTransaction, out theErrorMessage))
										{
											throw new ErrorMessageException(theErrorMessage);
										}

										ordineAttivita.TERMERAT_TXX = attivitaMercatoCrr.TERMS_TXX;
									}

									if (ordineAttivita.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
									{
										throw new ErrorMessageException(theErrorMessage);
									}
								}

								PABE benefit = new PABE();

								DataTable benefit_dtb = new DataTable();

								if (!benefit.Read(new PABE.ParentReference(pack, "IDPACK___UID"), benefit_dtb, theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								foreach (DataRow dataRowPackBenefit in benefit_dtb.Rows)
								{
									benefit = new PABE();
									benefit.LoadFromDataRow(dataRowPackBenefit);

									string idPackBenefit = benefit.IDBENEF_UID;

									BENE benefitCollegato = new BENE()
									{
										ID_RGD = idPackBenefit
									};

									if (!benefitCollegato.Read(theSqlTransaction, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									SERL serialeBenefit = new SERL
									{
										IDPARTNM_UID = benefit.IDPARTNM_UID,
										IDSERREF_UID = serial.ID_RGD
									};

									if (serialeBenefit.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									SOTB ordineBenefit = new SOTB
									{
										IDSERNUM_UID = serialeBenefit.ID_RGD,
										IDPNPABE_UID = benefit.IDPARTNM_UID,
										IDMNBENE_UID = benefitCollegato.IDMODNUM_UID,
										IDSOTTOS_UID = soft.ID_RGD,
										BENENAME_TXG = benefitCollegato.NOME_TXG,
										DURATA_ING = benefit.QUANTITA_ING
									};

									DataTable mercatoBenefitCrr = null;
									if (!SqlServerDriver.ReadCustomTable(new FINDMERCATOBENEFIT
									{
										INPUT_ID_MERCATO = { Value = pack.IDMERCAT_UID },
										INPUT_ID_BENEFIT = { Value = benefitCollegato.ID_RGD }
									}, theSqlTransaction, out mercatoBenefitCrr, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									if (mercatoBenefitCrr.Rows.Count == 1)
									{
										string idBenefitMercato = mercatoBenefitCrr.Rows[0][0].ToString();

										BEME benefitMercatoCrr = new BEME()
										{
											ID_RGD = idBenefitMercato
										};

										if (!benefitMercatoCrr.Read(theSqlTransaction, out theErrorMessage))
										{
											throw new ErrorMessageException(theErrorMessage);
										}

										ordineBenefit.TERMERBE_TXG = benefitMercatoCrr.TERMS_TXX;
									}

									if (ordineBenefit.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
									{
										throw new ErrorMessageException(theErrorMessage);
									}
								}
							}
							else if (packupg != null)
							{
								// PAUP upgrade, mirroring the SUUP case. The serial uses the PAUP
								// part number. Plan, market, activities and benefits come from the
								// PACK in IDPACK_UID, while the name and terms come from the base
								// PACK in IDPACKBS_UID.
								SERL serial = new SERL
								{
									IDPARTNM_UID = packupg.IDPARTNM_UID
								};

								if (serial.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								SOTT soft = new SOTT
								{
									IDSERNUM_UID = serial.ID_RGD,
									IDPAUP_UID = packupg.ID_RGD,
									UTENID_UID = rigaUpdate.UTENZA_UID,
									IDRIGAOR_UID = rigaUpdate.ID_RGD
								};

								Beltevan.SDK.Core.Modules.SUP.Classes.PACK packa = new Beltevan.SDK.Core.Modules.SUP.Classes.PACK()
								{
									ID_RGD = packupg.IDPACK_UID
								};

								if (!packa.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								soft.IDPIASUP_UID = packa.IDPIASUP_UID;

								Beltevan.SDK.Core.Modules.SUP.Classes.PACK packb = new Beltevan.SDK.Core.Modules.SUP.Classes.PACK()
								{
									ID_RGD = packupg.IDPACKBS_UID
								};

								if (!packb.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								soft.PACKNAME_TXG = "Upgrade dal Package Base " + packb.NOME_TXG;
								soft.PACKTERM_TXX = packb.TERMS_TXX;

								if (cliente.CLIECODI_TXG != null && cliente.CLIECODI_TXG != "")
								{
									soft.REQCODE_TXG = cliente.CLIECODI_TXG;
								}
								else
								{
									soft.REQCODE_TXG = nextKeyClient.ToString("000000");
								}

								if (contatto.AZNDNOME_DNM == null || contatto.AZNDNOME_DNM == "")
								{
									soft.REQNAME_TXG = contatto.PERSCOGN_COG + " " + contatto.PERSNOME_NOM;
								}
								else
								{
									soft.REQNAME_TXG = contatto.AZNDNOME_DNM;
								}

								DataTable mercatoPianoSupportoCrr = null;

								if (!SqlServerDriver.ReadCustomTable(new FINDMERCATOPIANOSUPPORTO
								{
									INPUT_ID_MERCATO = { Value = packa.IDMERCAT_UID },
									INPUT_ID_PIANO_SUPPORTO = { Value = packa.IDPIASUP_UID }
								}, theSqlTransaction, out mercatoPianoSupportoCrr, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								if (mercatoPianoSupportoCrr.Rows.Count == 1)
								{
									string idPianoSupportoMercato = mercatoPianoSupportoCrr.Rows[0][0].ToString();

									SUME pianoSupportoMercatoCrr = new SUME()
									{
										ID_RGD = idPianoSupportoMercato
									};

									if (!pianoSupportoMercatoCrr.Read(theSqlTransaction, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									soft.SUPPTERM_TXX = pianoSupportoMercatoCrr.TERMINI_TXX;
								}

								UTEN utenzaScelta = new UTEN()
								{
									ID_RGD = rigaUpdate.UTENZA_UID
								};

								if (!utenzaScelta.Read(theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								soft.UTENTERM_TXX = utenzaScelta.TERMS_TXX;

								if (soft.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								PAAT attivita = new PAAT();

								DataTable attivita_dtb = new DataTable();

								// Activities and benefits come from the target PACK (packa), the
								// same one whose market is used for the terms lookups.
								if (!attivita.Read(new PAAT.ParentReference(packa, "IDPACK___UID"), attivita_dtb, theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								foreach (DataRow dataRowPackAttivita in attivita_dtb.Rows)
								{
									attivita = new PAAT();
									attivita.LoadFromDataRow(dataRowPackAttivita);

									string idPackAttivita = attivita.IDATTIV_UID;

									ATTI attivitaCollegata = new ATTI()
									{
										ID_RGD = idPackAttivita
									};

									if (!attivitaCollegata.Read(theSqlTransaction, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									SERL serialeAttivita = new SERL
									{
										IDPARTNM_UID = attivita.IDPARTNM_UID,
										IDSERREF_UID = serial.ID_RGD
									};

									if (serialeAttivita.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									SOTA ordineAttivita = new SOTA
									{
										IDSERNUM_UID = serialeAttivita.ID_RGD,
										IDPNPAAT_UID = attivita.IDPARTNM_UID,
										IDMNATTI_UID = attivitaCollegata.IDMODNUM_UID,
										IDSOTTOS_UID = soft.ID_RGD,
										ATTINAME_TXG = attivitaCollegata.NOME_TXG,
										DURATA_ING = attivita.QUANTITA_ING
									};

									DataTable mercatoAttivitaCrr = null;
									if (!SqlServerDriver.ReadCustomTable(new FINDMERCATOATTIVITA
									{
										INPUT_ID_MERCATO = { Value = packa.IDMERCAT_UID },
										INPUT_ID_ATTIVITA = { Value = attivitaCollegata.ID_RGD }
									}, theSqlTransaction, out mercatoAttivitaCrr, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									if (mercatoAttivitaCrr.Rows.Count == 1)
									{
										string idAttivitaMercato = mercatoAttivitaCrr.Rows[0][0].ToString();

										ATME attivitaMercatoCrr = new ATME()
										{
											ID_RGD = idAttivitaMercato
										};

										if (!attivitaMercatoCrr.Read(theSqlTransaction, out theErrorMessage))
										{
											throw new ErrorMessageException(theErrorMessage);
										}

										ordineAttivita.TERMERAT_TXX = attivitaMercatoCrr.TERMS_TXX;
									}

									if (ordineAttivita.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
									{
										throw new ErrorMessageException(theErrorMessage);
									}
								}

								PABE benefit = new PABE();

								DataTable benefit_dtb = new DataTable();

								if (!benefit.Read(new PABE.ParentReference(packa, "IDPACK___UID"), benefit_dtb, theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								foreach (DataRow dataRowPackBenefit in benefit_dtb.Rows)
								{
									benefit = new PABE();
									benefit.LoadFromDataRow(dataRowPackBenefit);

									string idPackBenefit = benefit.IDBENEF_UID;

									BENE benefitCollegato = new BENE()
									{
										ID_RGD = idPackBenefit
									};

									if (!benefitCollegato.Read(theSqlTransaction, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									SERL serialeBenefit = new SERL
									{
										IDPARTNM_UID = benefit.IDPARTNM_UID,
										IDSERREF_UID = serial.ID_RGD
									};

									if (serialeBenefit.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									SOTB ordineBenefit = new SOTB
									{
										IDSERNUM_UID = serialeBenefit.ID_RGD,
										IDPNPABE_UID = benefit.IDPARTNM_UID,
										IDMNBENE_UID = benefitCollegato.IDMODNUM_UID,
										IDSOTTOS_UID = soft.ID_RGD,
										BENENAME_TXG = benefitCollegato.NOME_TXG,
										DURATA_ING = benefit.QUANTITA_ING
									};

									DataTable mercatoBenefitCrr = null;
									if (!SqlServerDriver.ReadCustomTable(new FINDMERCATOBENEFIT
									{
										INPUT_ID_MERCATO = { Value = packa.IDMERCAT_UID },
										INPUT_ID_BENEFIT = { Value = benefitCollegato.ID_RGD }
									}, theSqlTransaction, out mercatoBenefitCrr, out theErrorMessage))
									{
										throw new ErrorMessageException(theErrorMessage);
									}

									if (mercatoBenefitCrr.Rows.Count == 1)
									{
										string idBenefitMercato = mercatoBenefitCrr.Rows[0][0].ToString();

										BEME benefitMercatoCrr = new BEME()
										{
											ID_RGD = idBenefitMercato
										};

										if (!benefitMercatoCrr.Read(theSqlTransaction, out theErrorMessage))
										{
											throw new ErrorMessageException(theErrorMessage);
										}

										ordineBenefit.TERMERBE_TXG = benefitMercatoCrr.TERMS_TXX;
									}

									if (ordineBenefit.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
									{
										throw new ErrorMessageException(theErrorMessage);
									}
								}
							}
						}

						// The server date is fetched once, after all units are generated, so every
						// unit shares a single delivery date.
						DateTime? dataOdierna = null;

						if (!SqlServerDriver.GetServerDate(out dataOdierna, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						rigaUpdate.DATACONS_DTC = dataOdierna;

						// This update goes through OnBeforeUpdate, which sets the status to
						// Consegnato unless DATAANNU_DTC is set, and through OnAfterUpdate, which
						// recomputes the order status.
						if (rigaUpdate.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}
					finally
					{
						rigaUpdate.ourIsTransitionUpdate = false;
					}

					return true;
				}
				else
				{
					// A row that is not deliverable returns false without throwing, and nothing
					// has been created.
					theErrorMessage = new ErrorMessage("ATTENZIONE! La Consegna della riga non è stata effettuata perché la sua condizione non è attualmente 'Consegnabile'");
					return false;
				}
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Cancels the stored row by stamping DATAANNU_DTC with the server date on a fresh copy. It
		/// checks no status itself. Because cancellation has top priority in AggiornaStatoRiga, the
		/// saved status becomes Annullato whatever the other dates are. Annullabile reports whether
		/// the status is In Attesa or Accettato.
		/// </summary>
		public bool AnnullaRiga(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				ORRG rigaUpdate = new ORRG
				{
					ID_RGD = ID_RGD
				};

				if (!rigaUpdate.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				rigaUpdate.ourIsTransitionUpdate = true;

				try
				{
					DateTime? dataOdierna = null;

					if (!SqlServerDriver.GetServerDate(out dataOdierna, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					rigaUpdate.DATAANNU_DTC = dataOdierna;

					if (rigaUpdate.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					return true;
				}
				finally
				{
					rigaUpdate.ourIsTransitionUpdate = false;
				}
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		#endregion

		/// <summary>
		/// Status checks exposed to callers and the UI. Of the transition methods, only
		/// ConsegnaRiga consults one of these properties itself.
		/// </summary>
		public bool Accettabile
		{
			get
			{
				return STATORIG_TXC == STATO_ATTESA;
			}
		}

		public bool Consegnabile
		{
			get
			{
				return STATORIG_TXC == STATO_ACCETTATO;
			}
		}

		public bool Annullabile
		{
			get
			{
				return STATORIG_TXC == STATO_ATTESA || STATORIG_TXC == STATO_ACCETTATO;
			}
		}

		/// <summary>
		/// True when no REGDATA_DTR is loaded or the row is still In Attesa. It becomes false once
		/// the status moves to Accettato, Consegnato or Annullato.
		/// </summary>
		public bool QuantitaModificabile
		{
			get
			{
				return REGDATA_DTR == null || STATORIG_TXC == STATO_ATTESA;
			}
		}
	}
}
