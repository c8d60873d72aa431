/*
 * Builds a bonus machine config from an Excel workbook stream, passing only the sheet named
 * Machine to the inherited PopulateMachineConfig and skipping every other sheet.
 */
using System.Collections.Generic;
using System.IO;
using Excel;

namespace Engine
{
    public class ConsumeOneConfig : BonusBaseConfig
    {
		private static Dictionary<string, int> sWildTypeMap;

        /// <summary>
        /// The do-while handles the first sheet before NextResult advances, so a workbook with a
        /// single sheet is still read.
        /// </summary>
        public ConsumeOneConfig(Stream fileStream)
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
                    }
                } while (excelReader.NextResult());
            }
        }
    }
}
