using System;
using System.Web;
using System.Web.Mvc;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Portal;

using APP=Beltevan.SDK.Core.Modules.APP.Classes;
using SEC=Beltevan.SDK.Core.Modules.SEC.Classes;
using CMS=Beltevan.SDK.Core.Modules.CMS.Classes;
using TAX=Beltevan.SDK.Core.Modules.TAX.Classes;
using COM=Beltevan.SDK.Core.Modules.COM.Classes;
using WEB = Beltevan.SDK.Web.Platform.MVC.Portal;

namespace Beltevan.WEB.CRM.Controllers
{
public class SEC_OTPAController : Beltevan.SDK.Web.Platform.MVC.Portal.ControllerBase
{


[HttpGet]
public ActionResult Join(Guid? id)
{
try
{
ErrorMessage error = null;

		// Entities are bound per endpoint, taken from the request host header, so each host reads
		// its own parameters.
		var parm = (PARM)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),typeof(PARM),null);
string title=null;
// The page title is read before anything else, so a missing CMS_OTP_TITLE parameter turns every
// outcome into an error message.
if (!parm.GetValore("CMS_OTP_TITLE",out title,out error)){ throw new Exception(error.Message); }
ViewBag.OTPTitle=title;
ViewBag.Home = TELNEREXGetSecuredHomePage(); // Restituisco la homepage sicura per questo utente 

// A missing id is treated like an invalid link, without calling the service.
if(!id.HasValue)
{
ViewBag.OTPQR="";
ViewBag.WarningMessage="";
ViewBag.ErrorMessage="Link non valido";
}
else
{
var otp=(OTPA)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),typeof(OTPA),null);
OTPA.TELNEREX_OTPJoinResultTypes result=OTPA.TELNEREX_OTPJoinResultTypes.Unjoined;
byte[] qr=null;
string fullname=null;
// id.ToString() on a Guid? with a value gives the GUID in "D" format (e.g. 8-4-4-4-12 hex digits);
// TELNEREX_Join receives that string, not the raw Guid.
if(! otp.TELNEREX_Join(id.ToString(),out result,out qr,out fullname,out error)) { throw new Exception(error.Message); }
switch(result)
{
case OTPA.TELNEREX_OTPJoinResultTypes.Success:
{
ViewBag.FullName=fullname;
// The QR image bytes are sent to the view as Base64 so they can be embedded inline; qr is only
// read on Success, since the other results leave it unused.
ViewBag.OTPQR=Convert.ToBase64String(qr);
ViewBag.WarningMessage="";
ViewBag.ErrorMessage="";
break;
}
case OTPA.TELNEREX_OTPJoinResultTypes.TokenUsed:
{
ViewBag.OTPQR="";
ViewBag.WarningMessage="Questo link è già stato utilizzato. Per attivare un nuovo dispositivo richiedi un nuovo link al fornitore del servizio";
ViewBag.ErrorMessage="";
break;
}
case OTPA.TELNEREX_OTPJoinResultTypes.TokenExpired:
{
ViewBag.OTPQR="";
ViewBag.WarningMessage="Questo link è scaduto. Richiedi un nuovo link al fornitore del servizio";
ViewBag.ErrorMessage="";
break;
}
case OTPA.TELNEREX_OTPJoinResultTypes.TokenNotFound:
{
ViewBag.OTPQR="";
ViewBag.WarningMessage="";
ViewBag.ErrorMessage="Link non valido";
break;
}
case OTPA.TELNEREX_OTPJoinResultTypes.Unjoined:
{
ViewBag.OTPQR="";
ViewBag.WarningMessage="";
ViewBag.ErrorMessage="Errore sconosciuto";
break;
}
}
}
}
catch(ErrorMessageException ex) { ViewBag.OTPQR=""; ViewBag.WarningMessage=""; ViewBag.ErrorMessage=ex.ErrorMessage.Message; }
catch(Exception ex) { ViewBag.OTPQR=""; ViewBag.WarningMessage=""; ViewBag.ErrorMessage=ex.Message; }
return View();
}

[HttpGet]
public ActionResult Renew()
{
try
{
ErrorMessage error = null;

		var apar = (PARM)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),typeof(PARM),null);
string title=null;
if (!apar.GetValore("CMS_OTP_TITLE",out title,out error)){ throw new Exception(error.Message); }
ViewBag.OTPTitle=title;

string account=null;
account = SessionManager.GetAccountToOTPRenew(Session); // Recupero l'account dalla session
// Both null and empty count as no session; in either case no renewal mail is attempted.
if(account==null || account=="")
{
ViewBag.WarningMessage="";
ViewBag.ErrorMessage="Sessione non presente";
}
else
{
var otp=(OTPA)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),typeof(OTPA),null);
OTPA.TELNEREX_OTPRenewResultTypes result=OTPA.TELNEREX_OTPRenewResultTypes.Unrenewed;
string mail=null;
string fullname=null;
// A false return means the call itself failed; a true return still needs the result switch,
// because TokenNotFound and Unrenewed arrive as results, not as errors.
if(! otp.TELNEREX_Renew(account,out result, out mail, out fullname, out error)) { throw new Exception(error.Message); }   // Avvio il processo di rinnovo a mezzo mail del processo OTP - Step 2	
switch(result)
{
case OTPA.TELNEREX_OTPRenewResultTypes.Success:
{
ViewBag.FullName=fullname;
// Only the masked address reaches the view, so the page confirms where the link went without
// showing the full email.
ViewBag.Email=Utility.TELNEREX_MaskEmailAddress(mail);
ViewBag.WarningMessage="";
ViewBag.ErrorMessage="";
break;
}
case OTPA.TELNEREX_OTPRenewResultTypes.TokenNotFound:
{
ViewBag.OTPSecretCode="";
ViewBag.WarningMessage="";
ViewBag.ErrorMessage="Link non valido";
break;
}
case OTPA.TELNEREX_OTPRenewResultTypes.Unrenewed:
{
ViewBag.OTPSecretCode="";
ViewBag.WarningMessage="";
ViewBag.ErrorMessage="Errore sconosciuto";
break;
}
}
}
}
catch(ErrorMessageException ex) { ViewBag.OTPSecretCode=""; ViewBag.WarningMessage=""; ViewBag.ErrorMessage=ex.ErrorMessage.Message; }
catch(Exception ex) { ViewBag.OTPSecretCode=""; ViewBag.WarningMessage=""; ViewBag.ErrorMessage=ex.Message; }
return View();
}


} // END CLASS
} // END NAMESPACE
