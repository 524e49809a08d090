/*
 * Converts colour strings into new WPF brushes and base64 text into bitmaps; the ColorType
 * overload maps every value, through its default branch, to one fixed colour.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LearnNote.Commom.Image
{
    /// <summary>
    /// Named colours of the app.
    /// </summary>
    public enum ColorType
    {
        Red
    }

    public static class ColorUtils
    {
        /// <summary>
        /// A brush from "#RRGGBB" or "#AARRGGBB".
        /// </summary>
        public static SolidColorBrush GetColor(string color)
        {
            // ColorConverter also accepts forms such as "#RGB" and named colours, and throws on a
            // string it cannot parse.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
        }

        public static SolidColorBrush GetColor(ColorType type)
        {
            switch (type)
            {
                default:
                    return GetColor("#E24519");
            }
        }
    }

    public static class ImageUtils
    {
        public static BitmapImage LoadImageFromBase64(string base64)
        {
            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad decodes the whole image during EndInit, so the bitmap no longer needs the
            // stream afterwards.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(Convert.FromBase64String(base64));
            image.EndInit();
            return image;
        }
    }
}
