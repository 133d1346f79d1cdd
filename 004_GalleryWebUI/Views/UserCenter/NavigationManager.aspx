<%@ Page Language="C#" Inherits="Gallery.UI.NavigationManagerPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/UserCenterMenu.ascx" -->
<script runat="server">
    void RenderMenuForm(NavMenu menu) {
        Response.Write("<form method=\"post\" action=\"" + MakeQuerySaveNavMenuUrl() + "\">"
            + "<input type=\"hidden\" name=\"MenuId\" value=\"" + menu.MenuId + "\" />"
            + " Name <input name=\"Name\" value=\"" + HttpUtility.HtmlAttributeEncode(menu.Name) + "\" />"
            + " Title <input name=\"Title\" value=\"" + HttpUtility.HtmlAttributeEncode(menu.Title) + "\" />"
            + " Link <input name=\"Link\" value=\"" + HttpUtility.HtmlAttributeEncode(menu.Link) + "\" />"
            + " Position <select name=\"Position\">");
        foreach (NavMenuPosition position in Enum.GetValues(typeof(NavMenuPosition))) {
            Response.Write("<option value=\"" + position + "\"" + (position == menu.Position ? " selected" : "") + ">" + position + "</option>");
        }
        Response.Write("</select> Parent <select name=\"ParentMenuId\"><option value=\"0\">-</option>");
        foreach (List<NavMenu> menus in AllNavMenuDic.Values) {
            foreach (NavMenu parent in menus) {
                Response.Write("<option value=\"" + parent.MenuId + "\"" + (parent.MenuId == menu.ParentMenuId ? " selected" : "") + ">" + HttpUtility.HtmlEncode(parent.Name) + "</option>");
            }
        }
        Response.Write("</select> Order <input name=\"SortOrder\" value=\"" + menu.SortOrder + "\" size=\"3\" />"
            + " <button type=\"submit\">" + (menu.MenuId > 0 ? "Save" : "Add") + "</button></form>");
        if (menu.MenuId > 0) {
            Response.Write("<form method=\"post\" action=\"" + MakeQueryDeleteNavMenuUrl() + "\"><input type=\"hidden\" name=\"MenuId\" value=\"" + menu.MenuId + "\" /><button type=\"submit\">Delete</button></form>");
        }
    }
</script>
<% foreach (List<NavMenu> menus in AllNavMenuDic.Values) { foreach (NavMenu menu in menus) { %>
<div class="menu"><% RenderMenuForm(menu); %>
    <% foreach (NavMenu child in menu.ChildMenuList) { %><div class="child"><% RenderMenuForm(child); %></div><% } %>
</div>
<% } } %>
<h2>New menu</h2>
<% RenderMenuForm(new NavMenu { Position = NavMenuPosition.Main }); %>
</body>
</html>
