// Stand-in for the Xceed WPF toolkit's numeric up/down boxes, which are not served here: boxes
// whose nullable Value steps by Increment (default 1) and is kept at or above Minimum.
using System;
using System.Globalization;
using System.Windows;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Keeps no upper bound: this stub has no Maximum, unlike the Xceed toolkit's NumericUpDown,
    /// whose Maximum property caps Value just as Minimum sets its floor.
    /// </summary>
    public abstract class NumericUpDown<T> : UpDownBase<T?> where T : struct, IComparable<T>
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(T?), typeof(NumericUpDown<T>), new FrameworkPropertyMetadata(null, (d, e) => d.CoerceValue(ValueProperty)));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            nameof(Increment), typeof(T?), typeof(NumericUpDown<T>), new FrameworkPropertyMetadata((T?)(T)Convert.ChangeType(1, typeof(T))));

        public T? Minimum
        {
            get { return (T?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public T? Increment
        {
            get { return (T?)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        /// <summary>value + direction × increment in the concrete number type.</summary>
        protected abstract T Add(T value, T increment, int direction);

        protected override T? Step(T? value, int direction) => Increment is T increment ? Add(value ?? default(T), increment, direction) : value;

        protected override T? Coerce(T? value) => value is T v && Minimum is T min && v.CompareTo(min) < 0 ? min : value;
    }

    public class DoubleUpDown : NumericUpDown<double>
    {
        // Within decimal's range the sum is taken in decimal, so 0.1 steps land on 0.3, not 0.30000000000000004.
        protected override double Add(double value, double increment, int direction) =>
            Math.Abs(value) < 7.9e27 && Math.Abs(increment) < 7.9e27 ? (double)((decimal)value + direction * (decimal)increment) : value + direction * increment;

        protected override bool TryParse(string text, out double? value)
        {
            bool parsed = double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double number);
            value = number;
            return parsed;
        }
    }

    public class IntegerUpDown : NumericUpDown<int>
    {
        protected override int Add(int value, int increment, int direction) =>
            (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value + (long)direction * increment));

        protected override bool TryParse(string text, out int? value)
        {
            bool parsed = int.TryParse(text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out int number);
            value = number;
            return parsed;
        }
    }
}
