namespace Engine
{
    /// <summary>
    /// A playable machine: a slot or a bonus game.
    /// </summary>
    public interface ISlotMachine
    {
        SlotConfig Config { get; }

        bool CanSpin(double bet, User user);

        Spin Spin(double bet, User user, SpinOptions options);

        string GetMachineIdentifier();

        string GetBetResourceName();

        T GetFeature<T>() where T : ISlotFeature;

        void AddFeature(ISlotFeature feature);
    }
}
