/*
 * Serializes objects to JSON with Json.NET through one shared settings object whose resolver
 * filters properties. For a type with at least one public property marked XJSONColumn, only the
 * marked properties are written, under the attribute's Key when it is non-empty. Other types keep
 * the default contract. Reference loops are skipped rather than raising an error.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CALVOVIA.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CALVOVIA.Utilities
{
    /// <summary>
    /// JSON 辅助类：标有 XJSONColumn 的类型只输出标记的属性，键取 Key 或属性名
    /// </summary>
    public static class JsonHelper
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new XJSONContractResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string ConvertToJSON(object data)
        {
            return JsonConvert.SerializeObject(data, _settings);
        }

        private class XJSONContractResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
            {
                IList<JsonProperty> properties = base.CreateProperties(type, memberSerialization);
                // Inherited attributes count, so a type is filtered if any of its public
                // properties, declared or inherited, carries the marker.
                bool marked = type.GetProperties().Any(p => p.IsDefined(typeof(XJSONColumnAttribute), true));
                if (!marked)
                {
                    return properties;
                }

                List<JsonProperty> result = new List<JsonProperty>();
                foreach (JsonProperty property in properties)
                {
                    // The CLR property is looked up by Json.NET's underlying name; a member with
                    // no matching public property, such as a field, has no attribute and is
                    // dropped.
                    PropertyInfo info = type.GetProperty(property.UnderlyingName);
                    XJSONColumnAttribute column = info == null ? null : info.GetCustomAttribute<XJSONColumnAttribute>(true);
                    if (column != null)
                    {
                        // A marked PostId with Key "id" is written as "id", a marked Title with an
                        // empty Key as "Title", and an unmarked Content not at all.
                        property.PropertyName = string.IsNullOrEmpty(column.Key) ? property.UnderlyingName : column.Key;
                        result.Add(property);
                    }
                }
                return result;
            }
        }
    }
}
