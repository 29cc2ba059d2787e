/*
 * Defines a bound entity for MDL_ASS_TPAC with a creation timestamp and a name. It has no methods
 * of its own, so persistence and validation come from BoundEntity and the field attributes.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [ TableBinding ( "MDL_ASS_TPAC" )]
    [ ModelNumber ( "MSTMDL-PRJ-ERP-ASS-TPAC" )]
    public class TPAC : BoundEntity
    {

        /// <summary>
        /// Bound with GETDATE() as its default, so the creation time can come from the SQL Server
        /// clock instead of the caller.
        /// </summary>
        [FieldBinding ( "REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record" )]
        [ PartNumber ( "FN4356YD" ) ]
        [ FieldRuleDate ( "DTR", true ) ]
        public Nullable<DateTime> REGDATA_DTR;

      
        [ FieldBinding ( "NOME_____TXG", null, true, true, "Nome" ) ]
        [ PartNumber ( "FN5356YD" ) ]
        [ FieldRuleString ( "TXG", true, null ) ]
        public String NOME_TXG;



        #region External Properties

        #endregion

        #region Parent Handlers
       
        #endregion


    }

}
