/*
 * Maps one row of SYS_WKF_NOTI onto a BoundEntity that holds mailing-model links, sender,
 * priority, recipient lookups and reminder settings for a notification. Each row hangs off either
 * a SENT or a TENT owner. OnBeforeCreate copies the owner's ID_RGD into the matching key before
 * the base insert runs. OnBeforeDelete first deletes the NDES rows that point back through
 * IDNOTI___UID, inside the same transaction, and only then runs the base delete. Two UI helpers
 * return the fixed option lists for TIPO_TXC and PRIORITA_NMC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Web;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using MA = Beltevan.SDK.Core.Modules.WKF.Classes;
using ME = Beltevan.SDK.Core.Modules.EML.Classes;
using MG = Beltevan.SDK.Core.Modules.SEG.Classes;
using MH = Beltevan.SDK.Core.Modules.CRM.Classes;
using MN = Beltevan.SDK.Core.Modules.PRI.Classes;
using MSEC = Beltevan.SDK.Core.Modules.SEC.Classes;
 
namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
   [TableBinding("SYS_WKF_NOTI", false, true, false)]
   [ModelNumber("MSTSYS-PRJ-ERP-WKF-NOTI")]
   public partial class NOTI : BoundEntity
   {
      /// <summary>
      /// Filled by OnBeforeCreate when the owning entity is a SENT; otherwise it keeps whatever
      /// value was assigned before the insert.
      /// </summary>
      [FieldBinding("IDSENT___UID", null, false, false, "Id Stato Entità")]
      [FieldRuleString("UID", false, null)]
      [ParentBinding(typeof(MA.SENT))]
      [PartNumber("TN1376ID")]
      public string IDSENT_UID;
 
      /// <summary>
      /// Filled by OnBeforeCreate when the owning entity is a TENT and not a SENT; otherwise it
      /// keeps its prior value.
      /// </summary>
      [FieldBinding("IDTENT___UID", null, false, false, "Id Transizione dello Stato Entità")]
      [FieldRuleString("UID", false, null)]
      [ParentBinding(typeof(MA.TENT))]
      [PartNumber("TN2376ID")]
      public string IDTENT_UID;
 
      [FieldBinding("IDMODL___UID", null, true, true, "Id Modello")]
      [FieldRuleString("UID", false, null)]
      [ParentBinding(typeof(ME.MODL))]
      [PartNumber("TN6376ID")]
      public string IDMODL_UID;
 
      [FieldBinding("IDSCTR___UID", null, true, true, "Id Finalità del Trattamento")]
      [FieldRuleString("UID", false, null)]
      [ParentBinding(typeof(MN.SCTR))]
      [PartNumber("VN6376ID")]
      public string IDSCTR_UID;
 
      /// <summary>
      /// Separate mailing model for the reminder, as its label states; the other reminder settings
      /// are SOLLORE_ING (hours) and SOLLNUM_ING (count).
      /// </summary>
      [FieldBinding("IDMODLS__UID", null, true, true, "Id Modello Mailing per il Sollecito")]
      [FieldRuleString("UID", false, null)]
      [ParentBinding(typeof(ME.MODL))]
      [PartNumber("IN4386YD")]
      public string IDMODLS_UID;
 
      [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
      [FieldRuleString("TXG", true, null)]
      [PartNumber("TN3376ID")]
      public string NOME_TXG;
 
      [FieldBinding("MITTENTE_EML", null, true, true, "Email Mittente")]
      [FieldRuleString("EML", false, null)]
      [PartNumber("TN4376ID")]
      public string MITTENTE_EML;
 
      /// <summary>
      /// Defaults to 3, which UIGetListaPriorita labels Alta, so a new notification starts at the
      /// highest of the three listed priorities unless it is set otherwise.
      /// </summary>
      [FieldBinding("PRIORITA_NMC", null, true, true, "Priorità")]
      [FieldRuleNumeric(1, 3, 0, 3)]
      [PartNumber("TN5376ID")]
      public decimal PRIORITA_NMC = 3;
 
      /// <summary>
      /// This field, FPTRRUOL_TXG and FPTRSQL_TXX hold three separate ways, by their labels, of
      /// finding the FPTR: class field names, roles, or an SQL query.
      /// </summary>
      [FieldBinding("FPTRCAMP_TXG", null, true, true, "Individuazione FPTR attraverso elenco dei Nomi dei Campi della Classe")]
      [FieldRuleString("TXG", false, null)]
      [PartNumber("TN7376ID")]
      public string FPTRCAMP_TXG;
 
      [FieldBinding("FPTRRUOL_TXG", null, true, true, "Individuazione FPTR attraverso elenco dei Ruoli")]
      [FieldRuleString("TXG", false, null)]
      [PartNumber("TN8376ID")]
      public string FPTRRUOL_TXG;
 
      [FieldBinding("FPTRSQL__TXX", null, true, true, "Individuazione FPTR attraverso una Query SQL")]
      [FieldRuleString("TXX", false, null)]
      [PartNumber("TN9376ID")]
      public string FPTRSQL_TXX;
 
      [FieldBinding("SOLLORE__ING", null, true, true, "Ore per il Sollecito")]
      [FieldRuleNumeric("ING", 0d)]
      [PartNumber("IN2386YD")]
      public long SOLLORE_ING;
 
      [FieldBinding("SOLLNUM__ING", null, true, true, "Numero di Solleciti")]
      [FieldRuleNumeric("ING", 0d)]
      [PartNumber("IN3386YD")]
      public long SOLLNUM_ING;
 
      [FieldBinding("FIELDSQL_SQL", null, true, true, "Individuazioni dei Campi per la Notifica tramite Query SQL")]
      [FieldRuleString("SQL", false, null)]
      [PartNumber("KN0386ZD")]
      public string FIELDSQL_SQL;
 
      /// <summary>
      /// One-character notification type whose choices are the A and T keys returned by
      /// UIGetListaTipoNotifica.
      /// </summary>
      [FieldBinding("TIPO_____TXC", null, false, true, "Tipo di Notifica")]
      [FieldRuleString(1, 1, null, true, null)]
      [PartNumber("KN1386ZD")]
      public string TIPO_TXC;
 
      [FieldBinding("MODELSQL_SQL", null, true, true, "Query SQL per individuazione Modello Mailing")]
      [FieldRuleString("SQL", false, null)]
      [PartNumber("DN2396DD")]
      public string MODELSQL_SQL;
 
      /// <summary>
      /// Costruttore di default
      /// </summary>
      public NOTI() : base()
      {
      }
 
#region Metodi di Binding
 
      /// <summary>
      /// Operazioni da svolgere nel momento prima dell'inserimento di un nuovo elemento
      /// </summary>
      protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
      {
         try
         {
            // Only one key is set. A SENT owner takes the first branch, and the TENT branch is
            // reached only when the owner is not a SENT. With a null owner, or one of any other
            // type, both keys are left as they were.
            if ((OwnerEntity != null) && (OwnerEntity is SENT))
            {
               this.IDSENT_UID = ((SENT) this.OwnerEntity).ID_RGD;
            }
            else if ((OwnerEntity != null) && (OwnerEntity is TENT))
            {
               this.IDTENT_UID = ((TENT) this.OwnerEntity).ID_RGD;
            }
            // The base hook runs after the key is copied, and its return value and error are
            // passed back unchanged.
            return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
         }
         catch (Exception exc)
         {
            // Any exception, including one thrown from the base call, is turned into an
            // ErrorMessage and a false result, so callers see failures only through the return
            // value.
            theErrorMessage = new ErrorMessage(exc);
            return false;
         }
      }
 
      /// <summary>
      /// Operazioni da svolgere nel momento prima della cancellazione di un elemento
      /// </summary>
      protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
      {
         try
         {
            // The child NDES rows referencing this record through IDNOTI___UID are deleted first,
            // on the same transaction. If that delete fails, the rethrow below skips the base
            // delete and the failure comes back through the catch.
            NDES myNDES = new NDES(); 
            if (!myNDES.Delete(theSqlTransaction, new ParentReference(this, "IDNOTI___UID"), out theErrorMessage))
            {
               throw new ErrorMessageException(theErrorMessage);
            }
            return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
         }
         catch (Exception exc)
         {
            theErrorMessage = new ErrorMessage(exc);
            return false;
         }
      }
 
#endregion
 
#region Metodi custom browse
 
      /// <summary>
      /// Restituisce la list per la selezione del Tipo di notifica
      /// </summary>
      public bool UIGetListaTipoNotifica(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipoNotifica, out object theDefaultValue, out ErrorMessage theErrorMessage)
      {
         try
         {
            // Both out values besides the list are set first so that every path assigns them.
            theErrorMessage = null;
            theDefaultValue = null;
            // The keys are strings so they match the one-character TIPO_TXC values directly.
            theListaTipoNotifica = new List<KeyValuePair<object, string>>();
            theListaTipoNotifica.Add(new KeyValuePair<object, string>("A", "Aggiornamento"));
            theListaTipoNotifica.Add(new KeyValuePair<object, string>("T", "Transizione"));
            return true;
         }
         catch (Exception exc)
         {
            theErrorMessage = new ErrorMessage(exc);
            theListaTipoNotifica = null;
            theDefaultValue = null;
            return false;
         }
      }
 
      /// <summary>
      /// Restituisce la list per la selezione della Priorità
      /// </summary>
      public bool UIGetListaPriorita(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaPriorita, out object theDefaultValue, out ErrorMessage theErrorMessage)
      {
         try
         {
            // theCustomData and theParentKeys are ignored, and no default is proposed.
            theErrorMessage = null;
            theDefaultValue = null;
            theListaPriorita = new List<KeyValuePair<object, string>>();
            // The keys are cast to decimal so they have the same type as PRIORITA_NMC. A boxed int
            // 3 is not Equals to a boxed decimal 3, so int keys would never match the stored
            // value.
            theListaPriorita.Add(new KeyValuePair<object, string>((decimal) 1, "Bassa"));
            theListaPriorita.Add(new KeyValuePair<object, string>((decimal) 2, "Media"));
            theListaPriorita.Add(new KeyValuePair<object, string>((decimal) 3, "Alta"));
            return true;
         }
         catch (Exception exc)
         {
            // Same failure convention as the other list helpers: nulled outputs, a wrapped
            // ErrorMessage and false.
            theErrorMessage = new ErrorMessage(exc);
            theListaPriorita = null;
            theDefaultValue = null;
            return false;
         }
      }
 
#endregion
   }
}
