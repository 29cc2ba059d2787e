/*
 * Defines a bound entity for MDL_ASS_TPSM with a creation timestamp and a name. Its only override,
 * GetSummary, reports the name as the summary.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [ TableBinding ( "MDL_ASS_TPSM" )]
    [ ModelNumber ( "MSTMDL-PRJ-ERP-ASS-TPSM" )]
    public class TPSM : BoundEntity
    {

        /// <summary>
        /// Declared with GETDATE() as its default, so SQL Server can supply the creation time.
        /// </summary>
        [FieldBinding ( "REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record" )]
        [ PartNumber ( "DN3356YD" ) ]
        [ FieldRuleDate ( "DTR", true ) ]
        public Nullable<DateTime> REGDATA_DTR;

      
        [ FieldBinding ( "NOME_____TXG", null, true, true, "Nome" ) ]
        [ PartNumber ( "DN4356YD" ) ]
        [ FieldRuleString ( "TXG", true, null ) ]
        public String NOME_TXG;



        #region External Properties

        #endregion

        #region Parent Handlers
       
        #endregion

        #region Core Methods

        /// <summary>
        /// Copies NOME_TXG as is. An unset name yields a null summary with a true result.
        /// </summary>
        public override bool GetSummary ( SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage )
        {
            try
            {
                theSummaryText = NOME_TXG ;                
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


      

        #endregion


    }

}
