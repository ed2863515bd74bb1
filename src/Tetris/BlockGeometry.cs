/*
 * Base for every falling piece. A piece is four SingleBlock controls whose AbsolutePosition values
 * are cell offsets from a pivot, and RelativelyPosition is the pivot's cell on a 10-column by
 * 20-row grid. Move and the subclasses' Rotation test the target cells against the static
 * App.GameCanvas map before committing, then call SetPosition to turn cells into pixels. A blocked
 * downward move sets IsStop, which the game loop reads to settle the piece and which also stops
 * rotation.
 */
using System.Windows;
using System.Windows.Controls;
using Tetris.Blocks;

namespace Tetris
{
    //Block base class 
    public abstract class BlockGeometry : DependencyObject
    {
        /// <summary>
        /// Pivot cell of the piece in grid units; each block's cell is its offset plus this value.
        /// </summary>
        public static DependencyProperty RelativelyPositionProperty = DependencyProperty.Register("RelativelyPosition",
            typeof(Point), typeof(BlockGeometry), new PropertyMetadata(new Point(0, 0)));

        bool isStop; //Mark whether the graph stopped moving 
        protected SingleBlock[] blocks = null;
        public BlockGeometry()
        {

        }

        //Define preview position 
        public virtual void SetPriviewPosition()
        {
            // Places the piece in the preview area at a fixed shift of (4,2) cells and ignores
            // RelativelyPosition; an offset (-1,1) with width 20 gives Left 60 and Top 60.
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i].SetValue(Canvas.LeftProperty,
                    (blocks[i].AbsolutePosition.X + 4) * blocks[i].Width);
                blocks[i].SetValue(Canvas.TopProperty,
                    (blocks[i].AbsolutePosition.Y + 2) * blocks[i].Height);
            }
        }

        //Define rotation 
        public virtual void Rotation()
        {
            // Empty by default, so a shape that does not override it never turns.
            ;
        }

        //Set position 
        public void SetPosition()
        {
            for (int i = 0; i < blocks.Length; i++)
            {
                // Cell times block size gives pixels: offset (0,1) at pivot (4,3) with 20-pixel
                // blocks lands at Left 80, Top 80.
                blocks[i].SetValue(Canvas.LeftProperty,
                    (blocks[i].AbsolutePosition.X + RelativelyPosition.X) * blocks[i].Width);
                blocks[i].SetValue(Canvas.TopProperty,
                    (blocks[i].AbsolutePosition.Y + RelativelyPosition.Y) * blocks[i].Height);
            }
        }

        //Move position 
        public void Move(Point newPoint, bool isJudgeStop)
        {
            // Sideways moves pass false, so hitting a wall or a neighbour leaves the piece live;
            // only a blocked move with isJudgeStop true marks it as landed. A refused move changes
            // nothing.
            if (!IsCanMove(newPoint))
            {
                if (isJudgeStop == true)
                {
                    IsStop = true;
                }
                return;
            }
            this.RelativelyPosition = newPoint;
            SetPosition();
        }

        bool IsCanMove(Point newPoint)
        {
            foreach (SingleBlock blockGeometry in this.Blocks)
            {
                double x = blockGeometry.AbsolutePosition.X + newPoint.X;
                if (x < 0 || x > 9)
                {
                    return false;
                }
                double y = blockGeometry.AbsolutePosition.Y + newPoint.Y;
                if (y > 19)
                {
                    return false;
                }
                // Cells above the top edge are allowed, so pieces can spawn partly off the grid.
                if (y < 0)
                    continue;
                if (App.GameCanvas.ContainsKey(new Point(x, y)) == false
                    || App.GameCanvas[new Point(x, y)] != null)
                {
                    return false;
                }
            }
            return true;
        }

        protected bool IsCanRotation(Point[] newPoints)
        {
            if (IsStop == true)
                return false;
            foreach (Point point in newPoints)
            {
                double x = RelativelyPosition.X + point.X;
                if (x < 0 || x > 9)
                {
                    return false;
                }
                double y = RelativelyPosition.Y + point.Y;
                if (y > 19)
                {
                    return false;
                }
                // Unlike IsCanMove, a cell with y below 0 is not skipped, so it passes only if
                // GameCanvas has a key for it.
                if (App.GameCanvas.ContainsKey(new Point(x, y)) == false
                    || App.GameCanvas[new Point(x, y)] != null)
                {
                    return false;
                }
            }
            return true;
        }

        //Define properties 
        public bool IsStop
        {
            get { return isStop; }
            set { isStop = value; }
        }
        public Point RelativelyPosition
        {
            get { return (Point)GetValue(RelativelyPositionProperty); }
            set { SetValue(RelativelyPositionProperty, value); }
        }
        public SingleBlock[] Blocks
        {
            get { return blocks; }
            set { blocks = value; }
        }
    }
}
