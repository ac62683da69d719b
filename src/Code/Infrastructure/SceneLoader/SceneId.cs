/*
 * Identifies the game's scenes: a testing level and a rhythm play scene.
 */
namespace Code.Infrastructure.SceneLoader
{
    public enum SceneId
    {
        TestingLevel,
        RhythmPlay
    }
}
