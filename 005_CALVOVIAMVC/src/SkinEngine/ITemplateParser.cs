/*
 * Contract for template parsers: each reports a parser name, and Parse turns template text into a
 * result string.
 */
namespace CALVOVIA.MVC.SkinEngine
{
    public interface ITemplateParser
    {
        string GetParserName();
        string Parse(string template);
    }
}
