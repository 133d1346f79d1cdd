/*
 * A string-keyed dictionary whose keys compare ordinally ignoring case, so "PostId" and "postid"
 * name the same route value.
 */
using System;
using System.Collections.Generic;

namespace CALVOVIA.Routing
{
    /// <summary>
    /// 路由值字典，键不区分大小写
    /// </summary>
    public class RouteValueDictionary : Dictionary<string, object>
    {
        public RouteValueDictionary()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
