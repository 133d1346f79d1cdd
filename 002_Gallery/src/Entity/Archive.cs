/*
 * Maps one row with a date and a post count into an entity, and exposes the year, month and day of
 * that date as extra JSON-marked values. Each constructor that takes a reader fills the fields
 * through SetProperty. The one-argument overload forwards a default fields value, which the
 * two-argument overload ignores while reading only the Date and PostCount columns.
 */
using System;

using CALVOVIA.Model;
using CALVOVIA.DataAccess;

namespace Gallery.Entity
{
    [Serializable]
    public class Archive : EntityBase<Archive>
    {
        public Archive()
        {

        }

        public Archive(DataReaderWrap xReader)
        {
            SetProperty(xReader);
        }

        public Archive(DataReaderWrap xReader, DataReaderFields fields)
        {
            SetProperty(xReader, fields);
        }

        private DateTime _date;
        private int _postCount;

        [XJSONColumn]
        [XDataColumn(Column = "Date")]
        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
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
            Date = xReader.Get<DateTime>("Date");
            PostCount = xReader.Get<int>("PostCount");
        }

        /// <summary>
        /// Year, Month and Day are computed from Date on every read, so they follow any later
        /// change to Date; an unset Date (0001-01-01) gives 1, 1 and 1.
        /// </summary>
        [XJSONColumn]
        public int Year
        {
            get { return Date.Year; }
        }

        [XJSONColumn]
        public int Month
        {
            get { return Date.Month; }
        }

        [XJSONColumn]
        public int Day
        {
            get { return Date.Day; }
        }
    }
}
