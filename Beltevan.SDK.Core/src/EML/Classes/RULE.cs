/*
 * Maps rows of the MDL_EML_RULE table onto a BoundEntity with a name, a creation date that
 * defaults to the database time, a type code, an OR/AND flag and the id of a parent LIST. Before
 * the base delete runs, the delete hook removes the dependent records that point to this one. The
 * type-selection hook supplies a fixed list of codes with their descriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	/// <summary>
	/// RULE
	/// </summary>
	[TableBinding("MDL_EML_RULE")]
	[ModelNumber("MSTMDL-PRJ-ERP-EML-RULE")]
	public class RULE : BoundEntity
	{
        
		/// <summary>
		/// Gets or sets the nome_ TXG.
		/// </summary>
		/// <value>The nome_ TXG.</value>
		[FieldBinding(@"NOME_____TXG", null, true, true, @"Nome")]
		[FieldRuleString(@"TXG", true)]
		[PartNumber("FN3366MD")]
        public string NOME_TXG;


		/// <summary>
		/// Gets or sets the regdata_ DTR.
		/// </summary>
		/// <value>The regdata_ DTR.</value>
		[FieldBinding(@"REGDATA__DTR", @"GETDATE()", false, false, @"Data Creazione Record")]
		[FieldRuleDate(@"DTR", true, 0)]
		[PartNumber("XN7366LD")]
        public DateTime? REGDATA_DTR;


		/// <summary>
		/// Gets or sets the tipo_ TXC.
		/// </summary>
		/// <value>The tipo_ TXC.</value>
		[FieldBinding(@"TIPO_____TXC", null, false, true, @"Tipo")]
		[FieldRuleString(0, 50, null, true)]
		[PartNumber("XN8366LD")]
        public string TIPO_TXC;


		/// <summary>
		/// Gets or sets the conorand_ SNG.
		/// </summary>
		/// <value>The conorand_ SNG.</value>
		[FieldBinding(@"CONORAND_SNG", null, true, true, @"Condizioni di OR o AND")]
		[FieldRuleBoolean(@"SNG", false)]
		[PartNumber("XN9366LD")]
        public bool CONORAND_SNG;


		/// <summary>
		/// Gets or sets the idlista___UID.
		/// </summary>
		/// <value>The idlista___UID.</value>
		[FieldBinding(@"IDLISTA__UID", null, false, false, @"Id Lista")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(LIST))]
		[PartNumber("YN0366LD")]
        public string IDLISTA_UID;

		#region Protected Methods

		/// <summary>
		/// Runs every step inside the caller's transaction. Four dependent entity types are deleted
		/// in a fixed order (CANA, CGRU, CRAP, CORG), each matched by its IDREGOLA_UID column
		/// against this record. Only then does the base delete logic run.
		/// </summary>
		protected override bool OnBeforeDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage) {
			try {
				CANA _theCana = new CANA();
				// A failed delete is rethrown as an exception, so the remaining child deletes and
				// the base call are skipped.
				if (!_theCana.Delete(theSqlTransaction, new ParentReference(this, "IDREGOLA_UID"), out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
				CGRU _theCgru = new CGRU();
				if (!_theCgru.Delete(theSqlTransaction, new ParentReference(this, "IDREGOLA_UID"), out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
				CRAP _theCrap = new CRAP();
				if (!_theCrap.Delete(theSqlTransaction, new ParentReference(this, "IDREGOLA_UID"), out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
				CORG _theCorg = new CORG();
				if (!_theCorg.Delete(theSqlTransaction, new ParentReference(this, "IDREGOLA_UID"), out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                
				// Reached only when all four child deletes have succeeded.
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			} catch (Exception ex) {
				// Children deleted before the failure stay deleted in theSqlTransaction, because
				// nothing here rolls them back.
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		#endregion

		#region GUI Field Events
        /// <summary>
        /// Builds a fixed list of four code/description pairs with no default value. theCustomData
        /// and theParentKeys are not read, so the list is the same on every call.
        /// </summary>
        public bool UIGetListaTipiRegola(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaTipiRegola, out Object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTipiRegola = new List<KeyValuePair<Object, String>>();
				theListaTipiRegola.Add(new KeyValuePair<Object, String>("RAPPORTO", "Rapporti professionali"));
                theListaTipiRegola.Add(new KeyValuePair<Object, String>("GRUPPO", "Gruppi di contatti"));

                theListaTipiRegola.Add(new KeyValuePair<Object, String>("ANAGRAFICA", "Anagrafica"));
                theListaTipiRegola.Add(new KeyValuePair<Object, String>("ORGANO", "Organi"));

				

				return true;
			}
			catch (Exception ex)
			{
				// On failure both the list and the default are set to null, so callers must check
				// the return value before using them.
				theErrorMessage = new ErrorMessage(ex);
				theListaTipiRegola = null;
				theDefaultValue = null;
				return false;
			}
		}
		#endregion
	}
}
