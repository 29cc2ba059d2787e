namespace Beltevan.SDK.Core.Modules.SEG.Datasets {
    
    
    /// <summary>
    ///Rappresenta un meta-DataSet per un contesto applicativo per un oggetto del Modulo <i>Dati Personali</i> (<b>SEG</b>) finalizzato a specificare la struttura di dati per il trasferimento e la memorizzazione di informazioni comuni a più Entity e/o Report.
    ///</summary>
    public partial class DATI_PERSONALI : global::System.Data.DataSet {

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void DATIPERSONALIRowChangeEventHandler(object sender, DATIPERSONALIRowChangeEvent e);
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void DATIPERSONALI_COMUNMASSIVERowChangeEventHandler(object sender, DATIPERSONALI_COMUNMASSIVERowChangeEvent e);
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void DATIPERSONALI_EVENTIRowChangeEventHandler(object sender, DATIPERSONALI_EVENTIRowChangeEvent e);
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void DATIPERSONALI_INDIRIZZIRowChangeEventHandler(object sender, DATIPERSONALI_INDIRIZZIRowChangeEvent e);
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void DATIPERSONALI_PROTOCOLLIRowChangeEventHandler(object sender, DATIPERSONALI_PROTOCOLLIRowChangeEvent e);
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void DATIPERSONALI_RAPPLAVORORowChangeEventHandler(object sender, DATIPERSONALI_RAPPLAVORORowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void DATIPERSONALI_RILEVAZIONIRowChangeEventHandler(object sender, DATIPERSONALI_RILEVAZIONIRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void DATIPERSONALI_TRATTAMENTIRowChangeEventHandler(object sender, DATIPERSONALI_TRATTAMENTIRowChangeEvent e);
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        public partial class DATIPERSONALI_TRATTAMENTIRowChangeEvent : global::System.EventArgs {
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
			[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DATIPERSONALI_TRATTAMENTIRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
			[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
    }
}
