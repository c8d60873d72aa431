// Stand-in for the ExcelDataReader 2.x API that hands reading on to ExcelDataReader 3.6.0.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Excel
{
    public enum ReadOption
    {
        /// <summary>
        /// Only Strict is defined here; the ExcelDataReader 2.x enum also has Loose.
        /// </summary>
        Strict
    }

    public static class ExcelReaderFactory
    {
        static ExcelReaderFactory()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static IExcelDataReader CreateBinaryReader(Stream stream)
        {
            return new ExcelDataReaderAdapter(ExcelDataReader.ExcelReaderFactory.CreateBinaryReader(stream));
        }

        // The option is accepted for compatibility; 3.6.0 always reads strictly.
        public static IExcelDataReader CreateBinaryReader(Stream stream, ReadOption option)
        {
            return CreateBinaryReader(stream);
        }
    }

    /// <summary>
    /// Only these members are kept; the 2.x interface also derives from IDataReader and adds
    /// members such as AsDataSet and IsFirstRowAsColumnNames.
    /// </summary>
    public interface IExcelDataReader : IDisposable
    {
        string Name { get; }
        bool NextResult();
        bool Read();
        int FieldCount { get; }
        bool IsDBNull(int i);
        string GetString(int i);
        int GetInt32(int i);
        long GetInt64(int i);
        double GetDouble(int i);
        float GetFloat(int i);
        bool GetBoolean(int i);
    }

    internal class ExcelDataReaderAdapter : IExcelDataReader
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        private readonly ExcelDataReader.IExcelDataReader reader;

        public ExcelDataReaderAdapter(ExcelDataReader.IExcelDataReader reader)
        {
            this.reader = reader;
        }

        public string Name { get { return reader.Name; } }

        public int FieldCount { get { return reader.FieldCount; } }

        public bool NextResult()
        {
            return reader.NextResult();
        }

        public bool Read()
        {
            return reader.Read();
        }

        public bool IsDBNull(int i)
        {
            return Value(i) == null;
        }

        public string GetString(int i)
        {
            object value = Value(i);
            return value == null ? null : Convert.ToString(value, Invariant);
        }

        public int GetInt32(int i)
        {
            object value = Number(i);
            return value == null ? int.MinValue : Convert.ToInt32(value, Invariant);
        }

        public long GetInt64(int i)
        {
            object value = Number(i);
            return value == null ? long.MinValue : Convert.ToInt64(value, Invariant);
        }

        public double GetDouble(int i)
        {
            object value = Number(i);
            return value == null ? double.MinValue : Convert.ToDouble(value, Invariant);
        }

        public float GetFloat(int i)
        {
            object value = Number(i);
            return value == null ? float.MinValue : Convert.ToSingle(value, Invariant);
        }

        public bool GetBoolean(int i)
        {
            object value = Value(i);
            if (value == null)
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            bool result;
            if (value is string && bool.TryParse(((string)value).Trim(), out result))
            {
                return result;
            }
            return Convert.ToDouble(Number(i), Invariant) != 0;
        }

        public void Dispose()
        {
            reader.Dispose();
        }

        // The cell value, or null for an empty cell or a column past the row's end.
        private object Value(int i)
        {
            if (i < 0 || i >= reader.FieldCount)
            {
                return null;
            }
            object value = reader.GetValue(i);
            return value is DBNull ? null : value;
        }

        // Like Value, but numeric text is turned into a number.
        private object Number(int i)
        {
            object value = Value(i);
            string text = value as string;
            if (text == null)
            {
                return value;
            }
            long whole;
            if (long.TryParse(text, NumberStyles.Integer, Invariant, out whole))
            {
                return whole;
            }
            return double.Parse(text, NumberStyles.Float | NumberStyles.AllowThousands, Invariant);
        }
    }
}
