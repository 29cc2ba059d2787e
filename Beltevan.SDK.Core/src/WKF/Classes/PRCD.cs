/*
 * Stores a numbered instance of a PROC record and drives its workflow side effects through the
 * BoundEntity lifecycle hooks. Before insertion, OnBeforeCreate fetches a number from a stored
 * query and writes it to NUMERO_ING. After insertion, OnAfterCreate updates budget charges for two
 * specific procedure ids, resolves the configured recipients into contacts and email addresses,
 * and creates one PINV row per unique address and template. OnBeforeDelete removes the PRMT and
 * PINV rows that reference this record, and CreaMessaggioNotificaWorkflowByModello turns one PINV
 * into a MESS built from a MODL template, with placeholder substitution and attached files. Every
 * method reports failure by returning false with an ErrorMessage instead of letting the exception
 * escape.
 */
using System;
using System.Collections;

using System.Collections.Generic;

using System.Data;

using System.Data.SqlClient;


using System.IO;

using System.Data.OleDb;



using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Modules.GES.Classes;
using System.Data.SqlTypes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.EML.Classes;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
  ///<summary>
  ///Procedimento
  ///<para>Trova le istanze delle procedure </para>
  ///</summary>
  [TableBinding("SYS_WKF_PRCD", false, true, false)]
  [ModelNumber("MSTSYS-PRJ-ERP-WKF-PRCD")]
  public class PRCD : BoundEntity
  {
    /// <summary>
    /// Parent PROC id. GetSummary, OnAfterCreate and CreaMessaggioNotificaWorkflowByModello each
    /// read that PROC through it, so it must point to an existing record before they run.
    /// </summary>
    [FieldBinding("IDPROC___UID", null, false, false, @"Id Procedura")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(PROC))]
    [PartNumber("DN6376PD")]
    public string IDPROC_UID;

    /// <summary>
    /// Number assigned in OnBeforeCreate from WKF_GETULTIMONUMEROPROCEDIMENTO. Values above zero
    /// are printed padded to five digits in summaries and message text.
    /// </summary>
    [FieldBinding("NUMERO___ING", null, false, false, @"Numero")]
    [FieldRuleNumeric("ING", 0)]
    [PartNumber("DN5376PD")]
    public long NUMERO_ING;

    [FieldBinding("OGGETTO__TXG", null, true, true, @"Oggetto")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("WN5386ZD")]
    public string OGGETTO_TXG;

    /// <summary>
    /// Link to a USER record through the parent binding.
    /// </summary>
    [FieldBinding("MNGRUSID_UID", null, true, true, @"Id Utente Manager")]
    [FieldRuleString("UID", false, null)]
    [ParentBinding(typeof(USER))]
    [PartNumber("RN3396AD")]
    public string MNGRUSID_UID;

    /// <summary>
    /// Builds a one-line text from the number and the parent PROC name, e.g. "Numero: 00042 -
    /// Procedura: 'X'"; on any failure the summary is null and the method returns false.
    /// </summary>
    public override bool GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
    {
      try
      {
        theSummaryText = "";

        long UltimoNumeroProcedimento = this.NUMERO_ING;
        // Example: 42 gives "00042". Zero or a negative number gives "00000". Values with more
        // than five digits print in full, e.g. 123456.
        theSummaryText += "Numero: " + (UltimoNumeroProcedimento > 0 ? UltimoNumeroProcedimento.ToString("00000") : "00000");

        //--------------------
        // Procedura
        //--------------------
        PROC Procedura = new PROC();
        Procedura.ID_RGD = this.IDPROC_UID;
        // A failed read becomes an exception, so the catch returns false with a null summary
        // instead of a partial text.
        if (!Procedura.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
        theSummaryText += " - Procedura: '" + Procedura.NOME_TXG + "'";

        theErrorMessage = null;
        return (true);
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);

        theSummaryText = null;

        return (false);
      }
    }

    /// <summary>
    /// The number is fetched and stored before the base hook runs, so it is already on the entity
    /// when base creation continues. If the lookup fails, the base hook is skipped and creation
    /// reports false.
    /// </summary>
    protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      try
      {
        //----------------------------
        // GetUltimoNumeroProcedimento
        //----------------------------
        long UltimoNumeroProcedimento = 0;
        if (!GetUltimoNumeroProcedimento(theSqlTransaction, out UltimoNumeroProcedimento, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
        NUMERO_ING = UltimoNumeroProcedimento;

        return (base.OnBeforeCreate(theSqlTransaction, out theErrorMessage));
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);

        return (false);
      }
    }

    /// <summary>
    /// Runs after insertion in the same transaction. It first updates budgets for certain
    /// procedures, then gathers recipient contacts per PNOT, then creates PINV rows. Any failing
    /// step throws into the catch, which returns false and skips the base hook.
    /// </summary>
    protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref Boolean theNeedReload, out ErrorMessage theErrorMessage)
    {
      try
      {
        //----------------------
        // Read Procedura
        //----------------------
        PROC Procedura = new PROC();
        Procedura.ID_RGD = this.IDPROC_UID;
        if (!Procedura.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        //--------------------
        // Read Area
        //--------------------
        RECO Branch = new RECO();
        // Reads a RECO with the same id as this record. Its OWNER_OWN supplies the recipient for
        // actor code "OPR" below. The read is needed even when no such recipient is configured,
        // because a failed read aborts the hook.
        Branch.ID_RGD = this.ID_RGD;
        if (!Branch.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        //------------------------
        // Aggiornamento importi oneri budget della procedura
        //------------------------
        switch (Procedura.ID_RGD.ToLower())
        {
          case "de5fa3de-b100-4e14-b9ae-7ca8de8a6b32":
            if (!AggiornaImportoOneriBudgetCostoByRDA(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
            if (!AggiornaImportoOneriBudgetAreaByRDA(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
            break;
          case "96bb46bc-fd39-4925-8134-d666ef8ed4f3":
            if (!AggiornaImportoOneriBudgetCostoByFatturaPassiva(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
            if (!AggiornaImportoOneriBudgetAreaByFatturaPassiva(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
            break;
        }

        //-------------------------------
        // Reperimento destinatario notifiche workflow procedura
        //-------------------------------
        DataTable Dt = new DataTable();
        List<SqlParameter> spList = new List<SqlParameter>();

        spList.Add(new SqlParameter("@ID_PROCEDURA", Procedura.ID_RGD));

        // Loads the recipient configuration rows for the parent procedure. Each row becomes a PNDS
        // naming a PNOT and how its contacts are found.
        if (!SqlServerDriver.ReadCustomTable("WKF_GETDESTINATARINOTIFICHEPROCEDURA", spList, theSqlTransaction, out Dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        // Collects unique email targets across all recipient rows. The key is "email|PNOT id",
        // lower-cased and trimmed, and the value is the first CONT found for that key. SortedList
        // keeps entries ordered by key, which decides processing order below.
        SortedList SlDest = new SortedList();
        foreach (DataRow Dr in Dt.Rows)
        {
          //-------------------
          // Inizializzazione Destinatario
          //-------------------
          PNDS Destinatario = new PNDS();
          Destinatario.LoadFromDataRow(Dr);

          //-------------------
          // Lettura Pseudo Notifica
          //-------------------
          PNOT PseudoNotifica = new PNOT();
          PseudoNotifica.ID_RGD = Destinatario.IDPNOT_UID;
          if (!PseudoNotifica.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

          //-------------------
          // Lettura Contatti Destinatari
          //-------------------
          List<string> ListaIDCONTDestinatari = new List<string>();

          // Type "C" takes the contact id stored on the recipient row directly.
          if (Destinatario.TIPODEST_TXC == "C")
          {
            //-------------------
            // IDCONT_UID riportato nelle notifiche della procedura
            //-------------------
            if (!ListaIDCONTDestinatari.Contains(Destinatario.IDCONT_UID.ToUpper())) ListaIDCONTDestinatari.Add(Destinatario.IDCONT_UID.ToUpper());
          }
          else if (Destinatario.TIPODEST_TXC == "U")
          {
            //-------------------
            // IDCONT_UID appertenenti all'uffico riportato nelle notifiche della procedura
            //-------------------
            List<String> LstIDCONT = null;
            // Type "U" expands to every contact id that GetContactsInOffice returns for the
            // recipient's office.
            if (!USER.GetContactsInOffice(theSqlTransaction, Destinatario.IDUFFC_UID, out LstIDCONT, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

            foreach (string IDCONT in LstIDCONT)
            {
              if (!ListaIDCONTDestinatari.Contains(IDCONT.ToUpper())) ListaIDCONTDestinatari.Add(IDCONT.ToUpper());
            }
          }
          else if (Destinatario.TIPODEST_TXC == "A")
          {
            List<string> LstIDUserDestinatari = null;

            // Only actor code "OPR" yields a user: the owner of the RECO read above. Any other
            // code leaves the list null, and this recipient adds no contacts.
            switch (Destinatario.TPATTORE_TXC)
            {
              case "OPR":
                LstIDUserDestinatari = new List<string>();

                LstIDUserDestinatari.Add(Branch.OWNER_OWN);
                break;
            }

            if (LstIDUserDestinatari != null)
            {
              foreach (string IDUserDestinatario in LstIDUserDestinatari)
              {
                //-------------------
                // Lettura User Destinatario
                //-------------------
                USER UserDestinatario = new USER();
                UserDestinatario.ID_RGD = IDUserDestinatario;
                if (!UserDestinatario.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                //-------------------
                // Inserimento contatto dell'utente
                //-------------------
                if ((!UserDestinatario.ISLOCKED_SNG) && (UserDestinatario.IDCONTAT_UID != null))
                {
                  //-------------------
                  // Verifico la data oblio del contatto dell'utente
                  //-------------------
                  CONT Contatto = new CONT();
                  Contatto.ID_RGD = UserDestinatario.IDCONTAT_UID;
                  if (!Contatto.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                  if (Contatto.DATOBLIO_DTC == null)
                  {
                    //-------------------
                    // Contatto senza data oblio
                    //-------------------
                    if (!ListaIDCONTDestinatari.Contains(UserDestinatario.IDCONTAT_UID.ToUpper())) ListaIDCONTDestinatari.Add(UserDestinatario.IDCONTAT_UID.ToUpper());
                  }
                }


                // When TPATONLY_SNG is false, the actor code selects a USER lookup that returns
                // further contact ids for the same user. Codes without a case here leave the list
                // null and add nothing.
                if (!Destinatario.TPATONLY_SNG)
                {
                  List<string> LstIDCONTDestinatariAggiuntivi = null;

                  //-------------------
                  // IDCONT di utenti collegati all'IDCONT del destinatario 
                  //-------------------
                  switch (Destinatario.TPATTORE_TXC)
                  {
                    case "UCL":
                      if (!USER.GetContactsSameOffice(theSqlTransaction, UserDestinatario.ID_RGD, out LstIDCONTDestinatariAggiuntivi, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                      break;
                    case "URS":
                      if (!USER.GetChiefContacts(theSqlTransaction, UserDestinatario.ID_RGD, out LstIDCONTDestinatariAggiuntivi, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                      break;
                    case "ORS":
                      if (!USER.GetChiefChainContacts(theSqlTransaction, UserDestinatario.ID_RGD, out LstIDCONTDestinatariAggiuntivi, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                      break;
                  }

                  if (LstIDCONTDestinatariAggiuntivi != null)
                  {
                    foreach (string IDCONTDestinatarioAggiuntivo in LstIDCONTDestinatariAggiuntivi)
                    {
                      if (!ListaIDCONTDestinatari.Contains(IDCONTDestinatarioAggiuntivo.ToUpper())) ListaIDCONTDestinatari.Add(IDCONTDestinatarioAggiuntivo.ToUpper());
                    }
                  }
                }
              }
            }
          }

          // Each collected contact becomes up to three email targets. Only the first three
          // principal addresses are considered, each enabled by the matching EMAIL1/2/3_SNG flag
          // on the recipient row.
          foreach (String IDCONTDestinatario in ListaIDCONTDestinatari)
          {
            //-------------------
            // Lettura contatto destinatario
            //-------------------
            CONT Contatto = new CONT();
            Contatto.ID_RGD = IDCONTDestinatario;
            if (!Contatto.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

            //-------------------
            // Lettura Email Principali Contatto Destinatario
            //-------------------
            string email1DestPrincipale = null;
            string email2DestPrincipale = null;
            string email3DestPrincipale = null;
            string emailPecDestPrincipale = null;
            if (!Contatto.GetContattiEmailPrincipali(theSqlTransaction, out email1DestPrincipale, out email2DestPrincipale, out email3DestPrincipale, out emailPecDestPrincipale, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

            //-------------------
            // Verifico che la mail non sia mai stata inserita per lo stesso id notifiche
            //-------------------
            String emailDest1 = email1DestPrincipale + "|" + PseudoNotifica.ID_RGD;
            String emailDest2 = email2DestPrincipale + "|" + PseudoNotifica.ID_RGD;
            String emailDest3 = email3DestPrincipale + "|" + PseudoNotifica.ID_RGD;

            // Null addresses are excluded here even though their key strings were built above.
            if ((email1DestPrincipale != null) && (Destinatario.EMAIL1_SNG) && !SlDest.Contains(emailDest1.ToLower().Trim())) SlDest.Add(emailDest1.ToLower().Trim(), Contatto);
            if ((email2DestPrincipale != null) && (Destinatario.EMAIL2_SNG) && !SlDest.Contains(emailDest2.ToLower().Trim())) SlDest.Add(emailDest2.ToLower().Trim(), Contatto);
            if ((email3DestPrincipale != null) && (Destinatario.EMAIL3_SNG) && !SlDest.Contains(emailDest3.ToLower().Trim())) SlDest.Add(emailDest3.ToLower().Trim(), Contatto);
          }
        }

        //---------------------
        // Creazione notifiche procedura
        //---------------------
        SortedList SlEmailDestProc = new SortedList();
        if (SlDest.Count > 0)
        {
          for (int Index = 0; Index < SlDest.Count; Index++)
          {
            CONT Contatto = (CONT)SlDest.GetByIndex(Index);

            // Splits the key back into address and PNOT id. Both parts are already lower-cased, so
            // PINV stores the lower-cased address and the PNOT is re-read with a lower-cased id.
            String[] SlChiaveInfo = SlDest.GetKey(Index).ToString().Split('|');
            string EmailDest = SlChiaveInfo[0];
            string IDPseudoNotifica = SlChiaveInfo[1];

            PNOT PseudoNotifica = new PNOT();
            PseudoNotifica.ID_RGD = IDPseudoNotifica;
            if (!PseudoNotifica.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

            // Example: keys "a@x|p1" and "a@x|p2", whose PNOTs both use template M, both give
            // "a@x|m". Only p1, which sorts first, creates a PINV.
            string KeyEmailDestProc = EmailDest + "|" + PseudoNotifica.IDMODL_UID;
            bool creaPINV = false;

            if (!SlEmailDestProc.Contains(KeyEmailDestProc.ToLower().Trim()))
            {
              SlEmailDestProc.Add(KeyEmailDestProc.ToLower().Trim(), "");
              creaPINV = true;
            }

            if (creaPINV)
            {
              //-------------------
              // Verifica se lo scadenziario deve far partire una notifica di collecting
              //-------------------
              bool escalationPri = false;

              // The escalation check applies only to contacts of type "P" whose PNOT names an
              // SCTR. It asks that SCTR whether a currently valid treatment exists for the
              // contact.
              if ((Contatto.TIPO_TXC == "P") && (PseudoNotifica.IDSCTR_UID != null))
                {
                var So = new SCTR();
                So.ID_RGD = PseudoNotifica.IDSCTR_UID;
                if (!So.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                bool existsTrattamentoCheAutorizzinoEscalation = false;
                if (!So.VerificaValiditaAttualeTrattamento(theSqlTransaction, Contatto.ID_RGD, out existsTrattamentoCheAutorizzinoEscalation, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                // escalationPri becomes true only when the check reports no valid treatment. In
                // every other case it stays false.
                if (!existsTrattamentoCheAutorizzinoEscalation) escalationPri = true;


              }

              //-------------------
              // Creazione notifica
              //-------------------
              PINV Pninv = new PINV();
              // The new PINV starts with a null ID_RGD, all processing flags false and all dates
              // null. IDPRCD_UID ties it to this record, so OnBeforeDelete can remove it.
              Pninv.ID_RGD = null;
              Pninv.PRIORITA_NMC = PseudoNotifica.PRIORITA_NMC;
              Pninv.DESTINAT_EML = EmailDest;
              Pninv.LAVORATO_SNG = false;
              Pninv.FALLITO_SNG = false;
              Pninv.SUCCESSO_SNG = false;
              Pninv.DATALAVZ_DTC = null;
              Pninv.DATAFALL_DTC = null;
              Pninv.DATASUCC_DTC = null;
              Pninv.SOLLECIT_SNG = false;
              Pninv.ESCPRI_SNG = escalationPri;
              Pninv.IDPNOT_UID = IDPseudoNotifica;
              Pninv.IDCONT_UID = Contatto.ID_RGD;
              Pninv.IDPRCD_UID = this.ID_RGD;
              // Any result other than Success aborts the whole hook with false.
              if (Pninv.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
            }
          }
        }

        // The base hook runs only after every PINV has been created.
        return (base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage));
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);

        return (false);
      }
    }

    /// <summary>
    /// Removes child rows that point to this record through IDPRCD___UID, first PRMT then PINV,
    /// inside the caller's transaction. The base hook runs only if both deletions succeed.
    /// </summary>
    protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
    {
      try
      {
        //----------------------
        // Cancellazione Procedure RBAC
        //----------------------
        PRMT Prmt = new PRMT();
        if (!Prmt.Delete(theSqlTransaction, new PRMT.ParentReference(this, "IDPRCD___UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        //---------------------
        // Cancellazione notifiche
        //---------------------
        PINV Pninv = new PINV();
        if (!Pninv.Delete(theSqlTransaction, new PINV.ParentReference(this, "IDPRCD___UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        return (base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage));
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);

        return (false);
      }
    }

    /// <summary>
    /// Thread di commento della procedura
    /// </summary>
    public bool GetThreads(SqlTransaction theSqlTransaction, out List<THRD> theThreads, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable Dt = null;
        List<SqlParameter> spList = new List<SqlParameter>();

        spList.Add(new SqlParameter("@PRCDID", this.ID_RGD));

        // Rows from WKF_GETTHREADSPROCEDIMENTO, filtered by @PRCDID set to this record's id, are
        // each loaded into a THRD. An empty result gives an empty list, while a failure gives a
        // null list and false.
        if (!SqlServerDriver.ReadCustomTable("WKF_GETTHREADSPROCEDIMENTO", spList, theSqlTransaction, out Dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        theThreads = new List<THRD>();

        foreach (DataRow Dr in Dt.Rows)
        {
          THRD Thrd = new THRD();
          Thrd.LoadFromDataRow(Dr);
          theThreads.Add(Thrd);
        }

        return (true);
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);

        theThreads = null;

        return (false);
      }
    }

    /// <summary>
    /// Ottiene l'ultimo numero del procedimento.
    /// </summary>
    private bool GetUltimoNumeroProcedimento(SqlTransaction theSqlTransaction, out long theUltimoNumeroProcedimento, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable Dt = null;
        // No parameters are passed, so the stored query alone decides the number.
        if (!SqlServerDriver.ReadCustomTable("WKF_GETULTIMONUMEROPROCEDIMENTO", new List<SqlParameter>(), theSqlTransaction, out Dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        // Unboxing cast of the first column of the first row. A column of another type, or an
        // empty result, throws, and the method reports false with 0.
        theUltimoNumeroProcedimento = (long)Dt.Rows[0][0];

        return (true);
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);

        theUltimoNumeroProcedimento = 0;

        return (false);
      }
    }

    /// <summary>
    /// Aggiorna l'importo oneri del budget costo e ambito costo associati alle fatture passive della procedura
    /// </summary>
    public bool AggiornaImportoOneriBudgetCostoByFatturaPassiva(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null;

        DataTable Dt = null;
        List<SqlParameter> spList = new List<SqlParameter>();
        
        spList.Add(new SqlParameter("@ID_PRCD", this.ID_RGD));
      
        // Each returned row's ID_______RGD names a BUCO. The read uses the overload without a
        // transaction, while AggiornaImportoOneri receives theSqlTransaction.
        if (!SqlServerDriver.ReadCustomTable("WKF_GETBUDGETCOSTOBYPRCDFATTURAPASSIVA", spList, theSqlTransaction, out Dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
        
        foreach (DataRow Dr in Dt.Rows)
        {
          string ACID_RGD = Dr["ID_______RGD"].ToString();
          BUCO buco = new BUCO();
          buco.ID_RGD =ACID_RGD;
          if (!buco.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
          if (!buco.AggiornaImportoOneri(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
        }

        return (true);
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);

        return (false);
      }
    }

    /// <summary>
    /// Aggiorna l'importo oneri dell'ambito costo dell'area associata alle fatture passive della procedura
    /// </summary>
    public bool AggiornaImportoOneriBudgetAreaByFatturaPassiva(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null;

        DataTable Dt = null;
        List<SqlParameter> spList = new List<SqlParameter>();

        spList.Add(new SqlParameter("@ID_PRCD", this.ID_RGD));

        // Same pattern as the cost version, but each row names a BUAR and calls
        // AggiornaImportoOneriCentriDiCostoArea.
        if (!SqlServerDriver.ReadCustomTable("WKF_GETBUDGETAREABYPRCDFATTURAPASSIVA", spList, theSqlTransaction, out Dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        foreach (DataRow Dr in Dt.Rows)
        {
          string ACID_RGD = Dr["ID_______RGD"].ToString();
          BUAR buar = new BUAR();
          buar.ID_RGD = ACID_RGD;
          if (!buar.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
          if (!buar.AggiornaImportoOneriCentriDiCostoArea(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
        }

        return (true);
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);

        return (false);
      }
    }

    /// <summary>
    /// Aggiorna l'importo oneri del budget costo e ambito costo associati alle rda della procedura
    /// </summary>
    private bool AggiornaImportoOneriBudgetCostoByRDA(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable Dt = null;
        List<SqlParameter> spList = new List<SqlParameter>();

        spList.Add(new SqlParameter("@ID_PRCD", this.ID_RGD));

        // Purchase-request variant, called from OnAfterCreate for one procedure id. It differs
        // from the invoice variant only in the stored query.
        if (!SqlServerDriver.ReadCustomTable("WKF_GETBUDGETCOSTOBYPRCDRICHIESTAACQUISTO", spList, theSqlTransaction, out Dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        foreach (DataRow Dr in Dt.Rows)
        {
          string ACID_RGD = Dr["ID_______RGD"].ToString();
          BUCO buco = new BUCO();
          buco.ID_RGD = ACID_RGD;
          if (!buco.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
          if (!buco.AggiornaImportoOneri(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
        }

        return (true);
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);

        return (false);
      }
    }

    /// <summary>
    /// Aggiorna l'importo oneri dell'ambito costo dell'area associata alle rda della procedura
    /// </summary>
    private bool AggiornaImportoOneriBudgetAreaByRDA(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable Dt = null;
        List<SqlParameter> spList = new List<SqlParameter>();

        spList.Add(new SqlParameter("@ID_PRCD", this.ID_RGD));

        // Purchase-request variant for area budgets, run after the cost-budget update in
        // OnAfterCreate.
        if (!SqlServerDriver.ReadCustomTable("WKF_GETBUDGETAREABYPRCDRICHIESTAACQUISTO", spList, theSqlTransaction, out Dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        foreach (DataRow Dr in Dt.Rows)
        {
          string ACID_RGD = Dr["ID_______RGD"].ToString();
          BUAR buar = new BUAR();
          buar.ID_RGD = ACID_RGD;
          if (!buar.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
          if (!buar.AggiornaImportoOneriCentriDiCostoArea(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
        }

        return (true);
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);

        return (false);
      }
    }

    /// <summary>
    /// Builds a MESS for one PINV. It reads the parent PROC, the PINV's PNOT and a MODL template,
    /// none of them inside a transaction. It fills placeholders, links resource and attachment
    /// files, then marks the message ready.
    /// </summary>
    public bool CreaMessaggioNotificaWorkflowByModello(PINV thePINV, out ErrorMessage theErrorMessage)
    {
      try
      {
        //--------------------------
        // Ricerca procedura
        //--------------------------
        PROC Procedura = new PROC();
        Procedura.ID_RGD = this.IDPROC_UID;
        if (!Procedura.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        //--------------------------
        // Ricerca notifica
        //--------------------------
        PNOT Pnot = new PNOT();
        Pnot.ID_RGD = thePINV.IDPNOT_UID;
        if (!Pnot.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        //--------------------------
        // Ricerca Modello
        //--------------------------
        string IDMODL = null;
        // Reminder PINVs (SOLLECIT_SNG true) use the PNOT's IDMODLS_UID template; all others use
        // IDMODL_UID.
        if (thePINV.SOLLECIT_SNG)
        {
          IDMODL = Pnot.IDMODLS_UID;
        }
        else
        {
          IDMODL = Pnot.IDMODL_UID;
        }

        MODL Modello = new MODL();
        Modello.ID_RGD = IDMODL;
        if (!Modello.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        string TestoMess = Modello.TESTO_TXX;
        string OggettoMess = Modello.OGGETTO_TXG;

        //-------------------------------------
        // Sostituzione simboli testo procedura
        //-------------------------------------
        SortedList SlIDAFSE = new SortedList();
        long UltimoNumeroProcedimento = this.NUMERO_ING;
        // Example: number 7 gives "00007". Zero gives an empty string here, unlike the "00000" in
        // GetSummary. The same replacements are applied to body and subject.
        TestoMess = TestoMess.Replace("[NUMERO___ING]", UltimoNumeroProcedimento > 0 ? UltimoNumeroProcedimento.ToString("00000") : "");
        TestoMess = TestoMess.Replace("[NOME_____TXG]", Procedura.NOME_TXG);
        OggettoMess = OggettoMess.Replace("[NUMERO___ING]", UltimoNumeroProcedimento > 0 ? UltimoNumeroProcedimento.ToString("00000") : "");
        OggettoMess = OggettoMess.Replace("[NOME_____TXG]", Procedura.NOME_TXG);

        //-------------------------------------
        // Recupero file da allegare 
        //-------------------------------------
        if (Pnot.FPTRSQL_SQL != null)
        {
          List<SqlParameter> spList = new List<SqlParameter>();
          spList.Add(new SqlParameter("@ID", Procedura.ID_RGD));

          DataTable Dt = new DataTable();
          // FPTRSQL_SQL names the query to run, with @ID set to the parent PROC id rather than
          // this record's id. Each ID_FILE value is kept once, compared lower-cased but stored
          // with its original casing.
          if (!SqlServerDriver.ReadCustomTable(Pnot.FPTRSQL_SQL, spList, out Dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

          foreach (DataRow Dr in Dt.Rows)
          {
            String TmpIDAFSE_UID = Dr["ID_FILE"].ToString();

            if (TmpIDAFSE_UID != null)
            {
              if (!SlIDAFSE.Contains(TmpIDAFSE_UID.ToLower())) SlIDAFSE.Add(TmpIDAFSE_UID.ToLower(), TmpIDAFSE_UID);
            }
          }
        }

        //-------------------------------------
        // Reperimento foto risorse
        //-------------------------------------
        List<FPTR> foto = null;
        // Resource files of the template, linked below under "RIME".
        if (!Modello.GetFilesRisorse(out foto, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        //------------------------
        // Creazione messaggio
        //------------------------
        MESS Mess = new MESS();
        // IDENTITY_UID ties the message to the PINV it was built from.
        Mess.IDENTITY_UID = thePINV.ID_RGD;
        Mess.MAILMITT_EML = Pnot.MITTENTE_EML;
        Mess.MAILDEST_EML = thePINV.DESTINAT_EML;
        Mess.HTML_SNG = true;
        Mess.PRIORITA_NMC = thePINV.PRIORITA_NMC;
        Mess.OGGETTO_TXG = OggettoMess;
        Mess.STATO_TXC = null; // Pausa
        Mess.TESTO_TXX = TestoMess;
        // Create must succeed before the FPTR links below, because they need Mess.ID_RGD.
        if (Mess.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);

        if (foto != null)
        {
          foreach (FPTR ff in foto)
          {
            FPTR FilePersTmp = null;
            // Links each template resource file to the message under "RIME"; the prepared object
            // itself is not used.
            if (!FPTR.Prepare(null, Mess.ID_RGD, "RIME", ff.IDFILE_UID, out FilePersTmp, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
          }
        }


        //------------------------
        // Inserimento allegati
        //------------------------
        if (SlIDAFSE.Count > 0)
        {
          for (int Index = 0; Index < SlIDAFSE.Count; Index++)
          {
            String IDAFSE_UID = (String)SlIDAFSE.GetByIndex(Index);
            FPTR FilePersTmp = null;
            // Links each collected attachment under "ALMS", in sorted-key order.
            if (!FPTR.Prepare(null, Mess.ID_RGD, "ALMS", IDAFSE_UID, out FilePersTmp, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
          }
        }

        //--------------------------
        // Aggiorna messaggio
        //--------------------------
        Mess.STATO_TXC = "READY";
        // READY is set only after all links exist. If an earlier step fails, the method returns
        // false and the MESS already created keeps a null status, since none of these calls share
        // a transaction.
        if (Mess.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);

        return (true);
      }
      catch (Exception e)
      {
        theErrorMessage = new ErrorMessage(e);



        return (false);
      }
    }
  }
}
