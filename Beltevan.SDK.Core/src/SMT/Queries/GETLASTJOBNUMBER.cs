/*
 * Defines a parameterless query class that its attributes register as a Query; its only behaviour
 * is overriding QueryText.
 */
namespace Beltevan.SDK.Core.Modules.SMT.Queries
{
 using Beltevan.SDK.Core.Platform.Data;
 using System.Xml.Serialization;


 [ModelNumber("TELNEREX-PRJ-ERP-SMT-QRY-GETLASTJOBNUMBER")]
 [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l'ultimo numero disponibile da assegnare ad un Job")]
 public class GETLASTJOBNUMBER : SqlQueryBase
 {
  public override string QueryText
  {
   get
   {
    // The getter returns the same fixed literal each time it is read.
    return @"U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBTWVNfU01UX0pPQlM=";
   }
  }
 }
}
