/*
 * Keeps at most one topmost, non-modal tool window with a message. Showing a new message closes
 * the previous window first, and CloseAsync removes the window. Both methods hand their work to
 * InvokeIfNeeded on the current Application and return the Task it gives.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TriviaEngine.UI
{
    /// <summary>
    /// One small non-modal message window at a time.
    /// </summary>
    public static class SimpleMessage
    {
        private static Window _wndMessage;

        public static Task ShowAsync(string message)
        {
            return Application.Current.InvokeIfNeeded(() =>
            {
                // The earlier window, if there is one, is closed before the field is replaced, so
                // two messages never stay open together.
                _wndMessage?.Close();
                _wndMessage = new Window
                {
                    Content = new TextBlock { Text = message, Margin = new Thickness(20) },
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStyle = WindowStyle.ToolWindow,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Topmost = true
                };
                _wndMessage.Show();
                // Renders the window now, before a caller that keeps this thread busy goes on.
                _wndMessage.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
            });
        }

        public static Task CloseAsync()
        {
            return Application.Current.InvokeIfNeeded(() =>
            {
                _wndMessage?.Close();
                // Clearing the field lets a later ShowAsync or CloseAsync skip the Close call.
                _wndMessage = null;
            });
        }
    }
}
