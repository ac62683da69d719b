/*
 * Identifies UI panels; the cleaning panel is the only one.
 */
namespace Code.Infrastructure.UI
{
    public enum UIPanelType
    {
        Cleaning
    }
}
