/*
 * Defines the file record that belongs to a software version (VERS) and keeps one linked part
 * record (PART) in step with it. Before a file is created, it reads its version and creates a
 * part, then stores that part's number and id on the file. After a file is deleted, it deletes the
 * linked part in the same transaction. The two list methods return fixed choice lists for type and
 * architecture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.PDM.Classes;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{		
	/// <summary>
	/// Software file modules programming interface
	/// </summary>
	[TableBinding("MDL_PSW_FILE",false,true,false)]
	[ModelNumber("MSTMDL-PRJ-ERP-PSW-FILE")]
	public class FILE:BoundEntity
	 {
		/// <summary>
		/// Parent version id; if it is null, OnBeforeCreate falls back to the owner entity's
		/// ID_RGD.
		/// </summary>
		[FieldBinding("IDVERS___UID",null,false,false,"Id Versione")]
		[FieldRuleString("UID",true)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.PSW.Classes.VERS))]
		[PartNumber("TN9366WD")]
		public string IDVERS_UID;
		
		/// <summary>
		/// Set by OnBeforeCreate to the id of the part it creates; OnAfterDelete deletes that part
		/// only when this is not null.
		/// </summary>
		[FieldBinding("IDPARTNM_UID",null,false,false,"Id Part Number")]
		[FieldRuleString("UID",false)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.PDM.Classes.PART))]		
		[PartNumber("XN8366WD")]
		public string IDPARTNM_UID;
						
		/// <summary>
		/// Copied from the part that OnBeforeCreate generates rather than typed in.
		/// </summary>
		[FieldBinding("PARTNUMB_TXC",null,false,false,"Part Number")]
		[FieldRuleString(0,50,null,true)]
		[PartNumber("UN0366WD")]
		public string PARTNUMB_TXC;

		[FieldBinding("PUBBLICO_SNG","0",true,true,"Disponibile per il download")]
		[FieldRuleBoolean("SNG")]
		[PartNumber("GN7356VD")]
		public bool PUBBLICO_SNG;

		[FieldBinding("TIPOLOGI_TXG",null,true,true,"Tipologia")]
		[FieldRuleString("TXG")]
		[PartNumber("AN0366HD")]
		public string TIPOLOGI_TXG;

		[FieldBinding("FILEID___FLG",null,true,true,"File")]
		[FieldRuleString("FLG",true)]
		[PartNumber("GN0356VD")]
		public string FILEID_FLG;

		[FieldBinding("UPGRCODE_TXG","",true,true,"Upgrade Code")]
		[FieldRuleString("TXG")]
		[PartNumber("MN4356VD")]
		public string UPGRCODE_TXG;

		[FieldBinding("ARCHITET_TXG",null,true,true,"Architettura")]
		[FieldRuleString("TXG",true)]
		[PartNumber("HN6356VD")]
		public string ARCHITET_TXG;

		/// <summary>
		/// Used in the generated part name: a title "Installer" with version name "2.1" gives "File
		/// Installer 2.1".
		/// </summary>
		[FieldBinding("TITOLO___TXG",null,true,true,"Titolo")]
		[FieldRuleString("TXG",true)]
		[PartNumber("ZN9366GD")]
		public string TITOLO_TXG;
		
		[FieldBinding("DESCRIZN_NOT","",true,true,"Descrizione")]
		[FieldRuleString("NOT")]
		[PartNumber("GN6356VD")]
		public string DESCRIZN_NOT;
		
		/// <summary>
		/// The three version numbers start at zero, and the rule allows whole values from 0 to
		/// 999999999999.
		/// </summary>
		[FieldBinding("VERMINOR_NMC",null,true,true,"Minor")]
		[FieldRuleNumeric(0, 999999999999, 0)]
		[PartNumber("GN3356VD")]
		public decimal VERMINOR_NMC = 0.000000m;

		[FieldBinding("VERRLEAS_NMC",null,true,true,"Release")]
		[FieldRuleNumeric(0, 999999999999, 0)]
		[PartNumber("GN4356VD")]
		public decimal VERRLEAS_NMC = 0.000000m;

		[FieldBinding("VERMAJOR_NMC",null,true,true,"Major")]
		[FieldRuleNumeric(0, 999999999999, 0)]
		[PartNumber("GN2356VD")]
		public decimal VERMAJOR_NMC = 0.000000m;

		/// <summary>
		/// Creates the linked part before this file is created, using the caller's transaction, and
		/// reports failure through false plus theErrorMessage.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{			
			try
			{
				VERS oVERS=new VERS();
				// When IDVERS_UID is null, the owner is cast to VERS; a null or non-VERS owner
				// throws and ends up in the catch.
				oVERS.ID_RGD=(IDVERS_UID!=null?IDVERS_UID:((VERS)OwnerEntity).ID_RGD);
				// A failed version read stops here, before any part is created.
				if (!oVERS.Read(theSqlTransaction,out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				PART oPART=new PART();
				// The part takes its model number and module id from the version, so it is filed
				// under the same model as the version.
				oPART.MODLNMID_TXC=oVERS.MODELNUM_TXC;
				oPART.NOME_TXG="File " + TITOLO_TXG + " " + oVERS.NOME_TXG;
				oPART.ISPHANTO_SNG=false;
				oPART.ISABSTRA_SNG=false;
				oPART.ISCHECKE_SNG=true;
				oPART.REFMODID_TXC=null;
				oPART.IDMODNUM_UID=oVERS.IDMODNUM_UID;
				if (oPART.Create(theSqlTransaction,out theErrorMessage)!=BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
				// The number and id come back from PART.Create and are kept on this record to link
				// it to the part.
				PARTNUMB_TXC=oPART.PARTNUMB_TXC;
				IDPARTNM_UID=oPART.ID_RGD;
				return true;
			}
			catch(Exception ex)
			{
				// Exceptions, including the ErrorMessageException thrown after a failed read or
				// create, become theErrorMessage and a false result.
				theErrorMessage=new ErrorMessage(ex);
				return false;
			}
		}

		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{			
			try
			{
				// Only a file linked to a part has anything to clean up.
				if (IDPARTNM_UID!=null)
				{
					PART oPART=new PART();
					oPART.ID_RGD=IDPARTNM_UID;
					if (!oPART.Read(theSqlTransaction,out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					// Returns the part's delete result directly, so base.OnAfterDelete runs only
					// on the path where there is no linked part.
					return oPART.Delete(theSqlTransaction,(BoundEntity.ParentReference)null,out theErrorMessage);
				}
				return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception ex)
			{
				theErrorMessage=new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Recupera la lista di scelta delle tipologie
		/// </summary>				
		public bool UIGetListaTipologie(object theCustomData,SortedList theParentKeys,out List<KeyValuePair<object,string>> theListaTipologie,out object theDefaultValue,out ErrorMessage theErrorMessage)
		{
			try
			{
				// theCustomData and theParentKeys are not read here, and no default choice is
				// offered.
				theErrorMessage=null;
				theDefaultValue=null;
				theListaTipologie=new List<KeyValuePair<object,string>>();				
				// Key and label are the same string, so the stored value is the text shown to the
				// user.
				theListaTipologie.Add(new KeyValuePair<object,string>("Setup","Setup"));					
				theListaTipologie.Add(new KeyValuePair<object,string>("Documentazione","Documentazione"));					
				theListaTipologie.Add(new KeyValuePair<object,string>("Driver","Driver"));					
				return true;
			}
			catch(Exception ex)
			{
				theErrorMessage=new ErrorMessage(ex);
				theListaTipologie=null;
				theDefaultValue=null;
				return false;
			}						
		}

		/// <summary>
		/// Recupera la lista di scelta delle architetture
		/// </summary>				
		public bool UIGetListaArchitetture(object theCustomData,SortedList theParentKeys,out List<KeyValuePair<object,string>> theListaArchitetture,out object theDefaultValue,out ErrorMessage theErrorMessage)
		{
			try
			{
				// The same fixed-list pattern as the type list; the parameters are ignored and the
				// default stays null.
				theErrorMessage=null;
				theDefaultValue=null;
				theListaArchitetture=new List<KeyValuePair<object,string>>();				
				theListaArchitetture.Add(new KeyValuePair<object,string>("x86/x64","x86/x64"));					
				theListaArchitetture.Add(new KeyValuePair<object,string>("x86","x86"));					
				theListaArchitetture.Add(new KeyValuePair<object,string>("x64","x64"));					
				return true;
			}
			catch(Exception ex)
			{
				theErrorMessage=new ErrorMessage(ex);
				theListaArchitetture=null;
				theDefaultValue=null;
				return false;
			}						
		}
	 }
}
