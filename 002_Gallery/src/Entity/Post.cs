/*
 * Represents a row of the Post table and derives views of it for reading: a brief, a page split
 * and an array of tag names. SetProperty copies thirteen columns, casting Type and Status from
 * ints and giving PageBreaks an empty-string fallback. Brief, PageBreakList and TagNameList are
 * computed from Content, MorePosition, PageBreaks and Tags on first read and then cached, so the
 * row data must be set before any of them is read. TagList and PhotoList are never filled from the
 * reader.
 */
using System;
using System.Collections.Generic;

using CALVOVIA.Model;
using CALVOVIA.DataAccess;
using CALVOVIA.Utilities;
using Gallery.Model;

namespace Gallery.Entity
{
    [Serializable]
    [XDataTable(TableName = "Post")]
    public class Post : EntityBase<Post>, IPrimaryKey<int>
    {
        public Post()
        {

        }

        public Post(DataReaderWrap xReader)
        {
            SetProperty(xReader);
        }

        public Post(DataReaderWrap xReader, DataReaderFields fields)
        {
            SetProperty(xReader, fields);
        }

        private int _postId;
        private PostType _type;
        private PostStatus _status;
        private string _tags;
        private string _title;
        private string _content;
        private string _pageBreaks;
        private bool _recommend;
        private string _brief;
        private List<PageBreak> _pageBreakList;
        private string[] _tagNameList;
        /// <summary>
        /// -1 means no split point; Brief is then empty.
        /// </summary>
        private int _morePosition = -1;
        /// <summary>
        /// All three times default to the moment of construction, so a new post carries the current
        /// time until SetProperty or a caller replaces it.
        /// </summary>
        private DateTime _createTime = DateTime.Now;
        private DateTime _publicTime = DateTime.Now;
        private DateTime _updateTime = DateTime.Now;
        /// <summary>
        /// Comments are enabled unless a caller or the stored row turns them off.
        /// </summary>
        private bool _enableComment = true;

        [XDataColumn(Column = "PostId")]
        [XJSONColumn]
        public int PostId
        {
            get { return _postId; }
            set { _postId = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "Type")]
        public PostType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [XDataColumn(Column = "Status")]
        [XJSONColumn]
        public PostStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "Tags")]
        public string Tags
        {
            get { return _tags; }
            set { _tags = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "Title")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [XDataColumn(Column = "Content")]
        [XJSONColumn]
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        [XJSONColumn]
        [XDataColumn(Column = "MorePosition")]
        public int MorePosition
        {
            get { return _morePosition; }
            set { _morePosition = value; }
        }

        [XDataColumn(Column = "PageBreaks")]
        [XJSONColumn]
        public string PageBreaks
        {
            get { return _pageBreaks; }
            set { _pageBreaks = value; }
        }

        [XDataColumn(Column = "Recommend")]
        [XJSONColumn]
        public bool Recommend
        {
            get { return _recommend; }
            set { _recommend = value; }
        }

        [XDataColumn(Column = "CreateTime")]
        [XJSONColumn]
        public DateTime CreateTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }

        [XDataColumn(Column = "PublicTime")]
        [XJSONColumn]
        public DateTime PublicTime
        {
            get { return _publicTime; }
            set { _publicTime = value; }
        }

        [XDataColumn(Column = "UpdateTime")]
        [XJSONColumn]
        public DateTime UpdateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }

        [XDataColumn(Column = "EnableComment")]
        [XJSONColumn]
        public bool EnableComment
        {
            get { return _enableComment; }
            set { _enableComment = value; }
        }

        public override void SetProperty(DataReaderWrap xReader)
        {
            SetProperty(xReader, default(DataReaderFields));
        }

        public override void SetProperty(DataReaderWrap xReader, DataReaderFields fields)
        {
            PostId = xReader.Get<int>("PostId");
            Type = (PostType)xReader.Get<int>("Type");
            Tags = xReader.Get<string>("Tags");
            Title = xReader.Get<string>("Title");
            Content = xReader.Get<string>("Content");
            MorePosition = xReader.Get<int>("MorePosition");
            // Unlike the other reads, this one supplies string.Empty as the fallback value.
            PageBreaks = xReader.Get<string>("PageBreaks", string.Empty);
            CreateTime = xReader.Get<DateTime>("CreateTime");
            PublicTime = xReader.Get<DateTime>("PublicTime");
            UpdateTime = xReader.Get<DateTime>("UpdateTime");
            Recommend = xReader.Get<bool>("Recommend");
            EnableComment = xReader.Get<bool>("EnableComment");
            Status = (PostStatus)xReader.Get<int>("Status");
        }

        /// <summary>
        /// Supplies PostId as the key for IPrimaryKey&lt;int&gt;.
        /// </summary>
        public int GetKey()
        {
            return PostId;
        }

        public string Brief
        {
            get
            {
                // Only a null field triggers derivation, so a brief assigned through the setter
                // (even an empty one) is kept. Otherwise it is the first MorePosition characters
                // of Content: 120 gives characters 0 to 119, and 0 gives an empty string.
                // MorePosition must not exceed Content.Length, or Substring throws.
                if (_brief == null)
                {
                    if (MorePosition >= 0)
                    {
                        _brief = Content.Substring(0, MorePosition);
                    }
                    else
                    {
                        _brief = string.Empty;
                    }
                }

                return _brief;
            }
            set { _brief = value; }
        }

        public List<PageBreak> PageBreakList
        {
            get
            {
                // Built once from the comma-separated offsets in PageBreaks, with empty entries
                // dropped. For example, PageBreaks "100,250" with a 400-character Content gives
                // page 1 = 0 to 100, page 2 = 100 to 250 and page 3 = 250 to 400. The offsets need
                // to ascend and stay within Content for each page's Length to be non-negative.
                if (_pageBreakList == null)
                {
                    int[] breaks = StringHelper.Split<int>(PageBreaks, StringSplitOptions.RemoveEmptyEntries, ",");
                    _pageBreakList = new List<PageBreak>();

                    // With no offsets the list stays empty, not one whole-content page, so callers
                    // must handle zero pages.
                    if (breaks.Length > 0)
                    {
                        PageBreak pb = new PageBreak();

                        pb.Page = 1;
                        pb.StartIndex = 0;
                        pb.EndIndex = breaks[0];

                        _pageBreakList.Add(pb);

                        // Each offset i starts page i + 2, because page 1 was added above for the
                        // span before the first offset.
                        for (int i = 0; i < breaks.Length; i++)
                        {
                            pb = new PageBreak();
                            pb.Page = i + 2;
                            pb.StartIndex = breaks[i];

                            if (i < breaks.Length - 1)
                            {
                                pb.EndIndex = breaks[i + 1];
                            }
                            else
                            {
                                // The final page always runs to the end of Content.
                                pb.EndIndex = Content.Length;
                            }

                            _pageBreakList.Add(pb);
                        }
                    }
                }

                return _pageBreakList;
            }
        }

        public string[] TagNameList
        {
            get
            {
                // Split once by StringHelper and cached; later changes to Tags are not reflected.
                if (_tagNameList == null)
                {
                    _tagNameList = StringHelper.Split<string>(Tags);
                }

                return _tagNameList;
            }
        }

        /// <summary>
        /// Has no attributes and is never loaded here; it stays null until assigned.
        /// </summary>
        public List<Tag> TagList
        {
            get;
            set;
        }

        /// <summary>
        /// Marked for JSON but not filled by SetProperty, so it serializes as whatever a caller
        /// assigned.
        /// </summary>
        [XJSONColumn]
        public List<Photo> PhotoList
        {
            get;
            set;
        }
    }
}
