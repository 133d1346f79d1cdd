<%@ Page Language="C#" Inherits="Gallery.UI.ArticleListPage" %>
<!-- #include file="../Shared/Header.ascx" -->
<h2><%: PageTitle %></h2>
<% foreach (Post post in PostList) { %>
<div class="post">
    <h2><a href="<%= MakeArticleDetailUrl(post.PostId) %>"><%: post.Title %></a></h2>
    <p><%= post.PublicTime.ToString("yyyy-MM-dd HH:mm") %></p>
    <div><%= post.Brief %></div>
</div>
<% } %>
<%= PostPager %>
<%= PluginSetting.PostListPluginCode %>
<!-- #include file="../Shared/Footer.ascx" -->
