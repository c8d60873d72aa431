namespace Engine
{
    public class WinningLine : Winning
    {
        public PaylineSymbols Symbols { get; set; }
        public Payline Payline { get; set; }
    }
}
