/*
 * Backs one context-menu entry: a localized description, a command and, optionally, a hot-key
 * binding whose current shortcut text is kept in HotKeyShortcut. The enabled state is read live
 * from the command, and the command's CanExecuteChanged is relayed as an IsEnabled change so
 * bindings re-query it. Constructors taking an Action wrap it in a DelegateCommand and chain to
 * the ICommand overloads.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using GlobalAutoCorrect.Windows.InputHandling;
using MVVM;

namespace GlobalAutoCorrect.UI.ViewModels.Navigation
{
    public class ContextMenuItem : ViewModel
    {
        private FormatStringCommand description; 
        private HotKeyNames hotKeyName;
        private bool isEnabled = true;
        private string hotKeyShortcut = string.Empty;
        private IHotKeyBinding hotKeyBinding;

        public ContextMenuItem(FormatStringCommand description, Action menuAction, IHotKeyBinding hotKeyBinding)
            : this(description, new DelegateCommand(_ => menuAction()), hotKeyBinding)
        { }

        public ContextMenuItem(FormatStringCommand description, ICommand menuAction, IHotKeyBinding hotKeyBinding)
        {
            this.description = description;
            MenuAction = menuAction;
            this.hotKeyBinding = hotKeyBinding;
            // Seeds the shortcut text now and refreshes it whenever the binding reports a change;
            // the event sender is treated as the new HotKey.
            SetHotKeyShortcut(hotKeyBinding.HotKey);
            hotKeyBinding.HasChanged += (sender, args) =>
                {
                    SetHotKeyShortcut(sender);
                };
        }

        public ContextMenuItem(FormatStringCommand description, Action menuAction)
            : this(description, new DelegateCommand(_ => menuAction()))
        { }

        /// <summary>
        /// Without a binding HotKeyShortcut stays the empty string.
        /// </summary>
        public ContextMenuItem(FormatStringCommand description, ICommand menuAction)
        {
            this.description = description;
            MenuAction = menuAction;
        }

        /// <summary>
        /// Direct cast: a sender that is not a HotKey throws InvalidCastException.
        /// </summary>
        private void SetHotKeyShortcut(object hotKey)
        {
            HotKeyShortcut = ((HotKey)hotKey).ToString();
        }

        public ContextMenuItem()
        {
        }

        public FormatStringCommand Description
        {
            get => description;
            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }

        public HotKeyNames HotKey
        {
            get => hotKeyName;
            set
            {
                hotKeyName = value;
                OnPropertyChanged("HotKey");
            }
        }

        private ICommand menuAction;

        public ICommand MenuAction
        {
            get => menuAction;
            set
            {
                // Detaching from the old command stops it from raising IsEnabled notifications for
                // this item after replacement; the new value must be non-null, since it is
                // subscribed to at once.
                if (menuAction != null)
                {
                    menuAction.CanExecuteChanged -= UpdateIsEnabled;
                }

                menuAction = value;
                menuAction.CanExecuteChanged += UpdateIsEnabled;
                OnPropertyChanged("MenuAction");
            }
        }

        public string HotKeyShortcut
        {
            get => hotKeyShortcut;
            set
            {
                hotKeyShortcut = value;
                OnPropertyChanged("HotKeyShortcut");
            }
        }

        public bool IsEnabled
        {
            // Reads the command's CanExecute with a null parameter on every get.
            get => MenuAction.CanExecute(null);
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        private void UpdateIsEnabled(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(IsEnabled));
        }
    }
}
