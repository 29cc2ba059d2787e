/*
 * Maps one row of SYS_WKF_PINV onto a BoundEntity describing one message send. Each row is linked
 * to a PRCD and a CONT record and carries the recipient address, a priority, and flags for privacy
 * exclusion, worked, failed, succeeded and reminder. Before both insert and update, the server
 * date is read on the current transaction. That date is stamped into DATALAVZ_DTC, DATAFALL_DTC or
 * DATASUCC_DTC for each flag that is true while its date is still empty. GetInviiLavorabili and
 * GetMessaggiDaEliminare return DataTables from SqlServerDriver.ReadCustomTable under fixed names,
 * and the second is scoped to this record's ID_RGD.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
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
    /// <summary>
    /// Classe dei Messaggi d'Invio collegati al Processo
    /// </summary>
    [TableBinding("SYS_WKF_PINV", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-PINV")]
    public partial class PINV : BoundEntity
    {
        [FieldBinding("IDPRCD___UID", null, false, false, "Id Procedimento")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(MA.PRCD))]
        [PartNumber("FN5386YD")]
        public string IDPRCD_UID;
 
        [FieldBinding("IDCONT___UID", null, false, false, "Id Contatto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(MG.CONT))]
        [PartNumber("FN6386YD")]
        public string IDCONT_UID;
 
        /// <summary>
        /// Required recipient address; FieldRuleString applies the EML rule to it.
        /// </summary>
        [FieldBinding("DESTINAT_EML", null, false, false, "Destinatario del Messaggio")]
        [FieldRuleString("EML", true, null)]
        [PartNumber("EN8386YD")]
        public string DESTINAT_EML;
 
        [FieldBinding("ESCPRI___SNG", null, true, false, "Esclusione per motivi privacy")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("EN9386YD")]
        public bool ESCPRI_SNG;
 
        [FieldBinding("FALLITO__SNG", null, true, false, "Invio Fallito")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("FN0386YD")]
        public bool FALLITO_SNG;
 
        [FieldBinding("LAVORATO_SNG", null, true, false, "Invio Lavorato")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("FN2386YD")]
        public bool LAVORATO_SNG;
 
        /// <summary>
        /// Defaults to 3, the same default and the same numeric rule as the priority field of NOTI.
        /// </summary>
        [FieldBinding("PRIORITA_NMC", null, false, false, "Priorità per il Messaggio")]
        [FieldRuleNumeric(1, 3, 0, 3)]
        [PartNumber("FN3386YD")]
        public decimal PRIORITA_NMC = 3;
 
        [FieldBinding("SUCCESSO_SNG", null, true, false, "Invio con Successo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("FN4386YD")]
        public bool SUCCESSO_SNG;
 
        /// <summary>
        /// Unlike IDPRCD_UID and IDCONT_UID, this key has no ParentBinding attribute, so only the
        /// column binding applies to it.
        /// </summary>
        [FieldBinding("IDPNOT___UID", null, false, false, "Id Notifica della Procedura")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("FN8386YD")]
        public string IDPNOT_UID;
 
        /// <summary>
        /// Each date pairs with one flag: DATAFALL_DTC with FALLITO_SNG, DATALAVZ_DTC with
        /// LAVORATO_SNG, and DATASUCC_DTC with SUCCESSO_SNG. The dates are nullable, so "not yet
        /// stamped" means HasValue is false.
        /// </summary>
        [FieldBinding("DATAFALL_DTC", null, true, false, "Data Fallimento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("HN8386YD")]
        public DateTime? DATAFALL_DTC;
 
        [FieldBinding("DATALAVZ_DTC", null, true, false, "Data inizio Lavorazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("HN9386YD")]
        public DateTime? DATALAVZ_DTC;
 
        [FieldBinding("DATASUCC_DTC", null, true, false, "Data Successo")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("IN0386YD")]
        public DateTime? DATASUCC_DTC;
 
        [FieldBinding("SOLLECIT_SNG", null, true, false, "Invio di tipo Sollecito")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("IN1386YD")]
        public bool SOLLECIT_SNG;
 
        /// <summary>
        /// Costruttore di default
        /// </summary>
        public PINV() : base()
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
             DateTime? myDateTime;
             // The server date is read on theSqlTransaction, so every stamp comes from the
             // database clock rather than the local machine. It is fetched on every insert, even
             // when no flag needs it, and a failed read aborts the insert through the catch.
             if (!SqlServerDriver.GetServerDate(out myDateTime, theSqlTransaction, out theErrorMessage))
             {
                throw new ErrorMessageException(theErrorMessage);
             }
             // Example: a new row with LAVORATO_SNG and SUCCESSO_SNG both true and no dates gets
             // DATALAVZ_DTC and DATASUCC_DTC set to the same server instant, while DATAFALL_DTC
             // stays null. A date that is already present is kept.
             if (LAVORATO_SNG && !DATALAVZ_DTC.HasValue)
             {
                this.DATALAVZ_DTC = myDateTime;
             }
             if (FALLITO_SNG && !DATAFALL_DTC.HasValue)
             {
                this.DATAFALL_DTC = myDateTime;
             }
             if (SUCCESSO_SNG && !DATASUCC_DTC.HasValue)
             {
                this.DATASUCC_DTC = myDateTime;
             }
              // The base hook runs only after stamping, so it sees the filled dates.
              return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
          }
          catch (Exception exc)
          {
              theErrorMessage = new ErrorMessage(exc);
              return false;
          }
      }
 
      /// <summary>
      /// Operazioni da svolgere nel momento prima delle aggiornamento di un elemento
      /// </summary>
      protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
      {
          try
          {
             DateTime? myDateTime;
             // This stamping matches OnBeforeCreate, and a date is only filled while it is empty.
             // Setting a flag again keeps the first date, and clearing a flag leaves its date in
             // place.
             if (!SqlServerDriver.GetServerDate(out myDateTime, theSqlTransaction, out theErrorMessage))
             {
                throw new ErrorMessageException(theErrorMessage);
             }
             if (LAVORATO_SNG && !DATALAVZ_DTC.HasValue)
             {
                this.DATALAVZ_DTC = myDateTime;
             }
             if (FALLITO_SNG && !DATAFALL_DTC.HasValue)
             {
                this.DATAFALL_DTC = myDateTime;
             }
             if (SUCCESSO_SNG && !DATASUCC_DTC.HasValue)
             {
                this.DATASUCC_DTC = myDateTime;
             }
              // The result and error of the base update are returned as they are.
              return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
          }
          catch (Exception exc)
          {
              theErrorMessage = new ErrorMessage(exc);
              return false;
          }
      }
 
#endregion
 
      /// <summary>
      /// Restituisce gli Invii che possono iniziare ad essere lavorati
      /// </summary>
      public bool GetInviiLavorabili(out DataTable theDataTable, out ErrorMessage theErrorMessage)
      {
         try
         {
            theDataTable = null;
            // An empty parameter list is passed, so which sends are workable depends only on the
            // named read and on nothing held by this instance.
            List<SqlParameter> mySqlParameters = new List<SqlParameter>();
            if (!SqlServerDriver.ReadCustomTable("WKF_GETINVIINOTIFICHEPROCEDURELAVORABILI", mySqlParameters, out theDataTable, out theErrorMessage))
            {
               throw new ErrorMessageException(theErrorMessage);
            }
            // On success, theErrorMessage holds whatever ReadCustomTable set.
            return true;
         }
         catch (Exception exc)
         {
            theErrorMessage = new ErrorMessage(exc);
            theDataTable = null;
            return false;
         }
      }
 
      /// <summary>
      /// Restituisce gli Invii che possono essere sollecitati
      /// </summary>
      public bool GetInviiSollecitabili(out DataTable theDataTable, out ErrorMessage theErrorMessage)
      {
         try
         {
            theDataTable = new DataTable();
            theErrorMessage = null;
            return true;
         }
         catch (Exception exc)
         {
            theErrorMessage = new ErrorMessage(exc);
            theDataTable = null;
            return false;
         }
      }
 
      /// <summary>
      /// Restituisce i Messaggi di Invio Notifiche da eliminare
      /// </summary>
      public bool GetMessaggiDaEliminare(out DataTable theDataTable, out ErrorMessage theErrorMessage)
      {
         try
         {
            theDataTable = null;
            List<SqlParameter> mySqlParameters = new List<SqlParameter>();
            // The read is filtered by this instance's ID_RGD, passed as @ID_INVIO, so it must be
            // called on an instance whose ID_RGD identifies the send in question.
            mySqlParameters.Add(new SqlParameter("@ID_INVIO", this.ID_RGD));
            if (!SqlServerDriver.ReadCustomTable("WKF_GETMESSAGGIDAELIMINAREINVIINOTIFICHEPROCEDURE", mySqlParameters, out theDataTable, out theErrorMessage))
            {
               throw new ErrorMessageException(theErrorMessage);
            }
            return true;
         }
         catch (Exception exc)
         {
            // On failure the table is nulled and the exception is wrapped, matching the other read
            // methods.
            theErrorMessage = new ErrorMessage(exc);
            theDataTable = null;
            return false;
         }
      }
 
    }
}
