using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
   /// <summary>
   /// Classe FARR
   /// Associazione delle regole ai ruoli
   /// Tabella SQL: MDL_CMS_FARR
   /// </summary>
   [TableBinding("MDL_CMS_FARR")]
   [ModelNumber("MSTMDL-PRJ-ERP-CMS-FARR")]
   public class FARR : BoundEntity
   {
      /// <summary>
      /// Uniquid tecnica per la Regola
      /// </summary>
      [FieldBinding("IDFARU___UID", null, false, false, "Id Firewall API Rules")]
      [FieldRuleString("UID")]
      [ParentBinding(typeof(FARU))]
      [PartNumber("VN1396AD")]
      public string IDFARU_UID;

      /// <summary>
      /// Uniquid tecnica per la Ruolo
      /// </summary>
      [FieldBinding("IDRUOLO__UID", null, true, true, "Id Ruolo CMS")]
      [FieldRuleString("UID")]
      [ParentBinding(typeof(RUOL))]
      [PartNumber("VN2396AD")]
      public string IDRUOLO_UID;
   }
}
