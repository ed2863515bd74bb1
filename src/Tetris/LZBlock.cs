using System.Windows;
using System.Windows.Media;
using Tetris.Blocks;

namespace Tetris
{
    //Z block 
    public class LZBlock : BlockGeometry
    {
        public LZBlock()
        {
            blocks = new SingleBlock[4];
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = new SingleBlock();
                blocks[i].Color = Colors.Cyan;
            }
            blocks[0].AbsolutePosition = new Point(1,0);
            blocks[1].AbsolutePosition = new Point(0,0);
            blocks[2].AbsolutePosition = new Point(0,1);
            blocks[3].AbsolutePosition = new Point(-1,1);
            RelativelyPosition = new Point(4,0);
        }

        //Define rotation2: [X,Y]=>[Y,-X] when block[0] is on the right (X=1, Y=0)
        //Define rotation1: [X,Y]=>[-Y,X] otherwise 
        public override void Rotation()
        {
            Point [] newPoints=new Point[4];
            for (int i = 0; i < 4; i++)
            {
                // newPoints[1] keeps its default (0,0), which is block[1]'s offset, so the centre
                // stays put.
                if (i == 1)
                {
                    continue;//Block[1] is the central block which remains unmoved
                }
                else //Decide which direction to rotate (ie, to the left or right) 
                {
                    // block[0]'s X picks the direction. From (1,0) it turns to (0,-1), and the
                    // next turn goes the other way and brings it back, so the piece flips between
                    // two orientations.
                    if (Blocks[0].AbsolutePosition.X==1)
                    {
                        newPoints[i] = new Point(Blocks[i].AbsolutePosition.Y,
                            Blocks[i].AbsolutePosition.X*-1);
                    }
                    else
                    {
                        newPoints[i] = new Point(Blocks[i].AbsolutePosition.Y*-1, 
                            Blocks[i].AbsolutePosition.X);
                    }
                }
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
