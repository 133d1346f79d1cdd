<%@ Page Language="C#" Inherits="Gallery.UI.TagCloudPage" %>
<!-- #include file="../Shared/Header.ascx" -->
<h2><%: PageTitle %></h2>
<p><% foreach (Tag tag in AllTagList) { %><a href="<%= MakeTagUrl(tag.Name) %>"><%: tag.Name %></a> (<%= tag.PostCount %>) <% } %></p>
<!-- #include file="../Shared/Footer.ascx" -->
