/*
 * Defines a bound entity for MDL_ASS_TPSV with a name and an active flag. It has no methods of its
 * own; persistence and validation come from BoundEntity and the field attributes.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [ TableBinding ( "MDL_ASS_TPSV" )]
    [ ModelNumber ( "MSTMDL-PRJ-ERP-ASS-TPSV" )]
    public class TPSV : BoundEntity
    {
      
        [ FieldBinding ( "NOME_____TXG", null, true, true, "Nome" ) ]
        [ PartNumber ( "FN8366ZD" ) ]
        [ FieldRuleString ( "TXG", true, null ) ]
        public String NOME_TXG;

        /// <summary>
        /// Initialized to true, so a newly constructed instance is active until changed or
        /// overwritten by a row load.
        /// </summary>
        [ FieldBinding ( "ATTIVO___SNG", null, true, true, "Attivo" ) ]
        [ PartNumber ( "FN9366ZD" ) ]
        [ FieldRuleBoolean ( "SNG", true ) ]
        public Boolean ATTIVO_SNG = true;

        #region External Properties

        #endregion

        #region Parent Handlers
       
        #endregion


    }

}
