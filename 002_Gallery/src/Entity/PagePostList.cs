/*
 * Bundles one page of posts with its XPager for JSON output, under the keys "PostList" and
 * "Pager".
 */
using System;
using System.Collections.Generic;

using CALVOVIA.Model;

namespace Gallery.Entity
{
    [Serializable]
    public class PagePostList
    {
        [XJSONColumn(Key = "PostList")]
        public List<Post> PostList
        {
            get;
            set;
        }

        [XJSONColumn(Key = "Pager")]
        public XPager Pager
        {
            get;
            set;
        }
    }
}
