/*
 * Stores a constraint that pairs a piece of equipment with a service, both configured for a room.
 * OnBeforeCreate reads the equipment and its type, then the service and its type, and checks that
 * both belong to the same room. It then queries for an existing constraint between the two in
 * either direction, and a match blocks creation with a message naming both types. The names read
 * here are used only in those messages.
 */
using Taldaro.Licence.Core;
using Taldaro.Logger.Core;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Modules.BMS.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding(CLS_RSRE.TABLE_NAME)]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-RSRE")]
    public class RSRE : BoundEntity
    {
        /// <summary>
        /// Equipment id; its REQP record supplies the room id and the TEQP type id used in the
        /// creation checks.
        /// </summary>
        [FieldBinding("IDREQP___UID", null, false, true, "Id Apparecchiatura disponibile per la Configurazione della Sala")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(REQP))]
        [PartNumber("RN4376GD")]
        public string IDREQP_UID;

        /// <summary>
        /// Service id; its RSER record supplies the room id compared with the equipment's, and the
        /// TSER type id.
        /// </summary>
        [FieldBinding("IDRSER___UID", null, false, false, "Id Servizio disponibile per la Configurazione della Sala")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RSER))]
        [PartNumber("RN1376GD")]
        public string IDRSER_UID;

        /// <summary>
        /// Returns false with a message to stop creation. An exception from any read or from the
        /// query is caught and also returned as false.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Tipo REQP
                //Data l' istanza di REQP inserita come input, ricerco il Tipo
                REQP theREQP = new REQP();
                theREQP.ID_RGD = this.IDREQP_UID;
                // These four reads use the overload without a transaction, while the duplicate
                // query below passes theSqlTransaction.
                if (!theREQP.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                TEQP theTEQP = new TEQP();
                theTEQP.ID_RGD = theREQP.IDTEQP_UID;
                if (!theTEQP.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                //Tipo RSER
                //Data l' istanza di RSER inserita come input, ricerco il Tipo
                RSER theRSER = new RSER();
                theRSER.ID_RGD = this.IDRSER_UID;
                if (!theRSER.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                TSER theTSER = new TSER();
                theTSER.ID_RGD = theRSER.IDTSER_UID;
                if (!theTSER.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // Room ids are compared case-insensitively through ToLower, so "ABC" and "abc"
                // match. A null room id on either side throws here and ends in the catch as false.
                if (theREQP.IDROOM_UID.ToLower() == theRSER.IDROOM_UID.ToLower())
                {
                    //Ricerco se esiste già un Vincolo (sia in ordine diretto che inverso) tra le Configurazioni per la Sala
                    DataTable theDataTable = null;
                    // The query takes the room, equipment and service ids; any row it returns
                    // means a constraint already exists for this pair.
                    if (!SqlServerDriver.ReadCustomTable(new GETVINCOLIDUPLICATI_RSRE_RERS() { INPUT_ID_SALA = { Value = theREQP.IDROOM_UID }, INPUT_ID_APPARECCHIATURA = { Value = this.IDREQP_UID }, INPUT_ID_SERVIZIO = { Value = this.IDRSER_UID } }, theSqlTransaction, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    if (theDataTable.Rows.Count > 0)
                    {
                        // Only the first row is inspected. A database null in either column
                        // becomes an empty string through ToString, which the checks below treat
                        // as absent.
                        string theRERSId = theDataTable.Rows[0]["ID_RERS"].ToString();
                        string theRSREId = theDataTable.Rows[0]["ID_RSRE"].ToString();
                        string theError = "";
                        // A non-empty ID_RERS is reported as the equipment already being
                        // constrained with the service. ID_RSRE is checked only when ID_RERS is
                        // empty.
                        if (theRERSId != null && theRERSId != "")
                        {
                            theError += "Attenzione! Impossibile procedere alla creazione del Vincolo poiché ne esiste già uno della stessa tipologia." + Environment.NewLine;
                            theError += "L'Apparecchiatura '" + theTEQP.NOME_TXG + "' prevede già un vincolo con il Servizio '" + theTSER.NOME_TXG + "'";
                            theErrorMessage = new ErrorMessage(theError);
                            return false;
                        }
                        else if (theRSREId != null && theRSREId != "")
                        {
                            theError += "Attenzione! Impossibile procedere alla creazione del Vincolo poiché ne esiste già uno della stessa tipologia." + Environment.NewLine;
                            theError += "Il Servizio '" + theTSER.NOME_TXG + "' prevede già un vincolo con l'Apparecchiatura '" + theTEQP.NOME_TXG + "'";
                            theErrorMessage = new ErrorMessage(theError);
                            return false;
                        }
                    }
                }
                else
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Sono state rilevate due diverse Configurazioni per la Sala tra l'Apparecchiatura ed il Servizio disponibili");
                    return false;
                }

                // Also reached when the returned row has both id columns empty, so creation
                // proceeds in that case.
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }
    }
}
