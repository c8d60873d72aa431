/*
 * Loads a hi-lo bonus config from a binary Excel workbook, one sheet at a time. The Machine sheet
 * goes to PopulateMachineConfig and the Results sheet fills PossibleResults; sheets with other
 * names are skipped. If there is no Results sheet, PossibleResults stays null.
 */
using System.Collections.Generic;
using System.IO;
using Excel;
using Definitions;

namespace Engine
{
    public class HiLoConfig : BonusBaseConfig
    {
        List<HiLoResult> results;
        public HiLoConfig(Stream fileStream)
        {
            using (IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream))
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

        public List<HiLoResult> PossibleResults { get { return results; } }
        void PopulateResults(IExcelDataReader excelReader)
        {
            results = new List<HiLoResult>();
            // Skips the header row.
            excelReader.Read();
            while (excelReader.Read())
            {
                // A row dropped here takes its weight out of the GetTotalPicks total and its step
                // out of GetReward lookups.
                if (excelReader.GetDouble(1) >= 0)  //only add if the reward is not negative
                {
                    results.Add(new HiLoResult
                        {
                            Step = excelReader.GetInt32(0),
                            Reward = excelReader.GetDouble(1),
                            Weight = excelReader.GetFloat(2)
                        });
                }
            }
        }
    }

    /// <summary>
    /// Reads one Results row: column 0 is the step, column 1 is the reward per unit bet, and column
    /// 2 is the relative weight.
    /// </summary>
    public class HiLoResult
    {
        public int Step;
        public double Reward;
        public float Weight;
    }
   
}
