/*
 * Generic JSON wrapper that pairs a block of data with a page index and a record count.
 */
using System;

using CALVOVIA.Model;

namespace Gallery.Model
{
    [Serializable]
    public class PageData<T>
    {
        [XJSONColumn]
        public T Data
        {
            get;
            set;
        }

        [XJSONColumn]
        public int PageIndex
        {
            get;
            set;
        }

        [XJSONColumn]
        public int RecordCount
        {
            get;
            set;
        }
    }
}
