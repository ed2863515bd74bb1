using System.Windows;
using System.Windows.Media;
using Tetris.Blocks;

namespace Tetris
{
    //T-block, a bit different from others 
    public class TBlock : BlockGeometry
    {
        //The rotation of the T-block includes "virtual points", 
        //To ensure that a virtual point does not move during rotation, record it with a member variable 
        Point virtualPoint = new Point(0, 1);
        public TBlock()
        {
            blocks = new SingleBlock[4];
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = new SingleBlock();
                blocks[i].Color = Colors.Yellow;
            }
            blocks[0].AbsolutePosition = new Point(0, 0);
            blocks[1].AbsolutePosition = new Point(-1, 0);
            blocks[2].AbsolutePosition = new Point(0, -1);
            blocks[3].AbsolutePosition = new Point(1, 0);
            RelativelyPosition = new Point(4, 0);
        }

        //Define rotation1: [X,Y]=>[-Y,X] 
        //Need to fix a virtual point [0, 1], which at (0,0) position is not a block 
        public override void Rotation()
        {
            //Definition of a new array 
            Point[] newPoints = new Point[4];
            newPoints[0] = new Point(0, 0); //Central block remains unmoved 
            // Each arm moves to the next slot among left (-1,0), up (0,-1), right (1,0) and down
            // (0,1): blocks[1] takes blocks[2]'s slot, blocks[2] takes blocks[3]'s, and blocks[3]
            // takes the free slot.
            for (int i = 1; i < 3; i++)
            {
                newPoints[i] = new Point(Blocks[i + 1].AbsolutePosition.X, Blocks[i + 1].AbsolutePosition.Y);
            }
            // The free slot is the one no block holds. From the start, (0,1) gets filled and
            // (-1,0) becomes free.
            newPoints[3] = new Point(virtualPoint.X, virtualPoint.Y);
            // virtualPoint must be updated after this check and before blocks[1] is overwritten,
            // since it takes blocks[1]'s old offset.
            if (IsCanRotation(newPoints) == false)
                return;
            //Eliminate the virtual point that left behind in the last turn 
            virtualPoint = new Point(Blocks[1].AbsolutePosition.X, Blocks[1].AbsolutePosition.Y);
            for (int i = 0; i < newPoints.Length; i++)
            {
                Blocks[i].AbsolutePosition = newPoints[i];
            }
            SetPosition();
        }
    }
}
