/*
 * Maps rows of table MDL_CMS_FARU, the rules that grant or block API calls by path, site and
 * caller. All rules are held in a static list shared by every instance, reloaded when more than
 * five minutes old, sorted by POSIZION_ING and extended with the comma-joined site and role ids
 * read from the linked FASI and FARR rows. ApplyRuleToRequest walks that list in order and lets
 * the first enabled rule matching site, path and user decide; when none matches, the call is
 * denied. Deleting a rule first removes its FASI site links in the same transaction.
 */
using System;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;
using Taldaro.Logger.Core;
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
   /// <summary>
   /// Classe FARU
   /// Regole del Firewall API
   /// Tabella SQL: MDL_CMS_FARU
   /// </summary>
   [TableBinding("MDL_CMS_FARU")]
   [ModelNumber("MSTMDL-PRJ-ERP-CMS-FARU")]
   public class FARU : BoundEntity
   {
      /// <summary>
      /// Cache delle regole
      /// </summary>
      private static List<FARUDenorm> ourFARUCache = new List<FARUDenorm>();
      /// <summary>
      /// Starting at 1900 puts the first read of FARUCache more than five minutes past this date,
      /// which forces the initial load.
      /// </summary>
      private static DateTime ourFARUCacheDate = new DateTime(1900, 1, 1);

      /// <summary>
      /// ABILITA
      /// </summary>
      [FieldBinding("ABILITA__SNG", null, true, true, "Abilita")]
      [FieldRuleBoolean("SNG", false)]
      [PartNumber("SN9396AD")]
      public Boolean ABILITA_SNG;

      /// <summary>
      /// ALLSITES
      /// </summary>
      [FieldBinding("ALLSITES_SNG", null, true, true, "Tutti i Siti Web")]
      [FieldRuleBoolean("SNG", false)]
      [PartNumber("TN0396AD")]
      public Boolean ALLSITES_SNG;

      /// <summary>
      /// ANONYMOU
      /// </summary>
      [FieldBinding("ANONYMOU_SNG", null, true, true, "Utenti senza Login")]
      [FieldRuleBoolean("SNG", false)]
      [PartNumber("TN1396AD")]
      public Boolean ANONYMOU_SNG;

      /// <summary>
      /// EVERYONE
      /// </summary>
      [FieldBinding("EVERYONE_SNG", null, true, true, "Utenti con Login")]
      [FieldRuleBoolean("SNG", false)]
      [PartNumber("TN2396AD")]
      public Boolean EVERYONE_SNG;

      /// <summary>
      /// Nome
      /// </summary>
      [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
      [FieldRuleString("TXG", true)]
      [PartNumber("TN3396AD")]
      public string NOME_TXG;

      /// <summary>
      /// PASS
      /// </summary>
      [FieldBinding("PASS_____SNG", null, true, true, "Pass per la Regola")]
      [FieldRuleBoolean("SNG", false)]
      [PartNumber("TN4396AD")]
      public Boolean PASS_SNG;

      /// <summary>
      /// Posizione
      /// </summary>
      [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
      [FieldRuleNumeric("ING", 0d)]
      [PartNumber("TN5396AD")]
      public long POSIZION_ING;

      /// <summary>
      /// Percorso API
      /// </summary>
      [FieldBinding("APIPATH__TXG", null, true, true, "Percorso API")]
      [FieldRuleString("TXG", true)]
      [PartNumber("TN6396AD")]
      public string APIPATH_TXG;

      #region OnBeforeDelete

      /// <summary>
      /// Runs inside the caller's transaction: the FASI rows pointing to this rule through
      /// IDFARU___UID are deleted before the base check, and if that delete fails false is returned
      /// and the base method is never called.
      /// </summary>
      protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
      {
         try
         {
            // Cancello le associazioni ai siti
            FASI theFASI = new FASI();
            if (!theFASI.Delete(theSqlTransaction, new ParentReference(this, "IDFARU___UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
            return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
         }
         catch (Exception ex)
         {
            theErrorMessage = new ErrorMessage(ex);
            return false;
         }
      }

      #endregion

      #region GetSummary

      /// <summary>
      /// Always succeeds; for example POSIZION_ING 10, PASS_SNG true and APIPATH_TXG "/news" give
      /// "10 - Regola: Pass - API: /news".
      /// </summary>
      public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
      {
         string theStrBool = null;

         if (PASS_SNG)
         {
            theStrBool = "Pass";
         }
         else
         {
            theStrBool = "Block";
         }

         theSummaryText = POSIZION_ING.ToString() + " - Regola: " + theStrBool + " - API: " + APIPATH_TXG;

         theErrorMessage = null;
         return true;
      }

      #endregion

      #region ApplyRuleToRequest

      /// <summary>
      /// A true return means the evaluation finished and thePass holds the decision; false is
      /// returned only for a null path or site, or when an exception occurs, including a failed
      /// cache reload.
      /// </summary>
      public bool ApplyRuleToRequest(string thePath, string theSiteId, string theAccountId, string theRoles, out bool thePass, out bool theRequiresAuthentication, out ErrorMessage theErrorMessage)
      {
         try
         {
            if (thePath == null)
            {
               theErrorMessage = new ErrorMessage("Path API non specificato");
               theRequiresAuthentication = false;
               thePass = false;
               return false;
            }

            if (theSiteId == null)
            {
               theErrorMessage = new ErrorMessage("Sito non specificato");
               theRequiresAuthentication = false;
               thePass = false;
               return false;
            }

            // Reading the property can trigger a reload from the database, so an error there ends
            // in the catch block with access denied.
            List<FARUDenorm> theFARUList = FARUCache;

            theRequiresAuthentication = false;

            // The cache is sorted by ascending POSIZION_ING, so the lowest-positioned rule whose
            // site, path and user all match wins; a rule that matches site and path but not the
            // user is skipped and the search continues.
            foreach (FARUDenorm theFARU in theFARUList)
            {
               if (theFARU.ABILITA_SNG && EvaluateSite(theFARU, theSiteId) && EvaluatePath(theFARU, thePath))
               {
                  // This flag is set before the user check and is never cleared: with no account,
                  // a non-anonymous matching rule at position 1 sets it, and an anonymous passing
                  // rule at position 2 then returns thePass true with the flag still true.
                  if (!theFARU.ANONYMOU_SNG && theAccountId == null)
                  {
                     theRequiresAuthentication = true;
                  }

                  if (EvaluateUser(thePath, theFARU, theAccountId, theRoles))
                  {
                     thePass = theFARU.PASS_SNG;


                     // Denials are logged at WARNING or any more verbose level, while grants are
                     // logged only when the level is exactly DEBUG.
                     if (!thePass && Logger.LogLevel >= LogLevels.WARNING)
                     {
                        Logger.LogEvent(LogLevels.WARNING, "{16143818-5F55-42A0-99BA-6DA4C9FD03C2}", 2001, "CMSAPIFirewall", "Accesso all'API negato dal firewall", new string[] { "Path=" + thePath, "SiteId=" + theSiteId, "AccountId=" + (theAccountId == null ? "null" : theAccountId) });
                     }

                     if (thePass && Logger.LogLevel == LogLevels.DEBUG)
                     {
                        Logger.LogEvent(LogLevels.DEBUG, "{15A13922-E390-4004-BD9A-5E098AADFA65}", 2002, "CMSAPIFirewall", "Accesso all'API concesso dal firewall", new string[] { "Path=" + thePath, "SiteId=" + theSiteId, "AccountId=" + (theAccountId == null ? "null" : theAccountId) });
                     }

                     theErrorMessage = null;
                     return true;
                  }
               }
            }

            // No enabled rule matched, so access defaults to denied while the method still reports
            // success with no error.
            thePass = false;

            Logger.LogEvent(LogLevels.TRACE, "{68EF37DA-1239-4C18-845C-0A5CF18B9361}", 2001, "CMSAPIFirewall", "Accesso all'API negato in quanto il firewall non risulta configurato", new string[] { "Path=" + thePath, "SiteId=" + theSiteId, "AccountId=" + (theAccountId == null ? "null" : theAccountId) });

            theErrorMessage = null;
            return true;
         }
         catch (Exception räng)
         {
            // Any failure denies access and reports no authentication requirement.
            thePass = false;
            theRequiresAuthentication = false;
            theErrorMessage = new ErrorMessage(räng);
            return false;
         }
      }

      #endregion

      #region Cache e Dettaglio Regole

      /// <summary>
      /// A rule plus its linked site ids and role ids, each stored as a comma-joined string; it is
      /// filled only by the FARUCache loader.
      /// </summary>
      private class FARUDenorm : FARU
      {
         public string SITES;
         public string ROLES;
      }


      /// <summary>
      /// The age check uses local DateTime.Now on both sides, and a reload happens only after
      /// strictly more than five minutes.
      /// </summary>
      private static List<FARUDenorm> FARUCache
      {
         get
         {
            if (DateTime.Now.Subtract(ourFARUCacheDate).TotalMinutes > 5)
            {
               ourFARUCacheDate = DateTime.Now;
               // A new list is built and then swapped in, and the date is set before loading,
               // so a failed load keeps the previous list until the next reload.
               List<FARUDenorm> theNewCache = new List<FARUDenorm>();

               FARU theFARU = new FARU();
               ErrorMessage theErrorMessage = null;
               DataTable theFARUDataTable = new DataTable();
               // A null parent reference reads every rule row with no parent filter.
               if (!theFARU.Read(new ParentReference(null, null), theFARUDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
               // IMPORTANTE qui usiamo ParentReference(null, null), ovvero SENZA PADRE
               // Eseguiamo questi controlli senza aziende
               foreach (DataRow theFARURow in theFARUDataTable.Select("", "POSIZION_ING"))
               {
                  // A plain FARU is loaded from the same row only to act as the parent reference
                  // for the FASI and FARR reads below.
                  theFARU = new FARU();
                  theFARU.LoadFromDataRow(theFARURow);

                  FARUDenorm theFARUDenorm = new FARUDenorm();
                  theFARUDenorm.LoadFromDataRow(theFARURow);


                  FASI theFASI = new FASI();
                  DataTable theFASIs = new DataTable();
                  if (!theFASI.Read(new ParentReference(theFARU, "IDFARU___UID"), theFASIs, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                  FARR theFARR = new FARR();
                  DataTable theFARRs = new DataTable();
                  if (!theFARR.Read(new ParentReference(theFARU, "IDFARU___UID"), theFARRs, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                  theFARUDenorm.SITES = "";
                  foreach (DataRow theFASIRow in theFASIs.Rows)
                  {
                     // Site ids are joined without spaces, for example two linked sites A and B
                     // give "A,B", which EvaluateSite later splits on commas.
                     theFARUDenorm.SITES += (theFARUDenorm.SITES != "" ? "," : "") + theFASIRow["IDSITW___UID"].ToString();
                  }

                  theFARUDenorm.ROLES = "";
                  foreach (DataRow theFARRRow in theFARRs.Rows)
                  {
                     // Role ids are joined the same way, and an empty string means no roles are
                     // linked, so only EVERYONE or ANONYMOUS can then let a caller match.
                     theFARUDenorm.ROLES += (theFARUDenorm.ROLES != "" ? "," : "") + theFARRRow["IDRUOLO__UID"].ToString();
                  }

                  theNewCache.Add(theFARUDenorm);
               }
               // The new list replaces the shared one only after every rule has loaded, so readers
               // never see a half-built list.
               ourFARUCache = theNewCache;
            }
            return ourFARUCache;
         }
      }


      /// <summary>
      /// Called only after ApplyRuleToRequest has rejected a null site id, so theSiteId.ToLower
      /// cannot meet null here.
      /// </summary>
      private static bool EvaluateSite(FARUDenorm theFARU, string theSiteId)
      {
         if (theFARU.ALLSITES_SNG)
         {
            return true;
         }

         // Site match is a case-insensitive exact match against each id of the comma-joined list;
         // with no linked sites SITES is empty and only ALLSITES_SNG rules match.
         if (Array.IndexOf(theFARU.SITES.ToLower().Split(','), theSiteId.ToLower()) >= 0)
         {
            return true;
         }

         return false;
      }


      /// <summary>
      /// Checks from widest to narrowest: an anonymous rule matches anyone, an EVERYONE rule
      /// matches any caller with an account, and otherwise one of the caller's roles must appear in
      /// the rule's ROLES.
      /// </summary>
      private static bool EvaluateUser(string thePath, FARUDenorm theFARU, string theAccountId, string theRoles)
      {
         if (theFARU.ANONYMOU_SNG) // Bypasso la richiesta di login
         {
            return true;
         }

         if ((!theFARU.ANONYMOU_SNG) && (theAccountId != null) && (theFARU.EVERYONE_SNG))
         {
            return true;
         }

         // For example ROLES "r1,r2" with theRoles "x,R2" matches on the second entry; empty
         // entries from doubled commas are ignored.
         if ((!theFARU.ANONYMOU_SNG) && (theAccountId != null) && (!theFARU.EVERYONE_SNG) && (theRoles != null) && (theRoles != ""))
         {
            foreach (string theIdRuolo in theRoles.Split(','))
            {
               // Role match is a case-insensitive exact comparison with each of the comma-joined
               // role ids.
               if (theIdRuolo != "" && Array.IndexOf(theFARU.ROLES.ToLower().Split(','), theIdRuolo.ToLower()) >= 0)
               {
                  return true;
               }
            }
         }

         // A caller without an account never matches a non-anonymous rule.
         return false;
      }


      /// <summary>
      /// "*" matches any path; otherwise the whole path must be equal ignoring case, so "/API/News"
      /// matches a rule "/api/news" but "/api/news/1" does not.
      /// </summary>
      private static bool EvaluatePath(FARU theFARU, string thePath)
      {
         if (theFARU.APIPATH_TXG == "*")
         {
            return true;
         }

         if (theFARU.APIPATH_TXG.ToLower() == thePath.ToLower())
         {
            return true;
         }

         return false;
      }
      #endregion
   }
}
