using System;
using System.Globalization;
using System.Windows;
using TriviaEngine.Abstract;

namespace TriviaEngine.Converters
{
    /// <summary>
    /// A position plus the parameter, as a point on the horizontal axis.
    /// </summary>
    public class DoubleToPointConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new Point((double)value + System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture), 0);
        }
    }
}
