<% foreach (Post post in PostList) { %>
<div class="post">
    <h2><a href="<%= MakePostUrl(post) %>"><%: post.Title %></a></h2>
    <p><%: PostTypeNameDic[post.Type] %> | <%= post.PublicTime.ToString("yyyy-MM-dd HH:mm") %> |
        <% foreach (string tagName in post.TagNameList) { %><a href="<%= MakeTagUrl(tagName) %>"><%: tagName %></a> <% } %></p>
    <div><%= post.Brief %></div>
    <% if (PhotoDic.ContainsKey(post.PostId)) { foreach (Photo photo in PhotoDic[post.PostId]) { %>
    <a href="<%= photo.WebPath %>"><img src="<%= photo.GetWebThumbPath(100, 100) %>" alt="<%: photo.FileName %>" /></a>
    <% } } %>
</div>
<% } %>
<%= PostPager %>
<%= PluginSetting.PostListPluginCode %>
