/*
 * Builds a timed pick bonus configuration from a binary Excel workbook by visiting each sheet and
 * loading the Machine and Results sheets into the config.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Excel;

namespace Engine
{
    public class TimedPickConfig : BonusBaseConfig
    {
        private List<Resource> m_possibleTotalMultipliers;

        public TimedPickConfig(Stream fileStream)
        {
            using (IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream))
            {
                // Sheets are visited in workbook order and any sheet with another name is skipped;
                // if there is no Results sheet, PossibleTotalMultipliers stays null.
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
                } while (excelReader.NextResult());
            }
        }

        private void PopulateResults(IExcelDataReader excelReader)
        {
            m_possibleTotalMultipliers = new List<Resource>();
            // The first row is read and discarded as a header; each later row adds a Resource
            // named from column 0 with its count from column 1.
            excelReader.Read();
            while (excelReader.Read())
            {
                var result = new Resource()
                {
                    Name = excelReader.GetString(0),
                    Count = excelReader.GetDouble(1)
                };


                PossibleTotalMultipliers.Add(result);
            }
        }

        public List<Resource> PossibleTotalMultipliers { get { return m_possibleTotalMultipliers; } }
    }
}
