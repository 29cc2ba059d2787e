/*
 * Represents one row of MDL_CMS_AREA, an entry of a MENU that links to a PAGN page, to a free URL
 * or to "#", and keeps that menu consistent as areas change. Before a create or an update, an
 * empty page id is turned into null, and a zero position becomes the menu's last position plus 10.
 * After a create or a delete, the parent menu is read again and passed to MENU.SetRamoFogliaMenu
 * in the same transaction. GetHTML renders the area as a list item with a link, CopiaArea clones
 * it into another menu, and UIGetListaPagineSito lists the pages of the menu's site. Every method
 * reports failure as an ErrorMessage and a false return instead of throwing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS.Queries;
using Beltevan.SDK.Core.Modules.CMS.Classes;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	/// <summary>
	/// Istanza rappresentativa dell'entit MDL_CMS_AREA
	/// </summary>
	[TableBinding("MDL_CMS_AREA", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-AREA")]
	public class AREA:BoundEntity 
	{
		/// <summary>
		/// Corrisponde al campo IDPAGINA_UID, di tipo char, della tabella MDL_CMS_AREA<br/>
		/// Id Pagina
		/// </summary>
		[FieldBinding("IDPAGINA_UID", null, true ,true,"Id Pagina")]
		[FieldRuleString("UID",false,null)]
		[ParentBinding(typeof(PAGN))]
		[PartNumber("EN4366JD")]
		public string IDPAGINA_UID;
		/// <summary>
		/// Corrisponde al campo IDMENU___UID, di tipo char, della tabella MDL_CMS_AREA<br/>
		/// Id Menu
		/// </summary>
		[FieldBinding("IDMENU___UID", null, false, false,"Id Menu")]
		[FieldRuleString("UID",true,null)]
		[ParentBinding(typeof(MENU))]
		[PartNumber("DN3356WD")]
		public string IDMENU_UID;
		/// <summary>
		/// Corrisponde al campo CLASHTML_TXG, di tipo varchar, della tabella MDL_CMS_AREA<br/>
		/// Classe HTML
		/// </summary>
		[FieldBinding("CLASHTML_TXG", null, true ,true,"Classe HTML")]
		[FieldRuleString("TXG",false,null)]
		[PartNumber("NN6366JD")]
		public string CLASHTML_TXG;
		/// <summary>
		/// Corrisponde al campo URL______TXG, di tipo varchar, della tabella MDL_CMS_AREA<br/>
		/// URL
		/// </summary>
		[FieldBinding("URL______TXG", null, true ,true,"URL")]
		[FieldRuleString("TXG",false,null)]
		[PartNumber("RN8366JD")]
		public string URL_TXG;
		/// <summary>
		/// Corrisponde al campo NOME_____TXG, di tipo varchar, della tabella MDL_CMS_AREA<br/>
		/// Nome
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true,"Nome")]
		[FieldRuleString("TXG",true,null)]
		[PartNumber("DN1356WD")]
		public string NOME_TXG;
		/// <summary>
		/// Corrisponde al campo REGDATA__DTR, di tipo datetime, della tabella MDL_CMS_AREA<br/>
		/// Data Creazione Record
		/// </summary>
		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false,"Data Creazione Record")]
		[FieldRuleDate("DTR",true,0)]
		[PartNumber("DN0356WD")]
		public DateTime? REGDATA_DTR;
		/// <summary>
		/// Corrisponde al campo HTML_____TXX, di tipo varchar, della tabella MDL_CMS_AREA<br/>
		/// Testo HTML
		/// </summary>
		[FieldBinding("HTML_____TXX", null, true ,true,"Testo HTML")]
		[FieldRuleString("TXX",false,null)]
		[PartNumber("DN8366JD")]
		public string HTML_TXX;
		/// <summary>
		/// Corrisponde al campo APRINEWP_SNG, di tipo bit, della tabella MDL_CMS_AREA<br/>
		/// Apri nuova Pagina
		/// </summary>
		[FieldBinding("APRINEWP_SNG", null, true ,true,"Apri nuova Pagina")]
		[FieldRuleBoolean("SNG",false)]
		[PartNumber("RN7366JD")]
		public bool APRINEWP_SNG;
		/// <summary>
		/// Corrisponde al campo IDHTML___TXG, di tipo varchar, della tabella MDL_CMS_AREA<br/>
		/// Id HTML
		/// </summary>
		[FieldBinding("IDHTML___TXG", null, true ,true,"Id HTML")]
		[FieldRuleString("TXG",false,null)]
		[PartNumber("NN5366JD")]
		public string IDHTML_TXG;
		/// <summary>
		/// Corrisponde al campo CSS______TXX, di tipo varchar, della tabella MDL_CMS_AREA<br/>
		/// Testo CSS
		/// </summary>
		[FieldBinding("CSS______TXX", null, true ,true,"Testo CSS")]
		[FieldRuleString("TXX",false,null)]
		[PartNumber("DN9366JD")]
		public string CSS_TXX;
		/// <summary>
		/// Corrisponde al campo POSIZION_ING, di tipo bigint, della tabella MDL_CMS_AREA<br/>
		/// Posizione
		/// </summary>
		[FieldBinding("POSIZION_ING", null, true ,true,"Posizione")]
		[FieldRuleNumeric("ING",0d)]
		[PartNumber("DN2356WD")]
		public long POSIZION_ING;
		

		/// <summary>
		/// Reads the parent menu first, so an IDMENU_UID that does not resolve makes the create
		/// fail before any value is adjusted or the base hook runs.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction,out ErrorMessage theErrorMessage)
		{
			try
			{
				MENU theMenu=new MENU();
				theMenu.ID_RGD=IDMENU_UID;
				if(!theMenu.Read(theSqlTransaction,out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// An empty page id becomes null, so GetHTML takes the URL or "#" branch instead of
				// reading a page with an empty id.
				if(IDPAGINA_UID=="")
				{
					IDPAGINA_UID=null;
				}
				
				// Zero means no position was chosen: the area is placed 10 after the highest
				// position GETAREEULTPOS returns for this menu, e.g. a last position of 30 gives
				// 40.
				if(POSIZION_ING==0)
				{
					DataTable theDataTable=null;
					GETAREEULTPOS queryGetAreeUltPos=new GETAREEULTPOS();
					queryGetAreeUltPos.INPUT_ID_MENU.Value=IDMENU_UID;
					if(!SqlServerDriver.ReadCustomTable(queryGetAreeUltPos,theSqlTransaction,out theDataTable,out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				
					// Uses only the first row, through its string form; an empty result table or
					// an empty value throws here, and the catch below turns that into a false
					// return.
					int ultimaPos=Convert.ToInt32(theDataTable.Rows[0]["UltimaPosizione"].ToString());
					POSIZION_ING=(ultimaPos+10);
				}
				
				// The base hook runs only after the page id and position have been adjusted, so it
				// sees the final values.
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception theException)
			{
				// Every failure above, including the ErrorMessageException thrown after a failed
				// call, reaches the caller only as this ErrorMessage and false.
				theErrorMessage=new ErrorMessage(theException);
				return false;
			}
		}
		
		/// <summary>
		/// Once the row exists, re-reads the parent menu inside the same transaction and passes it
		/// to MENU.SetRamoFogliaMenu; it returns true directly and leaves theNeedReload as it was
		/// given.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				MENU theMenu=new MENU();
				theMenu.ID_RGD=IDMENU_UID;
				if(!theMenu.Read(theSqlTransaction,out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if(!MENU.SetRamoFogliaMenu(theMenu,theSqlTransaction,out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				return true;
			}
			catch(Exception theException)
			{
				theErrorMessage=new ErrorMessage(theException);
				return false;
			}
		}		

		/// <summary>
		/// Applies the same page id and zero-position rules as before a create, but without reading
		/// the menu first; an area whose position is set back to 0 is moved to the menu's last
		/// position plus 10.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if(IDPAGINA_UID=="")
				{
					IDPAGINA_UID=null;
				}
				if(POSIZION_ING==0)
				{
					DataTable theDataTable=null;
					GETAREEULTPOS queryGetAreeUltPos=new GETAREEULTPOS();
					queryGetAreeUltPos.INPUT_ID_MENU.Value=IDMENU_UID;
					if(!SqlServerDriver.ReadCustomTable(queryGetAreeUltPos,theSqlTransaction,out theDataTable,out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				
					int ultimaPos=Convert.ToInt32(theDataTable.Rows[0]["UltimaPosizione"].ToString());
					POSIZION_ING=(ultimaPos+10);
				}
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception theException)
			{
				theErrorMessage=new ErrorMessage(theException);
				return false;
			}
		}
		
		/// <summary>
		/// The instance still holds IDMENU_UID after the row is gone, so the menu it belonged to
		/// can be read and passed to MENU.SetRamoFogliaMenu before the base hook runs.
		/// </summary>
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				MENU theMenu=new MENU();
				theMenu.ID_RGD=IDMENU_UID;
				if(!theMenu.Read(theSqlTransaction,out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if(!MENU.SetRamoFogliaMenu(theMenu,theSqlTransaction,out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception theException)
			{
				theErrorMessage=new ErrorMessage(theException);
				return false;
			}
		}
		
		/// <summary>
		/// Builds the markup by concatenation, in order: an optional &lt;style&gt; block, an
		/// &lt;li&gt; with an optional id and class, and an &lt;a&gt; with its href and optional
		/// target. The body comes from HTML_TXX, or from NOME_TXG when that is empty, and the
		/// closing tags end it.
		/// </summary>
		public bool GetHTML(out string theDivAREA, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage=null;
				
				theDivAREA="";
				
				if(CSS_TXX!=null && CSS_TXX!="")
				{
					theDivAREA+="<style>";
					theDivAREA+=Environment.NewLine;
					// The split treats '\r' and '\n' as separate separators and drops empty
					// entries, so blank lines disappear; "a{}\r\n\r\nb{}" gives two rows, each
					// indented by two spaces.
					string[] theParsedCSS=CSS_TXX.Split("\r\n".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
					foreach(string theRow in theParsedCSS)
					{
						theDivAREA+="  "+theRow;
						theDivAREA+=Environment.NewLine;
					}
					theDivAREA+="</style>";
					theDivAREA+=Environment.NewLine;
				}
				theDivAREA+="<li";
				if(IDHTML_TXG!=null && IDHTML_TXG!="")
				{
					theDivAREA+=" id=\""+IDHTML_TXG+"\"";
				}
				if(CLASHTML_TXG!=null && CLASHTML_TXG!="")
				{
					theDivAREA+=" class=\""+CLASHTML_TXG+"\"";
				}
				theDivAREA+=">";
				// A page link wins over URL_TXG even when both are set; the page is read with the
				// overload that takes no transaction, and a failed read returns false with
				// theDivAREA holding only the part built so far.
				if(IDPAGINA_UID!=null)
				{
					PAGN thePagina=new PAGN();
					thePagina.ID_RGD=IDPAGINA_UID;
					if(!thePagina.Read(out theErrorMessage))
					{
						return false;
					}
					
					theDivAREA+="<a href=\""+thePagina.GetFullPath()+"\"";
				}
				else if(URL_TXG!=null && URL_TXG!="")
				{
					theDivAREA+="<a href=\""+URL_TXG+"\"";
				}
				else
				{
					theDivAREA+="<a href=\"#\"";
				}
				if(APRINEWP_SNG)
				{
					theDivAREA+=" target=\"_blank\"";
				}
				theDivAREA+=">";
				theDivAREA+=Environment.NewLine;
				theDivAREA+=Environment.NewLine;

				// Each non-empty HTML line is indented by four spaces; the NOME_TXG fallback is
				// written without a trailing newline, directly before "</a></li>".
				if(HTML_TXX!=null && HTML_TXX!="")
				{
					string[] theParsedHTML=HTML_TXX.Split("\r\n".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
					foreach(string theRow in theParsedHTML)
					{
						theDivAREA+="    "+theRow;
						theDivAREA+=Environment.NewLine;
					}
				}
				else
				{
					theDivAREA+="    "+NOME_TXG;
				}
				theDivAREA+="</a></li>";
				theDivAREA+=Environment.NewLine;
				
				return true;
			}
			catch(Exception theException)
			{
				theErrorMessage=new ErrorMessage(theException);
				theDivAREA=null;
				return false;
			}
		}
		
		/// <summary>
		/// Creates a copy of this area under theIdMenu. ID_RGD and REGDATA_DTR are left null, so
		/// the identity and the creation date are not taken from the source. A zero position is
		/// recomputed for the target menu by OnBeforeCreate, while any other value is kept as it
		/// is.
		/// </summary>
		public bool CopiaArea(SqlTransaction theSqlTransaction,  string theIdMenu, out ErrorMessage theErrorMessage)
		{
			try
			{
				AREA theArea=new AREA();
				theArea.ID_RGD=null;
				theArea.IDMENU_UID=theIdMenu;
				theArea.IDPAGINA_UID=IDPAGINA_UID;
				theArea.REGDATA_DTR=null;
				theArea.NOME_TXG="Copia di "+NOME_TXG;
				theArea.POSIZION_ING=POSIZION_ING;
				theArea.HTML_TXX=HTML_TXX;
				theArea.CSS_TXX=CSS_TXX;
				theArea.IDHTML_TXG=IDHTML_TXG;
				theArea.CLASHTML_TXG=CLASHTML_TXG;
				theArea.APRINEWP_SNG=APRINEWP_SNG;
				theArea.URL_TXG=URL_TXG;
				// Any result other than CreateResult.Success is turned into an exception, so the
				// catch reports it as false with its ErrorMessage.
				if(theArea.Create(theSqlTransaction,out theErrorMessage)!=BoundEntity.CreateResult.Success)
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				return true;
			}
			catch(Exception theException)
			{
				theErrorMessage=new ErrorMessage(theException);
				return false;
			}
		}
		
		/// <summary>
		/// Reaches the site id through three reads: the menu's IDSEZION_UID gives the SEZN, its
		/// IDTEMPL_UID gives the TEMP, and its IDSITWEB_UID is passed to LISTPAGINESITO.
		/// theDefaultValue stays null on every path.
		/// </summary>
		public bool UIGetListaPagineSito(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaPagineSito,out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage=null;
				theDefaultValue=null;
				
				theListaPagineSito=new List<KeyValuePair<object, string>>();
			
				MENU theMenu=new MENU();
				theMenu.ID_RGD=IDMENU_UID;
				if(!theMenu.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				SEZN theSezioneCMS=new SEZN();
				theSezioneCMS.ID_RGD=theMenu.IDSEZION_UID;
				if(!theSezioneCMS.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				TEMP theTemplate=new TEMP();
				theTemplate.ID_RGD=theSezioneCMS.IDTEMPL_UID;
				if(!theTemplate.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				DataTable theDataTable=null;
				LISTPAGINESITO listPagineSito=new LISTPAGINESITO();
				listPagineSito.INPUT_ID_SITO.Value=theTemplate.IDSITWEB_UID;
				if(!SqlServerDriver.ReadCustomTable(listPagineSito,out theDataTable,out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				foreach(DataRow theDataRow in theDataTable.Rows)
				{
					string theIdPagina=theDataRow["ID_______RGD"].ToString();
					string theNomePagina=theDataRow["NOME_____TXG"].ToString();
					string thePercorsoPagina=theDataRow["PERCORSO_TXX"].ToString();
					// The root path "/" gets no extra separator: "/" and "Home" give "/Home",
					// while "/news" and "Art" give "/news/Art"; each key is the page id as a
					// string.
					if(thePercorsoPagina!="/")
					{
						thePercorsoPagina+="/";
					}
					theListaPagineSito.Add(new KeyValuePair<object,string>(theIdPagina,thePercorsoPagina+theNomePagina));
				}
				
				return true;
			}
			catch(Exception theException)
			{
				// On failure the list and the default value are both null, so callers must check
				// the return value before using them.
				theErrorMessage=new ErrorMessage(theException);
				theListaPagineSito=null;
				theDefaultValue=null;
				return false;
			}
		}
	}
}
