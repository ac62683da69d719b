/*
 * Names the action maps that input actions are looked up in, Player and RhythmPlay.
 */
namespace Code.Infrastructure.Input
{
    public enum ActionMappings
    {
        Player,
        RhythmPlay
    }
}
