/*
 * Match states: Neutral 0, FailedEnded -1, SuccessfulEnded 1, then Initialize through Playing
 * numbered 2 to 5.
 */
namespace ArenaMode.SolePvpGameplay
{
    public enum GameState
    {
        Neutral = 0,
        FailedEnded = -1,
        SuccessfulEnded = 1,
        Initialize = 2,
        WaitForPlayer = 3,
        BeginPlay = 4,
        Playing = 5,
    }
}
