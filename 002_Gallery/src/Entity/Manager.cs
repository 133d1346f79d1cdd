/*
 * Holds an administrator's account, password and display name as a settings object, and marks all
 * three properties for JSON. OriginalPassword and AuthString are plain public fields that binary
 * serialization skips because of NonSerialized.
 */
using System;

using CALVOVIA.Model;

namespace Gallery.Entity
{
    [Serializable]
    public class Manager : SettingBase
    {
        private string _account = string.Empty;
        private string _password = string.Empty;
        private string _showName = string.Empty;

        [NonSerialized]
        public string OriginalPassword;

        [NonSerialized]
        public string AuthString;

        [XJSONColumn]
        public string Account
        {
            get { return _account; }
            set { _account = value; }
        }

        [XJSONColumn]
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        [XJSONColumn]
        public string ShowName
        {
            get
            {
                // When no display name has been set (null or empty), the account is returned
                // instead, so ShowName is empty only if Account is too.
                if (!String.IsNullOrEmpty(_showName))
                {
                    return _showName;
                }

                return Account;
            }
            set { _showName = value; }
        }
    }
}
