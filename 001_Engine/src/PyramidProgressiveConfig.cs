/*
 * Loads a six-row pyramid pick bonus from a binary .xls workbook. The Machine sheet goes to
 * PopulateMachineConfig. The Positions sheet fills one weighted list of results per pyramid row,
 * with the rows read side by side in column blocks.
 */
using System.Collections.Generic;
using System.IO;

using Excel;

namespace Engine
{
    public class PyramidProgressiveConfig : BonusBaseConfig
    {
        /// <summary>
        /// Used by PyramidProgressiveMachine. FtueJackpotBumper is the MiniJackpot session count
        /// that forces the first jackpot. FtueMinWinMult is the credit total required before
        /// EndBonus is accepted on a user's first play.
        /// </summary>
        public const int FtueJackpotBumper = 3;
        public const int FtueMinWinMult = 5;

        private List<List<PyramidProgressiveResult>> results;

		public PyramidProgressiveConfig(Stream fileStream)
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
                        case "Positions":
                            PopulatePositions(excelReader);
                            break;
                    }
                }
                while (excelReader.NextResult());
            }
        }

        public List<List<PyramidProgressiveResult>> PossibleResults
        {
            get
            {
                return results;
            }
        }

        /// <summary>
        /// MinimumPicks and the three bumpers are not assigned in this class.
        /// </summary>
        public int MinimumPicks
        {
            get;set;
        }

		public int MiniJackpotBumper
		{
			get;set;
		}

		public int MajorJackpotBumper
		{
			get;set;
		}

		public int GrandJackpotBumper
		{
			get;set;
		}

        private void PopulatePositions(IExcelDataReader excelReader)
        {
            results = new List<List<PyramidProgressiveResult>>();
			for (int row = 0; row < 6; row++)
			{
				results.Add (new List<PyramidProgressiveResult>());
			}

			//Skip reading first header
			excelReader.Read();

			//Skip second header
			excelReader.Read();

            while (excelReader.Read())
            {
				for(int i = 0; i < 6; i++)
				{
					// Pyramid row i reads columns 4i to 4i+3 (name, count, scale flag, weight),
					// e.g. row 2 reads columns 8 to 11. A null name gives that row no entry for
					// this sheet line, so rows may differ in length.
					int index = i * 4;
					if(excelReader.GetString(index) != null)
					{
						results[i].Add(new PyramidProgressiveResult()
						{
							UnscaledWin = new Resource()
							{
								Name = excelReader.GetString(index),
								Count = excelReader.GetDouble(index + 1)
							},
							ScaleResult = excelReader.GetBoolean(index + 2),
							Weight = excelReader.GetFloat(index + 3),
						});
					}
				}
            }
        }
    }
}
