/*
 * A tag row from the Tag table holding an id, a name and a post count. Both constructors that take
 * a reader go through SetProperty. The one-argument overload forwards a default fields value,
 * which the two-argument overload ignores while reading TagId, Name and PostCount. GetKey returns
 * TagId to satisfy IPrimaryKey<int>, the same keying the other table entities use.
 */
using System;

using CALVOVIA.Model;
using CALVOVIA.DataAccess;

namespace Gallery.Entity
{
    [Serializable]
    [XDataTable(TableName = "Tag")]
    public class Tag : EntityBase<Tag>, IPrimaryKey<int>
    {
        public Tag()
        {

        }

        public Tag(DataReaderWrap xReader)
        {
            SetProperty(xReader);
        }

        public Tag(DataReaderWrap xReader, DataReaderFields fields)
        {
            SetProperty(xReader, fields);
        }

        private int _tagId;
        private string _name;
        private int _postCount;

        [XJSONColumn]
        [XDataColumn(Column = "TagId")]
        public int TagId
        {
            get { return _tagId; }
            set { _tagId = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XDataColumn(Column = "PostCount")]
        [XJSONColumn]
        public int PostCount
        {
            get { return _postCount; }
            set { _postCount = value; }
        }

        public override void SetProperty(DataReaderWrap xReader)
        {
            SetProperty(xReader, default(DataReaderFields));
        }

        public override void SetProperty(DataReaderWrap xReader, DataReaderFields fields)
        {
            TagId = xReader.Get<int>("TagId");
            Name = xReader.Get<string>("Name");
            PostCount = xReader.Get<int>("PostCount");
        }

        public int GetKey()
        {
            return TagId;
        }
    }
}
