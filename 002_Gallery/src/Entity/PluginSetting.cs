/*
 * Holds text snippets for a counter and for the post tool, comment, detail and list plugins. Every
 * field starts as an empty string, so a read returns null only if null was assigned. All five
 * properties are marked for JSON. The class derives from the empty SettingBase and has no table
 * mapping of its own, so how it is stored depends on its callers.
 */
using System;

using CALVOVIA.Model;
using CALVOVIA.DataAccess;

namespace Gallery.Entity
{
    [Serializable]
    public class PluginSetting : SettingBase
    {
        private string _counterCode = string.Empty;
        private string _postToolPluginCode = string.Empty;
        private string _postCommentPluginCode = string.Empty;
        private string _postDetailPluginCode = string.Empty;
        private string _postListPluginCode = string.Empty;

        [XJSONColumn]
        public string CounterCode
        {
            get { return _counterCode; }
            set { _counterCode = value; }
        }

        [XJSONColumn]
        public string PostToolPluginCode
        {
            get { return _postToolPluginCode; }
            set { _postToolPluginCode = value; }
        }

        [XJSONColumn]
        public string PostCommentPluginCode
        {
            get { return _postCommentPluginCode; }
            set { _postCommentPluginCode = value; }
        }

        [XJSONColumn]
        public string PostDetailPluginCode
        {
            get { return _postDetailPluginCode; }
            set { _postDetailPluginCode = value; }
        }

        [XJSONColumn]
        public string PostListPluginCode
        {
            get { return _postListPluginCode; }
            set { _postListPluginCode = value; }
        }
    }
}
