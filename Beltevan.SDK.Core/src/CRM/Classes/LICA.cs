/*
 * Stores one LICA row bound to table MDL_CRM_LICA and builds a signed activation token from the
 * request it holds. Inserts are refused until the LICN parent has DATAATTR_DTC, and after an
 * insert LICN.ACTDATE_DTG is stamped with the server date if empty. GeneraToken reads the LICN and
 * its PLAN to find a key file and checks that the request's Sign element decrypts to the hash of
 * its Data element. It then writes TOKEN_TXX as a new XML holding that Data and an RSA signature
 * of the hash. CompleteActivationOnServer only reports the row to ProvisioningClient.
 */
using System;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.LIC.Classes;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
	// Associa questa entità alla tabella MDL_CRM_LICA
    [TableBinding("MDL_CRM_LICA")]

	// Associa questa entità ad un Part Number
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-LICA")]
    public class LICA : BoundEntity
    {
        /// <summary>
        /// Key of the LICN parent; both create hooks and GeneraToken read that LICN through it.
        /// </summary>
        [FieldRuleString("UID", true)]
        [FieldBinding("IDLICENZ_UID", null, false, false, "Id Licenza")]
        [ParentBinding(typeof(LICN))]
        [PartNumber("WN0366GD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public String IDLICENZ_UID;

        [FieldRuleString("TXX", true)]
        [FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [PartNumber("VN1366QD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public String NOTE_TXX;

        /// <summary>
        /// Written only by GeneraToken, as the whole token XML document.
        /// </summary>
        [FieldRuleString("TXX", false)]
        [FieldBinding("TOKEN____TXX", null, true, false, "Token attivazione")]
        [PartNumber("WN3366GD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public String TOKEN_TXX;

        /// <summary>
        /// Expected to be XML with Data and Sign elements; malformed text or a missing element
        /// makes GeneraToken fail, with the exception turned into an ErrorMessage.
        /// </summary>
        [FieldRuleString("TXX", true)]
        [FieldBinding("REQUEST__TXX", null, false, true, "Codice richiesta")]
        [PartNumber("WN2366GD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public String REQUEST_TXX;

        /// <summary>
        /// GETDATE() is passed as the binding's default expression for this date.
        /// </summary>
        [FieldRuleDate("DTR", true)]
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data attivazione")]
        [PartNumber("WN1366GD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public DateTime? REGDATA_DTR;


        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Verifica se la licenza è stata attribuita
                LICN _LICN = new LICN() { ID_RGD = this.IDLICENZ_UID };
                if (!_LICN.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // An empty DATAATTR_DTC refuses the insert with a LogicalViolation message before
                // the base hook runs.
                if (!_LICN.DATAATTR_DTC.HasValue)
                {
                    theErrorMessage = new ErrorMessage("Impossibile attivare la Licenza poiché la stessa non è stata ancora attribuita ad un intestatario.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }

        /// <summary>
        /// Runs after the insert in the same transaction and updates the LICN parent rather than
        /// this row.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Aggiorna Licenza
                LICN _LICN = new LICN() { ID_RGD = this.IDLICENZ_UID };
                if (!_LICN.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Se non è stata valorizzata la data di attivazione, la imposta con la data del server
                if (!_LICN.ACTDATE_DTG.HasValue)
                {
                    DateTime? date = null;
                    // The date comes from the database server, not the local clock; this call is
                    // not given theSqlTransaction.
                    if (!SqlServerDriver.GetServerDate(out date, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    _LICN.ACTDATE_DTG = date;
                    if (_LICN.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }
                
                return true;
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }

        /// <summary>
        /// Touches no database here: it sends the active session's ID_RGD and this row's ID_RGD to
        /// ProvisioningClient.CompleteActivation and wraps any remote error text in an
        /// ErrorMessage.
        /// </summary>
        public bool CompleteActivationOnServer(out ErrorMessage theErrorMessage)
        {
            try
            {
                string theErrorRemotelyRisen;
                if (!ProvisioningClient.CompleteActivation(Modules.SEC.Classes.SESS.ActiveSession.ID_RGD, ID_RGD, out theErrorRemotelyRisen))
                {
                    theErrorMessage = new ErrorMessage(theErrorRemotelyRisen);
                    return false;
                }
                else
                {
                    theErrorMessage = null;
                    return true;
                }
                
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }

        /// <summary>
        /// Transaction ownership follows theSqlTransaction: when it is null a transaction is
        /// opened, committed and rolled back here, otherwise the caller keeps commit and rollback.
        /// </summary>
        public bool GeneraToken(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                SqlTransaction _SqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null) _SqlTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    #region Ottengo la licenza
                    //----------------------------------
                    LICN _LICN = new LICN();
                    _LICN.ID_RGD = IDLICENZ_UID;
                    if (!_LICN.Read(_SqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    //----------------------------------
                    #endregion

                    #region Ottengo la chiave privata
                    //----------------------------------
                    PLAN _PLAN = new PLAN() { ID_RGD = _LICN.IDPIALIC_UID };
                    if (!_PLAN.Read(_SqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    // LICPERCH_TXG is used as the path of the key file read by both the decrypt
                    // and sign helpers; a null path is refused.
                    string theKeyFileName = _PLAN.LICPERCH_TXG;
                    if (theKeyFileName == null) throw new ErrorMessageException(new ErrorMessage("Per questo piano di licenza non risulta impostato il file con la chiave privata necessario per la generazione del token di attivazione.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    //----------------------------------
                    #endregion

                    System.Xml.XmlDocument _xmlDoc = new System.Xml.XmlDocument();
                    _xmlDoc.LoadXml(this.REQUEST_TXX);
                    
                    #region Decrypting and verifying the signature
                    //-----------------------------------
                    String OriginalHash = SDK.Core.Platform.Utility.GetTextHashSHA1(_xmlDoc.SelectSingleNode("//Data").OuterXml);

                    // The Sign text is base64 RSA ciphertext of the expected hash, decrypted with
                    // the same key file.
                    String SignedHash = DecryptByStrongNamePrivateKey(theKeyFileName, _xmlDoc.SelectSingleNode("//Sign").InnerXml);

                    #region If the signature do not correspond, then exit 
                    // On mismatch the owned transaction is rolled back and false is returned with
                    // TOKEN_TXX unchanged.
                    if (OriginalHash != SignedHash)
                    {
                        if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(_SqlTransaction);
                        theErrorMessage = new ErrorMessage("Richiesta non autentica!", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                    #endregion
                    //-----------------------------------
                    #endregion

                    #region Signing the hash
                    //-----------------------------------
                    System.Xml.XmlDocument _xmlNews = new System.Xml.XmlDocument();
                    _xmlNews.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><TaldaroActivationToken></TaldaroActivationToken>");
                    // ImportNode with a deep copy is needed because the Data node belongs to the
                    // request document; the token repeats the same Data that was hashed.
                    _xmlNews.DocumentElement.AppendChild(_xmlNews.ImportNode(_xmlDoc.SelectSingleNode("//Data"), true));
                    System.Xml.XmlNode _xmlNode = _xmlNews.CreateElement("Token");
                    // The Token element holds a base64 RSA signature of the hash string, made with
                    // the key from the same file.
                    _xmlNode.InnerXml = SignByStrongNamePrivateKey(theKeyFileName, OriginalHash);
                    _xmlNews.DocumentElement.AppendChild(_xmlNode);
                    
                    // Set in memory before the save; if Update fails the transaction is rolled
                    // back but this field keeps the new text.
                    this.TOKEN_TXX = _xmlNews.OuterXml;
                    //------------------------------------
                    #endregion

                    #region Scrivo i dati
                    //------------------------------------
                    if (this.Update(_SqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                    //------------------------------------
                    #endregion

                    if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(_SqlTransaction);

                    return true;
                }
                catch (Exception exc) { if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(_SqlTransaction); throw exc; }
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }

        #region Encrypt helper functions
        /// <summary>
        /// Builds RSAParameters from the key file bytes and decrypts with OAEP padding (the true
        /// argument); the plaintext bytes are read as UTF-16.
        /// </summary>
        private String DecryptByStrongNamePrivateKey(String theSNKFileName, String theEncryptedText)
        {
            try
            {
                System.Security.Cryptography.RSAParameters _RSAParameters = Taldaro.Licence.Core.RSAUtility.FigureParams(ExtractPublicAndPrivateKeysFromSNKFile(theSNKFileName));
                System.Security.Cryptography.RSACryptoServiceProvider _RSAProvider = new System.Security.Cryptography.RSACryptoServiceProvider();
                _RSAProvider.ImportParameters(_RSAParameters);
                byte[] encryptedBytes = Convert.FromBase64String(theEncryptedText);
                byte[] clearBytes = _RSAProvider.Decrypt(encryptedBytes, true);
                return Encoding.Unicode.GetString(clearBytes);
            }
            catch (Exception exc) { throw exc; }
        }

        /// <summary>
        /// Returns the raw bytes of the key file, which RSAUtility.FigureParams turns into
        /// RSAParameters.
        /// </summary>
        private static byte[] ExtractPublicAndPrivateKeysFromSNKFile(String theFileName)
        {
            try
            {
                System.IO.FileStream _FileStream = new System.IO.FileStream(theFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader _BinaryReader = new System.IO.BinaryReader(_FileStream);
                byte[] output = _BinaryReader.ReadBytes((int)_FileStream.Length);
                _FileStream.Close();
                _BinaryReader.Close();
                return output;
            }
            catch (Exception exc) { throw exc; }
        }

        /// <summary>
        /// Reads the key file and delegates to the byte-array overload.
        /// </summary>
        private static string SignByStrongNamePrivateKey(String theSNKFileName, String theClearText)
        {
            try
            {
                return SignByStrongNamePrivateKey(ExtractPublicAndPrivateKeysFromSNKFile(theSNKFileName), theClearText);
            }
            catch (Exception exc) { throw exc; }
        }

        private static string SignByStrongNamePrivateKey(byte[] theSNK, String theUnsignedText)
        {
            try
            {
                System.Security.Cryptography.RSAParameters _RSAParameters = Taldaro.Licence.Core.RSAUtility.FigureParams(theSNK);
                // The 1024-bit key created here is replaced by ImportParameters with the key from
                // the file.
                System.Security.Cryptography.RSACryptoServiceProvider _RSAProvider = new System.Security.Cryptography.RSACryptoServiceProvider(1024);
                _RSAProvider.ImportParameters(_RSAParameters);
                // The text is encoded as UTF-16, like the decoding in
                // DecryptByStrongNamePrivateKey; SignData hashes those bytes with SHA-1 and signs
                // with PKCS#1 v1.5 padding, returned as base64.
                byte[] unsignedBytes = new UnicodeEncoding().GetBytes(theUnsignedText);
                return Convert.ToBase64String(_RSAProvider.SignData(unsignedBytes, new System.Security.Cryptography.SHA1CryptoServiceProvider()));
            }
            catch (Exception exc) { throw exc; }
        }

        #endregion

    }
}
