/*
 * Represents an uploaded file record from the AttachFile table, tied to its owner through
 * BelongType and TargetId. The reader constructor copies nine columns through SetProperty, reading
 * BelongType as a byte and casting it to AttachBelongTypes. FullName and WebPath are derived for
 * display: FullName joins Name and FileExt once and caches the result, while WebPath is rebuilt
 * from Globals.RelativeWebRoot and Path on every read. FileStream and SourceFileName carry no
 * column or JSON attributes, and SetProperty never assigns them.
 */
using System;
using System.IO;
using CALVOVIA.Model;
using CALVOVIA.DataAccess;
using CALVOVIA.Common;

namespace Gallery.Entity
{
    [Serializable]
    [XDataTable(TableName = "AttachFile")]
    public class AttachFile : EntityBase<AttachFile>, IPrimaryKey<int>
    {
        public AttachFile()
        {

        }

        public AttachFile(DataReaderWrap xReader)
        {
            SetProperty(xReader);
        }

        private int _attachId;
        private string _mD5;
        private long _size;
        private string _fileExt;
        private string _name;
        private string _path;
        private AttachBelongTypes _belongType;
        private int _targetId;
        private DateTime _createTime;
        private string _fullName;
        /// <summary>
        /// Backing value for WebPath; the getter reassigns it from RelativeWebRoot and Path each
        /// time it is read.
        /// </summary>
        private string _webPath = string.Empty;

        [XJSONColumn]
        [XDataColumn(Column = "AttachId")]
        public int AttachId
        {
            get { return _attachId; }
            set { _attachId = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "MD5")]
        public string MD5
        {
            get { return _mD5; }
            set { _mD5 = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "Size")]
        public long Size
        {
            get { return _size; }
            set { _size = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "FileExt")]
        public string FileExt
        {
            get { return _fileExt; }
            set { _fileExt = value; }
        }

        [XDataColumn(Column = "Name")]
        [XJSONColumn]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "Path")]
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "BelongType")]
        public AttachBelongTypes BelongType
        {
            get { return _belongType; }
            set { _belongType = value; }
        }

        [XDataColumn(Column = "TargetId")]
        [XJSONColumn]
        public int TargetId
        {
            get { return _targetId; }
            set { _targetId = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "CreateTime")]
        public DateTime CreateTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }

        public override void SetProperty(DataReaderWrap xReader)
        {
            AttachId = xReader.Get<int>("AttachId");
            MD5 = xReader.Get<string>("MD5");
            Size = xReader.Get<long>("Size");
            FileExt = xReader.Get<string>("FileExt");
            Name = xReader.Get<string>("Name");
            Path = xReader.Get<string>("Path");
            // The column is read as a byte before the cast, so it holds 0 to 255. Values other
            // than 1, 2 or 3 still cast without error but match no named member.
            BelongType = (AttachBelongTypes)xReader.Get<byte>("BelongType");
            TargetId = xReader.Get<int>("TargetId");
            CreateTime = xReader.Get<DateTime>("CreateTime");
        }

        /// <summary>
        /// Supplies AttachId as the key for IPrimaryKey&lt;int&gt;.
        /// </summary>
        public int GetKey()
        {
            return AttachId;
        }

        [XJSONColumn]
        public string FullName
        {
            get
            {
                // Built on the first read and cached. For example, Name "photo" with FileExt "jpg"
                // gives "photo.jpg", and an empty or null FileExt gives just "photo". Once cached,
                // later changes to Name or FileExt do not show here. It is recomputed only while
                // the cached value is null or empty.
                if (String.IsNullOrEmpty(_fullName))
                {
                    if (!String.IsNullOrEmpty(FileExt))
                    {
                        _fullName = Name + "." + FileExt;
                    }
                    else
                    {
                        _fullName = Name;
                    }
                }

                return _fullName;
            }
        }

        [XJSONColumn]
        public string WebPath
        {
            get
            {
                // Concatenated fresh on every read, so it tracks the current Path and
                // RelativeWebRoot. A null Path yields just the root.
                _webPath = Globals.RelativeWebRoot + Path;
                return _webPath;
            }
            set
            {
                _webPath = value;
            }
        }

        /// <summary>
        /// Not mapped to a column or to JSON; it exists only on the in-memory object.
        /// </summary>
        public Stream FileStream
        {
            get;
            set;
        }

        public string SourceFileName
        {
            get;
            set;
        }
    }
}
