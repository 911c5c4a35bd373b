using System;
using System.Drawing;
using System.Windows.Forms;
using QWhale.Editor;
using SBO.AddonLogic.LRF;

namespace UniversalFunctions.View
{
    /// <summary>
    /// Windows Forms window where the C# code of a configuration is edited, with the references it
    /// is compiled with. OK hands code and references back through SaveData, together with the
    /// unique id of the configuration form, the row and the field they belong to, and closes the
    /// window; Cancel closes it.
    /// </summary>
    public class CSharpEditorForm : System.Windows.Forms.Form
    {
        private readonly string _formUniqueId;
        private readonly int? _rowIndex;
        private readonly string _cSharpField;
        private readonly SyntaxEdit _codeEditor;
        private readonly TextBox _referencesTextBox;

        /// <summary>
        /// Raised by OK with the form's unique id, the code, the references, the row and the field.
        /// </summary>
        public event Action<string, string, string, int?, string> SaveData;

        /// <summary>
        /// An editor for code that belongs to no row or field of its own.
        /// </summary>
        public CSharpEditorForm(string formUniqueId, string code, string references)
            : this(formUniqueId, code, references, null, null)
        {
        }

        /// <summary>
        /// An editor for the code of the field (and row) of the configuration form.
        /// </summary>
        public CSharpEditorForm(string formUniqueId, string code, string references, int? rowIndex, string cSharpField)
        {
            _formUniqueId = formUniqueId;
            _rowIndex = rowIndex;
            _cSharpField = cSharpField;

            Text = LRF.Translation.CSharp;
            Size = new Size(900, 650);
            StartPosition = FormStartPosition.CenterScreen;

            _codeEditor = new SyntaxEdit { Dock = DockStyle.Fill, Text = code };

            var referencesLabel = new Label { Text = "Additional references", AutoSize = true, Location = new Point(8, 12) };
            _referencesTextBox = new TextBox
            {
                Text = references,
                Location = new Point(150, 8),
                Width = 550,
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right
            };
            var okButton = new Button { Text = SboTranslation.Ok, Location = new Point(710, 7), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            var cancelButton = new Button { Text = SboTranslation.Cancel, Location = new Point(795, 7), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            okButton.Click += OkClicked;
            cancelButton.Click += (sender, e) => Close();

            var bottomPanel = new Panel { Dock = DockStyle.Bottom, Height = 40 };

            Controls.Add(_codeEditor);
            Controls.Add(bottomPanel);
            bottomPanel.Controls.AddRange(new System.Windows.Forms.Control[] { referencesLabel, _referencesTextBox, okButton, cancelButton });
            CancelButton = cancelButton;
        }

        private void OkClicked(object sender, EventArgs e)
        {
            if (SaveData != null)
                SaveData(_formUniqueId, _codeEditor.Text, _referencesTextBox.Text, _rowIndex, _cSharpField);
            Close();
        }
    }
}
