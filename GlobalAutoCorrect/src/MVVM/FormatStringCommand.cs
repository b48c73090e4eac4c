using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;

namespace MVVM
{
    /// <summary>
    /// A text of the loaded string resources, named by its key and formatted with its arguments.
    /// A key with no resource is its own text.
    /// </summary>
    public class FormatStringCommand
    {
        private readonly string key;
        private readonly object[] args;

        public FormatStringCommand(string key, params object[] args)
        {
            this.key = key;
            this.args = args ?? new object[0];
        }

        public override string ToString()
        {
            var format = FindResourceText(key) ?? key;
            return args.Length == 0 ? format : string.Format(CultureInfo.CurrentCulture, format, args);
        }

        private static string FindResourceText(string key)
        {
            try
            {
                return FindApplicationResourceText(key);
            }
            catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
            {
                // No WPF where the services run on their own (tests under Mono): the key is the text.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string FindApplicationResourceText(string key)
        {
            return Application.Current?.TryFindResource(key) as string;
        }
    }
}
