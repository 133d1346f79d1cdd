<!-- #include file="FormScript.ascx" -->
<div id="menu">
    <p><a href="<%= MakeHomeUrl() %>"><%: SpaceSetting.SpaceName %></a> | <%: CurrentUser.ShowName %>
        <form method="post" action="<%= MakeQueryLogOutUrl() %>" data-next="<%= MakeHomeUrl() %>" style="display:inline"><button type="submit">Logout</button></form></p>
    <p>
        <a href="<%= MakeAddArticleUrl() %>">New article</a> | <a href="<%= MakeAddGalleryUrl() %>">New gallery</a> | <a href="<%= MakeAddTopicUrl() %>">New page</a> |
        <a href="<%= MakeArticleManagerUrl() %>">Articles</a> | <a href="<%= MakeGalleryManagerUrl() %>">Galleries</a> | <a href="<%= MakeTopicManagerUrl() %>">Pages</a> |
        <a href="<%= MakeAccountUrl() %>">Account</a> | <a href="<%= MakeSpaceSettingUrl() %>">Space</a> | <a href="<%= MakePluginSettingUrl() %>">Plugins</a> |
        <a href="<%= MakeNavigationManagerUrl() %>">Navigation</a> | <a href="<%= MakeChangeAvatarUrl() %>">Avatar</a>
    </p>
    <h1><%: PageTitle %></h1>
</div>
