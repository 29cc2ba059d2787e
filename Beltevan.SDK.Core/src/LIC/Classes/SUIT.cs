/*
 * Maps one licence suite record onto table columns, with validation rules and parent links
 * declared per field, and keeps its derived data in step through the entity lifecycle hooks. On
 * create it reads the market, the plan and the plan's model, then creates a new MODL and a PART
 * and stores both ids on the record. On delete it removes those PART rows and that model. On
 * update it recomputes the whole price cascade before saving, then copies the suite-level prices
 * to the related SUUP rows. All database work runs in the caller's SqlTransaction, and every
 * failure returns false with an ErrorMessage.
 */
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.LIC.Classes
{
	[TableBinding("MDL_LIC_SUIT", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-LIC-SUIT")]
	public class SUIT : BoundEntity
	{
		/// <summary>
		/// Overwritten in OnBeforeCreate with the id of the MODL created there. OnAfterDelete and
		/// GetModelAndPartNumber later resolve that model through this value.
		/// </summary>
		[FieldBinding("IDMODNUM_UID", null, false, false, "Id Model Number"), FieldRuleString("UID", true, null), ParentBinding(typeof(MODL)), PartNumber("FN9366YD")]
		public string IDMODNUM_UID;

		/// <summary>
		/// When null, AggiornaListino zeroes every tier-3 price and discount, including the three
		/// tier-3 channel combinations.
		/// </summary>
		[FieldBinding("UTENZA3__UID", null, true, true, "Utenza 3"), FieldRuleString("UID", false, null), ParentBinding(typeof(UTEN)), PartNumber("BN5366CD")]
		public string UTENZA3_UID;

		/// <summary>
		/// When null, AggiornaListino zeroes the channel-2 price, discount and correction of all
		/// three Utenza tiers.
		/// </summary>
		[FieldBinding("CANALE2__UID", null, true, true, "Canale 2"), FieldRuleString("UID", false, null), ParentBinding(typeof(CANA)), PartNumber("BN1366CD")]
		public string CANALE2_UID;

		/// <summary>
		/// When null, AggiornaListino zeroes the channel-1 price, discount and correction of all
		/// three Utenza tiers.
		/// </summary>
		[FieldBinding("CANALE1__UID", null, true, true, "Canale 1"), FieldRuleString("UID", false, null), ParentBinding(typeof(CANA)), PartNumber("BN0366CD")]
		public string CANALE1_UID;

		/// <summary>
		/// OnBeforeCreate reads this PLAN and takes its IDMODNUM_UID as the base model number of
		/// the suite. UIGetListaMercati uses it to choose which markets to list.
		/// </summary>
		[FieldBinding("IDPIALIC_UID", null, false, false, "Id Piano di Licenza"), FieldRuleString("UID", true, null), ParentBinding(typeof(PLAN)), PartNumber("GN1366YD")]
		public string IDPIALIC_UID;

		[FieldBinding("UTENZA2__UID", null, true, true, "Utenza 2"), FieldRuleString("UID", false, null), ParentBinding(typeof(UTEN)), PartNumber("BN4366CD")]
		public string UTENZA2_UID;

		/// <summary>
		/// OnBeforeCreate puts the CODICE_TXC of this MERC into both the generated model number and
		/// the default name.
		/// </summary>
		[FieldBinding("IDMERCAT_UID", null, false, true, "Id Mercato"), FieldRuleString("UID", true, null), ParentBinding(typeof(MERC)), PartNumber("GN0366YD")]
		public string IDMERCAT_UID;

		/// <summary>
		/// When null, AggiornaListino zeroes the channel-3 price, discount and correction of all
		/// three Utenza tiers.
		/// </summary>
		[FieldBinding("CANALE3__UID", null, true, true, "Canale 3"), FieldRuleString("UID", false, null), ParentBinding(typeof(CANA)), PartNumber("BN2366CD")]
		public string CANALE3_UID;

		[FieldBinding("UTENZA1__UID", null, true, true, "Utenza 1"), FieldRuleString("UID", false, null), ParentBinding(typeof(UTEN)), PartNumber("BN3366CD")]
		public string UTENZA1_UID;

		/// <summary>
		/// Set by OnBeforeCreate to the id of the phantom PART it creates.
		/// </summary>
		[FieldBinding("IDPARTNU_UID", null, false, false, "ID Part Number"), FieldRuleString("UID", true, null), ParentBinding(typeof(PART)), PartNumber("DN7366ZD")]
		public string IDPARTNU_UID;

		[FieldBinding("ISACTIVE_SNG", null, true, true, "Is Active"), FieldRuleBoolean("SNG", false), PartNumber("GN3366BD")]
		public bool ISACTIVE_SNG;

		[FieldBinding("SINTESI__TXC", null, true, true, "Sintesi"), FieldRuleString(0, 999, null, false, null), PartNumber("AN9366CD")]
		public string SINTESI_TXC;

		[FieldBinding("INDICE___ING", null, true, true, "Indice"), FieldRuleNumeric("ING", 0d), PartNumber("FN8366DD")]
		public long INDICE_ING;

		[FieldBinding("TERMS____TXX", null, true, true, "Termini"), FieldRuleString("TXX", false, null), PartNumber("GN5366BD")]
		public string TERMS_TXX;

		[FieldBinding("ISTRIAL__SNG", null, true, true, "Is for Trial"), FieldRuleBoolean("SNG", false), PartNumber("GN4366BD")]
		public bool ISTRIAL_SNG;

		/// <summary>
		/// If this is still null when OnBeforeCreate runs, it is filled with a generated name built
		/// from the suite code, the market code and the plan name.
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true, null), PartNumber("GN0366BD")]
		public string NOME_TXG;

		[FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione"), FieldRuleString("TXX", false, null), PartNumber("GN1366BD")]
		public string DESCRIZ_TXX;

		/// <summary>
		/// Used in the summary text and as the last segment of the model number generated on
		/// create.
		/// </summary>
		[FieldBinding("CODICE___TXC", null, false, true, "Codice"), FieldRuleString(3, 8, null, true, null), PartNumber("GN2366BD")]
		public string CODICE_TXC;

		[FieldBinding("TARGET___TXX", null, true, true, "Target commerciale"), FieldRuleString("TXX", false, null), PartNumber("AN8366CD")]
		public string TARGET_TXX;

		/// <summary>
		/// Tier-1 price, derived in AggiornaListino from PREZSUIT_IMP less SCUTENZ1_ALI percent.
		/// Any value set by hand is replaced on each update.
		/// </summary>
		[FieldBinding("PRUTENZ1_IMP", null, true, false, "Prezzo Utenza 1"), FieldRuleNumeric("IMP", 0d), PartNumber("KN4366BD")]
		public decimal PRUTENZ1_IMP = 0.000000m;

		[FieldBinding("PRUT2CN3_IMP", null, true, false, "Prezzo Utenza 2 Canale 3"), FieldRuleNumeric("IMP", 0d), PartNumber("NN4366BD")]
		public decimal PRUT2CN3_IMP = 0.000000m;

		/// <summary>
		/// Second percentage discount, applied to PRSUILIS_IMP to produce PREZSUIT_IMP.
		/// </summary>
		[FieldBinding("SCOSUIT2_ALI", null, true, true, "Sconto 2 su Valore Commerciale"), FieldRuleNumeric("ALI", 0d), PartNumber("FN7366DD")]
		public decimal SCOSUIT2_ALI = 0.000000m;

		/// <summary>
		/// AggiornaListino never computes the CRUT correction amounts. It only resets them to 0
		/// when the matching Utenza or Canale id is null.
		/// </summary>
		[FieldBinding("CRUT1CN3_IMP", null, true, true, "Correttivo Utenza 1 Canale 3"), FieldRuleNumeric("IMP", 0d), PartNumber("LN2366BD")]
		public decimal CRUT1CN3_IMP = 0.000000m;

		[FieldBinding("SCUT1CN1_ALI", null, true, true, "Sconto Utenza 1 Canale 1"), FieldRuleNumeric("ALI", 0d), PartNumber("KN1366BD")]
		public decimal SCUT1CN1_ALI = 0.000000m;

		[FieldBinding("PRUT1CN3_IMP", null, true, false, "Prezzo Utenza 1 Canale 3"), FieldRuleNumeric("IMP", 0d), PartNumber("KN9366BD")]
		public decimal PRUT1CN3_IMP = 0.000000m;

		[FieldBinding("CRUT2CN2_IMP", null, true, true, "Correttivo Utenza 2 Canale 2"), FieldRuleNumeric("IMP", 0d), PartNumber("NN8366BD")]
		public decimal CRUT2CN2_IMP = 0.000000m;

		[FieldBinding("CRUT2CN3_IMP", null, true, true, "Correttivo Utenza 2 Canale 3"), FieldRuleNumeric("IMP", 0d), PartNumber("NN9366BD")]
		public decimal CRUT2CN3_IMP = 0.000000m;

		[FieldBinding("SCUTENZ2_ALI", null, true, true, "Sconto Utenza 2"), FieldRuleNumeric("ALI", 0d), PartNumber("HN0366BD")]
		public decimal SCUTENZ2_ALI = 0.000000m;

		[FieldBinding("SCUT1CN3_ALI", null, true, true, "Sconto Utenza 1 Canale 3"), FieldRuleNumeric("ALI", 0d), PartNumber("KN3366BD")]
		public decimal SCUT1CN3_ALI = 0.000000m;

		[FieldBinding("PRUT3CN3_IMP", null, true, false, "Prezzo Utenza 3 Canale 3"), FieldRuleNumeric("IMP", 0d), PartNumber("NN6366BD")]
		public decimal PRUT3CN3_IMP = 0.000000m;

		[FieldBinding("CRUT1CN1_IMP", null, true, true, "Correttivo Utenza 1 Canale 1"), FieldRuleNumeric("IMP", 0d), PartNumber("LN0366BD")]
		public decimal CRUT1CN1_IMP = 0.000000m;

		[FieldBinding("PRUTENZ3_IMP", null, true, false, "Prezzo Utenza 3"), FieldRuleNumeric("IMP", 0d), PartNumber("KN6366BD")]
		public decimal PRUTENZ3_IMP = 0.000000m;

		/// <summary>
		/// Final suite price after both suite discounts. It is the base for the three Utenza tiers
		/// and is copied to SUUP rows after update.
		/// </summary>
		[FieldBinding("PREZSUIT_IMP", null, true, false, "Prezzo della Suite"), FieldRuleNumeric("IMP", 0d), PartNumber("GN6366BD")]
		public decimal PREZSUIT_IMP = 0.000000m;

		[FieldBinding("SCUT3CN3_ALI", null, true, true, "Sconto Utenza 3 Canale 3"), FieldRuleNumeric("ALI", 0d), PartNumber("ON8366BD")]
		public decimal SCUT3CN3_ALI = 0.000000m;

		[FieldBinding("PRUT2CN1_IMP", null, true, false, "Prezzo Utenza 2 Canale 1"), FieldRuleNumeric("IMP", 0d), PartNumber("ON4366BD")]
		public decimal PRUT2CN1_IMP = 0.000000m;

		[FieldBinding("CRUT2CN1_IMP", null, true, true, "Correttivo Utenza 2 Canale 1"), FieldRuleNumeric("IMP", 0d), PartNumber("NN7366BD")]
		public decimal CRUT2CN1_IMP = 0.000000m;

		[FieldBinding("SCUT3CN1_ALI", null, true, true, "Sconto Utenza 3 Canale 1"), FieldRuleNumeric("ALI", 0d), PartNumber("NN3366BD")]
		public decimal SCUT3CN1_ALI = 0.000000m;

		/// <summary>
		/// Start of the price cascade. AggiornaListino loads it from the first column of the
		/// LIC_GETSUITEVALORE result.
		/// </summary>
		[FieldBinding("VALOSUIT_IMP", null, true, false, "Valore Commerciale"), FieldRuleNumeric("IMP", 0d), PartNumber("GN7366BD")]
		public decimal VALOSUIT_IMP = 0.000000m;

		[FieldBinding("SCUT3CN2_ALI", null, true, true, "Sconto Utenza 3 Canale 2"), FieldRuleNumeric("ALI", 0d), PartNumber("NN2366BD")]
		public decimal SCUT3CN2_ALI = 0.000000m;

		[FieldBinding("PRUT1CN1_IMP", null, true, false, "Prezzo Utenza 1 Canale 1"), FieldRuleNumeric("IMP", 0d), PartNumber("KN7366BD")]
		public decimal PRUT1CN1_IMP = 0.000000m;

		[FieldBinding("SCUTENZ3_ALI", null, true, true, "Sconto Utenza 3"), FieldRuleNumeric("ALI", 0d), PartNumber("KN0366BD")]
		public decimal SCUTENZ3_ALI = 0.000000m;

		[FieldBinding("CRUT3CN1_IMP", null, true, true, "Correttivo Utenza 3 Canale 1"), FieldRuleNumeric("IMP", 0d), PartNumber("ON0366BD")]
		public decimal CRUT3CN1_IMP = 0.000000m;

		[FieldBinding("SCUT1CN2_ALI", null, true, true, "Sconto Utenza 1 Canale 2"), FieldRuleNumeric("ALI", 0d), PartNumber("KN2366BD")]
		public decimal SCUT1CN2_ALI = 0.000000m;

		[FieldBinding("CRUT3CN2_IMP", null, true, true, "Correttivo Utenza 3 Canale 2"), FieldRuleNumeric("IMP", 0d), PartNumber("ON1366BD")]
		public decimal CRUT3CN2_IMP = 0.000000m;

		[FieldBinding("PRUT2CN2_IMP", null, true, false, "Prezzo Utenza 2 Canale 2"), FieldRuleNumeric("IMP", 0d), PartNumber("ON3366BD")]
		public decimal PRUT2CN2_IMP = 0.000000m;

		[FieldBinding("SCUT2CN1_ALI", null, true, true, "Sconto Utenza 2 Canale 1"), FieldRuleNumeric("ALI", 0d), PartNumber("NN1366BD")]
		public decimal SCUT2CN1_ALI = 0.000000m;

		[FieldBinding("PRUTENZ2_IMP", null, true, false, "Prezzo Utenza 2"), FieldRuleNumeric("IMP", 0d), PartNumber("KN5366BD")]
		public decimal PRUTENZ2_IMP = 0.000000m;

		[FieldBinding("SCUT2CN2_ALI", null, true, true, "Sconto Utenza 2 Canale 2"), FieldRuleNumeric("ALI", 0d), PartNumber("ON7366BD")]
		public decimal SCUT2CN2_ALI = 0.000000m;

		/// <summary>
		/// Percentage, not a fraction. It is divided by 100 when applied to VALOSUIT_IMP.
		/// </summary>
		[FieldBinding("SCONSUIT_ALI", null, true, true, "Sconto su Valore Commerciale"), FieldRuleNumeric("ALI", 0d), PartNumber("GN8366BD")]
		public decimal SCONSUIT_ALI = 0.000000m;

		[FieldBinding("PRUT1CN2_IMP", null, true, false, "Prezzo Utenza 1 Canale 2"), FieldRuleNumeric("IMP", 0d), PartNumber("KN8366BD")]
		public decimal PRUT1CN2_IMP = 0.000000m;

		[FieldBinding("CRUT1CN2_IMP", null, true, true, "Correttivo Utenza 1 Canale 2"), FieldRuleNumeric("IMP", 0d), PartNumber("LN1366BD")]
		public decimal CRUT1CN2_IMP = 0.000000m;

		[FieldBinding("PRUT3CN1_IMP", null, true, false, "Prezzo Utenza 3 Canale 1"), FieldRuleNumeric("IMP", 0d), PartNumber("ON5366BD")]
		public decimal PRUT3CN1_IMP = 0.000000m;

		/// <summary>
		/// Loaded from the second column of the LIC_GETSUITEVALORE result. It is not used in any
		/// price calculation here, only stored and copied to SUUP rows.
		/// </summary>
		[FieldBinding("COSTSUIT_IMP", null, true, false, "Costo complessivo della Suite"), FieldRuleNumeric("IMP", 0d), PartNumber("KN1366CD")]
		public decimal COSTSUIT_IMP = 0.000000m;

		[FieldBinding("PRUT3CN2_IMP", null, true, false, "Prezzo Utenza 3 Canale 2"), FieldRuleNumeric("IMP", 0d), PartNumber("NN5366BD")]
		public decimal PRUT3CN2_IMP = 0.000000m;

		[FieldBinding("SCUT2CN3_ALI", null, true, true, "Sconto Utenza 2 Canale 3"), FieldRuleNumeric("ALI", 0d), PartNumber("ON6366BD")]
		public decimal SCUT2CN3_ALI = 0.000000m;

		[FieldBinding("CRUT3CN3_IMP", null, true, true, "Correttivo Utenza 3 Canale 3"), FieldRuleNumeric("IMP", 0d), PartNumber("ON2366BD")]
		public decimal CRUT3CN3_IMP = 0.000000m;

		[FieldBinding("SCUTENZ1_ALI", null, true, true, "Sconto Utenza 1"), FieldRuleNumeric("ALI", 0d), PartNumber("GN9366BD")]
		public decimal SCUTENZ1_ALI = 0.000000m;

		/// <summary>
		/// List price, equal to VALOSUIT_IMP less SCONSUIT_ALI percent.
		/// </summary>
		[FieldBinding("PRSUILIS_IMP", null, true, false, "Prezzo di Listino della Suite"), FieldRuleNumeric("IMP", 0d), PartNumber("GN8366DD")]
		public decimal PRSUILIS_IMP = 0.000000m;

		#region Summary
		/// <summary>
		/// Returns the suite as "CODICE_TXC - NOME_TXG". C# concatenation turns a null field into
		/// empty text, so a missing code gives " - name" rather than an error.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			// Assigned before the try because an out parameter must be set on every path,
			// including the catch.
			theSummaryText = null;

			try
			{

				theSummaryText = CODICE_TXC + " - " + NOME_TXG;
				theErrorMessage = null;

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theSummaryText = null;
				return false;
			}
		}
		#endregion

		#region Base Events
		/// <summary>
		/// Runs before the record is inserted. It resolves the market, the plan and the plan's
		/// model, then creates a new MODL and a phantom PART that references it, and stores both
		/// ids on this suite. Any failed read or create throws, and the catch turns it into a false
		/// return. Objects created before the failure stay in the transaction; dropping them is
		/// left to the caller.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				MERC aMerc = new MERC();
				aMerc.ID_RGD = IDMERCAT_UID;
				if (!aMerc.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				PLAN aPlan = new PLAN();
				aPlan.ID_RGD = IDPIALIC_UID;
				if (!aPlan.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// The model comes from the plan's IDMODNUM_UID, not from this suite, because this
				// suite's own IDMODNUM_UID is only assigned further down.
				MODL aMODL = new MODL();
				aMODL.ID_RGD = aPlan.IDMODNUM_UID;
				if (!aMODL.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (NOME_TXG == null)
				{
					NOME_TXG = "Suite " + CODICE_TXC + " mercato " + aMerc.CODICE_TXC + " di " + aPlan.NOME_TXG;
				}

				// With a base model number "M1", market code "IT" and suite code "ABC", the result
				// is "M1-S-IT-ABC".
				string modelNumber = aMODL.MODLNUMB_TXC + "-S-" + aMerc.CODICE_TXC + "-" + CODICE_TXC;

				MODL aMODLNew = new MODL();
				aMODLNew.MODLNUMB_TXC = modelNumber;
				aMODLNew.NOME_TXG = NOME_TXG;
				if (aMODLNew.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// The PART points to the plan's base model through MODLNMID_TXC and IDMODNUM_UID,
				// and to the newly created model through REFMODID_TXC and IDMODREF_UID.
				// OnAfterDelete later finds it through IDMODREF_UID.
				PART aPartNumber = new PART();
				aPartNumber.MODLNMID_TXC = aMODL.MODLNUMB_TXC;
				aPartNumber.NOME_TXG = NOME_TXG;
				aPartNumber.ISPHANTO_SNG = true;
				aPartNumber.ISABSTRA_SNG = false;
				aPartNumber.ISCHECKE_SNG = false;
				aPartNumber.REFMODID_TXC = aMODLNew.MODLNUMB_TXC;

				aPartNumber.IDMODNUM_UID = aMODL.ID_RGD;
				// aMODLNew.ID_RGD is read only after its Create has returned Success.
				aPartNumber.IDMODREF_UID = aMODLNew.ID_RGD;

				if (aPartNumber.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// These two assignments replace whatever the caller supplied, so the saved suite
				// always points at the model and part made here.
				IDMODNUM_UID = aMODLNew.ID_RGD;
				IDPARTNU_UID = aPartNumber.ID_RGD;

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
		/// <summary>
		/// Runs after the suite row is deleted. PART rows whose IDMODREF_UID matches the suite's
		/// model are deleted first, then the model itself, so no part is left pointing at a removed
		/// model.
		/// </summary>
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				MODL aMODL = new MODL();
				aMODL.ID_RGD = this.IDMODNUM_UID;

				PART aPN = new PART();
				if (!aPN.Delete(theSqlTransaction, new ParentReference(aMODL, "IDMODREF_UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// The model delete result is returned directly. A false result here reaches the
				// caller without passing through the catch.
				return aMODL.Delete(theSqlTransaction, null, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
		/// <summary>
		/// Recomputes every derived price before the row is written, so the stored values always
		/// match the current discounts. The base hook runs only if the recomputation succeeds.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!AggiornaListino(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
		/// <summary>
		/// Runs after the row is saved, so the SUUP rows receive the prices that AggiornaListino
		/// computed in OnBeforeUpdate. theNeedReload is left unchanged.
		/// </summary>
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!AggiornaListinoUpgrade(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
		#endregion

		#region Internal Events
		/// <summary>
		/// Loads every SUUP row whose IDSUIT___UID points to this suite and overwrites its six
		/// suite-level price and discount columns with this suite's values. If there are no such
		/// rows, nothing happens and the method returns true.
		/// </summary>
		internal bool AggiornaListinoUpgrade(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{

				SUUP aSUUP = new SUUP();
				DataTable aTabSUUP = new DataTable();
				if (!aSUUP.Read(new BoundEntity.ParentReference(this, "IDSUIT___UID"), aTabSUUP, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				foreach (DataRow aRow in aTabSUUP.Rows)
				{
					SUUP aSuitesUpgrade = new SUUP();
					aSuitesUpgrade.LoadFromDataRow(aRow);
					// Only the suite-level values are copied. The per-Utenza and per-channel
					// prices stay as they are in each SUUP row.
					aSuitesUpgrade.VALOSUIT_IMP = VALOSUIT_IMP;
					aSuitesUpgrade.SCONSUIT_ALI = SCONSUIT_ALI;
					aSuitesUpgrade.PRSUILIS_IMP = PRSUILIS_IMP;
					aSuitesUpgrade.SCOSUIT2_ALI = SCOSUIT2_ALI;
					aSuitesUpgrade.PREZSUIT_IMP = PREZSUIT_IMP;
					aSuitesUpgrade.COSTSUIT_IMP = COSTSUIT_IMP;

					// The first failed update stops the loop. Rows updated before it have already
					// been written in the transaction.
					if (aSuitesUpgrade.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Rebuilds the full price cascade. Commercial value and cost come from LIC_GETSUITEVALORE.
		/// Two suite discounts then give the final suite price, each Utenza tier applies its own
		/// discount to that price, and each channel applies its discount to the tier price. Every
		/// discount is a percentage. Tiers and channels whose id is null are then forced to 0.
		/// </summary>
		internal bool AggiornaListino(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable aResultTab = null;
				List<SqlParameter> aCustomParams = new List<SqlParameter>();
				aCustomParams.Add(new SqlParameter("@ID_SUITE", this.ID_RGD));
				if (!SqlServerDriver.ReadCustomTable("LIC_GETSUITEVALORE", aCustomParams, theSqlTransaction, out aResultTab, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Takes only the first row. An empty result or a DBNull value makes the index or
				// the cast throw, which is caught and returned as false.
				this.VALOSUIT_IMP = (decimal)aResultTab.Rows[0][0];
				this.COSTSUIT_IMP = (decimal)aResultTab.Rows[0][1];

				// Example: VALOSUIT 1000 with SCONSUIT 10 gives PRSUILIS 900. SCOSUIT2 5 then
				// gives PREZSUIT 855. SCUTENZ1 20 gives PRUTENZ1 684, and SCUT1CN1 10 gives
				// PRUT1CN1 615.6.
				this.PRSUILIS_IMP = this.VALOSUIT_IMP - (this.SCONSUIT_ALI * VALOSUIT_IMP) / 100;
				this.PREZSUIT_IMP = this.PRSUILIS_IMP - ((this.SCOSUIT2_ALI * this.PRSUILIS_IMP) / 100);

				// Dividing by 100 or by 100.0m gives the same result here, because the operands
				// are already decimal.
				this.PRUTENZ1_IMP = this.PREZSUIT_IMP - (this.SCUTENZ1_ALI * this.PREZSUIT_IMP) / 100.0m;
				this.PRUT1CN1_IMP = this.PRUTENZ1_IMP - ((this.SCUT1CN1_ALI * this.PRUTENZ1_IMP) / 100);
				this.PRUT1CN2_IMP = this.PRUTENZ1_IMP - (this.SCUT1CN2_ALI * this.PRUTENZ1_IMP) / 100.0m;
				this.PRUT1CN3_IMP = this.PRUTENZ1_IMP - (this.SCUT1CN3_ALI * this.PRUTENZ1_IMP) / 100.0m;

				// Tier 2 starts again from PREZSUIT_IMP. It is not chained onto tier 1.
				this.PRUTENZ2_IMP = this.PREZSUIT_IMP - (this.SCUTENZ2_ALI * this.PREZSUIT_IMP) / 100.0m;
				this.PRUT2CN1_IMP = this.PRUTENZ2_IMP - (this.SCUT2CN1_ALI * this.PRUTENZ2_IMP) / 100.0m;
				this.PRUT2CN2_IMP = this.PRUTENZ2_IMP - (this.SCUT2CN2_ALI * this.PRUTENZ2_IMP) / 100.0m;
				this.PRUT2CN3_IMP = this.PRUTENZ2_IMP - (this.SCUT2CN3_ALI * this.PRUTENZ2_IMP) / 100.0m;

				this.PRUTENZ3_IMP = this.PREZSUIT_IMP - (this.SCUTENZ3_ALI * this.PREZSUIT_IMP) / 100.0m;
				this.PRUT3CN1_IMP = this.PRUTENZ3_IMP - (this.SCUT3CN1_ALI * this.PRUTENZ3_IMP) / 100.0m;
				this.PRUT3CN2_IMP = this.PRUTENZ3_IMP - (this.SCUT3CN2_ALI * this.PRUTENZ3_IMP) / 100.0m;
				this.PRUT3CN3_IMP = this.PRUTENZ3_IMP - (this.SCUT3CN3_ALI * this.PRUTENZ3_IMP) / 100.0m;

				// The zeroing runs after all the prices are computed, so it overrides them. The
				// discount percentages are also reset and saved, so filling in a tier or channel
				// later starts from a 0% discount.
				if (this.UTENZA1_UID == null)
				{
					this.SCUTENZ1_ALI = 0;
					this.PRUTENZ1_IMP = 0;
				}

				// Each channel combination is cleared when either its Utenza or its Canale id is
				// missing.
				if (this.UTENZA1_UID == null || this.CANALE1_UID == null)
				{
					this.SCUT1CN1_ALI = 0;
					this.PRUT1CN1_IMP = 0;
					this.CRUT1CN1_IMP = 0;
				}

				if (this.UTENZA1_UID == null || this.CANALE2_UID == null)
				{
					this.SCUT1CN2_ALI = 0;
					this.PRUT1CN2_IMP = 0;
					this.CRUT1CN2_IMP = 0;
				}

				if (this.UTENZA1_UID == null || this.CANALE3_UID == null)
				{
					this.SCUT1CN3_ALI = 0;
					this.PRUT1CN3_IMP = 0;
					this.CRUT1CN3_IMP = 0;
				}

				// The same clearing pattern as for tier 1, applied to tier 2.
				if (this.UTENZA2_UID == null)
				{
					this.SCUTENZ2_ALI = 0;
					this.PRUTENZ2_IMP = 0;
				}

				if (this.UTENZA2_UID == null || this.CANALE1_UID == null)
				{
					this.SCUT2CN1_ALI = 0;
					this.PRUT2CN1_IMP = 0;
					this.CRUT2CN1_IMP = 0;
				}

				if (this.UTENZA2_UID == null || this.CANALE2_UID == null)
				{
					this.SCUT2CN2_ALI = 0;
					this.PRUT2CN2_IMP = 0;
					this.CRUT2CN2_IMP = 0;
				}

				if (this.UTENZA2_UID == null || this.CANALE3_UID == null)
				{
					this.SCUT2CN3_ALI = 0;
					this.PRUT2CN3_IMP = 0;
					this.CRUT2CN3_IMP = 0;
				}

				// The same clearing pattern as for tier 1, applied to tier 3.
				if (this.UTENZA3_UID == null)
				{
					this.SCUTENZ3_ALI = 0;
					this.PRUTENZ3_IMP = 0;
				}

				if (this.UTENZA3_UID == null || this.CANALE1_UID == null)
				{
					this.SCUT3CN1_ALI = 0;
					this.PRUT3CN1_IMP = 0;
					this.CRUT3CN1_IMP = 0;
				}

				if (this.UTENZA3_UID == null || this.CANALE2_UID == null)
				{
					this.SCUT3CN2_ALI = 0;
					this.PRUT3CN2_IMP = 0;
					this.CRUT3CN2_IMP = 0;
				}

				if (this.UTENZA3_UID == null || this.CANALE3_UID == null)
				{
					this.SCUT3CN3_ALI = 0;
					this.PRUT3CN3_IMP = 0;
					this.CRUT3CN3_IMP = 0;
				}


				theErrorMessage = null;
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
		#endregion

		#region UI DropDowns
		/// <summary>
		/// Builds drop-down entries of market id to "CODICE - NOME" for this suite's plan. With no
		/// plan set it returns true and an empty list. theDefaultValue is always returned as null.
		/// These reads use no transaction.
		/// </summary>
		public bool UIGetListaMercati(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaMercati, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			theErrorMessage = null;
			theDefaultValue = null;
			theListaMercati = new List<KeyValuePair<object, string>>();

			try
			{
				PLAN aPianoLic = null;
				if (this.IDPIALIC_UID != null)
				{
					aPianoLic = new PLAN();
					aPianoLic.ID_RGD = this.IDPIALIC_UID;
					if(!aPianoLic.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}			

				if (aPianoLic != null)
				{
					DataTable aTab = new DataTable();
					List<SqlParameter> aCustomParams = new List<SqlParameter>();
					aCustomParams.Add(new SqlParameter("@ID_PIANO_LICENZA", aPianoLic.ID_RGD));
					// LIC_LISTMERCATISUITEAGG receives the plan id and returns rows that are
					// loaded as MERC records.
					if (!SqlServerDriver.ReadCustomTable("LIC_LISTMERCATISUITEAGG", aCustomParams, out aTab, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					bool mercatoDiAPage = false;
					foreach (DataRow aRow in aTab.Rows)
					{
						MERC aMerc = new MERC();
						aMerc.LoadFromDataRow(aRow);
						theListaMercati.Add(new KeyValuePair<object, string>(aMerc.ID_RGD, aMerc.CODICE_TXC + " - " + aMerc.NOME_TXG));

						// The ids are compared case-insensitively by lowering both sides, so
						// GUID-style text that differs only in letter case still counts as a
						// match.
						if (this.IDMERCAT_UID != null && this.IDMERCAT_UID.ToLower() == aMerc.ID_RGD.ToLower())
						{
							mercatoDiAPage = true;
						}
					}

					// If the suite's current market is not among the returned rows, it is read and
					// appended, so the value already selected still appears in the list.
					if (this.IDMERCAT_UID != null && !mercatoDiAPage)
					{
						MERC aMerc = new MERC();
						aMerc.ID_RGD = this.IDMERCAT_UID;
						if (!aMerc.Read(out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						theListaMercati.Add(new KeyValuePair<object, string>(aMerc.ID_RGD, aMerc.CODICE_TXC + " - " + aMerc.NOME_TXG));
					}
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theListaMercati = null;
				theDefaultValue = null;
				return false;
			}
		}
		#endregion

		#region BOM
		/// <summary>
		/// Resolves the suite's model id and part id to their number strings. Each lookup runs only
		/// when its id is set, so either output can be null while the method still returns true.
		/// </summary>
		public bool GetModelAndPartNumber(out string theModelNumber, out string thePartNumber, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theModelNumber = null;
				thePartNumber = null;

				if (this.IDMODNUM_UID != null)
				{
					MODL aMODL = new MODL();
					aMODL.ID_RGD = this.IDMODNUM_UID;
					if (!aMODL.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					theModelNumber = aMODL.MODLNUMB_TXC;
				}

				if (this.IDPARTNU_UID != null)
				{
					PART aPRT = new PART();
					aPRT.ID_RGD = this.IDPARTNU_UID;
					if (!aPRT.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					thePartNumber = aPRT.PARTNUMB_TXC;
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theModelNumber = null;
				thePartNumber = null;
				return false;
			}
		}
		#endregion
	}
}
