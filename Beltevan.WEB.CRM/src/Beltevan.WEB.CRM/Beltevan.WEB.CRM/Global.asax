<%@ Application Inherits="Beltevan.WEB.CRM.MvcApplication" Language="C#" %>
