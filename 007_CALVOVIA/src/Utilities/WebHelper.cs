/*
 * Web helpers: one URL-encodes a value, and the other fills an object's writable public properties
 * from same-named posted form fields by calling StringHelper.TryParse through reflection.
 */
using System.Reflection;
using System.Web;

namespace CALVOVIA.Utilities
{
    /// <summary>
    /// Web 辅助类
    /// </summary>
    public static class WebHelper
    {
        public static string UrlEncode(string value)
        {
            return HttpUtility.UrlEncode(value);
        }

        /// <summary>
        /// 以同名表单字段填充对象的可写属性；缺少或无法转换的字段保留原值
        /// </summary>
        public static void LoadFromPostForm(HttpRequest request, object obj)
        {
            // The generic TryParse is closed over each property's type at runtime, so form fields
            // follow exactly the conversion rules of StringHelper.
            MethodInfo tryParse = typeof(StringHelper).GetMethod("TryParse");
            foreach (PropertyInfo property in obj.GetType().GetProperties())
            {
                string value = request.Form[property.Name];
                if (value != null && property.CanWrite)
                {
                    // The current value is passed as the fallback, so an empty field, or one that
                    // fails conversion, leaves the property unchanged.
                    object parsed = tryParse.MakeGenericMethod(property.PropertyType).Invoke(null, new object[] { value, property.GetValue(obj, null) });
                    property.SetValue(obj, parsed, null);
                }
            }
        }
    }
}
