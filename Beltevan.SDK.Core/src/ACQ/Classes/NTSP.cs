#define OM_ACQ
#define OM_CNT
#define OD_SEG
#define OD_SEC
#define RM_DMS

#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Reporting.WinForms;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using EBD = Beltevan.SDK.Core.Platform.Data.BoundEntity;
using Beltevan.SDK.Core.Modules.ACQ.Queries;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    /// <summary>
    /// Expense report record. Its workflow status is held by the timestamp fields marked with
    /// FieldStatusBinding. Its cost-centre allocations belong to the master RECO that shares its
    /// ID_RGD.
    /// </summary>
    [TableBinding ( "MDL_ACQ_NTSP" )]
    [ModelNumber ( "MSTMDL-PRJ-ERP-ACQ-NTSP" )]
    public class NTSP : BoundEntity
    {
        [FieldBinding ( "IDMISS___UID", null, true, true, "Id Missione" )]
        [FieldRuleString ( "UID", false )]
        [ParentBinding ( typeof ( MISS ) )]
        [PartNumber ( "RN2396BD" )]
        public string IDMISS_UID;

        [FieldBinding ( "IDREPORT_UID", null, true, true, "Id FPTR Report" )]
        [FieldRuleString ( "UID", false )]
        [ParentBinding ( typeof ( FPTR ) )]
        [PartNumber ( "XN8396BD" )]
        public string IDREPORT_UID;

        [FieldBinding ( "IDUSERRC_UID", null, true, true, "Id Utente Richiesente" )]
        [FieldRuleString ( "UID", true )]
        [ParentBinding ( typeof ( USER ) )]
        [PartNumber ( "YN8396BD" )]
        public string IDUSERRC_UID;

        [FieldBinding ( "DATA_____DTC", null, true, true, "Data" )]
        [FieldRuleDate ( 0L, 3155378112000000000L, false, true, 0L )]
        [PartNumber ( "RN3396BD" )]
        public DateTime? DATA_DTC;

        [FieldBinding ( "IMPTOTAL_IMP", null, true, false, "Importo Totale" )]
        [FieldRuleNumeric ( -999999999999L, 999999999999L, 2 )]
        [PartNumber ( "RN4396BD" )]
        public decimal IMPTOTAL_IMP = 0.000000m;

        /// <summary>
        /// This field is not writable from the form. OnBeforeCreate always sets it from the
        /// database.
        /// </summary>
        [FieldBinding ( "NUMERO___ING", null, false, false, "Numero" )]
        [FieldRuleNumeric ( "ING" )]
        [PartNumber ( "UN9396BD" )]
        public long NUMERO_ING;

        /// <summary>
        /// In each FieldStatusTransition, the first argument is the state the transition starts
        /// from. For example, an approved, in-progress or completed report can be put back into
        /// approval.
        /// </summary>
        [FieldBinding ( "DTRICH___DTC", null, true, true, "Data di richiesta approvazione" )]
        [FieldRuleDate ( 0L, 3155378112000000000L, true, false, 0L )]
        [PartNumber ( "ON2396CD" )]
        [FieldStatusBinding ( "Richiesta approvazione", "RIAPP" )]
        [FieldStatusTransition ( "BOZZA", 10, "Richiedi approvazione" )]
        [FieldStatusTransition ( "COMPL", 0, "Rimetti in approvazione" )]
        [FieldStatusTransition ( "INLAV", 0, "Rimetti in approvazione" )]
        [FieldStatusTransition ( "APPRV", 0, "Rimetti in approvazione" )]
        public DateTime? DTRICH_DTC;

        [FieldBinding ( "DTLAVOR__DTC", null, true, true, "Data di messa in lavorazione" )]
        [FieldRuleDate ( 0L, 3155378112000000000L, true, false, 0L )]
        [PartNumber ( "ON3396CD" )]
        [FieldStatusBinding ( "In lavorazione", "INLAV" )]
        [FieldStatusTransition ( "APPRV", 10, "Metti in lavorazione" )]
        [FieldStatusTransition ( "COMPL", 10, "Rimetti in lavorazione" )]
        public DateTime? DTLAVOR_DTC;

        [FieldBinding ( "DTAPPROV_DTC", null, true, true, "Data di approvazione" )]
        [FieldRuleDate ( 0L, 3155378112000000000L, true, false, 0L )]
        [PartNumber ( "ON4396CD" )]
        [FieldStatusBinding ( "Approvata", "APPRV" )]
        [FieldStatusTransition ( "RIAPP", 10, "Approva" )]
        public DateTime? DTAPPROV_DTC;

        /// <summary>
        /// Cancellation is reachable from APPRV, RIAPP and INLAV. OnAfterSetNativeStatus then
        /// cascades it to every line item.
        /// </summary>
        [FieldBinding ( "DTANNULL_DTC", null, true, true, "Data di annullamento" )]
        [FieldRuleDate ( 0L, 3155378112000000000L, true, false, 0L )]
        [PartNumber ( "ON5396CD" )]
        [FieldStatusBinding ( "Annullata", "ANNUL" )]
        [FieldStatusTransition ( "APPRV", 20, "Annulla" )]
        [FieldStatusTransition ( "RIAPP", 40, "Annulla" )]
        [FieldStatusTransition ( "INLAV", 20, "Annulla" )]
        public DateTime? DTANNULL_DTC;

        [FieldBinding ( "DTRIFIUT_DTC", null, true, false, "Data di rifiuto" )]
        [FieldRuleDate ( 0L, 3155378112000000000L, true, false, 0L )]
        [PartNumber ( "ON6396CD" )]
        [FieldStatusBinding ( "Rifiutata", "RIFIU" )]
        [FieldStatusTransition ( "RIAPP", 20, "Rifiuta" )]
        public DateTime? DTRIFIUT_DTC;

        /// <summary>
        /// Approved amount. When it is non-zero, it drives the rescaling of the allocations and the
        /// deviation check.
        /// </summary>
        [FieldBinding ( "IMPAPPR__IMP", null, true, false, "Importo Approvato" )]
        [FieldRuleNumeric ( -999999999999L, 999999999999L, 2 )]
        [PartNumber ( "XN7396BD" )]
        public decimal IMPAPPR_IMP = 0.000000m;

        /// <summary>
        /// GETDATE() is the database default, so a new report starts with a draft timestamp set by
        /// the server.
        /// </summary>
        [FieldBinding ( "DTBOZZA__DTC", "GETDATE()", true, true, "Data di messa in bozza" )]
        [FieldRuleDate ( 0L, 3155378112000000000L, true, false, 0L )]
        [PartNumber ( "ON7396CD" )]
        [FieldStatusBinding ( "Bozza", "BOZZA" )]
        [FieldStatusTransition ( "RIAPP", 30, "Rimetti in bozza" )]
        public DateTime? DTBOZZA_DTC;

        [FieldBinding ( "DTCOMPL__DTC", null, true, true, "Data di completamento" )]
        [FieldRuleDate ( 0L, 3155378112000000000L, true, false, 0L )]
        [PartNumber ( "ON8396CD" )]
        [FieldStatusBinding ( "Completata", "COMPL" )]
        [FieldStatusTransition ( "INLAV", 10, "Completa" )]
        public DateTime? DTCOMPL_DTC;

        [FieldBinding ( "IMPRIMB__IMP", null, true, false, "Importo da rimborsare" )]
        [FieldRuleNumeric ( -999999999999L, 999999999999L, 2 )]
        [PartNumber ( "ON9396CD" )]
        public decimal IMPRIMB_IMP = 0.000000m;

        [FieldBinding ( "IMPRESAN_IMP", null, true, false, "Importo residuo anticipo" )]
        [FieldRuleNumeric ( -999999999999L, 999999999999L, 2 )]
        [PartNumber ( "PN0396CD" )]
        public decimal IMPRESAN_IMP = 0.000000m;

        /// <summary>
        /// Metodo di default utilizzato per ottenere una breve descrizione dell'entità.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theSummaryText">Restituisce un riferimento all'oggetto stringa contenente il sommario.</param>
        /// <param name="theErrorMessage">Restituisce un riferimento ad un ErrorMessage, oppure null se l'esecuzione ha avuto successo.</param>
        /// <returns>true se non si sono verificati errori.<br />false in caso di errore.</returns>
        public override bool GetSummary ( SqlTransaction theSqlTransaction , out string theSummaryText , out ErrorMessage theErrorMessage )
        {
            try
            {
                theErrorMessage = null;

                // DATA_DTC is required by its field rule. A null date would throw here and be
                // returned as an error, not as an empty summary.
                theSummaryText = "Nota spese del " + DATA_DTC.Value.ToShortDateString ( ) + " (Importo: " + IMPTOTAL_IMP.ToString ( ) + ")";

                return true;
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                theSummaryText = null;

                return false;
            }
        }

        /// <summary>
        /// Eseguita prima della creazione dell'entità sul database.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        protected override bool OnBeforeCreate ( SqlTransaction theSqlTransaction , out ErrorMessage theErrorMessage )
        {
            try
            {
                // The number is assigned inside the create transaction, before the row is written.
                // The assignment always overwrites any value set by the caller.
                long aLastNotaSpesaNumber = 0;

                // The value returned by the query is stored as the new report number as it is. The
                // GETLASTNOTASPESANUMBER query decides whether it is the last number used or the
                // next free one.
                if ( !GetLastNotaSpesaNumber ( theSqlTransaction , out aLastNotaSpesaNumber , out theErrorMessage ) )
                {
                    throw new ErrorMessageException ( theErrorMessage );
                }

                NUMERO_ING = aLastNotaSpesaNumber;

                return base.OnBeforeCreate ( theSqlTransaction , out theErrorMessage );
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                return false;
            }
        }

        /// <summary>
        /// Eseguita prima della scrittura dell'entità sul database.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        protected override bool OnBeforeUpdate ( SqlTransaction theSqlTransaction , out ErrorMessage theErrorMessage )
        {
            try
            {
                return base.OnBeforeUpdate ( theSqlTransaction , out theErrorMessage );
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                return false;
            }
        }

        /// <summary>
        /// Eseguita prima della cancellazione dell'entità sul database.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <param name="theCausal">Stringa da utilizzare come causale di eliminazione.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        protected override bool OnBeforeDelete ( SqlTransaction theSqlTransaction , string theCausal , out ErrorMessage theErrorMessage )
        {
            try
            {
                DataTable aRimbTable = new DataTable ( );
                RIMB aRIMB = new RIMB ( );
                // Cerca se legato a Richiesta Rimborso
                if ( !aRIMB.Read ( new EBD.ParentReference ( this , "IDNTSP___UID" ) , aRimbTable , theSqlTransaction , out theErrorMessage ) )
                {
                    throw new ErrorMessageException ( theErrorMessage );
                }

                // Deletion is refused while any reimbursement request points at this report. This
                // check runs before anything is deleted, so a refusal leaves the allocations and
                // line items in place.
                if ( aRimbTable.Rows.Count > 0 )
                {
                    theErrorMessage = new ErrorMessage ( "La Nota Spese non può essere eliminata perché è legata ad almeno una richiesta di rimborso." , ErrorMessage.ErrorMessageTypes.LogicalViolation );

                    return false;
                }

                // Ricerca l'id del master
                var aMasterNTSPRECO = new RECO ( );
                aMasterNTSPRECO.ID_RGD = ID_RGD;
                if ( !aMasterNTSPRECO.Read ( theSqlTransaction , out theErrorMessage ) )
                {
                    throw new ErrorMessageException ( theErrorMessage );
                }

                // Elimina le imputazioni della nota spese (se esistenti)
                var aFPCC = new FPCC ( );
                if ( !aFPCC.Delete ( theSqlTransaction , new EBD.ParentReference ( aMasterNTSPRECO , "IDRECO___UID" ) , out theErrorMessage ) )
                {
                    throw new ErrorMessageException ( theErrorMessage );
                }

                // Elimina ricorsivamente il dettaglio
                NTVC aNTVC = new NTVC ( );
                if ( !aNTVC.Delete ( theSqlTransaction , new EBD.ParentReference ( this , "IDNTSP___UID" ) , out theErrorMessage ) )
                {
                    throw new ErrorMessageException ( theErrorMessage );
                }

                return base.OnBeforeDelete ( theSqlTransaction , theCausal , out theErrorMessage );
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                return false;
            }
        }

        /// <summary>
        /// Metodo eseguito dopo l’assegnazione dello stato all'entità.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theCurrentNativeStatusCode">Riferimento ad una stringa contenente il codice dello stato da assegnare.</param>
        /// <param name="thePreviousNativeStatusCode">Riferimento ad una stringa contenente il codice dello stato precedente.</param>
        /// <param name="theCustomData">Riferimento ad un oggetto custom da utilizzare se necessario.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        protected override bool OnAfterSetNativeStatus ( SqlTransaction theSqlTransaction , string theCurrentNativeStatusCode , string thePreviousNativeStatusCode ,
                                        object theCustomData , out ErrorMessage theErrorMessage )
        {
            try
            {
                // Eseguiamo eventuale correzione stato di approvazione dettaglio
                string aChangeOfStatus = thePreviousNativeStatusCode.ToUpper ( ) + "-" + theCurrentNativeStatusCode.ToUpper ( );
                DataTable Dettagli;
                NTVC aDettaglio;
                // Only these four transitions touch the line items. Every other transition leaves
                // the NTVC rows unchanged.
                if ( aChangeOfStatus == "BOZZA-RIAPP" || aChangeOfStatus == "RIAPP-ANNUL" || aChangeOfStatus == "APPRV-ANNUL" || aChangeOfStatus == "INLAV-ANNUL" )
                {
                    // Cerca i dettagli
                    Dettagli = new DataTable ( );
                    aDettaglio = new NTVC ( );

                    if ( !aDettaglio.Read ( new EBD.ParentReference ( this , "IDNTSP___UID" ) , Dettagli , theSqlTransaction , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }
                    foreach ( DataRow DatiDettaglio in Dettagli.Rows )
                    {
                        aDettaglio = new NTVC ( );
                        aDettaglio.LoadFromDataRow ( DatiDettaglio );

                        // A cancellation cascades to every line item whatever state it is in.
                        // Submitting for approval (BOZZA to RIAPP) moves only the lines that are
                        // still BOZZA, so lines already in another state keep it.
                        if ( theCurrentNativeStatusCode.ToUpper ( ) == "ANNUL" || ( thePreviousNativeStatusCode.ToUpper ( ) == "BOZZA" && aDettaglio.GetNativeStatusCode ( ).ToUpper ( ) == "BOZZA" ) )
                        {
                            if ( aDettaglio.SetNativeStatus ( theCurrentNativeStatusCode.ToUpper ( ) , theSqlTransaction , null , null , out theErrorMessage ) != BoundEntity.SetNativeStatusResult.Success )
                            {
                                throw new ErrorMessageException ( theErrorMessage );
                            }
                        }
                    }
                }
                // The PDF is published only when the report is first submitted from draft. Putting
                // a report back into approval from COMPL, INLAV or APPRV does not regenerate the
                // document. A failed publication makes the whole status change fail.
                if ( thePreviousNativeStatusCode.ToUpper ( ) + "-" + theCurrentNativeStatusCode.ToUpper ( ) == "BOZZA-RIAPP" && !this.PubblicaReportPdf ( theSqlTransaction , out theErrorMessage ) )
                {
                    throw new ErrorMessageException ( theErrorMessage );
                }

                theErrorMessage = null;

                return true;
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                return false;
            }
        }

        /// <summary>
        /// Eseguita dopo la creazione dell'entità sul database.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theNeedReload">Booleano passato per riferimento che, se settata ad true, forza il reload dell'oggetto dopo l'esecuzione di questa funzione.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        protected override bool OnAfterCreate ( SqlTransaction theSqlTransaction , ref bool theNeedReload , out ErrorMessage theErrorMessage )
        {
            try
            {
                // The owner of the master RECO follows the requesting user (IDUSERRC_UID) on every
                // create and update. A change of requester therefore moves ownership as well.
                if ( !SetOwnerByRichiedente ( theSqlTransaction , ref theNeedReload , out theErrorMessage ) )
                {
                    throw new ErrorMessageException ( theErrorMessage );
                }

                return base.OnAfterCreate ( theSqlTransaction , ref theNeedReload , out theErrorMessage );
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                return false;
            }
        }

        /// <summary>
        /// Eseguita dopo la scrittura dell'entità sul database.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theNeedReload">Booleano passato per riferimento che, se settata ad true, forza il reload dell'oggetto dopo l'esecuzione di questa funzione.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        protected override bool OnAfterUpdate ( SqlTransaction theSqlTransaction , ref bool theNeedReload , out ErrorMessage theErrorMessage )
        {
            try
            {
                if ( !SetOwnerByRichiedente ( theSqlTransaction , ref theNeedReload , out theErrorMessage ) )
                {
                    throw new ErrorMessageException ( theErrorMessage );
                }

                return base.OnAfterUpdate ( theSqlTransaction , ref theNeedReload , out theErrorMessage );
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                return false;
            }
        }

        /// <summary>
        /// Funzione che, se necessario, aggiorna l'owner del RECO padre all'utente Richiedente della Nota Spese.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theNeedReload">Booleano passato per riferimento che, se settata ad true, forza il reload dell'oggetto dopo l'esecuzione di questa funzione.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        private bool SetOwnerByRichiedente ( SqlTransaction theSqlTransaction , ref bool theNeedReload , out ErrorMessage theErrorMessage )
        {
            try
            {
                RECO aRECO = null;

                // FindMasterRecord supplies its own error message, which is why its failure is
                // returned as it is instead of being rethrown.
                if ( !FindMasterRecord ( theSqlTransaction , out aRECO , out theErrorMessage ) )
                {
                    return false;
                }

                // The comparison ignores case, so UIDs that differ only in letter case do not
                // trigger a needless update of the master. IDUSERRC_UID is a required field, so
                // ToLower is called on a value that is set.
                if ( aRECO.OWNER_OWN.ToLower ( ) != IDUSERRC_UID.ToLower ( ) )
                {
                    aRECO.OWNER_OWN = IDUSERRC_UID;
                    if ( aRECO.Update ( theSqlTransaction , out theErrorMessage ) != BoundEntity.UpdateResult.Success )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }
                    theNeedReload = true;
                }

                theNeedReload = false;

                return true;
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                return false;
            }
        }

        /// <summary>
        /// Metodo per ottenere l'ultimo numero di nota spesa.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theLastNotaSpesaNumber">Restituisce l'ultimo numero di nota spesa.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        private bool GetLastNotaSpesaNumber ( SqlTransaction theSqlTransaction , out long theLastNotaSpesaNumber , out ErrorMessage theErrorMessage )
        {
            try
            {
                DataTable aDataTable = null;
                GETLASTNOTASPESANUMBER aGETLASTNOTASPESANUMBER = new GETLASTNOTASPESANUMBER ( );

                if ( !SqlServerDriver.ReadCustomTable ( aGETLASTNOTASPESANUMBER ,
                                                        theSqlTransaction ,
                                                        out aDataTable ,
                                                        out theErrorMessage ) )
                {
                    throw new ErrorMessageException ( theErrorMessage );
                }

                // This assumes the query always returns at least one row whose first column is a
                // boxed Int64. An empty result or a different numeric type throws here, and the
                // catch reports it as an error with the number set to 0.
                theLastNotaSpesaNumber = ( Int64 ) aDataTable.Rows [ 0 ] [ 0 ];

                return true;
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                theLastNotaSpesaNumber = 0;

                return false;
            }
        }

        /// <summary>
        /// Ricalcola le imputazioni del master RECO in base al totale della nota spese.
        /// Gli importi riproporzionati vengono invocati con il sistema di arrotondamento,
        /// l'ultima riga della tabella riceverà la differenza dell'arrotondamento.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        public bool RiquotaImputazioniCdCByImportoApprovato ( SqlTransaction theSqlTransaction , out ErrorMessage theErrorMessage )
        {
            try
            {
                theErrorMessage = null;

                // Allocations hang off the master RECO that shares this record's ID_RGD. Before
                // the report has been created there is nothing to rescale.
                if ( this.RequireCreate ( ) )
                {
                    return true;
                }

                // Se totale NS o importo approvato sono 0 non fa nulla.
                if ( IMPTOTAL_IMP == 0 || IMPAPPR_IMP == 0 )
                {
                    return true;
                }

                // Istanzia eventuale transazione
                SqlTransaction aTransaction = ( theSqlTransaction == null ) ? SqlServerDriver.GetTransaction ( ) : theSqlTransaction;

                try
                {
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////

                    // Leggo il padre RECO
                    RECO aMasterRECO = new RECO ( );
                    aMasterRECO.ID_RGD = this.ID_RGD;

                    if ( !aMasterRECO.Read ( aTransaction , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Leggo results imputazioni
                    var aFPCC = new FPCC ( );
                    DataTable aFPCCResult = new DataTable ( );

                    if ( !aFPCC.Read ( new EBD.ParentReference ( aMasterRECO , "IDRECO___UID" ) , aFPCCResult , aTransaction , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Calcola totale imputazioni
                    decimal aTotaleImputazioni = 0;
                    foreach ( DataRow DettaglioImputazione in aFPCCResult.Rows )
                    {
                        aFPCC = new FPCC ( );
                        aFPCC.LoadFromDataRow ( DettaglioImputazione );
                        aTotaleImputazioni += aFPCC.IMPORTO_IMP;
                    }

                    // Se il totale è lo stesso, ricalcola le imputazioni in base all'approvato.
                    if ( aTotaleImputazioni == IMPTOTAL_IMP )
                    {
                        int aTotaleImpRow = 0;
                        decimal aTotaleImpResidui = 0;
                        // Cicla le imputazioni e ricalcola in base all'approvato
                        foreach ( DataRow DettaglioImputazione in aFPCCResult.Rows )
                        {
                            aTotaleImpRow += 1;
                            aFPCC = new FPCC ( );
                            aFPCC.LoadFromDataRow ( DettaglioImputazione );

                            // Each allocation keeps its share of the report total, so the approved
                            // amount is split in the same proportions. For example, with a total
                            // of 300.00 and an allocation of 100.00, the share is 1/3; with 250.00
                            // approved it becomes Math.Round(83.333…, 2) = 83.33.
                            decimal aPercCur = aFPCC.IMPORTO_IMP / IMPTOTAL_IMP;
                            // Math.Round on a decimal uses banker's rounding by default, so a
                            // value of exactly x.xx5 goes to the even cent. The last row absorbs
                            // any cent difference that rounding leaves.
                            aFPCC.IMPORTO_IMP = Math.Round ( IMPAPPR_IMP * aPercCur , 2 );

                            aTotaleImpResidui += aFPCC.IMPORTO_IMP;

                            // Sistemiamo l'arrotondamento sull'ultimo record.
                            if ( aTotaleImpRow == aFPCCResult.Rows.Count )
                            {
                                decimal aArrotondamento = IMPAPPR_IMP - aTotaleImpResidui;
                                aFPCC.IMPORTO_IMP += aArrotondamento;
                            }

                            if ( aFPCC.Update ( aTransaction , out theErrorMessage ) != BoundEntity.UpdateResult.Success )
                            {
                                throw new ErrorMessageException ( theErrorMessage );
                            }
                        }
                    }

                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////

                    #region Commit

                    if ( theSqlTransaction == null )
                    {
                        SqlServerDriver.CommitTransaction ( aTransaction );
                    }

                    #endregion
                }

                catch ( Exception )
                {
                    if ( theSqlTransaction == null )
                    {
                        SqlServerDriver.RollbackTransaction ( aTransaction );
                    }

                    throw new ErrorMessageException ( theErrorMessage );
                }

                return true;
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                return false;
            }
        }

        /// <summary>
        /// Riposiziona sulla Nota Spese le imputazioni di default ottenute dalla missione.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        public bool ImpostaFPCCFromMissione ( SqlTransaction theSqlTransaction , out ErrorMessage theErrorMessage )
        {
            try
            {
                theErrorMessage = null;

                if ( this.RequireCreate ( ) )
                {
                    return true;
                }

                // Se non c'è una missione non fare nulla.
                if ( this.IDMISS_UID == null )
                {
                    return true;
                }

                // Istanzia eventuale transazione
                SqlTransaction aTransaction = ( theSqlTransaction == null ) ? SqlServerDriver.GetTransaction ( ) : theSqlTransaction;

                try
                {
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////

                    // Leggo il padre RECO
                    RECO aMasterRECO = new RECO ( );
                    aMasterRECO.ID_RGD = this.ID_RGD;

                    if ( !aMasterRECO.Read ( aTransaction , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Cancella le imputazioni attuali
                    FPCC aFPCC = new FPCC ( );

                    if ( !aFPCC.Delete ( aTransaction , new EBD.ParentReference ( aMasterRECO , "IDRECO___UID" ) , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Legge le imputazioni di default dalla missione.
                    DataTable aResultImputazioni = new DataTable ( );
                    GETIMPUTAZIONIAUTOASSMISSIONE aGETIMPUTAZIONIAUTOASSMISSIONE = new GETIMPUTAZIONIAUTOASSMISSIONE ( );
                    aGETIMPUTAZIONIAUTOASSMISSIONE.INPUT_ID_MISSIONE.Value = IDMISS_UID;
                    // Once the report has been approved or rejected, the trip's default
                    // allocations are sized on the approved amount; before that, they use the
                    // submitted total.
                    if ( DTAPPROV_DTC != null || DTRIFIUT_DTC != null )
                    {
                        aGETIMPUTAZIONIAUTOASSMISSIONE.INPUT_TOTALE_NOTASPESE.Value = IMPAPPR_IMP;
                    }
                    else
                    {
                        aGETIMPUTAZIONIAUTOASSMISSIONE.INPUT_TOTALE_NOTASPESE.Value = IMPTOTAL_IMP;
                    }

                    if ( !SqlServerDriver.ReadCustomTable ( aGETIMPUTAZIONIAUTOASSMISSIONE ,
                                                            aTransaction ,
                                                            out aResultImputazioni ,
                                                            out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Riinserisce le imputazioni di default sulla nota spese
                    foreach ( DataRow item in aResultImputazioni.Rows )
                    {
                        string aIDEPER = item["IDEPER___UID"].ToString ( );
                        string aIDCNCO = item["IDCNCO___UID"].ToString ( );
                        string aIDCVOC = null;

                        // A cost item (IDCVOC___UID) is optional in the query result and stays
                        // null when it is missing. The other two ids are turned into strings
                        // without a null check.
                        if ( item [ "IDCVOC___UID" ] != DBNull.Value )
                        {
                            aIDCVOC = item [ "IDCVOC___UID" ].ToString ( );
                        }

                        decimal aImporto = Convert.ToDecimal ( item [ "IMPORTO" ] );

                        var aNewRecord = new FPCC ( )
                        {
                            ID_RGD = null,
                            IMPORTO_IMP = aImporto,
                            IDEPER_UID = aIDEPER,
                            IDCNCO_UID = aIDCNCO,
                            IDCVOC_UID = aIDCVOC,
                            IDRECO_UID = this.ID_RGD,
                            OwnerEntity = this
                        };

                        if ( aNewRecord.Create ( aTransaction , out theErrorMessage ) != BoundEntity.CreateResult.Success )
                        {
                            throw new ErrorMessageException ( theErrorMessage );
                        }
                    }

                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////

                    #region Commit

                    if ( theSqlTransaction == null )
                    {
                        SqlServerDriver.CommitTransaction ( aTransaction );
                    }

                    #endregion
                }

                catch ( Exception )
                {
                    if ( theSqlTransaction == null )
                    {
                        SqlServerDriver.RollbackTransaction ( aTransaction );
                    }

                    throw new ErrorMessageException ( theErrorMessage );
                }

                return true;
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                return false;
            }
        }

        /// <summary>
        /// Calcola lo scostamento tra totale imputazioni e totale nota spese.
        /// Calcola totali imputazioni e scostamento sull'effettivo importo della nota spese (approvato o richiesto).
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theTotaleImputazioni">Restituisce il totale delle imputazioni.</param>
        /// <param name="theScostamento">Restituisce lo scostamento.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        public bool CalcolaScostamentoImputazioniCC ( SqlTransaction theSqlTransaction , out decimal theTotaleImputazioni , out decimal theScostamento , out ErrorMessage theErrorMessage )
        {
            try
            {
                theErrorMessage = null;
                theScostamento = 0;
                theTotaleImputazioni = 0;

                // Istanzia eventuale transazione
                SqlTransaction aTransaction = ( theSqlTransaction == null ) ? SqlServerDriver.GetTransaction ( ) : theSqlTransaction;

                try
                {
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////

                    // Leggo il padre RECO
                    RECO aMasterRECO = new RECO ( );
                    aMasterRECO.ID_RGD = this.ID_RGD;

                    if ( !aMasterRECO.Read ( aTransaction , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Leggo results imputazioni
                    var aFPCC = new FPCC ( );
                    DataTable aFPCCResult = new DataTable ( );

                    if ( !aFPCC.Read ( new EBD.ParentReference ( aMasterRECO , "IDRECO___UID" ) , aFPCCResult , aTransaction , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Calcola totale imputazioni
                    foreach ( DataRow DettaglioImputazione in aFPCCResult.Rows )
                    {
                        aFPCC = new FPCC ( );
                        aFPCC.LoadFromDataRow ( DettaglioImputazione );
                        theTotaleImputazioni += aFPCC.IMPORTO_IMP;
                    }

                    // calcola scostamento
                    if ( IMPAPPR_IMP > 0 )
                    {
                        theScostamento = IMPAPPR_IMP - theTotaleImputazioni;
                    }
                    else
                    {
                        theScostamento = IMPTOTAL_IMP - theTotaleImputazioni;
                    }

                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////

                    #region Commit

                    if ( theSqlTransaction == null )
                    {
                        SqlServerDriver.CommitTransaction ( aTransaction );
                    }

                    #endregion
                }

                catch ( Exception )
                {
                    if ( theSqlTransaction == null )
                    {
                        SqlServerDriver.RollbackTransaction ( aTransaction );
                    }

                    throw new ErrorMessageException ( theErrorMessage );
                }

                return true;
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                theScostamento = 0;
                theTotaleImputazioni = 0;

                return false;
            }
        }

        /// <summary>
        /// Genera pdf report e stampa associazione FILE.
        /// Cancella il documento precedente prima del salvataggio
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        public bool PubblicaReportPdf ( SqlTransaction theSqlTransaction , out ErrorMessage theErrorMessage )
        {
            try
            {
                theErrorMessage = null;

                // Publishing needs the saved id, because the report queries and the FPTR link are
                // keyed on ID_RGD.
                if ( this.RequireCreate ( ) )
                {
                    theErrorMessage = new ErrorMessage ( "Salvare i dati inseriti prima di poter pubblicare il Documento." , ErrorMessage.ErrorMessageTypes.LogicalViolation );
                    return false;
                }

                SqlTransaction aTransaction = ( theSqlTransaction == null ) ? SqlServerDriver.GetTransaction ( ) : theSqlTransaction;

                try
                {
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////

                    // Leggo il VC per controllare se ci sono voci di spesa incluse.
                    NTVC aNTVCResult = new NTVC ( );
                    DataTable aNTVCResults = new DataTable ( );
                    if ( !aNTVCResult.Read ( new EBD.ParentReference ( this , "IDNTSP___UID" ) , aNTVCResults , aTransaction , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Leggo RECO
                    RECO aMasterRECO = new RECO ( );
                    aMasterRECO.ID_RGD = this.ID_RGD;
                    if ( !aMasterRECO.Read ( aTransaction , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Leggo FPCC per controllare l'eventuale presenza di imputazioni.
                    FPCC aFPCCResult = new FPCC ( );
                    DataTable aFPCCResults = new DataTable ( );
                    if ( !aFPCCResult.Read ( new EBD.ParentReference ( aMasterRECO , "IDRECO___UID" ) , aFPCCResults , aTransaction , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Utente che richiede
                    USER aRichiedente = new USER( );
                    // The requester shown on the PDF is the owner of the master RECO. That owner
                    // is kept in step with IDUSERRC_UID on every create and update.
                    aRichiedente.ID_RGD = aMasterRECO.OWNER_OWN;

                    if (!aRichiedente.Read(aTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Isto variabili da passare al report come parametri.
                    string aImportoTotale = IMPTOTAL_IMP.ToString ( "#,##0.00" );
                    string aRichiedenteFullname = aRichiedente.FULLNAME_TXG;

                    if (aRichiedente.IDCONTAT_UID != null)
                    {
                        CONT aCONT = new CONT();
                        aCONT.ID_RGD = aRichiedente.IDCONTAT_UID;
                        // A failed read of the contact is not treated as an error. The name simply
                        // goes on the PDF without the tax code.
                        if (aCONT.Read(aTransaction, out theErrorMessage))
                        {
                            if (aCONT.CODFISC_CFS != null)
                            {
                                aRichiedenteFullname += " - CF: " + aCONT.CODFISC_CFS;
                            }
                        }
                    }

                    // Salvataggio dati nel report.
                    string aNotaSpesaNumber = "Nota spese N. ";
                    // The number is padded to at least five digits, so 42 prints as 00042. Larger
                    // numbers print in full. DATA_DTC must have a value here, or .Value throws.
                    aNotaSpesaNumber += NUMERO_ING.ToString ( "00000" );
                    aNotaSpesaNumber += " del " + DATA_DTC.Value.ToString ( "dd/MM/yyyy" );

                    // Reperimento dati da passare al report come ReportDataSource
                    DataTable aQryResDatigenerali = new DataTable ();
                    DataTable aQryResVocispesa = new DataTable ();
                    DataTable aQryResCdc = new DataTable ();

                    if ( !SqlServerDriver.ReadCustomTable ( new REPORT_NOTASPESE_DATIGENERALI ( ){INPUT_ID_NOTASPESE = { Value = this.ID_RGD }} , 
                                                            aTransaction ,
                                                            out aQryResDatigenerali , 
                                                            out theErrorMessage ))
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    if ( !SqlServerDriver.ReadCustomTable ( new REPORT_NOTASPESE_VOCISPESA ( ) {INPUT_ID_NOTASPESE = {Value = this.ID_RGD }} ,
                                                            aTransaction ,
                                                            out aQryResVocispesa ,
                                                            out theErrorMessage ))
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    if ( !SqlServerDriver.ReadCustomTable ( new REPORT_NOTASPESE_CDC ( ) {INPUT_ID_NOTASPESE = {Value = this.ID_RGD } } ,
                                                            aTransaction ,
                                                            out aQryResCdc ,
                                                            out theErrorMessage ))
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Liste di appoggio per comodità.
                    List<ReportDataSource> aReportDataSources = new List<ReportDataSource> ( );
                    List<ReportParameter> aReportParameters = new List<ReportParameter> ( );

                    // Settaggio oggetti come stream per pubblicazione su report engine.
                    // Datasource
                    aReportDataSources.Add ( new ReportDataSource ( "NOTASPESE_DATIGENERALI" , aQryResDatigenerali ) );
                    aReportDataSources.Add ( new ReportDataSource ( "NOTASPESE_VOCISPESA" , aQryResVocispesa ) );
                    aReportDataSources.Add ( new ReportDataSource ( "NOTASPESE_CDC" , aQryResCdc ) );
                    
                    // Report stream
                    // Istituto lo stream utilizzando i datasource per popolare il report.
                    string layoutName = "ACQ_NOTASPESE";
                    Stream aReportStream = null;
                    if ( !ReportsManager.GetReportStream ( layoutName , out aReportStream , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }
                    // The server's clock, not the client's, dates the archived file.
                    DateTime? aServerDate = null;

                    // Cerca la data corrente nel database
                    if ( !SqlServerDriver.GetServerDate ( out aServerDate , aTransaction , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Parametri
                    ReportViewer aReportViewer = null;
                    aReportParameters.Add ( new ReportParameter ( "NOMENOTASPESE" , aNotaSpesaNumber ) );
                    aReportParameters.Add ( new ReportParameter ( "RICHIEDENTE" , aRichiedenteFullname) );
                    aReportParameters.Add ( new ReportParameter ( "IMPORTONOTASPESE" , aImportoTotale ) );
                    // These flags are passed as the text "true" or "false" and let the layout hide
                    // sections with no data: no line items, no allocations, or no linked trip.
                    aReportParameters.Add( new ReportParameter ("ESCLUDI_VOCISPESA", aNTVCResults.Rows.Count == 0 ? "true" : "false"));
                    aReportParameters.Add(new ReportParameter("ESCLUDI_CDC", aFPCCResults.Rows.Count == 0 ? "true" : "false"));
                    aReportParameters.Add(new ReportParameter("ESCLUDI_MISSIONE", IDMISS_UID == null ? "true" : "false"));

                    if ( !ReportsManager.PrepareReportViewer ( aReportStream , 
                                                               aReportParameters , 
                                                               aReportDataSources , 
                                                               ref aReportViewer , 
                                                               out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Estrazione del documento
                    byte[] aDocumentStream = null;
                    if ( !ReportsManager.GetDocumentFromReportViewer ( ReportsManager.RenderTypes.PDF , aReportViewer , out aDocumentStream , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    // Creazione del Documento
                    string aDocumentName = "NOTA_SPESE_";
                    aDocumentName += NUMERO_ING.ToString ( "00000" );
                    // For example, report 42 dated 5 March gives NOTA_SPESE_00042_ followed by the
                    // year and then 0305.
                    aDocumentName += "_" + DATA_DTC.Value.Year.ToString ( "0000" ) + DATA_DTC.Value.Month.ToString ( "00" ) + DATA_DTC.Value.Day.ToString ( "00" );
                    FILE aFILENew = new FILE ( );
                    if ( !aFILENew.Create ( aDocumentStream , aDocumentName +".pdf" , aServerDate.Value , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    FPTR aFPTR = null;

                    // FPTR.Prepare links the new archived file to this record's IDREPORT_UID
                    // field. The id it returns is stored on the record so the report points at the
                    // latest PDF.
                    if ( !FPTR.Prepare (aTransaction , this , "IDREPORT_UID" , aFILENew.ID_RGD , out aFPTR , out theErrorMessage ) )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    this.IDREPORT_UID = aFPTR.ID_RGD;

                    // UpdateRaw is used to store the link. Unlike Update, it is not shown passing
                    // through this class's OnBeforeUpdate and OnAfterUpdate hooks, which include
                    // the owner sync.
                    if ( this.UpdateRaw ( aTransaction , out theErrorMessage ) != BoundEntity.UpdateResult.Success )
                    {
                        throw new ErrorMessageException ( theErrorMessage );
                    }

                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////////////////////////////////////////////////////////

                    #region Commit

                    if ( theSqlTransaction == null )
                    {
                        SqlServerDriver.CommitTransaction ( aTransaction );
                    }

                    #endregion
                }

                catch ( Exception )
                {
                    if ( theSqlTransaction == null )
                    {
                        SqlServerDriver.RollbackTransaction ( aTransaction );
                    }

                    throw new ErrorMessageException ( theErrorMessage );
                }

                return true;
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );

                return false;
            }
        }

        /// <summary>
        /// Metodo statico per verificare se l'utente può abilitare (o meno) l'inserimento delle note spese per terzi (Utente Segreteria).
        /// </summary>
        /// <param name="theIdUser">Id dell'utente da verificare.</param>
        /// <param name="theAutorizzazione">Restituisce true se l'utente è autorizzato.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        public static bool VerificaAutorizzazioneNotaSpesePerTerzi ( string theIdUser , out bool theAutorizzazione , out ErrorMessage theErrorMessage )
        {
            try
            {
                theErrorMessage = null;
                theAutorizzazione = false;

                DataTable aDataTable = new DataTable ( );
                VERIFICAUSERPERNOTASPESETERZI aVERIFICAUSERPERNOTASPESETERZI = new VERIFICAUSERPERNOTASPESETERZI ( );
                aVERIFICAUSERPERNOTASPESETERZI.INPUT_ID_USER.Value = theIdUser;

                // This overload takes no transaction, so the check runs outside any transaction
                // the caller may hold.
                if ( !SqlServerDriver.ReadCustomTable ( aVERIFICAUSERPERNOTASPESETERZI ,
                                                        out aDataTable ,
                                                        out theErrorMessage ) )
                {
                    throw new ErrorMessageException ( theErrorMessage );
                }

                // Authorisation is granted only when the check returns exactly one row. No rows,
                // or several rows, leave theAutorizzazione false.
                if ( aDataTable.Rows.Count == 1 )
                {
                    theAutorizzazione = true;
                }

                return true;
            }

            catch ( Exception e )
            {
                theErrorMessage = new ErrorMessage ( e );
                theAutorizzazione = false;

                return false;
            }
        }

        /// <summary>
        /// Metodo per generazione report PDF sul nota spese al cambio stato da BOZZA in RIAPP.
        /// Evento richiamato dal workflow al cambio di stato.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da utilizzare.</param>
        /// <param name="theCustomData">Riferimento ad un oggetto custom da utilizzare se necessario.</param>
        /// <param name="theErrorMessage">Restituisce un valore contenente il riferimento al messaggio di errore, null se l'esecuzione ha avuto esito positivo.</param>
        /// <returns>true in caso di esecuzione senza errori.<br />false in caso di errore.</returns>
        public bool TELNEREX_WKF_GeneraReportPdf ( SqlTransaction theSqlTransaction , string theCustomData , out ErrorMessage theErrorMessage )
        {
            // This is the entry point named for the workflow. The theCustomData argument is
            // ignored.
            return PubblicaReportPdf ( theSqlTransaction , out theErrorMessage );
        }
    }
}
