// Stand-in for the Xceed WPF toolkit's up/down base class, which is not served here: a TextBox
// holding a typed Value that the Up/Down keys and the mouse wheel step, and that typed text sets
// once committed (Enter, a step, or leaving the box).
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit.Primitives
{
    /// <summary>
    /// This class derives from TextBox itself, unlike the toolkit's UpDownBase, which is a
    /// templated Control hosting a separate text box. Here Text, CaretIndex and keyboard focus
    /// belong to the box directly.
    /// </summary>
    public abstract class UpDownBase<T> : TextBox
    {
        #region Value
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(T), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(UpDownBase<T>));

        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static object CoerceValue(DependencyObject d, object baseValue) => ((UpDownBase<T>)d).Coerce((T)baseValue);

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (UpDownBase<T>)d;
            box.ShowValue();
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
        #endregion

        #region Hooks for the typed boxes
        /// <summary>The value moved one increment; direction is +1 (up) or -1 (down).</summary>
        protected abstract T Step(T value, int direction);

        protected abstract bool TryParse(string text, out T value);

        protected virtual T Coerce(T value) => value;
        #endregion

        #region Input
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            switch (e.Key)
            {
                case Key.Up: StepBy(1); e.Handled = true; break;
                case Key.Down: StepBy(-1); e.Handled = true; break;
                case Key.Enter: CommitText(); e.Handled = true; break;
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (IsKeyboardFocusWithin && e.Delta != 0)
            {
                StepBy(e.Delta > 0 ? 1 : -1);
                e.Handled = true;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            CommitText();
        }

        private void StepBy(int direction)
        {
            CommitText();
            Value = Step(Value, direction);
        }

        private void CommitText()
        {
            if (string.IsNullOrWhiteSpace(Text))
            {
                Value = default(T);
            }
            else if (TryParse(Text.Trim(), out T parsed))
            {
                Value = parsed;
            }
            // Rewritten even when Value did not change, to drop unparsable or coerced text.
            ShowValue();
        }

        private void ShowValue()
        {
            Text = string.Format(CultureInfo.CurrentCulture, "{0}", Value);
            CaretIndex = Text.Length;
        }
        #endregion
    }
}
