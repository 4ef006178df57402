/*
 * Thin wrappers over the WPF message box. Three of them are one-button notices that differ only in
 * their icon. The fourth asks a yes or no question and turns the answer into a call to one of two
 * actions.
 */
using System;
using System.Windows;

namespace TriviaEngine
{
    public static class Dialogues
    {
        public static void Warning(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void Error(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void Message(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Runs yes or no by the answer; either may be null.
        /// </summary>
        public static void ConfirmAction(string message, string title, Action yes, Action no)
        {
            // Only Yes runs yes; every other result runs no.
            if (MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes) yes?.Invoke();
            else no?.Invoke();
        }
    }
}
