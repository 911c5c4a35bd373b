using System;
using System.Drawing;
using System.Windows.Forms;
using QWhale.Editor;
using SBO.AddonLogic.LRF;

namespace UniversalFunctions.Functions.Macro.Scripter.View
{
    /// <summary>
    /// Windows Forms window where a macro is edited, placed over the configuration form. OK hands
    /// the text back through SaveClicked, with the unique id of the form and the item it came from,
    /// and closes the window; Cancel closes it.
    /// </summary>
    public class EditorForm : System.Windows.Forms.Form
    {
        private readonly string _formUniqueId;
        private readonly string _item;
        private readonly SyntaxEdit _editor;

        /// <summary>
        /// Raised by OK of any macro editor with the press's event arguments, the form's unique
        /// id, the text and the item.
        /// </summary>
        public static event Action<EventArgs, string, string, string> SaveClicked;

        /// <summary>
        /// An editor of the text of the item of the form, at the given place and size on the screen.
        /// </summary>
        public EditorForm(string text, string formUniqueId, string item, int left, int top, int width, int height)
        {
            _formUniqueId = formUniqueId;
            _item = item;

            Text = LRF.Translation.Macro;
            StartPosition = FormStartPosition.Manual;
            Bounds = new Rectangle(left, top, width, height);

            _editor = new SyntaxEdit { Dock = DockStyle.Fill, Text = text };

            var okButton = new Button { Text = SboTranslation.Ok, Location = new Point(8, 7) };
            var cancelButton = new Button { Text = SboTranslation.Cancel, Location = new Point(93, 7) };
            okButton.Click += OkClicked;
            cancelButton.Click += (sender, e) => Close();

            var bottomPanel = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            bottomPanel.Controls.AddRange(new System.Windows.Forms.Control[] { okButton, cancelButton });

            Controls.Add(_editor);
            Controls.Add(bottomPanel);
            CancelButton = cancelButton;
        }

        private void OkClicked(object sender, EventArgs e)
        {
            if (SaveClicked != null)
                SaveClicked(e, _formUniqueId, _editor.Text, _item);
            Close();
        }
    }
}
