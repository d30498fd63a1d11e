/*
 * No explicit values, so LeftClick is zero, the default.
 */
namespace AppWriter
{
    public enum PopupActivationMode
    {
        LeftClick,
        RightClick,
        DoubleClick,
        LeftOrRightClick,
        LeftOrDoubleClick,
        MiddleClick,
        All
    }
}
