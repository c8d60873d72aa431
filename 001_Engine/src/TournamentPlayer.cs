/*
 * Identifies a player by name, Facebook id and game id; MemberwiseClone copies it fully since all
 * three are strings.
 */
namespace Engine
{
    public class TournamentPlayer
    {
        public TournamentPlayer() { }

        public string Name { get; set; }
        public string FacebookId { get; set; }
        public string GameId { get; set; }

        public TournamentPlayer DeepCopy()
        {
            return (TournamentPlayer)MemberwiseClone();
        }
    }
}
