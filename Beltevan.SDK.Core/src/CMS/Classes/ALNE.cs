/*
 * Maps rows of table MDL_CMS_ALNE, each linked through IDNEWS_UID to a parent NEWS record and
 * holding a description, a type tag, a creation date filled by GETDATE() and a file id, with
 * column names and rules declared by attributes read by BoundEntity. UIGetListaTipi supplies the
 * fixed choices for the type tag.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
   /// <summary>
   /// Classe ALNE
   /// Allegati delle News
   /// Tabella SQL: MDL_CMS_ALNE
   /// </summary>
   [TableBinding("MDL_CMS_ALNE")]
   [ModelNumber("MSTMDL-PRJ-ERP-CMS-ALNE")]
   public class ALNE : BoundEntity
   {
      #region Campi

      /// <summary>
      /// Uniquid tecnica per la NEWS
      /// </summary>
      [FieldBinding("IDNEWS___UID", null, false, false, "Id News")]
      [FieldRuleString("UID")]
      [ParentBinding(typeof(NEWS))]
      [PartNumber("AN8366TD")]
      public string IDNEWS_UID;

      /// <summary>
      /// Descrizione
      /// </summary>
      [FieldBinding("DESCALLE_TXG", null, true, true, "Descrizione Allegato")]
      [FieldRuleString("TXG", false)]
      [PartNumber("AN4366TD")]
      public string DESCALLE_TXG;

      /// <summary>
      /// Data temporale dell'inserimento
      /// </summary>
      [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
      [FieldRuleDate("DTR", true, 0)]
      [PartNumber("AN7366TD")]
      public DateTime? REGDATA_DTR;

      /// <summary>
      /// Id (tag) del tipo
      /// </summary>
      [FieldBinding("TIPO_____TXG", null, true, true, "Tipo")]
      [FieldRuleString("TXG", true)]
      [PartNumber("AN9366TD")]
      public string TIPO_TXG;

      /// <summary>
      /// Id del file allegato
      /// </summary>
      [FieldBinding("FILEALLE_FLG", null, false, true, "Id File Allegato")]
      [FieldRuleString("FLG")]
      [PartNumber("AN5366TD")]
      public string FILEALLE_FLG;
      #endregion

      #region UIGetListaTipi

      /// <summary>
      /// Returns a fixed list of three type tags and never consults theCustomData or theParentKeys.
      /// </summary>
      public bool UIGetListaTipi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
      {
         try
         {
            theErrorMessage = null;
            // No default type is proposed, so theDefaultValue stays null on success.
            theDefaultValue = null;
            theListaTipi = new List<KeyValuePair<object, string>>();

            // Each entry's key and display text are the same string, so the stored TIPO_TXG value
            // equals what the user sees.
            theListaTipi.Add(new KeyValuePair<object, string>("FOTO", "FOTO"));
            theListaTipi.Add(new KeyValuePair<object, string>("SORGENTE", "SORGENTE"));
            theListaTipi.Add(new KeyValuePair<object, string>("DOCUMENTO", "DOCUMENTO"));

            return true;
         }
         catch (Exception ex)
         {
            // On any exception every output is reset, so callers get a null list rather than a
            // partial one.
            theErrorMessage = new ErrorMessage(ex);
            theListaTipi = null;
            theDefaultValue = null;
            return false;
         }
      }
      #endregion
   }
}
