/*
 * Fills the settings from the Machine tab of the given workbook alone.
 */
using System.IO;

namespace Engine
{
    public class DealNoDealConfig : BonusBaseConfig
    {
        public DealNoDealConfig(Stream fileStream)
        {
            PopulateMachineTab(fileStream);
        }
    }
}
