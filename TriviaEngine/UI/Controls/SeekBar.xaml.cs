/*
 * Implements a media-style seek bar whose start, current and end seekers are stored as fractions
 * of the bar width and kept in order, 0 ≤ start ≤ current ≤ end ≤ 1, by the change callbacks.
 * Mouse dragging flows from a child's MouseDown capture through the bar's MouseMove, which writes
 * AbsoluteX into the captured seeker's position. That position's callback then raises
 * PropertyChanged for the derived time names and moves the shape. The time properties scale
 * Duration by those fractions, and the time-span controls bind to them, so the displayed times and
 * the seekers stay in step both ways.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TriviaEngine.Converters;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;

namespace TriviaEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for SeekBar.xaml
    /// </summary>
    public partial class SeekBar : Grid, INotifyPropertyChanged
    {
        /// <summary>
        /// Reset command that widens the selection back to the whole bar; exposed through the Reset
        /// property.
        /// </summary>
        private readonly InvokableCommand _icReset;

        public SeekBar() : base()
        {
            // Must run first: the binding and handler setup below reference the named elements
            // that the XAML creates.
            InitializeComponent();
            _setBindings();
            _setEventHandlers();

            _icReset = new InvokableCommand()
            {
                MethodInvoker = () =>
                {
                    // Start is set before end; 0 never exceeds CurrentPosition, and 1 never falls
                    // below it, so neither assignment is clamped.
                    StartPosition = 0;
                    EndPosition = 1;
                }
            };
            // Registers the command's binding on this grid so the command can execute within it.
            CommandBindings.Add(_icReset.CommandBinding);
        }

        #region Dependency Property Name Ids
        /// <summary>
        /// Positions are fractions of the bar width; the defaults 0 and 1 select the whole range.
        /// </summary>
        public static readonly DependencyProperty StartPositionProperty = DependencyProperty.Register("StartPosition", typeof(double), typeof(SeekBar), new PropertyMetadata(0.0, OnStartPositionChanged));
        public static readonly DependencyProperty CurrentPositionProperty = DependencyProperty.Register("CurrentPosition", typeof(double), typeof(SeekBar), new PropertyMetadata(0.0, OnCurrentPositionChanged));
        public static readonly DependencyProperty EndPositionProperty = DependencyProperty.Register("EndPosition", typeof(double), typeof(SeekBar), new PropertyMetadata(1.0, OnEndPositionChanged));
        /// <summary>
        /// Defaults to TimeSpan.MaxValue until a real length is supplied, so derived times scale
        /// against that.
        /// </summary>
        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(SeekBar), new PropertyMetadata(TimeSpan.MaxValue, OnDurationChanged));
        /// <summary>
        /// Besides the normal dependency-property change, also raises PropertyChanged("Rate") for
        /// INotifyPropertyChanged listeners.
        /// </summary>
        public static readonly DependencyProperty RateProperty = DependencyProperty.Register("Rate", typeof(double), typeof(SeekBar), new PropertyMetadata(1.0, (S, E) => ((S as SeekBar)).PropertyChanged?.Invoke(S, new PropertyChangedEventArgs("Rate"))));
        #endregion

        /// <summary>Occurs when the dragging of any seeker starts</summary>
        public static readonly RoutedEvent SeekingEvent = EventManager.RegisterRoutedEvent("Seeking", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SeekBar));
        /// <summary>Occurs when the dragging of any seeker stops</summary>
        public static readonly RoutedEvent SeekingEndedEvent = EventManager.RegisterRoutedEvent("SeekingEnded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SeekBar));

        /// <summary>To be set whenever any given seeker's being mouse'd over</summary>
        private static readonly Brush _mousedOverStroke = new SolidColorBrush(Color.FromArgb(255, 128, 128, 255));
        /// <summary>Defines the start seeker's border</summary>
        private static readonly Brush _startValueStroke = new LinearGradientBrush(startPoint: new Point(0, 0), endPoint: new Point(1, 1), startColor: Color.FromArgb(255, 0, 128, 0), endColor: Color.FromArgb(255, 128, 255, 128));
        /// <summary>Defines the start seeker's fill</summary>
        private static readonly Brush _startValueFill = new LinearGradientBrush(startPoint: new Point(0, 0), endPoint: new Point(1, 1), startColor: Color.FromArgb(255, 128, 255, 128), endColor: Color.FromArgb(255, 0, 128, 0));
        /// <summary>Defines the current seeker's border</summary>
        private static readonly Brush _currentValueStroke = new LinearGradientBrush(startPoint: new Point(0, 0), endPoint: new Point(1, 1), startColor: Color.FromArgb(255, 0, 0, 0), endColor: Color.FromArgb(255, 255, 255, 255));
        /// <summary>Defines the current seeker's fill</summary>
        private static readonly Brush _currentValueFill = new LinearGradientBrush(startPoint: new Point(0, 0), endPoint: new Point(1, 1), startColor: Color.FromArgb(255, 255, 255, 255), endColor: Color.FromArgb(255, 0, 0, 0));
        /// <summary>Defines the end seeker's border</summary>
        private static readonly Brush _endValueStroke = new LinearGradientBrush(startPoint: new Point(0, 0), endPoint: new Point(1, 1), startColor: Color.FromArgb(255, 128, 0, 0), endColor: Color.FromArgb(255, 255, 128, 128));
        /// <summary>Defines the end seeker's fill</summary>
        private static readonly Brush _endValueFill = new LinearGradientBrush(startPoint: new Point(0, 0), endPoint: new Point(1, 1), startColor: Color.FromArgb(255, 255, 128, 128), endColor: Color.FromArgb(255, 128, 0, 0));

        /// <summary>
        /// Wires hover highlighting, drag capture and drag-to-seek; every handler here relies on
        /// the XAML elements already existing.
        /// </summary>
        private void _setEventHandlers()
        {
            #region Bind mouse over event to all shapes, to set stroke
            // Fires on both enter and leave; _setShapeStroke reads IsMouseDirectlyOver to decide
            // which brush to apply.
            _startValue.IsMouseDirectlyOverChanged += (S, E) => _setShapeStroke(S as Shape, _startValueStroke);
            _currentValue.IsMouseDirectlyOverChanged += (S, E) => _setShapeStroke(S as Shape, _currentValueStroke);
            _endValue.IsMouseDirectlyOverChanged += (S, E) => _setShapeStroke(S as Shape, _endValueStroke);
            #endregion

            #region Bind mouse down and up event to all child shapes, to capture and release mouse on the seekbar
            // Capturing on MouseDown keeps mouse events flowing to the shape while dragging
            // outside the bar, until MouseUp releases it.
            foreach (UIElement UIE in _uiSeekBar.Children)
            {
                UIE.MouseDown += (S, E) => (S as UIElement).CaptureMouse();
                UIE.MouseUp += (S, E) => (S as UIElement).ReleaseMouseCapture();
            }
            #endregion

            #region Bind got/lost capture to set a fill, raise event, and release mouse capture
            // Gaining capture marks a drag start; the fill switches to the border gradient, whose
            // colours run in the reverse direction.
            _startValue.GotMouseCapture += (S, E) =>
            {
                _onSeeking();
                _setShapeFill(S as Shape, _startValueStroke);
            };
            // Releasing capture on MouseUp lands here, ending the seek and restoring the normal
            // fill.
            _startValue.LostMouseCapture += (S, E) =>
            {
                _onSeekingEnded();
                _setShapeFill(S as Shape, _startValueFill);
            };

            _currentValue.GotMouseCapture += (S, E) =>
            {
                _onSeeking();
                _setShapeFill(S as Shape, _currentValueStroke);
            };
            _currentValue.LostMouseCapture += (S, E) =>
            {
                _onSeekingEnded();
                _setShapeFill(S as Shape, _currentValueFill);
            };

            _endValue.GotMouseCapture += (S, E) =>
            {
                _onSeeking();
                _setShapeFill(S as Shape, _endValueStroke);
            };
            _endValue.LostMouseCapture += (S, E) =>
            {
                _onSeekingEnded();
                _setShapeFill(S as Shape, _endValueFill);
            };
            #endregion

            #region Attempt to set the seekpoint if the mouse is captured
            // Only dragging moves a seeker: if no child holds capture, mouse movement over the bar
            // changes nothing.
            _uiSeekBar.MouseMove += (S, E) =>
            {
                if (_uiSeekBar.Children.Cast<UIElement>().Any(UIE => UIE.IsMouseCaptured))
                {
                    // Takes the first captured child; a captured child other than the three
                    // seekers changes no position.
                    var SH = _uiSeekBar.Children.Cast<UIElement>().First(UIE => UIE.IsMouseCaptured) as Shape;
                    // The assigned value still passes through the position callback, so a drag
                    // past a neighbouring seeker stops at that neighbour.
                    if (SH == _startValue) StartPosition = AbsoluteX;
                    else if (SH == _currentValue) CurrentPosition = AbsoluteX;
                    else if (SH == _endValue) EndPosition = AbsoluteX;
                }
            };
            #endregion
        }

        /// <summary>
        /// StartTime, CurrentTime and EndTime are plain CLR properties, so these bindings update
        /// only through the PropertyChanged events the position callbacks raise.
        /// </summary>
        private void _setBindings()
        {
            #region Bind bottom left seekpoint to start and current time, leave fallback to view
            // A Binding with no path binds to its Source itself, fixing the start control's
            // minimum at zero.
            BindingOperations.SetBinding(_tscStartTime, TimeSpanControl.MinTimeProperty, new Binding() { Source = TimeSpan.Zero });
            BindingOperations.SetBinding(_tscStartTime, TimeSpanControl.CurrentTimeProperty, new Binding("StartTime") { Source = this, Mode = BindingMode.TwoWay });
            // Each time control's range is bounded by its neighbours: start lies in [0, current],
            // current in [start, end], end in [current, duration].
            BindingOperations.SetBinding(_tscStartTime, TimeSpanControl.MaxTimeProperty, new Binding("CurrentTime") { Source = this });
            #endregion
            #region Bind bottom middle seekpoint to start and end, leave fallback to view
            BindingOperations.SetBinding(_tscCurrentTime, TimeSpanControl.MinTimeProperty, new Binding("StartTime") { Source = this });
            BindingOperations.SetBinding(_tscCurrentTime, TimeSpanControl.CurrentTimeProperty, new Binding("CurrentTime") { Source = this, Mode = BindingMode.TwoWay });
            BindingOperations.SetBinding(_tscCurrentTime, TimeSpanControl.MaxTimeProperty, new Binding("EndTime") { Source = this });
            #endregion
            #region Bind bottom right seekpoint to current and duration, use duration's max value as a fallback
            BindingOperations.SetBinding(_tscEndTime, TimeSpanControl.MinTimeProperty, new Binding("CurrentTime") { Source = this });
            BindingOperations.SetBinding(_tscEndTime, TimeSpanControl.CurrentTimeProperty, new Binding("EndTime") { Source = this, Mode = BindingMode.TwoWay });
            // Falls back to TimeSpan.MaxValue, matching Duration's default, when the binding
            // cannot resolve.
            BindingOperations.SetBinding(_tscEndTime, TimeSpanControl.MaxTimeProperty, new Binding("Duration") { Source = this, FallbackValue = TimeSpan.MaxValue });
            #endregion
            #region Bind rate value for displaying
            BindingOperations.SetBinding(_dudRate, UpDownBase<double?>.ValueProperty, new Binding("Rate") { Source = this, Mode = BindingMode.TwoWay });
            #endregion
            #region Bind current value's location to presenting the slide's fill, bind points of shape to implement that
            // Both gradient points follow CurrentPosition and differ only by the converter
            // parameter, so the fill's gradient tracks the current seeker.
            BindingOperations.SetBinding(_lgbCurrentValue, LinearGradientBrush.StartPointProperty, new Binding("CurrentPosition") { Source = this, Converter = new DoubleToPointConverter(), ConverterParameter = 0.0 });
            BindingOperations.SetBinding(_lgbCurrentValue, LinearGradientBrush.EndPointProperty, new Binding("CurrentPosition") { Source = this, Converter = new DoubleToPointConverter(), ConverterParameter = .000001 });
            #endregion
        }

        private void _onSeeking()
        {
            // Routed bubbling events, so ancestors can handle Seeking without subscribing to this
            // control directly.
            RaiseEvent(new RoutedEventArgs(SeekingEvent, this));
        }
        private void _onSeekingEnded()
        {
            RaiseEvent(new RoutedEventArgs(SeekingEndedEvent, this));
        }

        /// <summary>
        /// Repositions all seekers on each render because their pixel offsets depend on
        /// ActualWidth, which changes with layout.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            _setStartPos(this);
            _setCurrentPos(this);
            _setEndPos(this);
        }

        #region Public Properties
        public double StartPosition
        {
            get { return (double)GetValue(StartPositionProperty); }
            set { SetValue(StartPositionProperty, value); }
        }
        public double CurrentPosition
        {
            get { return (double)GetValue(CurrentPositionProperty); }
            set { SetValue(CurrentPositionProperty, value); }
        }
        public double EndPosition
        {
            get { return (double)GetValue(EndPositionProperty); }
            set { SetValue(EndPositionProperty, value); }
        }
        public TimeSpan Duration
        {
            get { return (TimeSpan)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }
        public TimeSpan StartTime
        {
            // Returns Duration outright at a position of 1 or more; otherwise scales ticks, e.g.
            // Duration 100s at 0.25 gives 25s.
            get { return StartPosition >= 1 ? Duration : TimeSpan.FromTicks((long)(Duration.Ticks * StartPosition)); }
            // Converts back to a fraction, e.g. 25s of a 100s duration stores 0.25; the position
            // callback then clamps it.
            set { SetValue(StartPositionProperty, value.Ticks / (double)Duration.Ticks); }
        }
        public TimeSpan CurrentTime
        {
            get { return CurrentPosition >= 1 ? Duration : TimeSpan.FromTicks((long)(Duration.Ticks * CurrentPosition)); }
            set { SetValue(CurrentPositionProperty, value.Ticks / (double)Duration.Ticks); }
        }
        public TimeSpan EndTime
        {
            get { return EndPosition >= 1 ? Duration : TimeSpan.FromTicks((long)(Duration.Ticks * EndPosition)); }
            set { SetValue(EndPositionProperty, value.Ticks / (double)Duration.Ticks); }
        }
        public double Rate
        {
            get { return (double)GetValue(RateProperty); }
            set { SetValue(RateProperty, value); }
        }
        #endregion

        #region Public Events
        public event PropertyChangedEventHandler PropertyChanged;
        public event RoutedEventHandler Seeking
        {
            add { AddHandler(SeekingEvent, value); }
            remove { RemoveHandler(SeekingEvent, value); }
        }
        public event RoutedEventHandler SeekingEnded
        {
            add { AddHandler(SeekingEndedEvent, value); }
            remove { RemoveHandler(SeekingEndedEvent, value); }
        }
        #endregion

        #region Public Computed Properties
        public InvokableCommand Reset
        {
            get { return _icReset; }
        }
        #endregion

        #region Convenience Computed Properties
        /// <summary>
        /// Mouse X over the bar, clamped to [0, ActualWidth] and divided by this control's width;
        /// e.g. width 200 gives X 50 → 0.25 and X 250 → 1.
        /// </summary>
        private double AbsoluteX
        {
            get
            {
                var M = Mouse.GetPosition(_uiSeekBar);
                return (M.X < 0 ? 0 : M.X > ActualWidth ? ActualWidth : M.X) / ActualWidth;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Out-of-range values are re-assigned; that re-assignment re-enters this callback with a
        /// valid value, which then takes the else branch. E.g. current 0.4, start set to 0.6 →
        /// start becomes 0.4.
        /// </summary>
        private static void OnStartPositionChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            var SB = s as SeekBar;
            var D = (double)e.NewValue;
            // The upper bound is checked first, so start can never pass the current seeker.
            if (D > SB.CurrentPosition) SB.StartPosition = SB.CurrentPosition;
            else if (D < 0) SB.StartPosition = 0;
            else
            {
                // Raises PropertyChanged for the percentage and time names so the CLR-property
                // bindings refresh.
                SB.PropertyChanged?.Invoke(SB, new PropertyChangedEventArgs("StartPercentage"));
                SB.PropertyChanged?.Invoke(SB, new PropertyChangedEventArgs("StartTime"));
                _setStartPos(SB);
            }
        }
        /// <summary>
        /// Keeps current between start and end, using the same clamp-and-reenter pattern as the
        /// start callback.
        /// </summary>
        private static void OnCurrentPositionChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            var SB = s as SeekBar;
            var D = (double)e.NewValue;
            if (D < SB.StartPosition) SB.CurrentPosition = SB.StartPosition;
            else if (D > SB.EndPosition) SB.CurrentPosition = SB.EndPosition;
            else
            {
                SB.PropertyChanged?.Invoke(SB, new PropertyChangedEventArgs("CurrentPercentage"));
                SB.PropertyChanged?.Invoke(SB, new PropertyChangedEventArgs("CurrentTime"));
                _setCurrentPos(SB);
            }
        }
        /// <summary>
        /// Keeps end between current and 1; e.g. current 0.7 and end set to 0.5 → end becomes 0.7.
        /// </summary>
        private static void OnEndPositionChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            var SB = s as SeekBar;
            var D = (double)e.NewValue;
            if (D < SB.CurrentPosition) SB.EndPosition = SB.CurrentPosition;
            else if (D > 1) SB.EndPosition = 1;
            else
            {
                SB.PropertyChanged?.Invoke(SB, new PropertyChangedEventArgs("EndPercentage"));
                SB.PropertyChanged?.Invoke(SB, new PropertyChangedEventArgs("EndTime"));
                _setEndPos(SB);
            }
        }
        /// <summary>
        /// Positions are untouched when Duration changes; only the derived times rescale, so their
        /// bindings are notified.
        /// </summary>
        private static void OnDurationChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            var SB = s as SeekBar;
            SB.PropertyChanged?.Invoke(SB, new PropertyChangedEventArgs("StartTime"));
            SB.PropertyChanged?.Invoke(SB, new PropertyChangedEventArgs("CurrentTime"));
            SB.PropertyChanged?.Invoke(SB, new PropertyChangedEventArgs("EndTime"));
        }
        #endregion

        #region Visual Methods
        /// <summary>Manages the location and width rectangles, as well as the actual location of the seeking shape</summary>
        private static void _setStartPos(SeekBar sb)
        {
            // First calculate Width and X, taking into account the Width/2 of the shape
            var W = Math.Max(0, sb.ActualWidth * sb.StartPosition - sb._startValue.ActualWidth / 2);

            // Set shape location and bar width
            Canvas.SetLeft(sb._startValue, W);
            // The bar reaches the seeker's centre; e.g. width 200, start 0.5, seeker 10 wide →
            // Left 95, bar width 100.
            sb._rectStartValue.Width = W + sb._startValue.ActualWidth / 2;
        }
        /// <summary>
        /// Unlike the start and end seekers, this seeker is clamped to [0, ActualWidth − seeker
        /// width], e.g. width 200, position 1, seeker 10 → Left 190.
        /// </summary>
        private static void _setCurrentPos(SeekBar sb)
        {
            // First calculate Width and X, taking into account the Width/2 of the shape
            var W = sb.ActualWidth * sb.CurrentPosition - sb._currentValue.ActualWidth / 2;

            // When less than 0, don't let it go further
            if (W < 0) Canvas.SetLeft(sb._currentValue, 0);

            // When the whole shape would surpass the width of the element, don't let it go further, patch it to not overflow eh
            else if (W + sb._currentValue.ActualWidth > sb.ActualWidth) Canvas.SetLeft(sb._currentValue, sb.ActualWidth - sb._currentValue.ActualWidth);

            // Set normally
            else Canvas.SetLeft(sb._currentValue, W);
        }
        /// <summary>
        /// Measured from the right edge; e.g. width 200, end 0.75, seeker 10 → Right 45 and bar
        /// width 50, reaching the seeker's centre.
        /// </summary>
        private static void _setEndPos(SeekBar sb)
        {
            // First calculate Width and X, taking into account the Width/2 of the shape
            var W = Math.Max(0, sb.ActualWidth - sb.ActualWidth * sb.EndPosition - sb._endValue.ActualWidth / 2);
            Canvas.SetRight(sb._endValue, W);
            sb._rectEndValue.Width = W + sb._endValue.ActualWidth / 2;
        }

        /// <summary>
        /// Sets the brush for the stroke on a given shape from a given brush
        /// </summary>
        private static void _setShapeStroke(Shape s, Brush b)
        {
            // Shows the highlight brush while hovered, otherwise the seeker's own border brush.
            s.Stroke = s.IsMouseDirectlyOver ? _mousedOverStroke : b;
        }
        /// <summary>
        /// Sets the brush for the fill of a given shape
        /// </summary>
        private static void _setShapeFill(Shape s, Brush b)
        {
            s.Fill = b;
        }

        /// <summary>
        /// Convenience function for setting the value of an update up/down from within an event handler concerning changes in its value;
        /// Workaround for the circular loop created by a second-party event binding that sets to the same value as the original from source;
        /// </summary>
        private static void _setIUDValue(IntegerUpDown o, RoutedPropertyChangedEventHandler<object> eh, int newValue)
        {
            // Detaching the handler before assigning and reattaching it after means this
            // assignment does not invoke that handler.
            o.ValueChanged -= eh;
            o.Value = newValue;
            o.ValueChanged += eh;
        }
        #endregion
    }
}
