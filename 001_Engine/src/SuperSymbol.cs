/*
 * SuperSymbol reads one super-symbol sheet of size, hit and tease settings from an Excel reader,
 * builds the name of a sized super symbol, and tests square footprints for overlap.
 */
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using Excel;

namespace Engine
{
    public class SuperSymbol
    {
        public int Size { get; set; }
        public float HitRate { get; set; }
        public float TeasedMissRate { get; set; }
        public int TeaseMinSpacing { get; set; }
        public int TeaseMaxSpacing { get; set; }

        public WeightedMachineLayout ReelWeights { get; set; }
        public WeightedMachineLayout SymbolWeights { get; set; }

        /// <summary>
        /// Expects the reader on the size row, then reads four rows whose second cell holds, in
        /// order, hit rate, teased miss rate, minimum and maximum tease spacing.
        /// </summary>
        public SuperSymbol(IExcelDataReader excelReader)
        {
            var sizeString = excelReader.GetString(0);
            // Size is coded (with underscores and other characters) into the first cell of the sheet, so use a regex to get it back out
            Size = int.Parse(Regex.Match(sizeString, @"\d+").Value);

            // Only sizes 2 and 3 pass; a size cell with no digits makes int.Parse throw.
            if (Size != 2 && Size != 3)
            {
                throw new Exception("Invalid SuperSymbol size: " + Size);
            }
           
            excelReader.Read();
            HitRate = excelReader.GetFloat(1);

            excelReader.Read();
            TeasedMissRate = excelReader.GetFloat(1);

            excelReader.Read();
            TeaseMinSpacing = excelReader.GetInt32(1);

            excelReader.Read();
            TeaseMaxSpacing = excelReader.GetInt32(1);
        }

        /// <summary>
        /// e.g. base Cherry with Size 3 gives Super_Cherry_3x3.
        /// </summary>
        public string GetSuperNameFor(string baseSymbolName)
        {
            return "Super_" + baseSymbolName + "_" + Size + "x" + Size;
        }

        public static bool CollidesWith(int ourSize, int ourX, int ourY, int otherSize, int otherX, int otherY)
        {
            // Edges are exclusive, so touching squares do not collide; size 2 at (0,0) and size 3
            // at (2,0) fail 2 > 2.
            return (ourX < otherX + otherSize) &&
                    (ourX + ourSize > otherX) &&
                    (ourY < otherY + otherSize) &&
                    (ourY + ourSize > otherY);
        }
    }
}
