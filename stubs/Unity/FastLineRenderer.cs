// Stand-in for FastLineRenderer (namespace DigitalRuby.FastLineRenderer), written from the game's
// calls. Nothing is drawn: AddLine records each line's start and end in Lines, for a host to read.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.FastLineRenderer
{
    public class FastLineRendererProperties
    {
        public Vector3 Start;
        public Vector3 End;
    }

    public class FastLineRenderer : MonoBehaviour
    {
        /// <summary>Every line added, in order.</summary>
        public List<(Vector3 Start, Vector3 End)> Lines { get; } = new List<(Vector3 Start, Vector3 End)>();

        public bool AddLine(FastLineRendererProperties props, bool startCap, bool endCap)
        {
            Lines.Add((props.Start, props.End));
            return true;
        }
    }
}
