using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Tools
{
    /// <summary>
    /// Win32 imports plus small WPF helpers for images, tree views and file encodings.
    /// </summary>
    public class ContorlsEvent
    {
        /// <param name="hWnd">Window Handle</param>
        /// <param name="Msg">Allows the Operating System to send messages</param>
        /// <param name="wParam">IntPtr.Zero</param>
        /// <param name="lParam">IntPtr.Zero</param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        //If the function fails, the return value is zero.
        //lParam
        //If the Msg parameter is WM_ACTIVATE and the low-order word of wParam is WA_CLICKACTIVE, 
        //the high-order word specifies whether the window is minimized; if minimized, TRUE; otherwise, FALSE.
        //wParam
        //If an application processes this message, it should return zero.

        /// <summary>
        /// Note Clicking the window's Title bar always returns zero.
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        //If the function fails, the return value is zero. To get extended error information, call GetLastError. Otherwise, it returns nonzero.


        public const Int32 WM_NCLBUTTONDOWN = 0xA1;

        /// <summary>
        /// Sending WM_NCLBUTTONDOWN with HT_CAPTION tells Windows the left button went down on the
        /// title bar, which starts a window move. ReleaseCapture is called first so the mouse is
        /// not held by the current control.
        /// </summary>
        public const int HT_CAPTION = 0x2;


        public static void TEXTBOX_ENTERED(TextBox tb, string text)
        {
        }

        public static void TEXTBOX_LEAVED(TextBox tb, string text)
        {
        }

        /// <summary>
        /// 이미지를 JPEG 바이트 배열로 변환
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static byte[] ConvertBitmapSourceToByteArray(BitmapSource image)
        {
            byte[] data;
            // JPEG is lossy and has no alpha channel, so transparency is lost. The encoder's
            // default quality level is 75.
            BitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                data = ms.ToArray();
            }
            return data;
        }



        /// <summary>
        /// Collapse Treeview Items
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="Item"></param>
        public static void CollapseTreeviewItems(TreeView tv, TreeViewItem Item)
        {
            // Only items whose containers have been generated can be reached. ContainerFromItem
            // returns null for the rest, and they are skipped.
            Item.IsExpanded = false;
            foreach (var i in Item.Items)
            {
                TreeViewItem o = (TreeViewItem)Item.ItemContainerGenerator.ContainerFromItem(i);
                if (o != null)
                {
                    o.IsExpanded = false;
                    if (o.HasItems)
                    {
                        CollapseTreeviewItems(tv, o);
                    }
                }
            }

        }

        /// <summary>
        /// 정상 작동.
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        public static System.Text.Encoding GetCurrentEncoding(string FilePath)
        {

            // Detects UTF-8, UTF-16 and UTF-32 only by byte order mark. A file without one reports
            // UTF-8 whatever its real encoding.
            using (StreamReader sr = new StreamReader(FilePath))
            {
                // The byte order mark is only read with the first character.
                sr.Peek();
                // CurrentEncoding is updated only after the first read, which is why Peek comes
                // first.
                return sr.CurrentEncoding;
            }

        }
    }
}
