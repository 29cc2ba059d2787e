/*
 * Defines a bound entity for MDL_ASS_TPAS with a name, a code, a description and an active flag.
 * All behaviour comes from BoundEntity and the field attributes.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [ TableBinding ( "MDL_ASS_TPAS" )]
    [ ModelNumber ( "MSTMDL-PRJ-ERP-ASS-TPAS" )]
    public class TPAS : BoundEntity
    {

      
        [ FieldBinding ( "NOME_____TXG", null, true, true, "Nome" ) ]
        [ PartNumber ( "HN5366ZD" ) ]
        [ FieldRuleString ( "TXG", true, null ) ]
        public String NOME_TXG;

        /// <summary>
        /// The FieldRuleString arguments for this field differ from those of the other text fields
        /// here.
        /// </summary>
        [ FieldBinding ( "CODICE___TXC", null, true, true, "Codice" ) ]
        [ PartNumber ( "HN6366ZD" ) ]
        [ FieldRuleString ( 0, 50, null, false, null ) ]
        public String CODICE_TXC;

        [ FieldBinding ( "DESCRIZ__TXG", null, true, true, "Descrizione" ) ]
        [ PartNumber ( "HN7366ZD" ) ]
        [ FieldRuleString ( "TXG", false, null ) ]
        public String DESCRIZ_TXG;

        /// <summary>
        /// Defaults to true in the initializer, so a newly constructed instance starts active
        /// unless a caller or a row load changes it.
        /// </summary>
        [ FieldBinding ( "ATTIVO___SNG", null, true, true, "Attivo" ) ]
        [ PartNumber ( "HN3366ZD" ) ]
        [ FieldRuleBoolean ( "SNG", true ) ]
        public Boolean ATTIVO_SNG = true;

        #region External Properties

        #endregion

        #region Parent Handlers
       
        #endregion


    }

}
