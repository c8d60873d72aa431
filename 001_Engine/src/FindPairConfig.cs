/*
 * Fills the settings from the Machine tab of the given workbook alone.
 */
using System.IO;

namespace Engine
{
    public class FindPairConfig : BonusBaseConfig
    {
        public FindPairConfig(Stream fileStream)
        {
            PopulateMachineTab(fileStream);
        }
    }
}
