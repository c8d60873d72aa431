using System.IO;

using Excel;

namespace Engine
{
    /// <summary>
    /// Reads only the "Machine" sheet; other sheets are skipped.
    /// </summary>
    public class DealNoDealConfig : BonusBaseConfig
    {
        public DealNoDealConfig(Stream fileStream)
        {
            using (IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream))
            {
                do
                {
                    if (excelReader.Name == "Machine")
                    {
                        PopulateMachineConfig(excelReader);
                    }
                }
                while (excelReader.NextResult());
            }
        }
    }
}
