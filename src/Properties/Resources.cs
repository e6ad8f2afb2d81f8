/*
 * Toolbar images built as new blank 20 by 20 bitmaps; each property read creates a fresh Bitmap,
 * so every caller gets a distinct object.
 */
using System.Drawing;

namespace ICCardMatch.Properties {
    /// <summary>
    /// frmStudentList 工具栏的图片。原图缺失，每张都是空白的占位图。
    /// </summary>
    internal static class Resources {
        internal static Bitmap card { get { return Blank(); } }
        internal static Bitmap batcard { get { return Blank(); } }
        internal static Bitmap disconnection_net { get { return Blank(); } }
        internal static Bitmap ic { get { return Blank(); } }
        internal static Bitmap find { get { return Blank(); } }

        private static Bitmap Blank() {
            return new Bitmap(20, 20);
        }
    }
}
