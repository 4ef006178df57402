/*
 * Edits a time span through one text box. CurrentTime binds two-way by default, and whenever it or
 * a limit changes it is coerced into the range from MinTime to MaxTime. The box is redrawn after
 * each change of CurrentTime. Typed text reaches CurrentTime only on Enter or when the box loses
 * focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TriviaEngine.UI.Controls
{
    /// <summary>
    /// Shows CurrentTime and lets it be typed; CurrentTime is kept within MinTime and MaxTime.
    /// </summary>
    public partial class TimeSpanControl : UserControl
    {
        /// <summary>
        /// Hours, minutes, seconds and hundredths: 1 min 5.25 s shows as "00:01:05.25", whole days
        /// are left out and digits past hundredths are dropped.
        /// </summary>
        private const string _format = @"hh\:mm\:ss\.ff";

        public TimeSpanControl()
        {
            InitializeComponent();
            // Fills the box with the default zero, "00:00:00.00", because the change callback does
            // not fire for a default value.
            _showTime();
        }

        #region Dependency Properties
        public static readonly DependencyProperty MinTimeProperty = DependencyProperty.Register("MinTime", typeof(TimeSpan), typeof(TimeSpanControl), new PropertyMetadata(TimeSpan.Zero, _onLimitChanged));
        /// <summary>
        /// Coercion runs before the change callback, so the box shows the clamped value.
        /// </summary>
        public static readonly DependencyProperty CurrentTimeProperty = DependencyProperty.Register("CurrentTime", typeof(TimeSpan), typeof(TimeSpanControl), new FrameworkPropertyMetadata(TimeSpan.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (S, E) => (S as TimeSpanControl)._showTime(), _coerceCurrentTime));
        public static readonly DependencyProperty MaxTimeProperty = DependencyProperty.Register("MaxTime", typeof(TimeSpan), typeof(TimeSpanControl), new PropertyMetadata(TimeSpan.MaxValue, _onLimitChanged));
        #endregion

        #region Public Properties
        public TimeSpan MinTime
        {
            get { return (TimeSpan)GetValue(MinTimeProperty); }
            set { SetValue(MinTimeProperty, value); }
        }
        public TimeSpan CurrentTime
        {
            get { return (TimeSpan)GetValue(CurrentTimeProperty); }
            set { SetValue(CurrentTimeProperty, value); }
        }
        public TimeSpan MaxTime
        {
            get { return (TimeSpan)GetValue(MaxTimeProperty); }
            set { SetValue(MaxTimeProperty, value); }
        }
        #endregion

        private static void _onLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-clamps the current value against the new limit, so raising MinTime above
            // CurrentTime moves CurrentTime up to it.
            d.CoerceValue(CurrentTimeProperty);
        }

        private static object _coerceCurrentTime(DependencyObject d, object value)
        {
            var TSC = d as TimeSpanControl;
            var TS = (TimeSpan)value;
            // With limits 0:00:10 and 0:01:00, 0:00:05 becomes 0:00:10 and 0:02:00 becomes
            // 0:01:00.
            return TS < TSC.MinTime ? TSC.MinTime : TS > TSC.MaxTime ? TSC.MaxTime : TS;
        }

        private void _showTime()
        {
            _tbTime.Text = CurrentTime.ToString(_format);
        }

        /// <summary>
        /// Text that is no time is dropped and the current time shown again.
        /// </summary>
        private void _commitText()
        {
            // TryParse reads "1:05" as one hour five minutes, not one minute five seconds.
            if (TimeSpan.TryParse(_tbTime.Text, out TimeSpan TS)) CurrentTime = TS;
            // Runs even after a good parse, because a value equal to the current one, or clamped
            // back to it, raises no change callback and would leave the typed text showing.
            _showTime();
        }

        private void _onLostFocus(object sender, RoutedEventArgs e)
        {
            _commitText();
        }

        private void _onKeyDown(object sender, KeyEventArgs e)
        {
            // Other keys are left to the text box, and Enter is not marked handled.
            if (e.Key == Key.Enter) _commitText();
        }
    }
}
