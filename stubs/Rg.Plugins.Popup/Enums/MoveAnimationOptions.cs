// Stand-in for Rg.Plugins.Popup's MoveAnimationOptions.
namespace Rg.Plugins.Popup.Enums
{
    /// <summary>
    /// Where a popup moves in from or out to.
    /// </summary>
    public enum MoveAnimationOptions
    {
        Center
    }
}
