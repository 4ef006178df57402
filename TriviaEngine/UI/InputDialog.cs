/*
 * Builds a modal text-entry window in code and gives back the typed text only when the dialog ends
 * with a true result. Cancel, Escape or closing the window gives null.
 */
using System.Windows;
using System.Windows.Controls;

namespace TriviaEngine.UI
{
    public static class InputDialog
    {
        /// <summary>
        /// Asks for a line of text; null when cancelled.
        /// </summary>
        public static string GetInput(string title, string prompt)
        {
            TextBox tbInput = new TextBox { Margin = new Thickness(0, 5, 0, 5) };
            StackPanel spButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Window wndInput = new Window
            {
                Title = title,
                SizeToContent = SizeToContent.WidthAndHeight,
                MinWidth = 300,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new StackPanel { Margin = new Thickness(10), Children = { new TextBlock { Text = prompt }, tbInput, spButtons } }
            };
            Button btnOk = new Button { Content = "OK", IsDefault = true, MinWidth = 70, Margin = new Thickness(0, 0, 5, 0) };
            // OK has to set DialogResult itself, because IsDefault only makes Enter click it.
            // Setting DialogResult is also what closes the modal window.
            btnOk.Click += (S, E) => wndInput.DialogResult = true;
            spButtons.Children.Add(btnOk);
            spButtons.Children.Add(new Button { Content = "Cancel", IsCancel = true, MinWidth = 70 });
            // Focus moves to the box once the window has loaded, so typing can begin at once.
            wndInput.Loaded += (S, E) => tbInput.Focus();
            return wndInput.ShowDialog() == true ? tbInput.Text : null;
        }
    }
}
