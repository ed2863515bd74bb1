/*
 * Blue L-shaped piece: a vertical bar of three cells with a foot on its lower left, spawned with
 * its pivot at column 4, row 0, so its top cell starts above the grid.
 */
using System.Windows;
using System.Windows.Media;
using Tetris.Blocks;

namespace Tetris
{
    public class LRightAngleBlock : BlockGeometry
    {
        public LRightAngleBlock()
        {
            blocks = new SingleBlock[4];
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = new SingleBlock();
                blocks[i].Color = Colors.Blue;
            }
            blocks[0].AbsolutePosition = new Point(0, -1);
            blocks[1].AbsolutePosition = new Point(0, 0);
            blocks[2].AbsolutePosition = new Point(0, 1);
            blocks[3].AbsolutePosition = new Point(-1, 1);
            RelativelyPosition = new Point(4, 0);
        }

        //Define rotation1: [X,Y]=>[-Y,X] 
        public override void Rotation()
        {
            Point[] newPoints = new Point[4];
            for (int i = 0; i < newPoints.Length; i++)
            {
                // Turns each offset a quarter turn about block[1] at (0,0); the foot (-1,1)
                // becomes (-1,-1).
                newPoints[i] = new Point(Blocks[i].AbsolutePosition.Y * -1, Blocks[i].AbsolutePosition.X);
            }
            // Offsets change only when every turned cell is free.
            if (IsCanRotation(newPoints) == false)
                return;
            for (int i = 0; i < newPoints.Length; i++)
            {
                Blocks[i].AbsolutePosition = newPoints[i];
            }
            SetPosition();
        }
    }
}
