/*
 * Gives WPF bindings one base class for single-value and multi-value converters. Each Convert and
 * ConvertBack overload throws NotSupportedException unless a subclass overrides it, so a binding
 * that reaches a direction with no override fails at run time instead of passing the value
 * through.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TriviaEngine.Abstract
{
    /// <summary>
    /// A single and multi-value converter in one; a subclass overrides only the methods it uses.
    /// </summary>
    public abstract class ConverterBase : IValueConverter, IMultiValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A two-way multi-binding calls this when the target changes; without an override, writing
        /// back throws.
        /// </summary>
        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
