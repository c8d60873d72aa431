using System;

/// <summary>
/// A machine's timing for anticipation and sliding symbols, in seconds and speed scales.
/// </summary>
[Serializable]
public class UXConfig
{
    public float AnticipationSpeed;
    public float AnticipationTime;
    public float ShiftDelay;
    public float ShiftStepDelay;
    public float ShiftSymbolSpeed;
}
