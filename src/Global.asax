<%@ Application Inherits="TransPortal.MvcApplication" Language="C#" %>
