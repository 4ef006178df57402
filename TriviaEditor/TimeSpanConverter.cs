/*
 * Converts between media positions as TimeSpan values and fractions of the current media's
 * duration. The single-value methods use a boolean parameter to choose the direction, while the
 * multi-value pair reads the fraction and duration from the binding. When Program.Instance.Media
 * is null, TimeSpan.MaxValue is used as the duration.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace TriviaEditor
{
    public class TimeSpanConverter : TriviaEngine.Abstract.ConverterBase
    {
        /// <summary>
        /// Created on first access of Instance and reused after that.
        /// </summary>
        static TimeSpanConverter _instance;
        public static TimeSpanConverter Instance { get { return _instance ?? (_instance = new TimeSpanConverter()); } }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With parameter true, a TimeSpan becomes its share of the duration: 30 s of a 120 s
            // clip gives 0.25. Otherwise a double is scaled back, so 0.25 gives 30 s. Any other
            // input yields Binding.DoNothing.
            if (parameter is bool && (bool) parameter)
                return value != DependencyProperty.UnsetValue && value is TimeSpan ? 
                    (double)((TimeSpan)value).Ticks / (double) (Program.Instance.Media == null ? TimeSpan.MaxValue : Program.Instance.Media.Duration).Ticks :
                    Binding.DoNothing;
            else return value != DependencyProperty.UnsetValue && value is double ?
                TimeSpan.FromTicks((long)((double)value * (Program.Instance.Media == null ? TimeSpan.MaxValue : Program.Instance.Media.Duration).Ticks)) :
                Binding.DoNothing;   
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first value must be the fraction and the last the duration: 0.5 and 10 minutes
            // gives 5 minutes.
            if (values.Contains(DependencyProperty.UnsetValue) || values.Length < 2 || !(values.First() is double) || !(values.Last() is TimeSpan))
                return Binding.DoNothing;
            else
                return TimeSpan.FromTicks((long)((double)values.First() * ((TimeSpan)values.Last()).Ticks));
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With parameter true, a fraction becomes a tick count returned as long. Otherwise a
            // TimeSpan becomes its fraction.
            if (parameter is bool && (bool)parameter)
                return value != DependencyProperty.UnsetValue && value is double ?
                    (long)((double)value * (Program.Instance.Media == null ? TimeSpan.MaxValue : Program.Instance.Media.Duration).Ticks) :
                    Binding.DoNothing;
            else return value != DependencyProperty.UnsetValue && value is TimeSpan ? 
                (double)((TimeSpan)value).Ticks / (double)(Program.Instance.Media == null ? TimeSpan.MaxValue : Program.Instance.Media.Duration).Ticks :
                Binding.DoNothing;
        }

        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only the first source receives the fraction, and DoNothing leaves the second
            // unchanged.
            if (!(value is TimeSpan)) return new object[] { Binding.DoNothing, Binding.DoNothing };
            else return new object[] { (double)((TimeSpan)value).Ticks / (double)(Program.Instance.Media == null ? TimeSpan.MaxValue : Program.Instance.Media.Duration).Ticks, Binding.DoNothing };
        }
    }
}
