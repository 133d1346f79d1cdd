<ul><% foreach (KeyValuePair<string, int> archive in YearMonthArchives) { string[] yearMonth = archive.Key.Split('-'); %>
    <li><a href="<%= MakeArchiveUrl(int.Parse(yearMonth[0]), int.Parse(yearMonth[1])) %>"><%= archive.Key %></a> (<%= archive.Value %>)</li>
<% } %></ul>
