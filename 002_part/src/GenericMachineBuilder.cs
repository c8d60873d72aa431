using UnityEngine;

/// <summary>
/// Builds a machine from its machine data; the bottom UI takes its art from it.
/// </summary>
public class GenericMachineBuilder : MonoBehaviour
{
    public MachineData MachineData { get; set; }
}
