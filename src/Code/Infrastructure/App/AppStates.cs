/*
 * Names of the application's states: a testing state and a first enemy state.
 */
namespace Code.Infrastructure.App
{
    public enum AppStates
    {
        TestingState,
        FirstEnemyState
    }
}
