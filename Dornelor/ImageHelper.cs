/*
 * Encodes an image as PNG into a memory buffer and returns the bytes, whatever format the image
 * came from.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Dornelor
{
    /// <summary>
    /// 图片助手
    /// </summary>
    public static class ImageHelper
    {
        public static byte[] ImageToBytes(Image image)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }
}
