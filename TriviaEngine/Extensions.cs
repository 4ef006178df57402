/*
 * Small helpers shared by the engine. They cover a network check, Base64 text of a number's bytes,
 * loose tests on object values and a max-by-key picker. Others flatten InvokableCommands into WPF
 * bindings, or run work on the thread that owns a dispatcher object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;

namespace TriviaEngine
{
    public static class Extensions
    {
        /// <summary>
        /// Reports whether any network connection is available, not whether a given server can be
        /// reached.
        /// </summary>
        public static bool IsOnline => NetworkInterface.GetIsNetworkAvailable();

        public static string ToBase64String(this int value)
        {
            // Encodes the raw bytes in the machine's byte order: an int gives 4 bytes and 8 Base64
            // characters, a long 8 bytes and 12.
            return Convert.ToBase64String(BitConverter.GetBytes(value));
        }

        public static string ToBase64String(this long value)
        {
            return Convert.ToBase64String(BitConverter.GetBytes(value));
        }

        public static bool IsTrue(this object value)
        {
            // False for null and for any non-bool, even the string "True".
            return value is bool B && B;
        }

        public static bool StringEquals(this object value, string text)
        {
            // A null value matches only a null text.
            return value?.ToString() == text;
        }

        /// <summary>
        /// The first item with the greatest key, or the default of T when there are none.
        /// </summary>
        public static T MaxBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            // OrderByDescending is a stable sort, which is why the first of equal keys wins; it
            // sorts every item rather than making one pass.
            return source.OrderByDescending(keySelector).FirstOrDefault();
        }

        public static IEnumerable<CommandBinding> GetCommandBindings(this IEnumerable<InvokableCommand> commands)
        {
            return commands.Select(IC => IC.CommandBinding);
        }

        public static IEnumerable<InputBinding> GetInputBindings(this IEnumerable<InvokableCommand> commands)
        {
            // Each command may bring several key bindings, and SelectMany joins them into one
            // sequence.
            return commands.SelectMany(IC => IC.KeyBindings);
        }

        /// <summary>
        /// Runs at once on the object's own thread, and through its dispatcher from any other.
        /// </summary>
        public static Task InvokeIfNeeded(this DispatcherObject dispatcherObject, Action action)
        {
            if (!dispatcherObject.CheckAccess()) return dispatcherObject.Dispatcher.InvokeAsync(action).Task;
            action();
            return Task.CompletedTask;
        }

        public static Task<T> InvokeIfNeeded<T>(this DispatcherObject dispatcherObject, Func<T> function)
        {
            // On the owning thread the function runs at once and its result is wrapped in a
            // finished task.
            return dispatcherObject.CheckAccess() ? Task.FromResult(function()) : dispatcherObject.Dispatcher.InvokeAsync(function).Task;
        }
    }
}
