/*
 * Defines a bound entity for MDL_ASS_TEST: a measured test with a minimum, a maximum, a critical
 * threshold and an attention threshold. Its parent is a PNTS record. OnAfterValidate checks the
 * thresholds against the range, allowing either an ascending or a descending scale. OnBeforeCreate
 * and OnBeforeUpdate then rebuild the VALRIFER_TXG text from the same four numbers. OnBeforeDelete
 * removes the APPL and TSDP rows linked to the test and detaches RILE rows inside the caller's
 * transaction, then defers to the base delete.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{

    [ TableBinding ( "MDL_ASS_TEST" )]
    [ ModelNumber ( "MSTMDL-PRJ-ERP-ASS-TEST" )]
    public class TEST : BoundEntity
    {

        /// <summary>
        /// Derived text rewritten by CalcolaValoriRiferimento on every create and update. Any value
        /// set directly is overwritten.
        /// </summary>
        [ FieldBinding ( "VALRIFER_TXG", null, true, false, "Valori di Riferimento" ) ]
        [ PartNumber ( "JN5366FD" ) ]
        [ FieldRuleString ( "TXG", false, null ) ]
        public String VALRIFER_TXG;

    
        [ FieldBinding ( "CODICE___TXC", null, true, true, "Codice" ) ]
        [ PartNumber ( "PN8366ED" ) ]
        [ FieldRuleString ( 0, 50, null, true, null ) ]
        public String CODICE_TXC;

        [ FieldBinding ( "ISTRUZIO_TXC", null, true, true, "Istruzione" ) ]
        [ PartNumber ( "QN0366ED" ) ]
        [ FieldRuleString ( 0, 900, null, false, null ) ]
        public String ISTRUZIO_TXC;



    
        [ FieldBinding ( "NOME_____TXG", null, true, true, "Nome" ) ]
        [ PartNumber ( "QN1366ED" ) ]
        [ FieldRuleString ( "TXG", true, null ) ]
        public String NOME_TXG;
    
        /// <summary>
        /// Binds this record to a PNTS parent through its UID.
        /// </summary>
        [ FieldBinding ( "IDPNTEST_UID", null, true, true, "Id Piano di Test" ) ]
        [ ParentBinding( typeof( PNTS ) ) ]
        [ PartNumber ( "QN3366ED" ) ]
        [ FieldRuleString ( "UID", true, null ) ]
        public String IDPNTEST_UID;   

        [ FieldBinding ( "PERIODIC_ING", null, true, true, "Periodicità" ) ]
        [ PartNumber ( "QN4366ED" ) ]
        [ FieldRuleNumeric ( "ING", 0 ) ]
        public Int64 PERIODIC_ING;

        /// <summary>
        /// Together with VALORMAX_ING this sets the scale direction. Min below max is ascending,
        /// min above max is descending, and equal values are rejected by validation.
        /// </summary>
        [ FieldBinding ( "VALORMIN_ING", null, true, true, "Valore Minimo" ) ]
        [ PartNumber ( "QN5366ED" ) ]
        [ FieldRuleNumeric ( "ING", 0 ) ]
        public Int64 VALORMIN_ING;

        [ FieldBinding ( "VALORMAX_ING", null, true, true, "Valore Massimo" ) ]
        [ PartNumber ( "QN6366ED" ) ]
        [ FieldRuleNumeric ( "ING", 0 ) ]
        public Int64 VALORMAX_ING;

        /// <summary>
        /// Must lie between the minimum and the maximum, inclusive, and must differ from the
        /// minimum, whichever way the scale runs.
        /// </summary>
        [ FieldBinding ( "SOGLCRIT_ING", null, true, true, "Soglia Critica" ) ]
        [ PartNumber ( "QN7366ED" ) ]
        [ FieldRuleNumeric ( "ING", 0 ) ]
        public Int64 SOGLCRIT_ING;
        
        /// <summary>
        /// May equal SOGLCRIT_ING, which means there is no separate attention band. Otherwise it
        /// must lie between the minimum and the critical threshold and differ from the minimum.
        /// </summary>
        [ FieldBinding ( "SOGLATTE_ING", null, true, true, "Soglia di Attenzione" ) ]
        [ PartNumber ( "QN8366ED" ) ]
        [ FieldRuleNumeric ( "ING", 0 ) ]
        public Int64 SOGLATTE_ING;



        #region External Properties

        #endregion

        #region Parent Handlers
       
        #endregion
                 
        #region Core Methods

        /// <summary>
        /// Joins code and name with " - ". A null field is concatenated as an empty string, so this
        /// never fails on missing values.
        /// </summary>
        public override bool GetSummary ( SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage )
        {
            try
            {
                theSummaryText = CODICE_TXC + " - " + NOME_TXG ;                
                theErrorMessage = null;
                return true;
            }
            catch ( Exception ex )
            {
                theErrorMessage = new ErrorMessage ( ex );
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Runs the threshold checks first and returns the first violation found. Only data that
        /// passes reaches the base validation. Example, ascending: min 0, max 100, critical 80,
        /// attention 60 passes. Attention 90 fails because it lies above the critical threshold.
        /// Example, descending: min 100, max 0, critical 20, attention 40 passes.
        /// </summary>
        protected override bool OnAfterValidate ( SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage )
        {
            try
            {
                theErrorMessage = null;

                
                // Equal bounds leave no direction to test against, so they are rejected before
                // either branch runs.
                if ( VALORMAX_ING == VALORMIN_ING )
                {
                    theErrorMessage = new ErrorMessage ( "Valore Massimo e Valore Minimo non possono essere uguali." );
                    return false; 
                }


                // Ascending scale: the allowed order is min < attention <= critical <= max.
                if ( VALORMAX_ING > VALORMIN_ING )
                {

                    if ( SOGLCRIT_ING == VALORMIN_ING )
                    {
                        theErrorMessage = new ErrorMessage ( "La Soglia di Critica non può essere uguale al Valore Minimo." );
                        return false;
                    }

                    if ( SOGLCRIT_ING < VALORMIN_ING || SOGLCRIT_ING > VALORMAX_ING )
                    {
                        theErrorMessage = new ErrorMessage ( "Soglia Critica non compresa tra Valore Minimo e Valore Massimo." );
                        return false;
                    }

                    // When attention equals critical, the attention checks are skipped entirely.
                    if ( SOGLATTE_ING != SOGLCRIT_ING )
                    {
                        if ( SOGLATTE_ING < VALORMIN_ING || SOGLATTE_ING > SOGLCRIT_ING )
                        {
                            theErrorMessage = new ErrorMessage ( "Soglia di Attenzione non compresa tra Valore Minimo e Soglia Critica." );
                            return false;
                        }

                        if ( SOGLATTE_ING  == VALORMIN_ING )
                        {
                            theErrorMessage = new ErrorMessage ( "La Soglia di Attenzione non può essere uguale al Valore Minimo." );
                            return false;
                        }
                    }
                }
                else
                {
                    if ( SOGLCRIT_ING == VALORMIN_ING )
                    {
                        theErrorMessage = new ErrorMessage ( "La Soglia di Critica non può essere uguale al Valore Massimo." );
                        return false;
                    }

                    if ( SOGLCRIT_ING < VALORMAX_ING || SOGLCRIT_ING > VALORMIN_ING )
                    {
                        theErrorMessage = new ErrorMessage ( "Soglia Critica non compresa tra Valore Massimo e Valore Minimo." );
                        return false;
                    }

                    if ( SOGLATTE_ING != SOGLCRIT_ING )
                    {
                        if ( SOGLATTE_ING > VALORMIN_ING || SOGLATTE_ING < SOGLCRIT_ING )
                        {
                            theErrorMessage = new ErrorMessage ( "Soglia di Attenzione non compresa tra Soglia Critica e Valore Minimo." );
                            return false;
                        }

                        if ( SOGLATTE_ING  == VALORMIN_ING )
                        {
                            theErrorMessage = new ErrorMessage ( "La Soglia di Attenzione non può essere uguale al Valore Minimo." );
                            return false;
                        }
                    }

                }
                // Reached only when every threshold check passed, so the base rules run on already
                // consistent values.
                return base.OnAfterValidate ( theSqlTransaction, out theErrorMessage );
            }
            catch(Exception ex)
            {
                theErrorMessage = new ErrorMessage ( ex );
                return false;
            }
        }

        protected override bool OnBeforeCreate ( SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage )
        {
            try
            {
                // Recomputes the reference text before the base create, so the text saved with the
                // record matches the thresholds being saved.
                CalcolaValoriRiferimento();
                return base.OnBeforeCreate ( theSqlTransaction, out theErrorMessage );
            }
            catch(Exception ex)
            {
                theErrorMessage = new ErrorMessage ( ex );
                return false;
            }
        }

        protected override bool OnBeforeUpdate ( SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage )
        {
            try
            {
                // Same recomputation as on create, so editing any threshold also refreshes
                // VALRIFER_TXG.
                CalcolaValoriRiferimento();
                return base.OnBeforeUpdate ( theSqlTransaction, out theErrorMessage );
            }
            catch(Exception ex)
            {
                theErrorMessage = new ErrorMessage ( ex );
                return false;
            }
        }

        /// <summary>
        /// Builds band labels from the thresholds, with each band ending one step before the next
        /// band starts. Ascending example: min 0, max 100, attention 60, critical 80 gives
        /// "Normale: 0-59; Attenzione: 60-79; Critico: 80-100". With attention equal to critical
        /// (80) it gives "Normale: 0-79; Critico: 80-100". Descending example: min 100, max 0,
        /// attention 40, critical 20 gives "Normale: 100-41; Attenzione: 40-21; Critico: 20-0".
        /// </summary>
        private void CalcolaValoriRiferimento()
        {
            if ( VALORMIN_ING < VALORMAX_ING )
            {
                // Equal thresholds mean no attention band, so only the normal and critical bands
                // are written.
                if ( SOGLATTE_ING != SOGLCRIT_ING )
                {
                    VALRIFER_TXG = "Normale: " + VALORMIN_ING.ToString() + "-" + ( SOGLATTE_ING - 1 ).ToString() +"; " ;
                    VALRIFER_TXG = VALRIFER_TXG + "Attenzione: " + SOGLATTE_ING.ToString() + "-" + ( SOGLCRIT_ING - 1 ).ToString() + "; ";
                    VALRIFER_TXG = VALRIFER_TXG + "Critico: " + SOGLCRIT_ING.ToString() + "-" + VALORMAX_ING.ToString();
                }
                else
                {
                    VALRIFER_TXG = "Normale: " + VALORMIN_ING.ToString() + "-" + ( SOGLCRIT_ING - 1 ).ToString() +"; ";
                    VALRIFER_TXG = VALRIFER_TXG + "Critico: " + SOGLCRIT_ING.ToString() + "-" + VALORMAX_ING.ToString();
                }
            }
            else if ( VALORMIN_ING > VALORMAX_ING )
            {
                if ( SOGLATTE_ING != SOGLCRIT_ING )
                {
                    // On a descending scale the band ends use +1 instead of -1, because the values
                    // decrease from min toward max.
                    VALRIFER_TXG = "Normale: " + VALORMIN_ING.ToString() + "-" + ( SOGLATTE_ING + 1 ).ToString() +"; " ;
                    VALRIFER_TXG = VALRIFER_TXG + "Attenzione: " + SOGLATTE_ING.ToString() + "-" + ( SOGLCRIT_ING + 1 ).ToString() + "; ";
                    VALRIFER_TXG = VALRIFER_TXG + "Critico: " + SOGLCRIT_ING.ToString() + "-" + VALORMAX_ING.ToString();
                }
                else
                {
                    VALRIFER_TXG = "Normale: " + VALORMIN_ING.ToString() + "-" + ( SOGLCRIT_ING + 1 ).ToString() +"; ";
                    VALRIFER_TXG = VALRIFER_TXG + "Critico: " + SOGLCRIT_ING.ToString() + "-" + VALORMAX_ING.ToString();
                }
            }
            else
            {
                // Min equal to max gives an empty text.
                VALRIFER_TXG = "";
            }
        }

        /// <summary>
        /// Handles dependents before the base delete, all within theSqlTransaction. APPL and TSDP
        /// rows linked to this test are deleted, and RILE rows keep existing but lose their link. A
        /// failed step throws, and the catch turns it into false.
        /// </summary>
        protected override bool OnBeforeDelete ( SqlTransaction theSqlTransaction, String theCausal, out ErrorMessage theErrorMessage )
        {
            try
            {
                //APPL Delete
                APPL oAPPL = new APPL();
                DataTable dtAPPL = new DataTable();
                // Finds APPL rows whose IDTEST___UID references this test.
                if ( !oAPPL.Read(new BoundEntity.ParentReference( this, "IDTEST___UID")  , dtAPPL , theSqlTransaction, out theErrorMessage ))
                    throw new ErrorMessageException ( theErrorMessage ); 

                foreach ( DataRow oDRAPPL in dtAPPL.Rows )
                {
                    APPL oAPPLDel = new APPL();
                    oAPPLDel.LoadFromDataRow( oDRAPPL );
                    // Each row is reloaded into its own entity so that its own Delete runs on it,
                    // rather than a bulk removal.
                    if ( !oAPPLDel.Delete ( theSqlTransaction, null,out theErrorMessage ))
                        throw new ErrorMessageException ( theErrorMessage ); 
                }

                //TSDP Delete
                TSDP oTSDP = new TSDP();
                DataTable dtTSDP = new DataTable();
                // TSDP children are found through the IDTSTDIP_UID column rather than
                // IDTEST___UID.
                if ( !oTSDP.Read(new BoundEntity.ParentReference( this, "IDTSTDIP_UID")  , dtTSDP , theSqlTransaction, out theErrorMessage ))
                    throw new ErrorMessageException ( theErrorMessage ); 

                foreach ( DataRow oDRTSDP in dtTSDP.Rows )
                {
                    TSDP oTSDPDel = new TSDP();
                    oTSDPDel.LoadFromDataRow( oDRTSDP );
                    if ( !oTSDPDel.Delete ( theSqlTransaction, null,out theErrorMessage ))
                        throw new ErrorMessageException ( theErrorMessage ); 
                }


                //RILE Update
                RILE oRILE = new RILE();
                DataTable dtRILE = new DataTable();
                // A failed RILE read returns false directly with Read's message, instead of going
                // through the throw-and-catch path used above.
                if ( !oRILE.Read(new BoundEntity.ParentReference( this, "IDTEST___UID")  , dtRILE , theSqlTransaction, out theErrorMessage ))
                    return false;

                foreach ( DataRow oDRRILE in dtRILE.Rows )
                {
                    oRILE = new RILE();
                    oRILE.LoadFromDataRow( oDRRILE );
                    // Rows already without a link are left untouched, so no Update is issued for
                    // them.
                    if ( oRILE.IDTEST_UID != null )
                    {
                        oRILE.IDTEST_UID = null;
                        // Update signals success with 0. Any other value is treated as failure and
                        // aborts the delete.
                        if ( oRILE.Update ( theSqlTransaction, out theErrorMessage ) != 0)
                            throw new ErrorMessageException ( theErrorMessage );                     
                    }
                }

                // The base delete runs only after every dependent row has been handled, so no APPL
                // or TSDP row stays linked to the removed test.
                return base.OnBeforeDelete ( theSqlTransaction, theCausal, out theErrorMessage );
            }
            catch ( Exception ex )
            {
                theErrorMessage = new ErrorMessage ( ex );
                return false;
            }
        }



      

        #endregion


    }

}
