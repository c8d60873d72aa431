using System.IO;
using Excel;

namespace Engine
{
    /// <summary>
    /// Base of the bonus games' configs. The Machine tab fills the settings, TotalPicks among them.
    /// </summary>
    public class BonusBaseConfig : MachineConfig
    {
        public int TotalPicks { get; set; }

        /// <summary>
        /// Reads only the workbook's Machine tab; its other tabs are skipped.
        /// </summary>
        protected void PopulateMachineTab(Stream fileStream)
        {
            using (IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream))
            {
                do
                {
                    if (excelReader.Name == "Machine")
                    {
                        PopulateMachineConfig(excelReader);
                    }
                } while (excelReader.NextResult());
            }
        }
    }
}
