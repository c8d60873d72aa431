/*
 * Loads a pick-N bonus configuration from a binary .xls workbook, visiting every sheet in turn.
 * The Machine sheet goes to the inherited PopulateMachineConfig, and the Results sheet fills the
 * list of possible results. Sheets with other names are ignored.
 */
using System.Collections.Generic;
using System.IO;

using Excel;

namespace Engine
{
    public class PickNConfig : BonusBaseConfig
    {
        /// <summary>
        /// Stays null if the workbook has no Results sheet.
        /// </summary>
        private List<PickRandomResult> results;
        
        public PickNConfig(Stream fileStream)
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

        public List<PickRandomResult> PossibleResults
        {
            get
            {
                return results;
            }
        }

        private void PopulateResults(IExcelDataReader excelReader)
        {
            results = new List<PickRandomResult>();
            // Discards the header row before the data rows are read.
            excelReader.Read();
            while (excelReader.Read())
            {
                // Each row reads the name (column 0), the unscaled count (1), whether to scale by
                // bet (2) and the weight (3). Asset and Multiplier are not read and keep their
                // default values.
                results.Add(new PickRandomResult()
                            {
                                UnscaledWin = new Resource()
                                              {
                                                  Name = excelReader.GetString(0),
                                                  Count = excelReader.GetDouble(1)
                                              },
                                ScaleResult = excelReader.GetBoolean(2),
                                Weight = excelReader.GetFloat(3),
                            });
            }
        }
    }
}
