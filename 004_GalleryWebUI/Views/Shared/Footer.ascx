<div id="footer">
    <% RenderNavMenus(FootToolNavMenuList); %>
    <p><%: SpaceSetting.GovRecord %></p>
    <%= PluginSetting.CounterCode %>
</div>
</body>
</html>
