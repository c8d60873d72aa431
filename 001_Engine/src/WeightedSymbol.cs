namespace Engine
{
    /// <summary>
    /// One stop of a reel strip. A tall symbol spans TotalPieces stops, this one being piece
    /// SubPiecePosition; ShiftType ("+", "-" or "+-") lets the reel drop onto a neighbour.
    /// </summary>
    public class WeightedSymbol
    {
        public Symbol Symbol { get; set; }
        public int SubPiecePosition { get; set; }
        public int TotalPieces { get; set; }
        public string ShiftType { get; set; }
    }
}
