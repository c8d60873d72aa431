using System.Collections.Generic;
using System.IO;
using Excel;

namespace Engine
{
    /// <summary>
    /// The pick-match-three bonus, read from the "Machine" and "Results" sheets.
    /// </summary>
    public class PickMatchThreeBonusConfig : BonusBaseConfig
    {
        public PickMatchThreeBonusConfig(Stream fileStream)
        {
            PossibleResults = new List<PickRandomResult>();
            using (IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream))
            {
                do
                {
                    if (excelReader.Name == "Machine")
                    {
                        PopulateMachineConfig(excelReader);
                    }
                    else if (excelReader.Name == "Results")
                    {
                        PopulateResults(excelReader);
                    }
                }
                while (excelReader.NextResult());
            }
        }

        public List<PickRandomResult> PossibleResults { get; private set; }

        /// <summary>
        /// A header row, then one prize a row: name, unscaled count, scale-by-bet flag, weight, the
        /// asset shown on its tiles and the wheel multiplier it wins.
        /// </summary>
        private void PopulateResults(IExcelDataReader excelReader)
        {
            excelReader.Read();
            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0))
                {
                    continue;
                }

                PossibleResults.Add(new PickRandomResult()
                {
                    UnscaledWin = new Resource() { Name = excelReader.GetString(0), Count = excelReader.GetDouble(1) },
                    ScaleResult = excelReader.GetBoolean(2),
                    Weight = excelReader.GetFloat(3),
                    Asset = excelReader.GetString(4),
                    Multiplier = excelReader.GetInt32(5)
                });
            }
        }
    }
}
