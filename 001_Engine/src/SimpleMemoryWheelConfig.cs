/*
 * Builds a memory-wheel bonus configuration from a binary Excel workbook. FromFile visits every
 * sheet and dispatches by sheet name: "Machine" goes to the base machine settings and
 * "WheelLayout" goes to the slice list. Other sheets are ignored. HasJackpot scans the loaded
 * slices afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Excel;

namespace Engine
{
    public class SimpleMemoryWheelConfig : BonusBaseConfig
    {
        #region Public variables
        public List<SimpleMemoryWheelPayout> Payouts = new List<SimpleMemoryWheelPayout>();
        public int SpinMax { get; set; }
        public string GrantOnEnd { get; set; }
        public int Count { get; set; }
        #endregion

        #region Create from Excel file Factory Function
        public static SimpleMemoryWheelConfig FromFile(Stream fileStream)
        {
            SimpleMemoryWheelConfig config = new SimpleMemoryWheelConfig();

            // Open the excel file in data reader form
            using (IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream))
            {
                // do/while is used because the reader starts on the first sheet, and NextResult
                // advances to each following one.
                do
                {
                    switch (excelReader.Name)
                    {
                        case "Machine":
                            config.PopulateMachineConfig(excelReader);
                            break;
                        case "WheelLayout":
                            config.PopulateWheelLayoutConfig(excelReader);
                            break;
                    }
                }
                while (excelReader.NextResult());
            }

            return config;
        }
        #endregion

        #region Populate Payouts
        private void PopulateWheelLayoutConfig(IExcelDataReader excelReader)
        {
            List<SimpleMemoryWheelPayout> Payouts = new List<SimpleMemoryWheelPayout>();
            int itemId = 0;

            // Skips the header row.
            excelReader.Read();
            while (excelReader.Read())
            {
                // Skipped rows take no ItemId, so ids run 0, 1, 2… over the filled rows only.
                // These are the ids the bonus machine eliminates.
                if (excelReader.IsDBNull(0)) // skip empty rows
                    continue;

                Payouts.Add(new SimpleMemoryWheelPayout()
                {
                    BetMultiplier = excelReader.GetDouble(0),
                    Weight = excelReader.GetDouble(1),
                    TextColor = excelReader.GetString(2),
                    WedgeColor = excelReader.GetString(3),
                    JackpotType = excelReader.GetString(4),
                    IsEnd = excelReader.FieldCount > 5 && !excelReader.IsDBNull(5) && excelReader.GetBoolean(5),
                    ItemId = itemId,
                    SliceSize = 1.0
                });

                itemId++;
            }

            // Replaces the whole list, so a second WheelLayout sheet would overwrite the first.
            this.Payouts = Payouts;
        }
        #endregion

        public bool HasJackpot()
        {
            bool hasJackpot = false;

            // Only a GrandJackpot slice counts here; Major and Mini slices do not.
            foreach (SimpleMemoryWheelPayout payout in Payouts)
            {
                if (payout.JackpotType == "GrandJackpot")
                {
                    hasJackpot = true;
                    break;
                }
            }

            return hasJackpot;
        }
    }
}
