using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Platform.API;
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
   /// <summary>
   /// Classe ACSS
   /// Rappresenta un accesso ad un CMS (Login)
   /// Tabella SQL: MDL_CMS_ACSS
   /// </summary>
   [TableBinding("MDL_CMS_ACSS")]
   [ModelNumber("MSTMDL-PRJ-ERP-CMS-ACSS")]
   public class ACSS : BoundEntity
   {
      /// <summary>
      /// Logout via API
      /// 
      /// </summary>
      /// <param name="theAPIRequestContext"></param>
      /// <param name="theLogoutInputParams"></param>
      /// <param name="theLogoutOutput"></param>
      /// <param name="theErrorMessage"></param>
      /// <returns></returns>
      public bool APILogout(APIRequestContext theAPIRequestContext, logoutInputParams theLogoutInputParams, out logoutOutput theLogoutOutput, out ErrorMessage theErrorMessage)
      {
         try
         {
            // Inizializzazione output
            theLogoutOutput = new logoutOutput();

            // Anche se non ho parametri input devo controllare la validità della sessione

            string theSessionId = theAPIRequestContext.sessionId;
            // A request with no session id is reported as not found, the same answer as an unknown
            // or already closed session, so callers cannot tell these cases apart.
            if (theSessionId == null) throw new APINotFoundException();

            // Nel campo ID_RGD c'è la chiave della sessione, leggo il record
            ID_RGD = theSessionId;
            // Exists runs before Read so that a missing session gives a 404 instead of a generic
            // read error.
            if (!Exists(out theErrorMessage)) throw new APINotFoundException();
            if (!Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

            // Se il record risulta già logoutato provoco errore 404
            if (DTLOGOUT_DTC != null) throw new APINotFoundException();

            // Effettuo il logout
            if (!Logout(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

            theErrorMessage = null;
            return true;
         }
         catch (APIExceptionBase ex)
         {
            // API exceptions are rethrown so the caller can map them to HTTP statuses; only other
            // failures become an ErrorMessage with a false result.
            throw ex;
         }
         catch (Exception ex)
         {
            // On failure the output is reset to null, so callers must check the return value
            // before using it.
            theErrorMessage = new ErrorMessage(ex);
            theLogoutOutput = null;
            return false;
         }
      }

      #region Logout

      public bool Logout(out ErrorMessage theErrorMessage)
      {
         try
         {
            // The logout time comes from the database server clock, not the web server, so it is
            // comparable with other server-side dates.
            System.DateTime? theServerDate = null;

            // Registro la data di Logout
            if (!SqlServerDriver.GetServerDate(out theServerDate, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
            DTLOGOUT_DTC = theServerDate;
            // Update, unlike UpdateRaw in SaveRolesOnCRMSession, goes through the normal entity
            // update path.
            if (Update(out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);

            theErrorMessage = null;
            return true;
         }
         catch (Exception ex)
         {
            theErrorMessage = new ErrorMessage(ex);
            return false;
         }
      }

      #endregion

      #region GetRoles

      /// <summary>
      /// Returns the account's role ids, lowercased and comma separated, for example "r1,r2"; an
      /// account with no roles gives an empty string, not null.
      /// </summary>
      public bool GetRoles(out string theRoles, out ErrorMessage theErrorMessage)
      {
         try
         {
            // Leggo i dati dell'Account
            ACCN theACCN = new ACCN();
            theACCN.ID_RGD = this.IDACCCMS_UID;
            if (!theACCN.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

            // Leggo i ruoli per l'account
            RUAC theRUAC = new RUAC();
            DataTable theRUACsDataTable = new DataTable();
            // Roles are read as RUAC children of the account linked by IDACCCMS_UID, not of this
            // session record.
            if (!theRUAC.Read(new ParentReference(theACCN, "IDACCOUN_UID"), theRUACsDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

            theRoles = "";
            foreach (DataRow theRUACDataRow in theRUACsDataTable.Rows)
            {
               theRoles += (theRoles == "" ? "" : ",") + theRUACDataRow["IDRUOLO__UID"].ToString().ToLower();
            }

            theErrorMessage = null;
            return true;
         }
         catch (Exception ex)
         {
            theErrorMessage = new ErrorMessage(ex);
            theRoles = null;
            return false;
         }
      }

      #endregion

      #region SaveRolesOnCRMSession

      public bool SaveRolesOnCRMSession(string theIdAzienda, out ErrorMessage theErrorMessage)
      {
         try
         {
            // Leggo l'account
            ACCN theACCN = new ACCN();
            theACCN.ID_RGD = IDACCCMS_UID;
            if (!theACCN.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

            // Leggo la configurazione corrente
            WBCF theCurrentWBCF = new WBCF();
            // The configuration is always read for "it-it", whatever the culture of the request.
            if (!theCurrentWBCF.GetCurrentConfiguration("it-it", out theCurrentWBCF, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
 
            string dRUACRoles; // Ruoli dell'account collegato
            if (!GetRoles(out dRUACRoles, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

            // The list starts and ends with "|" so every id is delimited on both sides, e.g. roles
            // a,b become "|a|b|"; an account with no roles leaves just "|".
            string theRoles = "|"; // Protezione per i comandi SQL successivi
            // In dRUACRoles ho tutti i ruoli in formato IDRUOLO,IDRUOLO,...,IDRUOLO
            if ((dRUACRoles != null) && (dRUACRoles != ""))
            {
               foreach (string theIDRUOLO in dRUACRoles.Split(','))
               {
                  theRoles += theIDRUOLO + "|";
               }
            }

            // Leggo i ruoli aggiuntivi da SQL
            if (theCurrentWBCF.SQLROLES_SQL != null)
            {
               DataTable theAdditionalRolesDataTable = new DataTable();
               List<SqlParameter> theCommandParameters = new List<SqlParameter>();
               theCommandParameters.Add(new SqlParameter("@IDACCOUNT", IDACCCMS_UID));
               // A null company id is passed as DBNull so the configured SQL receives a typed NULL
               // parameter rather than a missing one.
               theCommandParameters.Add(new SqlParameter("@IDAZIENDA", theIdAzienda == null ? (object)DBNull.Value : (object)theIdAzienda));
               if (!SqlServerDriver.ReadCustomTable(theCurrentWBCF.SQLROLES_SQL, theCommandParameters, out theAdditionalRolesDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

               foreach (DataRow theAdditionalRolesRow in theAdditionalRolesDataTable.Rows)
               {
                  string theRUACRoleId = theAdditionalRolesRow[0].ToString();
                  // The duplicate check is a case-insensitive substring test over the whole
                  // string, so an id contained in an existing one is skipped too.
                  if (!theRoles.ToLower().Contains(theRUACRoleId.ToLower())) theRoles += theRUACRoleId + "|";
               }
            }

            // Salvo i ruoli sul CMSSession
            if (theRoles != "|")
            {
               ROLES_TXX = theRoles;
               // UpdateRaw is used here, as the existing comment stresses, instead of the Update
               // used by Logout.
               if(UpdateRaw(out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);  // Notare l'uso di UpdateRaw
            }

            theErrorMessage = null;
            return true;
         }
         catch (Exception ex)
         {
            theErrorMessage = new ErrorMessage(ex);
            return false;
         }
      }
      #endregion

      #region Campi

      /// <summary>
      /// Uniquid tecnica per l'Account CMS collegato
      /// </summary>
      [FieldBinding("IDACCCMS_UID", null, false, false, "Id Account CMS")]
      [FieldRuleString("UID")]
      [ParentBinding(typeof(ACCN))]
      [PartNumber("YN7376CD")]
      public string IDACCCMS_UID;

      /// <summary>
      /// Data di scadenza del login
      /// </summary>
      [FieldBinding("DTSCADEN_DTC", null, true, false, "Data Scadenza")]
      [FieldRuleDate(0, 3155378112000000000, true)]
      [PartNumber("ZN2376CD")]
      public DateTime? DTSCADEN_DTC;

      /// <summary>
      /// Intestazione UserAgent delle richiesta
      /// </summary>
      [FieldBinding("USERAGEN_TXG", null, true, false, "User Agent")]
      [FieldRuleString("TXG", false)]
      [PartNumber("YN9376CD")]
      public string USERAGEN_TXG;

      /// <summary>
      /// Indirizzo IP usato per il logon
      /// </summary>
      [FieldBinding("IPADDRES_TXG", null, true, false, "Indirizzo IP")]
      [FieldRuleString("TXG", false)]
      [PartNumber("YN8376CD")]
      public string IPADDRES_TXG;

      /// <summary>
      /// Data di logout dal CMS
      /// </summary>
      [FieldBinding("DTLOGOUT_DTC", null, true, false, "Data Logout")]
      [FieldRuleDate(0, 3155378112000000000, true, false)]
      [PartNumber("ZN1376CD")]
      public DateTime? DTLOGOUT_DTC;

      /// <summary>
      /// Data di blocco
      /// </summary>
      [FieldBinding("DTBLOCCO_DTC", null, true, false, "Data Blocco")]
      [FieldRuleDate(0, 3155378112000000000, true, false)]
      [PartNumber("ZN4376CD")]
      public DateTime? DTBLOCCO_DTC;

      /// <summary>
      /// Dati aggiuntivi per il logon
      /// </summary>
      [FieldBinding("DATI_____TXX", null, true, false, "Dati")]
      [FieldRuleString("TXX", false)]
      [PartNumber("ZN3376CD")]
      public string DATI_TXX;

      /// <summary>
      /// Ruoli dell'Account
      /// </summary>
      [FieldBinding("ROLES____TXX", null, true, false, "Ruoli")]
      [FieldRuleString("TXX", false)]
      [PartNumber("MN2396ED")]
      public string ROLES_TXX;

      #endregion

      #region Input/Output Records

      /// <summary>
      /// Parametri input
      /// </summary>
      [Serializable()]
      public class logoutInputParams
      {
      } // class


      /// <summary>
      /// Parametri output
      /// </summary>
      [Serializable()]
      public class logoutOutput
      {
      } // class
      #endregion

   }
}
