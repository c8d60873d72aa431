/*
 * Loads a pick-random bonus configuration from a binary .xls workbook. The Machine sheet is handed
 * to the inherited PopulateMachineConfig, the Results sheet builds the weighted list of possible
 * results, and any other sheet is skipped. It also carries the two limits that BuildWinnings in
 * PickRandomBonusMachine uses to decide when the bonus ends.
 */
using System.Collections.Generic;
using System.IO;

using Excel;

namespace Engine
{
    public class PickRandomConfig : BonusBaseConfig
    {
        private List<PickRandomResult> results;
        
        public PickRandomConfig(Stream fileStream)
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

        /// <summary>
        /// Lowest number of non-EndBonus picks required before the final EndBonus may be accepted.
        /// It is not assigned in this class.
        /// </summary>
        public int MinimumPicks
        {
        	get;set;
        }

        /// <summary>
        /// Number of EndBonus picks that ends the bonus. It is not assigned in this class, so it
        /// stays 0 unless set.
        /// </summary>
        public int NumberFailPicksEndBonus
        {
        	get;set;
        }

        private void PopulateResults(IExcelDataReader excelReader)
        {
            results = new List<PickRandomResult>();
            // Skips the header row.
            excelReader.Read();
            while (excelReader.Read())
            {
                // Columns map to name, unscaled count, scale flag and weight. Asset and Multiplier
                // are left at their defaults.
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
