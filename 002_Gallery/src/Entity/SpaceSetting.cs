/*
 * Site-level settings: a space name and header plus meta title, keywords and description, each
 * starting as an empty string. GovRecord and CustomizeNavigation are auto-properties with no
 * initializer, so they start as null and false. All seven are marked for JSON, and the class
 * inherits only from the empty SettingBase.
 */
using System;

using CALVOVIA.Model;

namespace Gallery.Entity
{
    [Serializable]
    public class SpaceSetting : SettingBase
    {
        private string _spaceName = string.Empty;
        private string _spaceHeader = string.Empty;
        private string _metaTitle = string.Empty;
        private string _metaKeywords = string.Empty;
        private string _metaDescription = string.Empty;

        [XJSONColumn]
        public string SpaceName
        {
            get { return _spaceName; }
            set { _spaceName = value; }
        }

        [XJSONColumn]
        public string SpaceHeader
        {
            get { return _spaceHeader; }
            set { _spaceHeader = value; }
        }

        [XJSONColumn]
        public string MetaTitle
        {
            get { return _metaTitle; }
            set { _metaTitle = value; }
        }

        [XJSONColumn]
        public string MetaKeywords
        {
            get { return _metaKeywords; }
            set { _metaKeywords = value; }
        }

        [XJSONColumn]
        public string MetaDescription
        {
            get { return _metaDescription; }
            set { _metaDescription = value; }
        }

        [XJSONColumn]
        public string GovRecord
        {
            get;
            set;
        }

        [XJSONColumn]
        public bool CustomizeNavigation
        {
            get;
            set;
        }
    }
}
