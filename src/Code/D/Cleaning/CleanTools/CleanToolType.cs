/*
 * The kinds of cleaning tool. Tryapka reports its member as its ToolType.
 */
namespace Code.D.Cleaning.CleanTools
{
    public enum CleanToolType
    {
        Tryapka
    }
}
