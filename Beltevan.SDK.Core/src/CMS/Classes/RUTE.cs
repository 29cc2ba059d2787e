/*
 * Represents one row of MDL_CMS_RUTE, which links a RUOL role to a TEMP template. UIGetListaRuoli
 * builds the role choices for that template from LISTRUOLITEMPLATE. A currently assigned role that
 * the query does not return is read on its own and appended to the list. Failures are reported as
 * an ErrorMessage and a false return.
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
	/// Istanza rappresentativa dell'entit MDL_CMS_RUTE
	/// </summary>
	[TableBinding("MDL_CMS_RUTE", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-RUTE")]
	public class RUTE:BoundEntity 
	{
		/// <summary>
		/// Corrisponde al campo IDTEMPL_UID, di tipo char, della tabella MDL_CMS_RUTE<br/>
		/// Id Template
		/// </summary>
		[FieldBinding("IDTEMPL__UID", null, false, false,"Id Template")]
		[FieldRuleString("UID",true,null)]
		[ParentBinding(typeof(TEMP))]
		[PartNumber("UN9366UD")]
		public string IDTEMPL_UID;
		/// <summary>
		/// Corrisponde al campo IDRUOLO__UID, di tipo varchar, della tabella MDL_CMS_RUTE<br/>
		/// Id Ruolo
		/// </summary>
		[FieldBinding("IDRUOLO__UID", null, false, true,"Id Ruolo")]
		[FieldRuleString("UID",true,null)]
		[ParentBinding(typeof(RUOL))]
		[PartNumber("VN0366UD")]
		public string IDRUOLO_UID;

		/// <summary>
		/// With no template id set, no query runs and an empty list is returned with true.
		/// </summary>
		public bool UIGetListaRuoli(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaRuoli,out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage=null;
				theDefaultValue=null;
				
				theListaRuoli=new List<KeyValuePair<object, string>>();
			
				TEMP theTemplate=null;
				if(IDTEMPL_UID!=null)
				{
					theTemplate=new TEMP();
					theTemplate.ID_RGD=IDTEMPL_UID;
					if(!theTemplate.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
			
				if(theTemplate!=null)
				{
					DataTable theDataTable=null;
					LISTRUOLITEMPLATE theListRuoliTemplate=new LISTRUOLITEMPLATE();
					theListRuoliTemplate.INPUT_ID_TEMPLATE.Value=theTemplate.ID_RGD;
					if(!SqlServerDriver.ReadCustomTable(theListRuoliTemplate,out theDataTable,out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				
					bool aggiunto=false;
					foreach(DataRow theDataRow in theDataTable.Rows)
					{
						RUOL theRuolo=new RUOL();
						theRuolo.LoadFromDataRow(theDataRow);
				
						theListaRuoli.Add(new KeyValuePair<object,string>(theRuolo.ID_RGD,theRuolo.NOME_TXG));
				
						// The ids are compared after ToLower, so ids that differ only in letter
						// case still count as the assigned role.
						if(IDRUOLO_UID!=null && IDRUOLO_UID.ToLower()==theRuolo.ID_RGD.ToLower())
							aggiunto=true;
					}
				
					// An assigned role missing from the template's list is added last; template
					// roles A and B with assigned role C give A, B, C, so the current value stays
					// selectable.
					if(IDRUOLO_UID!=null && !aggiunto)
					{
						RUOL theRuolo=new RUOL();
						theRuolo.ID_RGD=IDRUOLO_UID;
						if(!theRuolo.Read(out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						theListaRuoli.Add(new KeyValuePair<object,string>(theRuolo.ID_RGD,theRuolo.NOME_TXG));
					}
				}
			
				return true;
			}
			catch(Exception theException)
			{
				theErrorMessage=new ErrorMessage(theException);
				theListaRuoli=null;
				theDefaultValue=null;
				return false;
			}
		}
	}
}
