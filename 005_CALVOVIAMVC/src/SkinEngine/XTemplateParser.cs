/*
 * Skin template parser that turns $-prefixed names into ASP.NET output expressions, registered
 * under the name XTemplateParser.
 */
using System.Text.RegularExpressions;

namespace CALVOVIA.MVC.SkinEngine
{
    /// <summary>
    /// SkinEngine 是一个外挂 Aspx 分析器
    /// </summary>
    public class XTemplateParser : ITemplateParser
    {
        public string GetParserName()
        {
            return "XTemplateParser";
        }

        public string Parse(string template)
        {
            string newTemplate = template;

            // 分析 '$' 变量
            Regex regex = new Regex(@"\$(?<Var>[a-zA-Z_][a-zA-Z0-9_.\[\]]*)", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace);
            // $Model.Name becomes <%=Model.Name %> and $items[0] becomes <%=items[0] %>; a $
            // followed by a digit is left alone.
            newTemplate = regex.Replace(newTemplate, "<%=${Var} %>");
            return newTemplate;
        }
    }
}
