using WindowsFormsTestPDFXstuff.Resources;
using System.Windows.Forms;

namespace WindowsFormsTestPDFXstuff
{
    public class EditMultilineFormFieldDialog : Form
    {
        public EditMultilineFormFieldDialog()
        {

        }
        /// <summary>
        /// Returning true marks Escape as handled so no other control gets it. Closing a modal form
        /// this way leaves its DialogResult as Cancel, which Show passes back unchanged.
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
            Form form = new EditMultilineFormFieldDialog()
            {
                ClientSize = new System.Drawing.Size(350, 190),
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
                Text = Translations.Multiline_dialog_multiline_textfield,
                Width = 330,
                Height = 90,
            };

            // Starts at 130, where the white text panel ends. Its height of 60 fills the client
            // area to 190. The padding of 19 and 18 leaves 23 pixels of height for the docked
            // check box and button.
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

            // Enter acts like clicking OK, so the result is OK as well.
            form.AcceptButton = ok;

            form.ShowDialog();

            // Read before Dispose so the result is taken from the form while it is still alive.
            var result = form.DialogResult;

            form.Dispose();

            // For OK, the caller gets OK when "don't show again" is ticked and No when it is not.
            // Any other result, such as Cancel from Escape or the close box, is returned as is.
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
