/*
 * One grid cell drawn as a UserControl: a dependency property holds its cell offset within its
 * piece, and a write-only Color property paints its rectangle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Tetris.Blocks
{
    //The block constituted by a single block, which is the smallest element 
    public partial class SingleBlock : UserControl
    {
        public static DependencyProperty AbsolutePositionProperty = DependencyProperty.Register("AbsolutePosition", typeof(Point), typeof(SingleBlock), new PropertyMetadata(new Point(0, 0)));

        public SingleBlock()
        {
            InitializeComponent();
            // These 20-pixel sizes are the cell size that the piece classes and the row-clearing
            // code multiply grid coordinates by.
            this.Width = 20;
            this.Height = 20;
        }

        public Point AbsolutePosition
        {
            get
            {
                return (Point)GetValue(AbsolutePositionProperty);
            }
            set
            {
                SetValue(AbsolutePositionProperty, value);
            }
        }

        public Color Color
        {
            set
            {
                // Paints a gradient from the given colour at offset 0 to dark grey at offset 1;
                // there is no getter, so the colour cannot be read back.
                LinearGradientBrush gradientBrush = new LinearGradientBrush();
                GradientStop gradientStop1 = new GradientStop();
                gradientStop1.Color = value;
                gradientStop1.Offset = 0;
                gradientBrush.GradientStops.Add(gradientStop1);
                GradientStop gradientStop2 = new GradientStop();
                gradientStop2.Color = Colors.DarkGray;
                gradientStop2.Offset = 1;
                gradientBrush.GradientStops.Add(gradientStop2);
                this.rectBlock.Fill = gradientBrush;
            }
        }
    }
}
