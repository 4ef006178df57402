/*
 * Ties a WPF routed command to a plain delegate, so the command, its CommandBinding and its
 * KeyBindings travel together and can be registered in one go. Executing runs the parameter
 * delegate if one was given, else the parameterless one. The can-execute query goes to CanRun
 * handlers when any are attached, else to a fixed flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace TriviaEngine
{
    /// <summary>
    /// A routed command that runs a method, with its own command binding and key bindings.
    /// </summary>
    public class InvokableCommand : RoutedCommand
    {
        /// <summary>
        /// Set only by the Action&lt;object&gt; constructor; when present it takes priority over
        /// MethodInvoker.
        /// </summary>
        private readonly Action<object> _parameterInvoker;
        private readonly bool _canExecute = true;
        private readonly CommandBinding _cbCommandBinding;
        private readonly List<KeyBinding> _kbKeyBindings = new List<KeyBinding>();

        #region Constructors
        public InvokableCommand()
        {
            // Every constructor chains here, so the binding always routes this command to the two
            // handlers below.
            _cbCommandBinding = new CommandBinding(this, _executed, _canExecuteQuery);
        }

        public InvokableCommand(Action<object> method) : this()
        {
            _parameterInvoker = method;
        }

        public InvokableCommand(Action method) : this()
        {
            MethodInvoker = method;
        }

        /// <summary>
        /// The bool answers CanExecute while no CanRun handler decides.
        /// </summary>
        public InvokableCommand(Action method, bool canExecute) : this(method)
        {
            _canExecute = canExecute;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Can be replaced at any time, yet it is ignored whenever a parameter delegate was given.
        /// </summary>
        public Action MethodInvoker { get; set; }

        public CommandBinding CommandBinding => _cbCommandBinding;

        public List<KeyBinding> KeyBindings => _kbKeyBindings;
        #endregion

        public event CanExecuteRoutedEventHandler CanRun;

        #region Key Bindings
        public void AddKeyBinding(Key key)
        {
            AddKeyBinding(key, ModifierKeys.None, null);
        }

        public void AddKeyBinding(Key key, object parameter)
        {
            AddKeyBinding(key, ModifierKeys.None, parameter);
        }

        public void AddKeyBinding(Key key, ModifierKeys modifiers)
        {
            AddKeyBinding(key, modifiers, null);
        }

        /// <summary>
        /// Key and Modifiers are set as properties, which, unlike a KeyGesture, allows a letter or
        /// digit key without a modifier.
        /// </summary>
        public void AddKeyBinding(Key key, ModifierKeys modifiers, object parameter)
        {
            _kbKeyBindings.Add(new KeyBinding { Command = this, Key = key, Modifiers = modifiers, CommandParameter = parameter });
        }
        #endregion

        private void _executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_parameterInvoker != null) _parameterInvoker(e.Parameter);
            else MethodInvoker?.Invoke();
            // Marking the event handled stops it from bubbling to bindings further out.
            e.Handled = true;
        }

        private void _canExecuteQuery(object sender, CanExecuteRoutedEventArgs e)
        {
            // Once CanRun handlers are attached they alone decide, and the flag is no longer read.
            if (CanRun != null) CanRun(sender, e);
            else e.CanExecute = _canExecute;
            // Handled ends the query here instead of letting outer bindings answer.
            e.Handled = true;
        }
    }
}
