/*
 * Requests and stores RFC 3161 time stamps for record hashes. TSPR rows hold a time-stamp server's
 * URL, optional credentials and optional policy OID, and TIST rows hold each resulting stamp,
 * linked to its provider, the requesting user and the record. TELNEREXApplyTimeStamp posts a
 * SHA-256 digest to the provider's URL, checks the signed reply and saves a TIST, while
 * TELNEREXLoadFromFile takes an existing token from disk and saves it the same way. Both methods
 * catch every exception, report it through theErrorMessage and return false with a null theTIST,
 * so callers check the return value rather than catching.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Web;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Queries;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Cms;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
  /// <summary>
  /// One row per stored stamp; the three UID fields point, through ParentBinding, at the provider,
  /// user and record it belongs to.
  /// </summary>
  [ModelNumber("MSTSYS-PRJ-ERP-SEC-TIST")]
  [TableBinding("SYS_SEC_TIST", false, true, false)]
  public class TIST : BoundEntity
  {
    [PartNumber("QN0396ND")]
    [ParentBinding(typeof(TSPR))]
    [FieldBinding("IDTSPR___UID", null, false, false, "Id Provider Marche Temporali")]
    [FieldRuleString("UID", true, null)]
    public string IDTSPR_UID;
    [PartNumber("QN2396ND")]
    [ParentBinding(typeof(Modules.SEC.Classes.USER))]
    [FieldBinding("IDUSER___UID", null, false, false, "Id Utente richiedente")]
    [FieldRuleString("UID", false, null)]
    public string IDUSER_UID;
    [PartNumber("QN4396ND")]
    [ParentBinding(typeof(RECO))]
    [FieldBinding("IDRECO___UID", null, false, false, "Id Record Entità")]
    [FieldRuleString("UID", false, null)]
    public string IDRECO_UID;
    /// <summary>
    /// Holds base64 of the full DER time-stamp response when written by TELNEREXApplyTimeStamp, but
    /// of the bare token file when written by TELNEREXLoadFromFile, so readers must handle both
    /// shapes.
    /// </summary>
    [PartNumber("QN1396ND")]
    [FieldBinding("TSRDATA__TXX", null, false, false, "Dati binari della marca temporale")]
    [FieldRuleString("TXX", true, null)]
    public string TSRDATA_TXX;
    /// <summary>
    /// Base64 SHA-256 digest: the caller's value as given, or the message imprint read back from an
    /// imported token.
    /// </summary>
    [PartNumber("QN3396ND")]
    [FieldBinding("HASH_____TXX", null, false, false, "Hash evidenza informatica")]
    [FieldRuleString("TXX", true, null)]
    public string HASH_TXX;
    [PartNumber("QN5396ND")]
    [FieldBinding("DATA_____DTC", null, false, false, "Data marca temporale")]
    [FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
    public DateTime? DATA_DTC;
    [PartNumber("UN0396ND")]
    [FieldBinding("SERIAL___TXG", null, false, false, "Serial number")]
    [FieldRuleString("TXG", true, null)]
    public string SERIAL_TXG;
  }

  [ModelNumber("MSTSYS-PRJ-ERP-SEC-TSPR")]
  [TableBinding("SYS_SEC_TSPR", false, true, false)]
  public class TSPR : BoundEntity
  {
    [PartNumber("PN3396ND")]
    [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
    [FieldRuleBoolean("SNG", false)]
    public bool ATTIVO_SNG;
    [PartNumber("PN4396ND")]
    [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
    [FieldRuleString("TXG", true, null)]
    public string NOME_TXG;
    [PartNumber("PN5396ND")]
    [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
    [FieldRuleString(0, 50, null, false, null)]
    public string CODICE_TXC;
    [PartNumber("PN6396ND")]
    [FieldBinding("URL______TXG", null, true, true, "Url del servizio")]
    [FieldRuleString("TXG", true, null)]
    public string URL_TXG;
    [PartNumber("PN7396ND")]
    [FieldBinding("PASSWORD_TXE", null, true, true, "Password")]
    [FieldRuleString("TXE", 0, 255, null, false, null)]
    public string PASSWORD_TXE;
    [PartNumber("PN8396ND")]
    [FieldBinding("USERNAME_TXG", null, true, true, "Username")]
    [FieldRuleString("TXG", false, null)]
    public string USERNAME_TXG;
    [PartNumber("TN8396ND")]
    [FieldBinding("PLCYOID__TXX", null, true, true, "Policy OID")]
    [FieldRuleString("TXX", false, null)]
    public string PLCYOID_TXX;

    /// <summary>
    /// The summary is the provider name; it always succeeds and does not use the transaction.
    /// </summary>
    public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
    {
      theSummaryText = (NOME_TXG);
      theErrorMessage = null;
      return true;
    }

    /// <summary>
    /// theHashEvidence must be a base64 digest already computed with SHA-256, since the method
    /// hashes nothing itself. Bad base64, a network error, an HTTP error status, a refused or
    /// invalid reply, or a failed insert all end in the catch below.
    /// </summary>
    public bool TELNEREXApplyTimeStamp(string theUserId, string theEntityId, string theHashEvidence, out TIST theTIST, out ErrorMessage theErrorMessage)
    {
      try
      {
        byte[] oHashEvidence = Convert.FromBase64String(theHashEvidence);

        var lReqGen = new TimeStampRequestGenerator();
        lReqGen.SetCertReq(true);
        if (PLCYOID_TXX != null) { lReqGen.SetReqPolicy(PLCYOID_TXX); }

        // The 100 goes out as the request nonce; Validate below checks the reply against this
        // request, including imprint and nonce.
        var lReq = lReqGen.Generate(TspAlgorithms.Sha256, oHashEvidence, Org.BouncyCastle.Math.BigInteger.ValueOf(100L));
        byte[] lReqBin = lReq.GetEncoded();

        // Timeout (5 s) bounds getting the request stream and the response, and ReadWriteTimeout
        // (32 s) bounds each read or write on those streams.
        var lCall = (HttpWebRequest)WebRequest.Create(URL_TXG);
        lCall.Method = "POST";
        lCall.ContentType = "application/timestamp-query";
        lCall.ContentLength = lReqBin.Length;
        lCall.Timeout = 5000;
        lCall.ReadWriteTimeout = 32000;

        // Credentials are attached only when both username and password are set; with either null
        // the request goes out without them.
        if (USERNAME_TXG != null && PASSWORD_TXE != null)
        {
          lCall.Credentials = new NetworkCredential(USERNAME_TXG, PASSWORD_TXE);
        }

        // The body must be fully written and its stream closed before GetResponse, which completes
        // the request and waits for the reply.
        var lReqStr = lCall.GetRequestStream();
        lReqStr.Write(lReqBin, 0, lReqBin.Length);
        lReqStr.Close();

        var lDataResp = new BufferedStream(((HttpWebResponse)lCall.GetResponse()).GetResponseStream());
        // The response is parsed completely here, so the stream can be closed before the token is
        // used.
        var lTspResp = new TimeStampResponse(lDataResp);
        lDataResp.Close();

        // Only status 0 (granted) is accepted; any other status, including 1 (granted with
        // modifications), goes to the else branch and is thrown.
        if (lTspResp.Status == 0)
        {
          // Throws TspValidationException when the token does not match the request.
          lTspResp.Validate(lReq);
          // Throws when the token is not signed by the time-stamping certificate it carries.
          lTspResp.TimeStampToken.Validate(lTspResp.TimeStampToken.GetCertificates().EnumerateMatches(lTspResp.TimeStampToken.SignerID).First());
          theTIST = new TIST();
          // This provider's own ID_RGD ties the new stamp to this TSPR row.
          theTIST.IDTSPR_UID = ID_RGD;
          theTIST.IDUSER_UID = theUserId;
          theTIST.IDRECO_UID = theEntityId;
          theTIST.HASH_TXX = theHashEvidence;
          theTIST.DATA_DTC = lTspResp.TimeStampToken.TimeStampInfo.GenTime;
          // The whole response is kept, not only the token, so the stored bytes include the status
          // part.
          theTIST.TSRDATA_TXX = Convert.ToBase64String(lTspResp.GetEncoded());
          theTIST.SERIAL_TXG = lTspResp.TimeStampToken.TimeStampInfo.SerialNumber.ToString();

          ErrorMessage lErrMsg;
          // A failed insert becomes an exception so the catch below reports it and resets theTIST
          // to null.
          if (theTIST.Create(out lErrMsg) != BoundEntity.CreateResult.Success)
          {
            throw new ErrorMessageException(lErrMsg);
          }
        }
        else
        {
          throw new ErrorMessageException(new ErrorMessage("Errore durante la richiesta della marca temporale", ErrorMessage.ErrorMessageTypes.LogicalViolation));
        }

        theErrorMessage = null;
        return true;
      }
      catch (Exception theException)
      {
        // The thrown ErrorMessageException and every other failure arrive here; theTIST is nulled
        // even when it had already been built.
        theErrorMessage = new ErrorMessage(theException);
        theTIST = null;
        return false;
      }
    }

    /// <summary>
    /// Imports a token file (a CMS SignedData, not a full response) for the record, reading hash,
    /// time and serial from the token itself once its signature is checked; on failure returns
    /// false with theTIST null.
    /// </summary>
    public bool TELNEREXLoadFromFile(string theFile, string theUserId, string theEntityId, out TIST theTIST, out ErrorMessage theErrorMessage)
    {
      try
      {
        byte[] lFileBin = null;
        using (var lFilestream = new FileStream(theFile, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
          using (var lFileReader = new BinaryReader(lFilestream))
          {
            // The whole file is read at once as the raw DER of a CMS SignedData.
            lFileBin = lFileReader.ReadBytes((int)lFilestream.Length);
          }
        }
        // Parsing throws on a file that is not a SignedData holding a time-stamp token, which also
        // lands in the catch.
        var lReadTST = new TimeStampToken(new CmsSignedData(lFileBin));
        // Throws when the token is not signed by the time-stamping certificate it carries, as an
        // altered token is not.
        lReadTST.Validate(lReadTST.GetCertificates().EnumerateMatches(lReadTST.SignerID).First());

        // The file bytes are stored unchanged, so decoding TSRDATA_TXX gives back the same token
        // file.
        string lReadTST_TSRDATA_BASE64 = Convert.ToBase64String(lFileBin);
        // The hash comes from the token's imprint rather than from a caller argument; the method
        // does not compare it with any digest of the record.
        string lReadTST_HASH_TXX = Convert.ToBase64String(lReadTST.TimeStampInfo.GetMessageImprintDigest());
        DateTime lReadTST_DATADTC = lReadTST.TimeStampInfo.GenTime;
        string lReadTST_SERIAL_TXG = lReadTST.TimeStampInfo.SerialNumber.ToString();

        theTIST = new TIST();
        theTIST.IDTSPR_UID = ID_RGD;
        theTIST.IDUSER_UID = theUserId;
        theTIST.IDRECO_UID = theEntityId;
        theTIST.HASH_TXX = lReadTST_HASH_TXX;
        theTIST.DATA_DTC = lReadTST_DATADTC;
        theTIST.TSRDATA_TXX = lReadTST_TSRDATA_BASE64;
        theTIST.SERIAL_TXG = lReadTST_SERIAL_TXG;

        ErrorMessage lErrMsg;
        // As in TELNEREXApplyTimeStamp, a failed insert is turned into an exception for the catch
        // below.
        if (theTIST.Create(out lErrMsg) != BoundEntity.CreateResult.Success)
        {
          throw new ErrorMessageException(lErrMsg);
        }

        theErrorMessage = null;
        return true;
      }
      catch (Exception theException)
      {
        // Same contract as TELNEREXApplyTimeStamp: false, theTIST null, and the exception wrapped
        // in theErrorMessage.
        theErrorMessage = new ErrorMessage(theException);
        theTIST = null;
        return false;
      }
    }
  }
}
