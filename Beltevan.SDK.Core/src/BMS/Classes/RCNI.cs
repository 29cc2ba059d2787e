/*
 * Maps a row of table MDL_BMS_RCNI that pairs two RCNF records, one in IDRCNFBL_UID and one in
 * IDRCNFBT_UID, and builds the choice list for the second. UIGetListaConfigurazioniDaBloccare
 * reads the stored row when the entity already exists. It follows the first RCNF to its ROOM, then
 * runs LISTCONFIGURAZIONIBLOCCABILI with that RCNF id and the room's IDSEDE_UID. The result rows
 * become id and caption pairs, and the current IDRCNFBT_UID is appended when the query does not
 * return it.
 */
using System;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using System.Data;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.BMS.Queries;
using System.Collections;


namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding("MDL_BMS_RCNI")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-RCNI")]
    public class RCNI : BoundEntity
    {
        [FieldBinding("IDRCNFBL_UID", null, false, false, "Id Configurazione della Sala Bloccante")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RCNF))]
        [PartNumber("HN9376HD")]
        public string IDRCNFBL_UID;

        [FieldBinding("IDRCNFBT_UID", null, false, true, "Id Configurazione della Sala Bloccata")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RCNF))]
        [PartNumber("IN0376HD")]
        public string IDRCNFBT_UID;

        /// <summary>
        /// theCustomData and theParentKeys are not read, and theDefaultValue is always null. None
        /// of the reads here take a transaction.
        /// </summary>
        public bool UIGetListaConfigurazioniDaBloccare(
            object theCustomData,
            SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaConfigurazioniDaBloccare,
            out object theDefaultValue,
            out ErrorMessage theErrorMessage)
        {
            try
            {
                // Lettura ID_RGD in caso richiesto
                theErrorMessage = null;
                theDefaultValue = null;
                theListaConfigurazioniDaBloccare = new List<KeyValuePair<object, string>>();

                RCNI rcniLetta = null;
                // When RequireCreate returns false, the saved values are read into a separate
                // instance. The list is then based on the stored IDRCNFBL_UID and IDRCNFBT_UID,
                // not on unsaved edits made on this object.
                if (!this.RequireCreate())
                {
                    rcniLetta = new RCNI();
                    rcniLetta.ID_RGD = this.ID_RGD;
                    if (!rcniLetta.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    // On this path the selection is cleared, so the append step at the end is
                    // skipped and only the query rows are offered.
                    this.IDRCNFBT_UID = null; //ci faccio quello che voglio perchè è NUOVO
                }

                RCNI rcniDaLeggere = rcniLetta != null ? rcniLetta : this;

                RCNF rcnfDelBlocco = new RCNF();
                rcnfDelBlocco.ID_RGD = rcniDaLeggere.IDRCNFBL_UID;
                if (!rcnfDelBlocco.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                ROOM roomAssociata = new ROOM();
                roomAssociata.ID_RGD = rcnfDelBlocco.IDROOM_UID;
                if (!roomAssociata.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                // trovo la lista delle configurazioni bloccabili nella stessa sede

                DataTable dtListaConfigurazioni = null;
                // The query takes the id of the RCNF in IDRCNFBL_UID and the sede of its room. The
                // ROOM must be read before this call, because IDSEDE_UID comes from it.
                if (!SqlServerDriver.ReadCustomTable(new LISTCONFIGURAZIONIBLOCCABILI()
                {
                    INPUT_ID_CONFIG_BLOCCANTE = { Value = rcnfDelBlocco.ID_RGD },
                    INPUT_ID_SEDE = { Value = roomAssociata.IDSEDE_UID }
                }, out dtListaConfigurazioni, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                bool isIdRCNFBTEsistente = false;

                foreach (DataRow r in dtListaConfigurazioni.Rows)
                {
                    string idconf = r["ID_CONFIGURAZIONE"].ToString();
                    string caption = r["CAPTION"].ToString();

                    theListaConfigurazioniDaBloccare.Add(new KeyValuePair<object, string>(idconf, caption));

                    // Ids are compared through ToLower, so "AB12" and "ab12" match. The list keys
                    // are the strings taken from ID_CONFIGURAZIONE.
                    if (rcniDaLeggere.IDRCNFBT_UID != null && rcniDaLeggere.IDRCNFBT_UID.ToLower() == idconf.ToLower())
                    {
                        isIdRCNFBTEsistente = true;
                    }
                }

                // Example: a stored IDRCNFBT_UID that the query did not return is read and added
                // with its NOME_TXG as caption, so the current value still appears in the list.
                // When the query does return it, nothing extra is added.
                if (rcniDaLeggere.IDRCNFBT_UID != null && !isIdRCNFBTEsistente)
                {
                    RCNF rcnfDaCreare = new RCNF();
                    rcnfDaCreare.ID_RGD = rcniDaLeggere.IDRCNFBT_UID;
                    if (!rcnfDaCreare.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);

                    }

                    theListaConfigurazioniDaBloccare.Add(new KeyValuePair<object, string>(rcnfDaCreare.ID_RGD, rcnfDaCreare.NOME_TXG));

                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaConfigurazioniDaBloccare = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
