/*
 * Loads wheel slices from a binary .xls workbook. The Machine sheet goes to PopulateMachineConfig,
 * and the Results sheet supplies slices, each with a bet multiplier, a normal weight and a
 * retrigger weight.
 */
using System.Collections.Generic;
using System.IO;

using Excel;

namespace Engine
{
    public class PreFSWheelConfig : BonusBaseConfig
    {
        public PreFSWheelConfig(Stream fileStream)
        {
            // Reading from a binary Excel file ('97-2003 format; *.xls)
            using (var excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream))
            {
                do
                {
                    switch (excelReader.Name)
                    {
                        case "Machine":
                            PopulateMachineConfig(excelReader);
                            break;
                        case "Results":
                            PopulateResults(excelReader);
                            break;
                    }
                }
                while (excelReader.NextResult());
            }
        }

        /// <summary>
        /// Counts the slices kept so far and serves as the next slice's Index.
        /// </summary>
        public int NumItems
        {
            get;
            set;
        }

        public List<PreFSWheelResult> Results
        {
            get;
            private set;
        }

        private void PopulateResults(IExcelDataReader excelReader)
        {
            Results = new List<PreFSWheelResult>();
            excelReader.Read();
            while (excelReader.Read())
            {
                // Rows whose normal weight (column 1) is not positive are dropped, even if their
                // retrigger weight is set. Example: rows weighted 3, 0 and 4 become two slices
                // with indexes 0 and 1.
                if (excelReader.GetFloat(1) > 0)
                {
                    Results.Add(new PreFSWheelResult()
                                    {
                                        BetMultiplier = excelReader.GetFloat(0),
                                        Weight = excelReader.GetFloat(1),
                                        WeightForRetriggers = excelReader.GetFloat(2),
                                        Index = NumItems
                                    });
                    NumItems++;
                }
            }
        }
    }
}
