namespace Engine
{
    public class FindPairConfig : BonusBaseConfig
    {
    }
}
