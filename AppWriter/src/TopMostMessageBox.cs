using System.Windows.Forms;

namespace AppWriter
{
    public static class TopMostMessageBox
    {
        /// <summary>
        /// The box is owned by a topmost form that is never shown, so it opens above every window.
        /// </summary>
        public static void Show(string text, string caption)
        {
            using (var owner = new Form { TopMost = true })
            {
                MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
    }
}
