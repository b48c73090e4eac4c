using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace GlobalAutoCorrect.UI.Utils
{
    public static class Icon
    {
        /// <summary>
        /// The Windows UAC shield.
        /// </summary>
        public static BitmapSource UacShield()
        {
            return Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Shield.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
