/*
 * Maps a row of the Setting table that holds a name, a type string and a data string. Unlike the
 * other entities, none of its properties carry XJSONColumn, and it does not implement IPrimaryKey.
 * Only the one-argument SetProperty is overridden, reading the four columns SettingId, Name, Type
 * and Data in turn.
 */
using System;

using CALVOVIA.Model;
using CALVOVIA.DataAccess;

namespace Gallery.Entity
{
    [Serializable]
    [XDataTable(TableName = "Setting")]
    public class Setting : EntityBase<Setting>
    {
        public Setting()
        {

        }

        public Setting(DataReaderWrap xReader)
        {
            SetProperty(xReader);
        }

        private int _settingId;
        private string _name;
        private string _type;
        private string _data;

        [XDataColumn(Column = "SettingId")]
        public int SettingId
        {
            get { return _settingId; }
            set { _settingId = value; }
        }

        [XDataColumn(Column = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XDataColumn(Column = "Type")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [XDataColumn(Column = "Data")]
        public string Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public override void SetProperty(DataReaderWrap xReader)
        {
            SettingId = xReader.Get<int>("SettingId");
            Name = xReader.Get<string>("Name");
            Type = xReader.Get<string>("Type");
            Data = xReader.Get<string>("Data");
        }
    }
}
