/*
 * Visible is zero, so a default IconState value means Visible.
 */
namespace AppWriter.Interop
{
    public enum IconState
    {
        Visible = 0x00000000,
        Hidden = 0x00000001
    }
}
