/*
 * A navigation menu entry read from a data reader, carrying a parent id, a position and a sort
 * order. Both SetProperty overloads end up reading the same seven columns, and the fields argument
 * is ignored. Its XDataColumn attributes give no explicit column names, unlike most other entities
 * here. ChildMenuList is separate from the row data: it has no attributes, starts null and is left
 * for callers to fill.
 */
using System;
using System.Collections.Generic;
using CALVOVIA.Model;
using CALVOVIA.DataAccess;

namespace Gallery.Entity
{
    [Serializable]
    public class NavMenu : EntityBase<NavMenu>, IPrimaryKey<int>
    {
        public NavMenu()
        {

        }

        public NavMenu(DataReaderWrap xReader)
        {
            SetProperty(xReader);
        }

        private string _name;
        private string _title;
        private string _link;

        [XDataColumn]
        [XJSONColumn]
        public int MenuId
        {
            get;
            set;
        }

        [XJSONColumn]
        [XDataColumn]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XJSONColumn]
        [XDataColumn]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [XJSONColumn]
        [XDataColumn]
        public string Link
        {
            get { return _link; }
            set { _link = value; }
        }

        [XJSONColumn]
        [XDataColumn]
        public int ParentMenuId
        {
            get;
            set;
        }

        [XJSONColumn]
        [XDataColumn]
        public NavMenuPosition Position
        {
            get;
            set;
        }

        [XDataColumn]
        [XJSONColumn]
        public int SortOrder
        {
            get;
            set;
        }

        public override void SetProperty(DataReaderWrap xReader)
        {
            SetProperty(xReader, default(DataReaderFields));
        }

        public override void SetProperty(DataReaderWrap xReader, DataReaderFields fields)
        {
            MenuId = xReader.Get<int>("MenuId");
            Name = xReader.Get<string>("Name");
            Title = xReader.Get<string>("Title");
            Link = xReader.Get<string>("Link");
            ParentMenuId = xReader.Get<int>("ParentMenuId");
            SortOrder = xReader.Get<int>("SortOrder");
            // Read as a byte, which matches the byte underlying type of NavMenuPosition; 1, 2 and
            // 3 name Main, TopTool and FootTool.
            Position = (NavMenuPosition)xReader.Get<byte>("Position");
        }

        /// <summary>
        /// Supplies MenuId as the key for IPrimaryKey&lt;int&gt;.
        /// </summary>
        public int GetKey()
        {
            return MenuId;
        }

        /// <summary>
        /// SetProperty never populates this, so it stays null until a caller assigns the child
        /// entries.
        /// </summary>
        public List<NavMenu> ChildMenuList
        {
            get;
            set;
        }
    }
}
