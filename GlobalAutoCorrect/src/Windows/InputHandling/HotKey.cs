using System;

namespace GlobalAutoCorrect.Windows.InputHandling
{
    public enum HotKeyNames
    {
        None
    }

    [Flags]
    public enum HotKeyModifiers
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Shift = 4,
        Windows = 8
    }

    /// <summary>
    /// The keys a hot key can be bound to, valued as their Windows virtual key codes.
    /// </summary>
    public enum HotKeyKeys
    {
        None = 0,
        A = 0x41, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>
    /// A key with its modifiers.
    /// </summary>
    public class HotKey
    {
        public HotKey(HotKeyModifiers modifiers, HotKeyKeys key)
        {
            Modifiers = modifiers;
            Key = key;
        }

        public HotKeyModifiers Modifiers { get; }

        public HotKeyKeys Key { get; }

        public override string ToString()
        {
            return Modifiers == HotKeyModifiers.None ? Key.ToString() : Modifiers.ToString().Replace(", ", "+") + "+" + Key;
        }
    }

    public interface IHotKeyBinding
    {
        HotKey HotKey { get; }

        /// <summary>
        /// Raised with the new <see cref="HotKey"/> as its sender.
        /// </summary>
        event EventHandler HasChanged;
    }

    /// <summary>
    /// Runs an action when disposed.
    /// </summary>
    public class DisposeActionAdapter : IDisposable
    {
        private readonly Action action;

        public DisposeActionAdapter(Action action)
        {
            this.action = action;
        }

        public void Dispose()
        {
            action();
        }
    }
}
