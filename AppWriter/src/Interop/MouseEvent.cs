namespace AppWriter.Interop
{
    /// <summary>
    /// Events reported to the message sink.
    /// </summary>
    public enum MouseEvent
    {
        /// <summary>
        /// Values are implicit, starting at 0; nothing here ties them to native message codes.
        /// </summary>
        MouseMove,
        IconRightMouseDown,
        IconLeftMouseDown,
        IconRightMouseUp,
        IconLeftMouseUp,
        IconMiddleMouseDown,
        IconMiddleMouseUp,
        IconDoubleClick,
        BalloonToolTipClicked
    }
}
