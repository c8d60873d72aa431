namespace Engine
{
    public class DealNoDealConfig : BonusBaseConfig
    {
    }
}
