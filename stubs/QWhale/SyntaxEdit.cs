// Stand-in for the code-editor control (QWhale.Editor.SyntaxEdit): a multi-line text box in a
// fixed-width font that keeps tabs and long lines, without syntax colouring.
using System.Drawing;
using System.Windows.Forms;

namespace QWhale.Editor
{
    /// <summary>
    /// The code editor: its Text is the code.
    /// </summary>
    public class SyntaxEdit : TextBox
    {
        public SyntaxEdit()
        {
            Multiline = true;
            AcceptsReturn = true;
            AcceptsTab = true;
            WordWrap = false;
            ScrollBars = ScrollBars.Both;
            Font = new Font(FontFamily.GenericMonospace, 10F);
        }
    }
}
