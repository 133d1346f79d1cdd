<%@ Page Language="C#" Inherits="Gallery.UI.IndexPage" %>
<!-- #include file="../Shared/Header.ascx" -->
<div id="profile">
    <img src="<%= MakeAvatarUrl(120, 120) %>" alt="avatar" />
    <h2><%: ProfileSetting.Title %></h2>
    <p><%: ProfileSetting.Brief %></p>
    <div><%= ProfileSetting.Content %></div>
</div>
<!-- #include file="../Shared/PostList.ascx" -->
<h3>Tags</h3>
<p><% foreach (Tag tag in AllTagList) { %><a href="<%= MakeTagUrl(tag.Name) %>"><%: tag.Name %></a> (<%= tag.PostCount %>) <% } %></p>
<h3>Archives</h3>
<!-- #include file="../Shared/YearMonthArchives.ascx" -->
<!-- #include file="../Shared/Footer.ascx" -->
