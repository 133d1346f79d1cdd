/*
 * An error info with code 503. Its text is the message given to the constructor, or a fixed
 * default when the message is null or empty, including when the parameterless constructor is used.
 */
using System;
using CALVOVIA.Context;


namespace Gallery.Model
{
    public class ActionFailedError : SimpleInfo
    {
        private string _errorMessage;

        public ActionFailedError()
        { }

        public ActionFailedError(string errorMsg)
        {
            _errorMessage = errorMsg;
        }

        public override int InfoCode
        {
            get { return 503; }
        }

        public override string Text
        {
            get
            {
                if (!String.IsNullOrEmpty(_errorMessage))
                {
                    return _errorMessage;
                }

                return "操作失败";
            }
        }
    }
}
