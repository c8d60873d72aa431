/*
 * Pairs a count label with a payout label, and Bounds returns the world-space box that encloses
 * both renderers.
 */
using UnityEngine;

public class PayoutText : MonoBehaviour {
    public tk2dTextMesh Count;
    public tk2dTextMesh Payout;

    public Bounds Bounds { get {
            var bounds = Count.GetComponent<MeshRenderer>().bounds;
            bounds.Encapsulate(Payout.GetComponent<MeshRenderer>().bounds);
            return bounds;
        } }
}
