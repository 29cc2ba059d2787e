/*
 * Maps an invitation record to table MDL_CRM_INVI, which is linked to an existing CMS account, and
 * accepts the invitation. AccettaInvito reads that account. It then creates a new account that
 * uses the invitation e-mail as both e-mail and username, with the given surname, first name and
 * password and the same culture as the account it read. Finally it stamps the identification date
 * on the invitation from the new account's creation date and saves it. All three steps share one
 * transaction, which is committed only after the last one succeeds.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
	// Associa questa entità alla tabella MDL_CRM_INVI
    [TableBinding("MDL_CRM_INVI")]

	// Associa questa entità ad un Part Number
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-INVI")]
    public class INVI : BoundEntity
    {
        [FieldRuleString("UID", true)]
        [FieldBinding("IDACCCMS_UID", null, false, false, "Id Account CMS")]
        [ParentBinding(typeof(CMS.Classes.ACCN))]
        [PartNumber("GN9376CD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public String IDACCCMS_UID;

        /// <summary>
        /// Stays null until AccettaInvito sets it from the new account's creation date.
        /// </summary>
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [FieldBinding("DATAIDEN_DTC", null, true, false, "Data Identificazione")]
        [PartNumber("IN3366DD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public DateTime? DATAIDEN_DTC;

        [FieldRuleString("TXG", true)]
        [FieldBinding("EMAIL____TXG", null, true, true, "E-mail")]
        [PartNumber("IN4366DD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public String EMAIL_TXG;

        [FieldRuleDate("DTR", true)]
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [PartNumber("IN2366DD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public DateTime? REGDATA_DTR;


        public bool AccettaInvito(string theCognome, string theNome, string thePassword, out ErrorMessage theErrorMessage)
        {
            try
            {
                System.Data.SqlClient.SqlTransaction _SqlTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    #region Ottengo l'account
                    //----------------------------------
                    Modules.CMS.Classes.ACCN _ACCN = new Modules.CMS.Classes.ACCN();
                    _ACCN.ID_RGD = IDACCCMS_UID;
                    if (!_ACCN.Read(_SqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    //----------------------------------
                    #endregion

                    #region Creo l'utenza CMS
                    //----------------------------------
                    Modules.CMS.Classes.ACCN _ACCN_new = new Modules.CMS.Classes.ACCN();
                    _ACCN_new.COGNOME_TXG = theCognome;
                    _ACCN_new.NOME_TXG = theNome;
                    _ACCN_new.EMAIL_EML = this.EMAIL_TXG;
                    _ACCN_new.PASSWORD_TXG = thePassword;
                    _ACCN_new.USERNAME_TXG = this.EMAIL_TXG;
                    // The new account takes its culture from the account read above, not from any
                    // argument.
                    _ACCN_new.IDCULTUR_UID = _ACCN.IDCULTUR_UID;
                    if (_ACCN_new.Create(_SqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
                    //----------------------------------
                    #endregion

                    #region Aggiorno lo stato della la richiesta di Invito
                    //----------------------------------
                    this.DATAIDEN_DTC = _ACCN_new.REGDATA_DTR;
                    // This copies whatever REGDATA_DTR the new account holds after Create, so it
                    // must come after the account is created.
                    if (this.Update(_SqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                    //----------------------------------
                    #endregion

                    SqlServerDriver.CommitTransaction(_SqlTransaction);
                }
                catch (Exception exc)
                {
                    SqlServerDriver.RollbackTransaction(_SqlTransaction);
                    // Any failure rolls back both the account creation and the invitation update.
                    // The rethrow keeps only the message, which the outer catch wraps into
                    // theErrorMessage before returning false.
                    throw new Exception(exc.Message);
                }

                return true;
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }
    }
}
