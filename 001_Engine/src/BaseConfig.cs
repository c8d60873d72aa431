using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Excel;

namespace Engine
{
    /// <summary>
    /// Base of the configs read from workbooks.
    /// </summary>
    public class BaseConfig
    {
        /// <summary>
        /// Reads a settings tab of key and value rows: column 0 names a public property of this
        /// config and column 1 holds its value. Rows with an empty key or value are skipped, and a
        /// key that names no property (a header row, say) is logged and skipped.
        /// </summary>
        public void PopulateMachineConfig(IExcelDataReader excelReader)
        {
            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0) || excelReader.IsDBNull(1))
                {
                    continue;
                }

                string key = excelReader.GetString(0);
                PropertyInfo property = GetType().GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
                if (property == null || !property.CanWrite)
                {
                    Logger.LogWarning("Config " + GetType().Name + " has no setting named " + key);
                    continue;
                }

                SetFromCell(this, property, excelReader, 1);
            }
        }

        /// <summary>
        /// Sets the property from one cell, read as the property's type. A list or array is
        /// written as its items separated by ':'.
        /// </summary>
        protected static void SetFromCell(object target, PropertyInfo property, IExcelDataReader excelReader, int column)
        {
            Type type = property.PropertyType;
            object value;
            if (type == typeof(int))
                value = excelReader.GetInt32(column);
            else if (type == typeof(long))
                value = excelReader.GetInt64(column);
            else if (type == typeof(uint))
                value = (uint)excelReader.GetInt64(column);
            else if (type == typeof(double))
                value = excelReader.GetDouble(column);
            else if (type == typeof(float))
                value = excelReader.GetFloat(column);
            else if (type == typeof(bool))
                value = excelReader.GetBoolean(column);
            else if (type.IsEnum)
                value = Enum.Parse(type, excelReader.GetString(column));
            else if (type == typeof(List<string>))
                value = new List<string>(excelReader.GetString(column).Split(':'));
            else if (type == typeof(string[]))
                value = excelReader.GetString(column).Split(':');
            else if (type == typeof(List<int>))
                value = excelReader.GetString(column).Split(':').Select(int.Parse).ToList();
            else if (type == typeof(bool[,]))
                value = ReadGrid(excelReader.GetString(column));
            else if (type == typeof(List<double>))
                value = excelReader.GetString(column).Split(':').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToList();
            else if (type == typeof(string))
                value = excelReader.GetString(column);
            else
                throw new Exception("Cannot read " + property.Name + " of type " + type.Name + " from a cell");

            property.SetValue(target, value, null);
        }

        /// <summary>
        /// A grid written as its rows separated by ':', each row a 1 or 0 a column: "10:11" is
        /// two rows of two, and grid[x, y] is column x of row y.
        /// </summary>
        private static bool[,] ReadGrid(string text)
        {
            string[] rows = text.Split(':');
            bool[,] grid = new bool[rows[0].Length, rows.Length];
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[y].Length; x++)
                {
                    grid[x, y] = rows[y][x] == '1';
                }
            }
            return grid;
        }
    }
}
