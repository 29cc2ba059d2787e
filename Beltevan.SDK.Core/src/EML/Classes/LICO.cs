/*
 * Links a contact to a list: each record pairs one UID bound to LIST as parent with one UID bound
 * to the contact class CONT.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Security.Principal;
using Taldaro.Logger.Core;
using D360V4.Core;
using System.Xml.Serialization;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	[TableBinding("MDL_EML_LICO")]
	[ModelNumber("MSTMDL-PRJ-ERP-EML-LICO")]
	public class LICO : BoundEntity
	{
	[FieldBinding("IDLISTA__UID", null, false, true, "Id Lista"), FieldRuleString("UID", true), ParentBinding(typeof(LIST)), PartNumber("SN1366SD")]
	public String IDLISTA_UID;
	[FieldBinding("IDCONTAT_UID", null, false, true, "Id Contatto"), FieldRuleString("UID", true), ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.CONT)), PartNumber("SN2366SD")]
	public String IDCONTAT_UID;
	}
	
}
