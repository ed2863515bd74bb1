/*
 * Purple two-by-two piece spawned over columns 4 and 5 with its top row at row -1; it has no
 * Rotation override, so the base class's empty one runs and the Up key leaves it unchanged.
 */
using System.Windows;
using System.Windows.Media;
using Tetris.Blocks;

namespace Tetris
{
    public class SquareBlock : BlockGeometry
    {
        public SquareBlock()
        {
            blocks = new SingleBlock[4];
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = new SingleBlock();
                blocks[i].Color = Colors.Purple;
            }
            blocks[0].AbsolutePosition = new Point(0, 0);
            blocks[1].AbsolutePosition = new Point(1, 0);
            blocks[2].AbsolutePosition = new Point(0, 1);
            blocks[3].AbsolutePosition = new Point(1, 1);
            RelativelyPosition = new Point(4, -1);
        }
    }
}
