/*
 * Sequential layout keeps X then Y as two 32-bit ints.
 */
using System.Runtime.InteropServices;

namespace AppWriter.Interop
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Point
    {
        public int X;
        public int Y;
    }
}
