using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    ///<summary>
    ///	Riferimento alla tabella «MDL_CNT_FAIO».
    ///	Descrizione tabella: Riga Fatture Attive Ordini Commesse.
    ///</summary>
    [TableBinding("MDL_CNT_FAIO", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FAIO")]
    public class FAIO : BoundEntity
    {
        /* CAMPO CHIAVE DELLA TABELLA PARENT */

        /// <summary>
        ///Rappresenta il campo chiave della tabella Parent. Nome fisico: «IDFARG___UID».
        //Tipo: String.
        //Obbligatorietà: No.
        //Lunghezza: 32.
        //Descrizione: Id Riga Fattura Attiva.
        /// </summary>
        [FieldBinding("IDFARG___UID", null, false, true, "Id Riga Fattura Attiva")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FARG))]
        [PartNumber("FN1376OD")]
        public string IDFARG_UID;

        /* CAMPI RELATIVI AI RIFERIMENTI ESTERNI DELLA TABELLA */

        /// <summary>
        ///Rappresenta un campo riferimento verso altra tabella. Nome fisico: «IDCORG___UID». Tipo: String.
        //Obbligatorietà: Si. Lunghezza: 32. Descrizione: Id Riga di Ordine della Commessa.
        //Tabella di riferimento: «MDL_COM_CORG». Campo chiave della tabella di riferimento: «ID_RGD».
        /// </summary>
        [FieldBinding("IDCORG___UID", null, false, true, "Id Riga di Ordine della Commessa")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.CORG))]
        [PartNumber("FN2376OD")]
        public string IDCORG_UID;

        /* CAMPI RELATIVI AI CAMPI DI DATI DELLA TABELLA */

        /// <summary>
        /// Rappresenta un campo di dati della tabella. Nome fisico: «IMPORTO__IMP». Tipo: Double. Obbligatorietà: Si.
        //Descrizione: Importo. Valore di default: 0.000000.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP", 0.000000d)]
        [PartNumber("FN0376OD")]
        public decimal IMPORTO_IMP = 0.000000M;
    }
}
