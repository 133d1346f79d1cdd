/*
 * Holds an action's view name and model.
 */
namespace CALVOVIA.Model
{
    /// <summary>
    /// Action 方法的结果：视图名称和模型
    /// </summary>
    public class ActionResult
    {
        public ActionResult()
        {
        }

        public ActionResult(string viewName)
        {
            ViewName = viewName;
        }

        /// <summary>
        /// A string argument binds to the viewName constructor instead of this one, so a string
        /// model needs the two-argument form.
        /// </summary>
        public ActionResult(object model)
        {
            Model = model;
        }

        public ActionResult(string viewName, object model)
        {
            ViewName = viewName;
            Model = model;
        }

        public string ViewName { get; set; }

        public object Model { get; set; }
    }
}
