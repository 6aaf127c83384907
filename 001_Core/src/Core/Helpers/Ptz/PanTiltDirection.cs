/*
 * Direction flags. The four straight directions are bits 1 to 8 and the diagonals 16 to 128.
 * Diagonal is 16+32+64+128 = 240, and Any is 255, which sets all eight bits.
 */
using System;

namespace Core.Helpers.Ptz
{
    [Flags]
    public enum PanTiltDirection
    {
        None = 0,
        Any = 255,
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
        LeftTop = 0x10,
        RightTop = 32,
        RightBottom = 64,
        LeftBottom = 128,
        Diagonal = 240
    }
}
