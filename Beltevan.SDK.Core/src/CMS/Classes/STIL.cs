using System.Data.SqlClient;
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS.Queries;
using Beltevan.SDK.Core.Modules.CMS.Classes;
		
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	/// <summary>
	/// Istanza rappresentativa dell'entit MDL_CMS_STIL
	/// </summary>
	[TableBinding("MDL_CMS_STIL", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-STIL")]
	public class STIL:BoundEntity 
	{
		/// <summary>
		/// Corrisponde al campo IDTEMPL_UID, di tipo char, della tabella MDL_CMS_STIL<br/>
		/// Id Template
		/// </summary>
		[FieldBinding("IDTEMPL__UID", null, false, false,"Id Template")]
		[FieldRuleString("UID",true,null)]
		[ParentBinding(typeof(TEMP))]
		[PartNumber("GN7376ED")]
		public string IDTEMPL_UID;
		/// <summary>
		/// Corrisponde al campo NOME_____TXG, di tipo varchar, della tabella MDL_CMS_STIL<br/>
		/// Nome
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true,"Nome")]
		[FieldRuleString("TXG",true,null)]
		[PartNumber("GN8376ED")]
		public string NOME_TXG;
		/// <summary>
		/// Corrisponde al campo CLASSE___TXG, di tipo varchar, della tabella MDL_CMS_STIL<br/>
		/// Classe
		/// </summary>
		[FieldBinding("CLASSE___TXG", null, true, true,"Classe")]
		[FieldRuleString("TXG",true,null)]
		[PartNumber("HN0376ED")]
		public string CLASSE_TXG;
		/// <summary>
		/// Corrisponde al campo TAG______TXC, di tipo char, della tabella MDL_CMS_STIL<br/>
		/// Tag
		/// </summary>
		[FieldBinding("TAG______TXC", null, true, true,"Tag")]
		[FieldRuleString(0,50,null,true,null)]
		[PartNumber("GN9376ED")]
		public string TAG_TXC;
		
		/// <summary>
		/// Copies this style into the template theIdTemplate within the caller's transaction.
		/// Inside the same template the name gets a prefix so the copy can be told apart, e.g.
		/// "Titolo" becomes "Copia di Titolo". In another template the name is kept as is. Any
		/// result other than Created returns false with the error.
		/// </summary>
		public bool CopiaStileTemplate(SqlTransaction theSqlTransaction, bool theSameTemplate, string theIdTemplate, out ErrorMessage theErrorMessage)
		{
			try
			{
				STIL theNewStile=new STIL();
				// Cleared so the copy never carries this record's id.
				theNewStile.ID_RGD=null;
				theNewStile.IDTEMPL_UID=theIdTemplate;
				if(theSameTemplate)
				{
					theNewStile.NOME_TXG="Copia di "+NOME_TXG;
				}
				else
				{
					theNewStile.NOME_TXG=NOME_TXG;
				}
				theNewStile.TAG_TXC=TAG_TXC;
				theNewStile.CLASSE_TXG=CLASSE_TXG;
				if(theNewStile.Create(theSqlTransaction,out theErrorMessage)!=BoundEntity.CreateResult.Success)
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
	}
}
