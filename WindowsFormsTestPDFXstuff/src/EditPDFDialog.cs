using System.Windows.Forms;
using WindowsFormsTestPDFXstuff.Resources;

namespace WindowsFormsTestPDFXstuff
{
    public class EditPDFDialog : Form
    {
        public EditPDFDialog()
        {

        }
        /// <summary>
        /// Returning true marks Escape as handled. Close on a modal form yields Cancel as the
        /// form's DialogResult.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {

            if (keyData == Keys.Escape)
            {

                this.Close();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        public static DialogResult Show()
        {
            Form form = new EditPDFDialog()
            {
                ClientSize = new System.Drawing.Size(350,190),
                MinimizeBox = false,
                MaximizeBox = false,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                Text = Translations.InsertText,
                StartPosition = FormStartPosition.CenterScreen,
            };

            Panel text = new Panel()
            {
                Left = 0,
                Top = 0,
                Width = 350,
                Height = 130,
                BackColor = System.Drawing.Color.White,
            };
            Label label = new Label()
            {
                Left = 10,
                Top = 20,
                Text = Translations.PDFDialog,
                Width = 330,
                Height = 90,
            };

            // Sits directly below the 130-high text panel and fills the rest of the 190-high
            // client area. The vertical padding of 19 and 18 leaves 23 pixels for the docked
            // controls.
            Panel buttons = new Panel()
            {
                Left = 10,
                Top = 130,
                Width = 330,
                Height = 60,
                Padding = new Padding(0, 19, 0, 18),
            };

            CheckBox check = new CheckBox()
            {
                Width = 200,
                Dock = DockStyle.Left,
                Text = Translations.Dont_show_again,
            };

            Button ok = new Button()
            {
                Width = 80,
                Dock = DockStyle.Right,
                Text = Translations.Ok,
                DialogResult = DialogResult.OK,
            };

            form.Controls.Add(text);
            text.Controls.Add(label);

            form.Controls.Add(buttons);
            buttons.Controls.Add(check);
            buttons.Controls.Add(ok);

            form.AcceptButton = ok;

            // Blocks until OK, Enter, Escape or the close box ends the dialog.
            form.ShowDialog();

            var result = form.DialogResult;

            form.Dispose();

            // OK with the box ticked returns OK and means stop showing the notice. OK with it
            // unticked returns No and means keep showing it. Cancel passes through unchanged.
            if (result == DialogResult.OK)
            {
                if (!check.Checked)
                    return DialogResult.No;
                return DialogResult.OK;
            }
            return result;
        }
    }
}
