/*
 * Declares a delegate type for void callbacks that take a System.Web HttpContext.
 */
namespace CALVOVIA.MVC
{
    public delegate void MvcContextHandler(System.Web.HttpContext context);
}
