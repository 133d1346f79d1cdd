/*
 * A profile settings object with a title, a content and a brief. All three are JSON-marked and
 * start as empty strings, so they read as empty rather than null until assigned. Brief here is a
 * plain stored value and is not derived from Content, unlike Post.Brief.
 */
using System;
using CALVOVIA.Model;

namespace Gallery.Entity
{
    [Serializable]
    public class ProfileSetting : SettingBase
    {
        private string _title = string.Empty;

        [XJSONColumn]
        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
            }
        }

        private string _content = string.Empty;

        [XJSONColumn]
        public string Content
        {
            get
            {
                return _content;
            }

            set
            {
                _content = value;
            }
        }

        private string _brief = string.Empty;

        [XJSONColumn]
        public string Brief
        {
            get
            {
                return _brief;
            }

            set
            {
                _brief = value;
            }
        }
    }
}
