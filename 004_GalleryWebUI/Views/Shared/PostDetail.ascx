<% if (ThePost.PostId > 0) { %>
<h2><%: ThePost.Title %></h2>
<p><%: PostTypeNameDic[ThePost.Type] %> | <%= ThePost.PublicTime.ToString("yyyy-MM-dd HH:mm") %> |
    <% foreach (string tagName in ThePost.TagNameList) { %><a href="<%= MakeTagUrl(tagName) %>"><%: tagName %></a> <% } %></p>
<div id="content"><%= PostPageBreak != null ? PostPageBreak.GetPageContent(ThePost.Content) : (ThePost.PageBreakList.Count == 0 ? ThePost.Content : "") %></div>
<% if (PostContentPager != null) { %><%= PostContentPager %><% } %>
<div id="photos">
    <% foreach (Photo photo in PhotoList) { %>
    <a href="<%= photo.WebPath %>"><img src="<%= photo.GetWebThumbPath(200, 200) %>" alt="<%: photo.FileName %>" /></a>
    <% } %>
</div>
<%= PluginSetting.PostDetailPluginCode %>
<%= PluginSetting.PostToolPluginCode %>
<% if (ThePost.EnableComment) { %><%= PluginSetting.PostCommentPluginCode %><% } %>
<% } else { %>
<p>The post does not exist.</p>
<% } %>
