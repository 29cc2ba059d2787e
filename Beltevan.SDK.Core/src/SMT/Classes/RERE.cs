/*
 * Holds one retry range for an SMTP parent: an inclusive span of retry counts from RETRFROM_ING to
 * RETRTO_ING, plus a duration in minutes. Before create and before update, the row's span is
 * checked against every range stored under the same SMTP row. Any overlap, including a shared
 * endpoint, is rejected with a message. The update check differs only in ignoring the row's own
 * stored copy.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.SMT.Classes
{

   //-------------------------------------------------------------------------------------------    

   [TableBinding("SYS_SMT_RERE")]
   [ModelNumber("MSTSYS-PRJ-ERP-SMT-RERE")]
   public class RERE : Platform.Data.BoundEntity
   {
      #region TABLE Fields

      [FieldBinding("RETRFROM_ING", null, true, true, "Inizio del numero di tentativi di Retry")]
      [FieldRuleNumeric("ING", 0)]
      [PartNumber("EN1366SD")]
      public long RETRFROM_ING;


      [FieldBinding("RETRTO___ING", null, true, true, "Fine del numero di tentativi di Retry")]
      [FieldRuleNumeric("ING", 0)]
      [PartNumber("EN2366SD")]
      public long RETRTO_ING;


      [FieldBinding("MINUTI___ING", null, true, true, "Durata in Minuti")]
      [FieldRuleNumeric("ING", 0)]
      [PartNumber("EN3366SD")]
      public long MINUTI_ING;


      /// <summary>
      /// Parent key. Both validation hooks load the SMTP row by this value and compare only against
      /// ranges stored under it.
      /// </summary>
      [FieldBinding("IDSMTP___UID", null, false, false, "Id SMTP Server")]
      [FieldRuleString("UID", true, null)]
      [ParentBinding(typeof(SMTP))]
      [PartNumber("EN4366SD")]
      public string IDSMTP_UID;


      #endregion

      #region METHODs

      protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
      {
         try
         {
            // Leggo il padre.
            SMTP SMTP = new SMTP();
            SMTP.ID_RGD = this.IDSMTP_UID;
            // A failed parent read returns false with the read's error before any range is
            // checked.
            if (SMTP.Read(theSqlTransaction, out theErrorMessage) == false)
               return false;

            // Leggo tutti retry figli.
            RERE RetryChild = new RERE();
            DataTable DT = new DataTable();
            // Loads all ranges of the parent into a table; one RERE instance is then refilled for
            // each row.
            if (RetryChild.Read(new ParentReference(SMTP, "IDSMTP___UID"), DT, out theErrorMessage) == false)
               return false;
            foreach (DataRow Rw in DT.Rows)
            {
               RetryChild.LoadFromDataRow(Rw);
               if (RetryChild.Read(theSqlTransaction, out theErrorMessage) == false)
                  return false;

               // Three overlap cases against an existing range R: the new start lies inside R, the
               // new end lies inside R, or the new range encloses R. With R = 3..5, 4..8 hits the
               // first case, 1..3 the second (a shared endpoint counts) and 1..10 the third, while
               // 6..9 passes.
               if ((this.RETRFROM_ING >= RetryChild.RETRFROM_ING && this.RETRFROM_ING <= RetryChild.RETRTO_ING) ||
                 (this.RETRTO_ING >= RetryChild.RETRFROM_ING && this.RETRTO_ING <= RetryChild.RETRTO_ING) ||
                 (this.RETRFROM_ING <= RetryChild.RETRFROM_ING && this.RETRTO_ING >= RetryChild.RETRTO_ING))
               {
                  theErrorMessage = new ErrorMessage("Attenzione! Combinazione di Retry già presente.");
                  return false;
               }
            }


            return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            return false;
         }
      }

      protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
      {
         try
         {
            // Leggo il padre.
            SMTP SMTP = new SMTP();
            SMTP.ID_RGD = this.IDSMTP_UID;
            if (SMTP.Read(theSqlTransaction, out theErrorMessage) == false)
               return false;

            // Leggo tutti retry figli.
            RERE RetryChild = new RERE();
            DataTable DT = new DataTable();
            if (RetryChild.Read(new ParentReference(SMTP, "IDSMTP___UID"), DT, out theErrorMessage) == false)
               return false;
            foreach (DataRow Rw in DT.Rows)
            {
               RetryChild.LoadFromDataRow(Rw);
               if (RetryChild.Read(theSqlTransaction, out theErrorMessage) == false)
                  return false;

               if ((this.RETRFROM_ING >= RetryChild.RETRFROM_ING && this.RETRFROM_ING <= RetryChild.RETRTO_ING) ||
                  (this.RETRTO_ING >= RetryChild.RETRFROM_ING && this.RETRTO_ING <= RetryChild.RETRTO_ING) ||
                  (this.RETRFROM_ING <= RetryChild.RETRFROM_ING && this.RETRTO_ING >= RetryChild.RETRTO_ING))
               {
                  // The stored copy of the row being updated always overlaps itself. A match with
                  // the same ID_RGD, compared case-insensitively, is therefore not treated as a
                  // conflict.
                  if (RetryChild.ID_RGD.ToLower() != this.ID_RGD.ToLower())
                  {
                     theErrorMessage = new ErrorMessage("Attenzione! Combinazione di Retry già presente.");
                     return false;
                  }
               }
            }


            return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            return false;
         }

      }

      #endregion
   }
}
