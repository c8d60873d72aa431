namespace Engine
{
    /// <summary>
    /// A feature that a machine runs around each of its spins.
    /// </summary>
    public interface ISlotFeature
    {
        void PreSpinUpdate(MachineSymbols machineSymbols, User user);

        void PostSpinUpdate(SpinResult result, User user);

        void PostResourceGrantedUpdate(SpinResult spin, User user);
    }
}
