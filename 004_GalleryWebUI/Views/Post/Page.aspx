<%@ Page Language="C#" Inherits="Gallery.UI.PostDetailPage" %>
<!-- #include file="../Shared/Header.ascx" -->
<!-- #include file="../Shared/PostDetail.ascx" -->
<!-- #include file="../Shared/Footer.ascx" -->
