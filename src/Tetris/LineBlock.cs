/*
 * Red four-cell bar laid out to the right of block[0], spawned at column 3 so it covers columns 3
 * to 6 of row 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Tetris.Blocks;

namespace Tetris
{
    public class LineBlock : BlockGeometry
    {
        public LineBlock()
        {
            blocks = new SingleBlock[4];
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = new SingleBlock();
                blocks[i].Color = Colors.Red;
            }
            blocks[0].AbsolutePosition = new Point(0, 0);
            blocks[1].AbsolutePosition = new Point(1, 0);
            blocks[2].AbsolutePosition = new Point(2, 0);
            blocks[3].AbsolutePosition = new Point(3, 0);
            RelativelyPosition = new Point(3, 0);
        }

        //Define preview position: a little bit different 
        public override void SetPriviewPosition()
        {
            for (int i = 0; i < blocks.Length; i++)
            {
                // A shift of 3 rather than the base class's 4, because the bar extends right from
                // its origin instead of around it, so it covers preview columns 3 to 6.
                blocks[i].SetValue(Canvas.LeftProperty,
                    (blocks[i].AbsolutePosition.X + 3) * blocks[i].Width);
                blocks[i].SetValue(Canvas.TopProperty,
                    (blocks[i].AbsolutePosition.Y + 2) * blocks[i].Height);
            }
        }

        //Define rotation1: [X,Y]=>[Y,X] 
        public override void Rotation()
        {
            Point[] newPoints = new Point[4];
            for (int i = 0; i < newPoints.Length; i++)
            {
                // Swapping X and Y mirrors the bar across the diagonal through block[0]: (0..3,0)
                // becomes (0,0..3), and a second turn restores it, so it toggles between flat and
                // upright.
                newPoints[i] = new Point(Blocks[i].AbsolutePosition.Y, Blocks[i].AbsolutePosition.X);
            }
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
