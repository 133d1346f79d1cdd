<%@ Page Language="C#" Inherits="Gallery.UI.TagCloudPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/Header.ascx" -->
<h2><%: PageTitle %></h2>
<p><% foreach (Tag tag in AllTagList) { %><a href="<%= MakeTagUrl(tag.Name) %>"><%: tag.Name %></a> (<%= tag.PostCount %>) <% } %></p>
</body>
</html>
