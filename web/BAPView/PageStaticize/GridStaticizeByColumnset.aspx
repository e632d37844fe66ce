<%@ Page Language="C#" Inherits="Ufida.T.BAP.Web.PageStaticize.StaticizePage" %>
