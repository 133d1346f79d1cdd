/*
 * Represents a row of the Photo table, linked to a post by PostId and holding stored paths for the
 * full image and its thumbnail. SetProperty copies nine columns and casts Type from an int.
 * WebPath and WebThumbPath prefix the stored paths with Globals.RelativeWebRoot on their first
 * read and then cache the result. GetWebThumbPath treats the cached thumbnail URL as a format
 * string and fills in a width and a height. SourceFileStream and SourceFileName are never read
 * from the reader.
 */
using System;
using System.IO;

using CALVOVIA.Model;
using CALVOVIA.DataAccess;
using CALVOVIA.Common;

namespace Gallery.Entity
{
    [Serializable]
    [XDataTable(TableName = "Photo")]
    public class Photo : EntityBase<Photo>, IPrimaryKey<int>
    {
        public Photo()
        {

        }

        public Photo(DataReaderWrap xReader)
        {
            SetProperty(xReader);
        }

        public Photo(DataReaderWrap xReader, DataReaderFields fields)
        {
            SetProperty(xReader, fields);
        }

        private int _photoId;
        private PhotoType _type;
        private int _postId;
        private string _fileName;
        private string _savePath;
        private string _thumbPath;
        private string _exif;
        private DateTime _createTime;
        private DateTime _updateTime;

        /// <summary>
        /// Stays null until WebPath is first read, then holds the cached URL.
        /// </summary>
        private string _webPath; //原始图片URL
        private string _webThumbPath; //缩略图URL（Post List中显示）
        private Stream _sourceFileStream;
        private string _sourceFileName;

        [XJSONColumn]
        [XDataColumn(Column = "PhotoId")]
        public int PhotoId
        {
            get { return _photoId; }
            set { _photoId = value; }
        }

        [XDataColumn(Column = "Type")]
        [XJSONColumn]
        public PhotoType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [XDataColumn(Column = "PostId")]
        [XJSONColumn]
        public int PostId
        {
            get { return _postId; }
            set { _postId = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "FileName")]
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        [XDataColumn(Column = "SavePath")]
        [XJSONColumn]
        public string SavePath
        {
            get { return _savePath; }
            set { _savePath = value; }
        }

        [XDataColumn(Column = "ThumbPath")]
        [XJSONColumn]
        public string ThumbPath
        {
            get { return _thumbPath; }
            set { _thumbPath = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "Exif")]
        public string Exif
        {
            get { return _exif; }
            set { _exif = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "CreateTime")]
        public DateTime CreateTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }

        [XDataColumn(Column = "UpdateTime")]
        [XJSONColumn]
        public DateTime UpdateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }

        public override void SetProperty(DataReaderWrap xReader)
        {
            SetProperty(xReader, default(DataReaderFields));
        }

        public override void SetProperty(DataReaderWrap xReader, DataReaderFields fields)
        {
            PhotoId = xReader.Get<int>("PhotoId");
            // Read as an int, unlike the byte read in AttachFile; 0, 1 and 2 name Article, Gallery
            // and Topic.
            Type = (PhotoType)xReader.Get<int>("Type");
            PostId = xReader.Get<int>("PostId");
            FileName = xReader.Get<string>("FileName");
            SavePath = xReader.Get<string>("SavePath");
            ThumbPath = xReader.Get<string>("ThumbPath");
            Exif = xReader.Get<string>("Exif");
            CreateTime = xReader.Get<DateTime>("CreateTime");
            UpdateTime = xReader.Get<DateTime>("UpdateTime");
        }

        /// <summary>
        /// Supplies PhotoId as the key for IPrimaryKey&lt;int&gt;.
        /// </summary>
        public int GetKey()
        {
            return PhotoId;
        }

        /// <summary>
        /// Has no column or JSON attribute, so it is neither loaded nor serialized to JSON.
        /// </summary>
        public Stream SourceFileStream
        {
            get { return _sourceFileStream; }
            set { _sourceFileStream = value; }
        }

        public string SourceFileName
        {
            get { return _sourceFileName; }
            set { _sourceFileName = value; }
        }

        [XJSONColumn]
        public string WebPath
        {
            get
            {
                // Cached after the first build, so a later change to SavePath does not alter the
                // URL. A null SavePath still caches the bare root unless that root is empty.
                if (string.IsNullOrEmpty(_webPath))
                {
                    _webPath = Globals.RelativeWebRoot + SavePath;
                }

                return _webPath;
            }
        }

        [XJSONColumn]
        public string WebThumbPath
        {
            get
            {
                // Same caching as WebPath, based on ThumbPath; once built, the thumbnail URL
                // ignores later changes to ThumbPath.
                if (string.IsNullOrEmpty(_webThumbPath))
                {
                    _webThumbPath = Globals.RelativeWebRoot + ThumbPath;
                }

                return _webThumbPath;
            }
        }

        public string GetWebThumbPath(int width, int height)
        {
            // string.Format puts width in {0} and height in {1}. For example, a thumb URL ending
            // "t_{0}x{1}.jpg" with 120 and 90 gives "t_120x90.jpg". A URL with no placeholders
            // comes back unchanged, and stray braces raise a FormatException.
            return string.Format(WebThumbPath, width, height);
        }
    }
}
