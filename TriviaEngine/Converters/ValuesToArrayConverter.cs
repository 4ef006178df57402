using System;
using System.Globalization;
using TriviaEngine.Abstract;

namespace TriviaEngine.Converters
{
    /// <summary>
    /// Hands a MultiBinding's values on as one object[], e.g. as a command parameter. The array is
    /// copied, since the binding reuses its own.
    /// </summary>
    public class ValuesToArrayConverter : ConverterBase
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Clone();
        }
    }
}
