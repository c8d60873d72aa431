using System.Collections.Generic;
using System.IO;
using Excel;

namespace Engine
{
    /// <summary>
    /// The mega wheel, read from the "Machine" and "WheelLayout" sheets. Its spins and multiplier
    /// are the two user resources that the pick-match-three bonus sets.
    /// </summary>
    public class MegaWheelConfig : BonusBaseConfig
    {
        public const string WHEEL_TOTAL_SPIN_RESOURCE_NAME = "MegaWheelSpins";
        public const string WHEEL_MULTIPLIER_RESOURCE_NAME = "MegaWheelMultiplier";

        public List<MegaWheelPayout> Payouts = new List<MegaWheelPayout>();

        public MegaWheelConfig(Stream fileStream)
        {
            BetResource = WHEEL_TOTAL_SPIN_RESOURCE_NAME;
            using (IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream))
            {
                do
                {
                    switch (excelReader.Name)
                    {
                        case "Machine":
                            PopulateMachineConfig(excelReader);
                            break;
                        case "WheelLayout":
                            PopulateWheelLayout(excelReader);
                            break;
                    }
                }
                while (excelReader.NextResult());
            }
        }

        /// <summary>
        /// A header row, then one slice a row: BetMultiplier, Weight, TextColor, WedgeColor.
        /// </summary>
        private void PopulateWheelLayout(IExcelDataReader excelReader)
        {
            excelReader.Read();
            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0))
                {
                    continue;
                }

                Payouts.Add(new MegaWheelPayout()
                {
                    BetMultiplier = excelReader.GetDouble(0),
                    Weight = excelReader.GetDouble(1),
                    TextColor = excelReader.GetString(2),
                    WedgeColor = excelReader.GetString(3),
                    SliceSize = 1
                });
            }
        }
    }
}
