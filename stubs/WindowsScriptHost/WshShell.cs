// Stand-in for the COM interop assembly of the Windows Script Host (IWshRuntimeLibrary): the shell and its
// shortcut, which hand on to the Windows "WScript.Shell" COM object when the shortcut is saved.
using System;
using System.Reflection;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }

        string Description { get; set; }

        string WorkingDirectory { get; set; }

        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }

        private class WshShortcut : IWshShortcut
        {
            private readonly string pathLink;

            public WshShortcut(string pathLink)
            {
                this.pathLink = pathLink;
            }

            public string TargetPath { get; set; }

            public string Description { get; set; }

            public string WorkingDirectory { get; set; }

            public void Save()
            {
                var shellType = Type.GetTypeFromProgID("WScript.Shell", true);
                var shell = Activator.CreateInstance(shellType);
                var shortcut = shellType.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { this.pathLink });
                var shortcutType = shortcut.GetType();
                shortcutType.InvokeMember("TargetPath", BindingFlags.SetProperty, null, shortcut, new object[] { this.TargetPath });
                shortcutType.InvokeMember("Description", BindingFlags.SetProperty, null, shortcut, new object[] { this.Description });
                shortcutType.InvokeMember("WorkingDirectory", BindingFlags.SetProperty, null, shortcut, new object[] { this.WorkingDirectory });
                shortcutType.InvokeMember("Save", BindingFlags.InvokeMethod, null, shortcut, null);
            }
        }
    }
}
