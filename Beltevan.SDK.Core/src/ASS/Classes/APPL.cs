/*
 * Maps table MDL_ASS_APPL and adds logic around its two type references, IDTIPCOM_UID (a TPCM) and
 * IDTIPSIS_UID (a TPSM). Validate demands that exactly one of them is set and clears the product
 * reference of the other kind before handing over to BoundEntity's own checks. The two UI list
 * methods take the chosen type key from a parent-key list, read that type, then read its products
 * into id/name pairs. With no key given they return true and an empty list. On any exception they
 * return false with an ErrorMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using System.Data.SqlClient;
using System.Data;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_APPL")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-APPL")]
    public class APPL : BoundEntity
    {
        /// <summary>
        /// Product of the component type; Validate sets it to null when only IDTIPSIS_UID is set.
        /// </summary>
        [FieldBinding("IDPRTC___UID", null, true, true, "Id Prodotto del Tipo di Componente")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(PRTC))]
        [PartNumber("KN8366XD")]
        public string IDPRTC_UID;

        [FieldBinding("IDTEST___UID", null, false, false, "Id Test")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(TEST))]
        [PartNumber("RN8366ED")]
        public string IDTEST_UID;


        /// <summary>
        /// Product of the system type; Validate sets it to null when only IDTIPCOM_UID is set.
        /// </summary>
        [FieldBinding("IDPRTS___UID", null, true, true, "Id Prodotto del Tipo di Sistema")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(PRTS))]
        [PartNumber("KN9366XD")]
        public string IDPRTS_UID;

        /// <summary>
        /// Validate passes only when exactly one of IDTIPSIS_UID and IDTIPCOM_UID is non-null.
        /// </summary>
        [FieldBinding("IDTIPSIS_UID", null, true, true, "Id Tipo Sistema")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TPSM))]
        [PartNumber("SN0366ED")]
        public string IDTIPSIS_UID;

        [FieldBinding("IDTIPCOM_UID", null, true, true, "Id Tipo Componente")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TPCM))]
        [PartNumber("RN9366ED")]
        public string IDTIPCOM_UID;

        /// <summary>
        /// Checks the type pair, drops the product reference that does not match the chosen type,
        /// then returns whatever BoundEntity.Validate decides. Any exception becomes an
        /// ErrorMessage and a false result.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The "both set" case is rejected first and the "neither set" case second. After
                // these two checks, exactly one of the pair is non-null.
                if (IDTIPCOM_UID != null && IDTIPSIS_UID != null) {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile selezionare entrambi i valori di Tipo Componente e Tipo Sistema. Si prega di selezionarne solo uno dei due.");
                    return false;
                }
                if (IDTIPCOM_UID == null && IDTIPSIS_UID == null) {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile salvare l'entità Applicabilità perché non è stato selezionato un valore di Tipo Componente o di Tipo Sistema. Si prega di selezionarne uno dei due.");
                    return false;
                }
                
                // Because one type is now known to be set, these two tests turn only on the
                // product fields. For example, IDTIPCOM_UID "C", IDTIPSIS_UID null and IDPRTS_UID
                // "S" ends with IDPRTS_UID null and IDPRTC_UID untouched. The clearing runs before
                // base.Validate, so the base checks see the trimmed values.
                if (IDTIPCOM_UID != null && IDTIPSIS_UID == null && IDPRTS_UID != null) {
                    IDPRTS_UID = null;
                }
                if (IDTIPCOM_UID == null && IDTIPSIS_UID != null && IDPRTC_UID != null) {
                    IDPRTC_UID = null;
                }
                

                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Builds the choice list of PRTC products for the TPCM named by the IDTIPCOM_UID parent
        /// key, as (ID_RGD, NOME_TXG) pairs. theDefaultValue always comes back null.
        /// </summary>
        public bool UIGetListaProdottiTipoComponente(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaProdottiTipoComponente, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaProdottiTipoComponente = new List<KeyValuePair<object, string>>();
                
                // A null parent-key list or an unset IDTIPCOM_UID entry is not an error: the
                // caller gets true and an empty list.
                if (theParentKeys == null || theParentKeys["IDTIPCOM_UID"] == null)
                    return true;
                
                TPCM tipoComp = new TPCM();
                tipoComp.ID_RGD = theParentKeys["IDTIPCOM_UID"].ToString();
                // A failed read is raised as an ErrorMessageException, so the catch below reports
                // it in the same way as any other exception.
                if (!tipoComp.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                
                DataTable resultAllItems = new DataTable();
                PRTC dataProdottiComp = new PRTC();
                // Passes a ParentReference built from the TPCM just read and the column name
                // IDTPCM___UID, with resultAllItems as the table the read fills.
                if (!dataProdottiComp.Read(new BoundEntity.ParentReference(tipoComp, "IDTPCM___UID"), resultAllItems, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow row in resultAllItems.Rows)
                {
                    // Each row gets a fresh PRTC filled by LoadFromDataRow, so every pair is built
                    // from that row's own ID_RGD and NOME_TXG.
                    dataProdottiComp = new PRTC();
                    dataProdottiComp.LoadFromDataRow(row);
                    theListaProdottiTipoComponente.Add(new KeyValuePair<object, string>(dataProdottiComp.ID_RGD, dataProdottiComp.NOME_TXG));
                }
                
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theListaProdottiTipoComponente = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Same steps as UIGetListaProdottiTipoComponente, but keyed by the IDTIPSIS_UID parent
        /// key. It reads a TPSM and its PRTS products through the column name IDTPSM___UID.
        /// </summary>
        public bool UIGetListaProdottiTipoSistema(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaProdottiTipoSistema, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaProdottiTipoSistema = new List<KeyValuePair<object, string>>();
                
                if (theParentKeys == null || theParentKeys["IDTIPSIS_UID"] == null)
                    return true; 
                   
                TPSM tipoSis = new TPSM();
                tipoSis.ID_RGD = theParentKeys["IDTIPSIS_UID"].ToString();
                if (!tipoSis.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                
                DataTable resultAllItems = new DataTable();
                PRTS dataProdottiSist = new PRTS();
                
                if (!dataProdottiSist.Read(new BoundEntity.ParentReference(tipoSis, "IDTPSM___UID"), resultAllItems, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                
                foreach (DataRow row in resultAllItems.Rows)
                {
                    dataProdottiSist = new PRTS();
                    dataProdottiSist.LoadFromDataRow(row);
                    theListaProdottiTipoSistema.Add(new KeyValuePair<object, string>(dataProdottiSist.ID_RGD, dataProdottiSist.NOME_TXG));
                }
                
                return true;
            }
            catch (Exception theException)
            {
                // On failure the list comes back null rather than empty, so callers must check the
                // return value before using it.
                theErrorMessage = new ErrorMessage(theException);
                theListaProdottiTipoSistema = null;
                theDefaultValue = null;
                return false;
            }
        }

    }
}
