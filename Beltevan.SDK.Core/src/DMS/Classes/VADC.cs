/*
 * Maps one row of SYS_DMS_VADC: a single typed value that a GSDC record holds for one CMPO, with
 * one field per kind of value. The TCMP code reached through CMPO.IDTIPCAM_UID decides which VAL*
 * field counts. The Before hooks run inside the caller's SqlTransaction and reject changes when
 * the last state from GETULTIMOSTATODOCUMENTO1 is terminal or 'Pozzo'. Before create and update,
 * they also fill POSIZION_ING and strip the time from dates; the After hooks re-read the GSDC and
 * call AggiornaIntestazioniDocumento. Helper methods copy OCR text into the typed field, test
 * emptiness, map type codes to column names and build pick lists, while the nested serializable
 * classes carry values read from query rows.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.DMS.Queries;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
  /// <summary>
  /// Several column names differ from their field names by a doubled underscore (IDCAMPO_UID is
  /// bound to IDCAMPO__UID), so any code that needs the column name must use the binding string,
  /// not nameof.
  /// </summary>
  [TableBinding("SYS_DMS_VADC", false, true, false)]
  [ModelNumber("MSTSYS-PRJ-ERP-DMS-VADC")]
  public class VADC : BoundEntity
  {
    #region Properties

    /// <summary>
    /// Parent key. Every hook uses it to read the GSDC record and to look up that record's last
    /// state.
    /// </summary>
    [FieldBinding("IDGESDOC_UID", null, false, false, "Id Documento")]
    [FieldRuleString("UID", true)]
    [ParentBinding(typeof(GSDC))]
    [PartNumber("WN8366ID")]
    public string IDGESDOC_UID;

    /// <summary>
    /// Selects the CMPO record, whose IDTIPCAM_UID leads to the TCMP code that decides which VAL*
    /// field holds the value and how IsEmpty and OnBeforeUpdate judge it.
    /// </summary>
    [FieldBinding("IDCAMPO__UID", null, false, true, "Id Campo")]
    [FieldRuleString("UID", true)]
    [ParentBinding(typeof(CMPO))]
    [PartNumber("WN9366ID")]
    public string IDCAMPO_UID;

    /// <summary>
    /// FPTR reference used for TCMP.FLE_TXG values. OnBeforeUpdate rejects it when null, and
    /// TryToUseOCRValue never fills it.
    /// </summary>
    [FieldBinding("VALFILE__UID", null, true, true, "Id FPTR Valore File")]
    [FieldRuleString("UID", false)]
    [ParentBinding(typeof(FPTR))]
    [PartNumber("KN4396BD")]
    public string VALFILE_UID;

    [FieldBinding("VALLINK__TXG", null, true, true, "Valore Link")]
    [FieldRuleString("TXG", false)]
    [PartNumber("WN3366ID")]
    public string VALLINK_TXG;

    /// <summary>
    /// Non-nullable, so IsEmpty treats 0 as "no value" for TCMP.INT__ING.
    /// </summary>
    [FieldBinding("VALINTER_ING", null, true, true, "Valore Intero")]
    [FieldRuleNumeric("ING", 0)]
    [PartNumber("WN2366ID")]
    public long VALINTER_ING;

    /// <summary>
    /// Raw recognised text. TryToUseOCRValue reads it and converts it into the field that matches
    /// the type code.
    /// </summary>
    [FieldBinding("OCR______TXG", null, true, false, "OCR")]
    [FieldRuleString("TXG", false)]
    [PartNumber("NN0366LD")]
    public string OCR_TXG;

    [FieldBinding("VALLKDES_TXG", null, true, true, "Valore Link Descrizione")]
    [FieldRuleString("TXG", false)]
    [PartNumber("SN1366VD")]
    public string VALLKDES_TXG;

    [FieldBinding("VALTESLU_TXX", null, true, true, "Valore Testo Lungo")]
    [FieldRuleString("TXX", false)]
    [PartNumber("WN5366ID")]
    public string VALTESLU_TXX;

    [FieldBinding("VALFLDES_TXG", null, true, true, "Valore File Descrizione")]
    [FieldRuleString("TXG", false)]
    [PartNumber("SN3366VD")]
    public string VALFLDES_TXG;

    /// <summary>
    /// Order among several values of the same CMPO in one GSDC. The value 0 means "not yet
    /// assigned": on create or update, 0N/1N fields get the last stored position plus 10.
    /// </summary>
    [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
    [FieldRuleNumeric("ING", 0)]
    [PartNumber("SN8366VD")]
    public long POSIZION_ING;

    /// <summary>
    /// The database fills this column with GETDATE() when no value is given.
    /// </summary>
    [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
    [FieldRuleDate("DTR", true)]
    [PartNumber("VN9366ID")]
    public DateTime? REGDATA_DTR;

    [FieldBinding("VALTESTO_TXG", null, true, true, "Valore Testo")]
    [FieldRuleString("TXG", false)]
    [PartNumber("WN6366ID")]
    public string VALTESTO_TXG;

    [FieldBinding("VALEMAIL_TXG", null, true, true, "Valore Email")]
    [FieldRuleString("TXG", false)]
    [PartNumber("WN1366ID")]
    public string VALEMAIL_TXG;

    /// <summary>
    /// decimal(0,0,0,false,6) is zero with scale 6 (0.000000). It still compares equal to 0 in
    /// IsEmpty, and the rule limits it to ±999999999999 with 2 decimals.
    /// </summary>
    [FieldBinding("VALVALUT_IMP", null, true, true, "Valore Valuta")]
    [FieldRuleNumeric(-999999999999, +999999999999, 2, 0)]
    [PartNumber("WN7366ID")]
    public decimal VALVALUT_IMP = new decimal(0, 0, 0, false, 6);

    /// <summary>
    /// Null means "no date" in IsEmpty and fails OnBeforeUpdate for date fields. When
    /// CMPO.DATANOTH_SNG is set, the Before hooks cut it to midnight.
    /// </summary>
    [FieldBinding("VALDATA__DTC", null, true, true, "Valore Data")]
    [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
    [PartNumber("WN0366ID")]
    public DateTime? VALDATA_DTC;

    [FieldBinding("VALHTML__TXX", null, true, true, "Valore Testo HTML")]
    [FieldRuleString("TXX", false)]
    [PartNumber("GN6376BD")]
    public string VALHTML_TXX;

    /// <summary>
    /// Non-nullable, so IsEmpty cannot tell an explicit false from an unset value for
    /// TCMP.LOG__SNG.
    /// </summary>
    [FieldBinding("VALSINO__SNG", null, true, true, "Valore Si No")]
    [FieldRuleBoolean("SNG", false)]
    [PartNumber("WN4366ID")]
    public bool VALSINO_SNG;

    /// <summary>
    /// Expected to hold one of the keys offered by UIGetListaTarget (_self, _blank, _parent).
    /// </summary>
    [FieldBinding("VALLKTAR_TXG", null, true, true, "Valore Link Target")]
    [FieldRuleString("TXG", false)]
    [PartNumber("SN2366VD")]
    public string VALLKTAR_TXG;

    #endregion

    #region Event Handlers

    /// <summary>
    /// Runs before insert and stops at the first failing check: state lookup, CMPO read, TCMP read,
    /// position query. Read failures are thrown as ErrorMessageException and turned into a false
    /// return with theErrorMessage by the catch at the end.
    /// </summary>
    protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable aTable = null;
        // GETULTIMOSTATODOCUMENTO1 returns the last state row for IDGESDOC_UID, with flags for
        // whether its class state is terminal or 'Pozzo'.
        if (!SqlServerDriver.ReadCustomTable(new GETULTIMOSTATODOCUMENTO1 { INPUT_ID_DOCUMENTO = { Value = IDGESDOC_UID } }, theSqlTransaction, out aTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        // The flags are checked only when exactly one row comes back. With no state row, creation
        // goes on. Unlike update and delete, both flags share one message here.
        if (aTable.Rows.Count == 1)
        {
          Boolean aStatoTerminale = Convert.ToBoolean(aTable.Rows[0]["STATO_TERMINALE_STATO_CLASSE"]);
          Boolean aStatoPozzo = Convert.ToBoolean(aTable.Rows[0]["STATO_POZZO_STATO_CLASSE"]);
          if (aStatoTerminale || aStatoPozzo)
          {
            theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare il Valore perché il Documento è stato finalizzato");
            return false;
          }
        }

        CMPO aCampo = new CMPO { ID_RGD = IDCAMPO_UID };
        if (!aCampo.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        TCMP aTipoCampo = new TCMP { ID_RGD = aCampo.IDTIPCAM_UID };
        if (!aTipoCampo.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        // Position is assigned only when the caller left it at 0 and the cardinality is 0N or 1N.
        // For example, if ULTIMA_POSIZIONE is 30, the new value gets 40, leaving gaps for later
        // insertions.
        if (this.POSIZION_ING == 0)
        {
          if (aCampo.CARDINAL_TXC == "0N" || aCampo.CARDINAL_TXC == "1N")
          {
            DataTable aTable2 = null;
            if (!SqlServerDriver.ReadCustomTable(new GETVALOREULTIMAPOSIZIONE { INPUT_ID_CAMPO = { Value = IDCAMPO_UID }, INPUT_ID_DOCUMENTO = { Value = IDGESDOC_UID } }, theSqlTransaction, out aTable2, out theErrorMessage))
              throw new ErrorMessageException(theErrorMessage);

            this.POSIZION_ING = Convert.ToInt32(aTable2.Rows[0]["ULTIMA_POSIZIONE"].ToString()) + 10;
          }
        }

        // For date fields whose CMPO has DATANOTH_SNG set, only year, month and day are kept, so a
        // value at 14:35 is stored at midnight of the same day. A null VALDATA_DTC makes .Value
        // throw, which the catch turns into false.
        if (aTipoCampo.CODICE_ING == TCMP.DAT__DTC && aCampo.DATANOTH_SNG)
        {
          int aYear = VALDATA_DTC.Value.Year;
          int aMonth = VALDATA_DTC.Value.Month;
          int aDay = VALDATA_DTC.Value.Day;

          this.VALDATA_DTC = new DateTime(aYear, aMonth, aDay);
        }

        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }

    /// <summary>
    /// After insert, the GSDC is re-read and AggiornaIntestazioniDocumento is called, unless
    /// GSDC.IsBatchUpdating reports a batch for this IDGESDOC_UID.
    /// </summary>
    protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
    {
      try
      {
        // The out parameter must be assigned before the return true, because the batch branch may
        // skip every call that would set it.
        theErrorMessage = null;

        if (!GSDC.IsBatchUpdating(this.IDGESDOC_UID))
        {
          GSDC aDocumento = new GSDC { ID_RGD = this.IDGESDOC_UID };
          if (!aDocumento.Read(theSqlTransaction, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          if (!aDocumento.AggiornaIntestazioniDocumento(theSqlTransaction, false, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);
        }

        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }

    /// <summary>
    /// Stricter than create. The GSDC native status must be BOZZA, the last state must be neither
    /// terminal nor 'Pozzo' (each has its own message), and the typed field must be non-null.
    /// Position and date normalisation then run as in OnBeforeCreate.
    /// </summary>
    protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      try
      {
        GSDC aDocumento = new GSDC { ID_RGD = this.IDGESDOC_UID };
        if (!aDocumento.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        if (aDocumento.GetNativeStatusCode() != "BOZZA")
        {
          theErrorMessage = new ErrorMessage("Attenzione! Il Valore può essere modificato solo se il Documento è nello stato 'Bozza'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
          return false;
        }

        // This DataTable is replaced by the out argument of ReadCustomTable, so its initial value
        // plays no part.
        DataTable aTable = new DataTable();
        if (!SqlServerDriver.ReadCustomTable(new GETULTIMOSTATODOCUMENTO1 { INPUT_ID_DOCUMENTO = { Value = IDGESDOC_UID } }, theSqlTransaction, out aTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        if (aTable.Rows.Count == 1)
        {
          Boolean aStatoTerminale = Convert.ToBoolean(aTable.Rows[0]["STATO_TERMINALE_STATO_CLASSE"]);
          Boolean aStatoPozzo = Convert.ToBoolean(aTable.Rows[0]["STATO_POZZO_STATO_CLASSE"]);
          if (aStatoTerminale)
          {
            theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile modificare il Valore perché il Documento si trova in uno Stato 'Terminale'");
            return false;
          }
          else if (aStatoPozzo)
          {
            theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile modificare il Valore perché il Documento si trova in uno Stato 'Pozzo'");
            return false;
          }
        }

        CMPO aCampo = new CMPO { ID_RGD = this.IDCAMPO_UID };
        if (!aCampo.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        TCMP aTipoCampo = new TCMP { ID_RGD = aCampo.IDTIPCAM_UID };
        if (!aTipoCampo.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        long aTipoValoreCodice = aTipoCampo.CODICE_ING;
        // Only the reference-typed fields are checked. The LOG__SNG, INT__ING and CUR__IMP fields
        // are non-nullable, and any code not listed passes without a check.
        switch (aTipoValoreCodice)
        {
          case TCMP.TIP__TXG:
            if (this.VALTESTO_TXG == null)
            {
              theErrorMessage = new ErrorMessage("Attenzione! Il Valore non può essere aggiornato perché il Testo non è stato valorizzato");
              return false;
            }
            break;
          case TCMP.DAT__DTC:
            if (this.VALDATA_DTC == null)
            {
              theErrorMessage = new ErrorMessage("Attenzione! Il Valore non può essere aggiornato perché la Data non è stata valorizzata");
              return false;
            }
            break;
          case TCMP.TXL__TXX:
            if (this.VALTESLU_TXX == null)
            {
              theErrorMessage = new ErrorMessage("Attenzione! Il Valore non può essere aggiornato perché il Testo non è stato valorizzato");
              return false;
            }
            break;
          case TCMP.LNK__TXG:
            if (this.VALLINK_TXG == null)
            {
              theErrorMessage = new ErrorMessage("Attenzione! Il Valore non può essere aggiornato perché il Link non è stato valorizzato");
              return false;
            }
            break;
          case TCMP.EM__TXG:
            if (this.VALEMAIL_TXG == null)
            {
              theErrorMessage = new ErrorMessage("Attenzione! Il Valore non può essere aggiornato perché l'Email non è stata valorizzata");
              return false;
            }
            break;
          case TCMP.FLE_TXG:
            if (this.VALFILE_UID == null)
            {
              theErrorMessage = new ErrorMessage("Attenzione! Il Valore non può essere aggiornato perché il File non è stato valorizzato");
              return false;
            }
            break;
          case TCMP.HTM_TXX:
            if (this.VALHTML_TXX == null)
            {
              theErrorMessage = new ErrorMessage("Attenzione! Il Valore non può essere aggiornato perché il Testo HTML non è stato valorizzato");
              return false;
            }
            break;
        }

        if (this.POSIZION_ING == 0)
        {
          if (aCampo.CARDINAL_TXC == "0N" || aCampo.CARDINAL_TXC == "1N")
          {
            DataTable aTable2 = null;
            if (!SqlServerDriver.ReadCustomTable(new GETVALOREULTIMAPOSIZIONE { INPUT_ID_CAMPO = { Value = IDCAMPO_UID }, INPUT_ID_DOCUMENTO = { Value = IDGESDOC_UID } }, theSqlTransaction, out aTable2, out theErrorMessage))
              throw new ErrorMessageException(theErrorMessage);

            this.POSIZION_ING = Convert.ToInt32(aTable2.Rows[0]["ULTIMA_POSIZIONE"].ToString()) + 10;
          }
        }

        // For DAT__DTC a null date has already been rejected by the switch, so .Value is safe to
        // read here.
        if (aTipoCampo.CODICE_ING == TCMP.DAT__DTC && aCampo.DATANOTH_SNG)
        {
          int aYear = VALDATA_DTC.Value.Year;
          int aMonth = VALDATA_DTC.Value.Month;
          int aDay = VALDATA_DTC.Value.Day;

          this.VALDATA_DTC = new DateTime(aYear, aMonth, aDay);
        }

        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }

    /// <summary>
    /// Unlike OnAfterCreate, this refreshes the GSDC on every update, with no batch check.
    /// </summary>
    protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
    {
      try
      {
        GSDC aDocumento = new GSDC { ID_RGD = this.IDGESDOC_UID };
        if (!aDocumento.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        if (!aDocumento.AggiornaIntestazioniDocumento(theSqlTransaction, false, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }

    /// <summary>
    /// The GSDC is read only so that a failed read aborts the delete; the object itself is
    /// discarded. There is no BOZZA check here, only the terminal and 'Pozzo' state checks, and the
    /// base hook decides last.
    /// </summary>
    protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
    {
      try
      {
        if (!new GSDC { ID_RGD = this.IDGESDOC_UID }.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        DataTable aTable = new DataTable();
        if (!SqlServerDriver.ReadCustomTable(new GETULTIMOSTATODOCUMENTO1 { INPUT_ID_DOCUMENTO = { Value = IDGESDOC_UID } }, theSqlTransaction, out aTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        if (aTable.Rows.Count == 1)
        {
          Boolean aStatoTerminale = Convert.ToBoolean(aTable.Rows[0]["STATO_TERMINALE_STATO_CLASSE"]);
          Boolean aStatoPozzo = Convert.ToBoolean(aTable.Rows[0]["STATO_POZZO_STATO_CLASSE"]);
          if (aStatoTerminale)
          {
            theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile annullare il Valore perché il Documento si trova in uno Stato 'Terminale'");
            return false;
          }
          else if (aStatoPozzo)
          {
            theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile annullare il Valore perché il Documento si trova in uno Stato 'Pozzo'");
            return false;
          }
        }

        return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }

    /// <summary>
    /// The GSDC refresh is skipped while GSDC.IsDeleting is true for this IDGESDOC_UID. Otherwise
    /// it runs before the base hook's result is returned.
    /// </summary>
    protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      try
      {
        if (!GSDC.IsDeleting(this.IDGESDOC_UID))
        {
          GSDC aDocumento = new GSDC { ID_RGD = this.IDGESDOC_UID };
          if (!aDocumento.Read(theSqlTransaction, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          if (!aDocumento.AggiornaIntestazioniDocumento(theSqlTransaction, false, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);
        }

        return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Copies OCR_TXG into the field chosen by theTipoCampoCodice. Returns true only when a field
    /// was actually set. A null OCR_TXG, unparsable text, FLE_TXG, HTM_TXX and unlisted codes all
    /// return false and leave the fields as they were.
    /// </summary>
    public Boolean TryToUseOCRValue(long theTipoCampoCodice)
    {
      if (this.OCR_TXG != null)
      {
        switch (theTipoCampoCodice)
        {
          case TCMP.TIP__TXG:
            this.VALTESTO_TXG = this.OCR_TXG;
            return true;
          case TCMP.LOG__SNG:
            // Trimmed, lower-cased words map to booleans: "si", "true", "vero" and "1" set true,
            // while "no", "false", "falso" and "0" set false. Any other text falls through to
            // false without touching VALSINO_SNG.
            switch (this.OCR_TXG.Trim().ToLower())
            {
              case "si":
              case "true":
              case "vero":
              case "1":
                this.VALSINO_SNG = true;
                return true;
              case "no":
              case "false":
              case "falso":
              case "0":
                this.VALSINO_SNG = false;
                return true;
              default:
                break;
            }
            break;
          case TCMP.INT__ING:
            Int64 aInt64 = 0;
            // Uses the current culture. Text such as "12a" or an empty string fails, and the
            // method returns false.
            if (Int64.TryParse(this.OCR_TXG, out aInt64))
            {
              this.VALINTER_ING = aInt64;
              return true;
            }
            break;
          case TCMP.CUR__IMP:
            decimal aCurrency = 0;
            // Parsed with the current culture, so the meaning of '.' and ',' in the text depends
            // on the thread's settings.
            if (decimal.TryParse(this.OCR_TXG, out aCurrency))
            {
              this.VALVALUT_IMP = aCurrency;
              return true;
            }
            break;
          case TCMP.DAT__DTC:
            DateTime aData;
            // Cleans up date text before parsing. Spaces are removed, the text is cut to 10
            // characters and brackets become '/'. Then a '1' at index 2 or 5 of a 10-character
            // string becomes '/', so "dd1mm1yyyy" turns into "dd/mm/yyyy".
            string aValue = this.OCR_TXG.Replace(" ", "");
            if (aValue.Length > 10)
              aValue = aValue.Substring(0, 10);
            aValue = aValue.Replace("[", "/");
            aValue = aValue.Replace("]", "/");
            if (aValue.Length == 10 && aValue.Substring(2, 1) == "1")
              aValue = aValue.Substring(0, 2) + "/" + aValue.Substring(3);
            if (aValue.Length == 10 && aValue.Substring(5, 1) == "1")
              aValue = aValue.Substring(0, 5) + "/" + aValue.Substring(6);
            // Parsed with the it-IT culture, so the day comes before the month.
            if (DateTime.TryParse(aValue, new System.Globalization.CultureInfo("it-IT"), System.Globalization.DateTimeStyles.None, out aData))
            {
              // Dates in year 1753 or earlier are rejected and the method returns false.
              if (aData.Year > 1753)
              {
                this.VALDATA_DTC = aData;
                return true;
              }
            }
            break;
          case TCMP.TXL__TXX:
            this.VALTESLU_TXX = this.OCR_TXG;
            return true;
          case TCMP.LNK__TXG:
            this.VALLINK_TXG = this.OCR_TXG;
            return true;
          case TCMP.EM__TXG:
            this.VALEMAIL_TXG = this.OCR_TXG;
            return true;
          case TCMP.FLE_TXG:
            return false;
          case TCMP.HTM_TXX:
            return false;
        }
      }

      return false;
    }

    /// <summary>
    /// Loads CMPO and TCMP through GetById, outside any transaction, then applies the emptiness
    /// test for the type code. Null strings, false, 0 and a missing date count as empty, but an
    /// empty string does not. An unknown code throws NotImplementedException.
    /// </summary>
    public Boolean IsEmpty()
    {
      CMPO aCampo = CMPO.GetById(this.IDCAMPO_UID);
      TCMP aTipoCampo = TCMP.GetById(aCampo.IDTIPCAM_UID);

      long aTipoValoreCodice = aTipoCampo.CODICE_ING;
      switch (aTipoValoreCodice)
      {
        case TCMP.TIP__TXG: return (this.VALTESTO_TXG == null);
        case TCMP.LOG__SNG: return (!this.VALSINO_SNG);
        case TCMP.INT__ING: return (this.VALINTER_ING == 0);
        case TCMP.CUR__IMP: return (this.VALVALUT_IMP == 0);
        case TCMP.DAT__DTC: return (!this.VALDATA_DTC.HasValue);
        case TCMP.TXL__TXX: return (this.VALTESLU_TXX == null);
        case TCMP.LNK__TXG: return (this.VALLINK_TXG == null);
        case TCMP.EM__TXG: return (this.VALEMAIL_TXG == null);
        case TCMP.FLE_TXG: return (this.VALFILE_UID == null);
        case TCMP.HTM_TXX: return (this.VALHTML_TXX == null);
        default: throw new NotImplementedException();
      }
    }

    /// <summary>
    /// Maps a type code (1–10) to a column name. nameof is used where the field and column names
    /// match, and literals where the column has a doubled underscore (VALSINO__SNG, VALDATA__DTC,
    /// VALHTML__TXX). Codes 7 and 9 return the description columns VALLKDES_TXG and VALFLDES_TXG.
    /// The mapping matches documentValueDef.getValueFieldName.
    /// </summary>
    public static string GetNomeCampo(int theCodiceTipoCampo)
    {
      switch (theCodiceTipoCampo)
      {
        case 1: return nameof(VALTESTO_TXG);
        case 2: return "VALSINO__SNG";
        case 3: return nameof(VALINTER_ING);
        case 4: return nameof(VALVALUT_IMP);
        case 5: return "VALDATA__DTC";
        case 6: return nameof(VALTESLU_TXX);
        case 7: return nameof(VALLKDES_TXG);
        case 8: return nameof(VALEMAIL_TXG);
        case 9: return nameof(VALFLDES_TXG);
        case 10: return "VALHTML__TXX";
        default: throw new NotImplementedException();
      }
    }

    #endregion

    #region UI Functions

    /// <summary>
    /// Builds the (CMPO id, NOME_TXG) choices for the CLDC of the parent GSDC. With no IDGESDOC_UID
    /// parent key, it returns true with an empty list. When exactly one choice remains, it becomes
    /// the default.
    /// </summary>
    public Boolean UIGetListaCampi(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaCampi, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null;
        theDefaultValue = null;

        theListaCampi = new List<KeyValuePair<Object, String>>();

        if (theParentKeys == null || theParentKeys["IDGESDOC_UID"] == null)
          return true;

        CLDC theCLDocumento = null;

        if (theParentKeys["IDGESDOC_UID"] != null) //PARENT
        {
          GSDC aGDocumento = new GSDC();
          aGDocumento.ID_RGD = theParentKeys["IDGESDOC_UID"].ToString();
          if (!aGDocumento.Read(out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          theCLDocumento = new CLDC();
          theCLDocumento.ID_RGD = aGDocumento.IDCLADOC_UID;
          if (!theCLDocumento.Read(out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);
        }

        if (theCLDocumento != null) //OWNER
        {
          CMPO aCampo = new CMPO();
          DataTable aDataTable = new DataTable();
          // Loads every CMPO row whose IDCLADOC_UID points at the CLDC found above.
          if (!aCampo.Read(new ParentReference(theCLDocumento, "IDCLADOC_UID"), aDataTable, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          foreach (DataRow aDataRow in aDataTable.Rows)
          {
            aCampo = new CMPO();
            aCampo.LoadFromDataRow(aDataRow);

            // A new value (IDCAMPO_UID null) may choose only 0N/1N fields. An existing value sees
            // only its own field, matched without regard to case.
            if (IDCAMPO_UID == null)
            {
              if (aCampo.CARDINAL_TXC == "0N" || aCampo.CARDINAL_TXC == "1N")
                theListaCampi.Add(new KeyValuePair<Object, String>(aCampo.ID_RGD, aCampo.NOME_TXG));
            }
            else
            {
              if (aCampo.ID_RGD.ToUpper() == IDCAMPO_UID.ToUpper())
                theListaCampi.Add(new KeyValuePair<Object, String>(aCampo.ID_RGD, aCampo.NOME_TXG));
            }
          }

          if (theListaCampi.Count == 1)
          {
            theDefaultValue = theListaCampi[0].Key.ToString();
          }
        }

        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);

        theListaCampi = null;
        theDefaultValue = null;
        return false;
      }
    }

    /// <summary>
    /// Offers text choices for VALTESTO_TXG. If CMPO.LKSQL_TXX is set, that SQL text runs with an
    /// empty parameter list and the column named by CODICE_TXG is read; otherwise the VASC rows
    /// under the CMPO are used. No CMPO yields an empty list.
    /// </summary>
    public Boolean UIGetListaValoriTesto(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaValoriTesto, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null;
        theDefaultValue = null;
        theListaValoriTesto = new List<KeyValuePair<object, string>>();

        CMPO aCampo = null;

        if (this.IDCAMPO_UID != null)
        {
          aCampo = new CMPO();
          aCampo.ID_RGD = this.IDCAMPO_UID;
          if (!aCampo.Read(out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);
        }

        if (aCampo != null)
        {
          DataTable aDataTable = new DataTable();
          if (aCampo.LKSQL_TXX != null)
          {
            List<SqlParameter> aSqlParameterList = new List<SqlParameter>();

            if (!SqlServerDriver.ReadCustomTable(aCampo.LKSQL_TXX, aSqlParameterList, out aDataTable, out theErrorMessage))
              throw new ErrorMessageException(theErrorMessage);

            // If the query result has no column named CODICE_TXG, the rows are cleared, so the
            // list ends up empty apart from the current value.
            if (!aDataTable.Columns.Contains(aCampo.CODICE_TXG))
              aDataTable.Rows.Clear();
          }
          else
          {
            VASC aVASC = new VASC();
            if (!aVASC.Read(new ParentReference(aCampo, "IDCAMPO__UID"), aDataTable, out theErrorMessage))
              throw new ErrorMessageException(theErrorMessage);
          }

          Boolean aFlagValoreTestoPresente = false;
          // Only VASC rows are sorted by VALTESTO_TXG. Rows from LKSQL_TXX keep the order the
          // query returned.
          foreach (DataRow aDataRow in aDataTable.Select("", aCampo.LKSQL_TXX == null ? "VALTESTO_TXG" : ""))
          {
            string aValoreTesto = aCampo.LKSQL_TXX == null ? aDataRow["VALTESTO_TXG"].ToString() : aDataRow[aCampo.CODICE_TXG].ToString();
            theListaValoriTesto.Add(new KeyValuePair<object, string>(aValoreTesto, aValoreTesto));

            if (this.VALTESTO_TXG != null && this.VALTESTO_TXG.ToLower() == aValoreTesto.ToLower())
              aFlagValoreTestoPresente = true;
          }

          // The current text is kept as an option even when no row matches it. With rows "A" and
          // "B", a current "c" is appended, while "b" is not, because matching ignores case. For a
          // VASC source with no rows, nothing is added.
          if (this.VALTESTO_TXG != null && !aFlagValoreTestoPresente)
          {
            if (aDataTable.Rows.Count > 0 || aCampo.LKSQL_TXX != null)
              theListaValoriTesto.Add(new KeyValuePair<object, string>(this.VALTESTO_TXG, this.VALTESTO_TXG));
          }
        }

        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);

        theListaValoriTesto = null;
        theDefaultValue = null;
        return false;
      }
    }

    /// <summary>
    /// Returns three fixed HTML link targets with their labels, used for VALLKTAR_TXG, and no
    /// default.
    /// </summary>
    public Boolean UIGetListaTarget(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaTarget, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null;
        theDefaultValue = null;
        theListaTarget = new List<KeyValuePair<object, string>>();
        theListaTarget.Add(new KeyValuePair<object, string>("_self", "Stessa pagina"));
        theListaTarget.Add(new KeyValuePair<object, string>("_blank", "Nuova pagina"));
        theListaTarget.Add(new KeyValuePair<object, string>("_parent", "Pagina principale"));
        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);

        theListaTarget = null;
        theDefaultValue = null;
        return false;
      }
    }

    #endregion

    #region Classes

    /// <summary>
    /// Link value. documentValue fills url, description and target from VALUELINK* columns and
    /// leaves file null.
    /// </summary>
    [Serializable()]
    public class link
    {
      public string url { get; set; }
    
      public string description { get; set; }
      
      public string target { get; set; }

      public FILE.file file { get; set; }
    }

    /// <summary>
    /// One value of a GSDC as read from a query row. VALUETYPE uses the same 1–10 codes as
    /// GetNomeCampo and selects the column that becomes value.
    /// </summary>
    [Serializable()]
    public class documentValue
    {
      public string name { get; set; }

      public string code { get; set; }

      public int type { get; set; }

      public Object value { get; set; }

      public Object index { get; set; }

      /// <summary>
      /// Text types (1, 6, 10) use ToString, so DBNull gives "". Boolean, number, date and email
      /// values stay null on DBNull. With a non-empty theFormat, numbers and dates become formatted
      /// strings, for example integer 7 with format "000" gives "007".
      /// </summary>
      public documentValue(DataRow theDataRow, string theFormat)
      {
        var aValueIndex = Convert.ToInt32(theDataRow["VALUEINDEX"]);
        var aValueName = theDataRow["VALUENAME"].ToString();
        var aValueCode = theDataRow["VALUECODE"].ToString();
        var aValueType = Convert.ToInt32(theDataRow["VALUETYPE"]);
        Object aValue = null;
        switch (aValueType)
        {
          case 1:
            aValue = theDataRow["VALUETEXT"].ToString();
            break;
          case 6:
            aValue = theDataRow["VALUELONGTEXT"].ToString();
            break;
          case 10:
            aValue = theDataRow["VALUEHTML"].ToString();
            break;
          case 2:
            if (theDataRow["VALUEBOOLEAN"] != System.DBNull.Value)
              aValue = Convert.ToBoolean(theDataRow["VALUEBOOLEAN"]);
            break;
          case 3:
            if (theDataRow["VALUEINTEGER"] != System.DBNull.Value)
            {
              if (theFormat != null && theFormat != "")
                aValue = Convert.ToInt64(theDataRow["VALUEINTEGER"]).ToString(theFormat);
              else
                aValue = Convert.ToInt64(theDataRow["VALUEINTEGER"]);
            }
            break;
          case 4:
            if (theDataRow["VALUECURRENCY"] != System.DBNull.Value)
            {
              if (theFormat != null && theFormat != "")
                aValue = Convert.ToDecimal(theDataRow["VALUECURRENCY"]).ToString(theFormat);
              else
                aValue = Convert.ToDecimal(theDataRow["VALUECURRENCY"]);
            }
            break;
          case 5:
            if (theDataRow["VALUEDATE"] != System.DBNull.Value)
            {
              if (theFormat != null && theFormat != "")
                aValue = Convert.ToDateTime(theDataRow["VALUEDATE"]).ToString(theFormat);
              else
                aValue = Convert.ToDateTime(theDataRow["VALUEDATE"]);
            }
            break;
          // A link object is created even when the columns are DBNull, in which case its strings
          // are "".
          case 7:
            var alink = new link();
            alink.url = theDataRow["VALUELINK"].ToString();
            alink.description = theDataRow["VALUELINKDESC"].ToString();
            alink.target = theDataRow["VALUELINKTARGET"].ToString();
            aValue = alink;
            break;
          case 8:
            if (theDataRow["VALUEEMAIL"] != System.DBNull.Value)
              aValue = theDataRow["VALUEEMAIL"].ToString();
            break;
          // File values become an FPTR.filePointer with a FILE.file holding name and size. A
          // DBNull description stays null.
          case 9:
            var afile = new FPTR.filePointer();
            afile.file = new FILE.file();
            afile.id = theDataRow["VALUEFILEID"].ToString();
            afile.description = theDataRow["VALUEFILEDESC"] != DBNull.Value ? theDataRow["VALUEFILEDESC"].ToString() : null;
            afile.file.name = theDataRow["VALUEFILENAME"].ToString();
            afile.file.size = Convert.ToInt64(theDataRow["VALUEFILESIZE"]);
            aValue = afile;
            break;
        }
        this.code = aValueCode;
        this.index = aValueIndex;
        this.name = aValueName;
        this.type = aValueType;
        this.value = aValue;
      }
    }

    /// <summary>
    /// Names a value by code, with a type (1–10) and an optional format. getValueFieldName maps the
    /// type to the same column names as GetNomeCampo but throws a plain Exception for unknown
    /// types.
    /// </summary>
    [Serializable()]
    public class documentValueDef
    {
      public string code { get; set; }

      public string format { get; set; }

      public Int32 type { get; set; }

      internal string getValueFieldName()
      {
        switch (type)
        {
          case 1: return nameof(VALTESTO_TXG);
          case 2: return "VALSINO__SNG";
          case 3: return nameof(VALINTER_ING);
          case 4: return nameof(VALVALUT_IMP);
          case 5: return "VALDATA__DTC";
          case 6: return nameof(VALTESLU_TXX);
          case 7: return nameof(VALLKDES_TXG);
          case 8: return nameof(VALEMAIL_TXG);
          case 9: return nameof(VALFLDES_TXG);
          case 10: return "VALHTML__TXX";
          default: throw new Exception("The specified Value Type is invalid.");
        }
      }
    }

    /// <summary>
    /// Adds untyped start and end bounds to a value definition.
    /// </summary>
    [Serializable()]
    public class documentValueFilter : documentValueDef
    {
      public Object start { get; set; }

      public Object end { get; set; }
    }

    /// <summary>
    /// Adds a direction string to a value definition used for ordering.
    /// </summary>
    [Serializable()]
    public class documentValueOrder : documentValueDef
    {
      public string direction { get; set; }
    }

    #endregion
  }
}
