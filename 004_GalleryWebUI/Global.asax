<%@ Application Language="C#" Inherits="Gallery.WebUI.Global" %>
