/*
 * Reads one typed column value from a wrapped SQLiteDataReader, picking the reader's typed getter
 * from the TypeCode of the requested result type.
 */
using System;
using System.Data;
using System.Data.SQLite;
using CALVOVIA.Common;
using StringHelper = CALVOVIA.Utilities.StringHelper;
using CALVOVIA.Model;

namespace CALVOVIA.DataAccess
{
    public class XSQLiteDbReader : DataReaderWrap
    {
        public XSQLiteDbReader(SQLiteDataReader reader) : base(reader) { }
        /// <summary>
        /// SQL NULL returns defaultValue before any getter runs; requested types whose TypeCode has
        /// no case below, such as SByte or the unsigned integers, return null.
        /// </summary>
        public override object Get(int index, object defaultValue, Type resultType)
        {
            if (this.InnerReader.IsDBNull(index)) return defaultValue;
            TypeCode typeCode = Type.GetTypeCode(resultType);
            object result = null;
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    result = this.InnerReader.GetBoolean(index);
                    break;
                case TypeCode.Byte:
                    result = this.InnerReader.GetByte(index);
                    break;
                case TypeCode.Char:
                    result = this.InnerReader.GetChar(index);
                    break;
                case TypeCode.DateTime:
                    // Uses the same mapping as ExecuteScalar<T>: days on or before the minimum
                    // bound's day become DateTime.MinValue, and days on or after the maximum
                    // bound's day become DateTime.MaxValue.
                    DateTime dt = this.InnerReader.GetDateTime(index);
                    if (dt.Date <= CALVOVIA.Common.Globals.SQL_MIN_DATE_TIME.Date)
                    {
                        dt = DateTime.MinValue;
                    }
                    else if (dt.Date >= CALVOVIA.Common.Globals.SQL_MAX_DATE_TIME.Date)
                    {
                        dt = DateTime.MaxValue;
                    }
                    result = dt;
                    break;
                case TypeCode.Decimal:
                    result = this.InnerReader.GetDecimal(index);
                    break;
                case TypeCode.Double:
                    result = this.InnerReader.GetDouble(index);
                    break;
                case TypeCode.Single:
                    result = this.InnerReader.GetFloat(index);
                    break;
                case TypeCode.Int16:
                    result = this.InnerReader.GetInt16(index);
                    break;
                case TypeCode.Int32:
                    result = this.InnerReader.GetInt32(index);
                    break;
                case TypeCode.Int64:
                    result = this.InnerReader.GetInt64(index);
                    break;
                case TypeCode.String:
                    result = this.InnerReader.GetString(index);
                    break;
                case TypeCode.Object:
                    // Nullable, Guid, byte[] and other TypeCode.Object types receive the stored
                    // value without conversion.
                    result = this.InnerReader.GetValue(index);
                    break;
            }
            return result;
        }
    }
}
