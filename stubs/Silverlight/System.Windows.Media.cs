// Stand-in for Silverlight's System.Windows.Media, .Shapes, .Input and .Threading namespaces
// (System.Windows.dll), with only the types and members that Tetris uses.
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Media
{
    public record struct Color(byte A, byte R, byte G, byte B);

    public static class Colors
    {
        public static Color Blue { get { return new Color(255, 0, 0, 255); } }
        public static Color Cyan { get { return new Color(255, 0, 255, 255); } }
        public static Color DarkGray { get { return new Color(255, 169, 169, 169); } }
        public static Color Green { get { return new Color(255, 0, 128, 0); } }
        public static Color Orange { get { return new Color(255, 255, 165, 0); } }
        public static Color Purple { get { return new Color(255, 128, 0, 128); } }
        public static Color Red { get { return new Color(255, 255, 0, 0); } }
        public static Color Yellow { get { return new Color(255, 255, 255, 0); } }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public class LinearGradientBrush : Brush
    {
        public List<GradientStop> GradientStops { get; } = new List<GradientStop>();
    }

    public class GradientStop : DependencyObject
    {
        public Color Color { get; set; }

        public double Offset { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Media.Brush Fill { get; set; }
    }
}

namespace System.Windows.Input
{
    /// <summary>
    /// Only six keys, numbered from 0. Silverlight's Key has many more, with None as 0, so these
    /// numeric values differ from its.
    /// </summary>
    public enum Key
    {
        Enter,
        Space,
        Left,
        Up,
        Right,
        Down
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; }
    }
}

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        //The started timers, and the time that has passed, as the plug-in lets it pass
        internal static List<DispatcherTimer> Started = new List<DispatcherTimer>();
        internal static TimeSpan Now;

        TimeSpan due;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            due = Now + Interval;
            if (!Started.Contains(this))
                Started.Add(this);
        }

        public void Stop()
        {
            Started.Remove(this);
        }

        //Each started timer ticks once for each Interval that elapses, in the order they fall due;
        //an Interval set in Tick counts from that tick
        internal static void Pass(TimeSpan time)
        {
            TimeSpan end = Now + time;
            DispatcherTimer next;
            while ((next = Started.OrderBy(timer => timer.due).FirstOrDefault()) != null && next.due <= end)
            {
                Now = next.due;
                next.Tick?.Invoke(next, EventArgs.Empty);
                next.due = Now + next.Interval;
            }
            Now = end;
        }
    }
}
