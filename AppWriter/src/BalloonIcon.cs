/*
 * Its implicit values 0 to 3 equal BalloonFlags None through Error.
 */
namespace AppWriter
{
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }
}
