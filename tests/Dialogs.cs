/*
 * Answers the next modal file or folder dialog from a background thread. Answer polls the open
 * modal forms every 100 ms for up to 300 tries and passes each form to a matcher until one returns
 * true. A matcher looks up the controls it needs and, only when it finds them, queues the fill-in
 * and click on the form's own thread with BeginInvoke. The caller starts the answer before opening
 * the dialog, because ShowDialog blocks the calling thread until the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Answers the add-on's next WinForms file or folder dialog as the user would: picks the path
    /// and confirms.
    /// </summary>
    public static class Dialogs
    {
        public static void AnswerFileDialog(string path)
        {
            Answer(form =>
            {
                var controls = All(form).ToList();
                // The file name box: the plain combo box that is not the file type list.
                var name = controls.Where(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("(*.")).Cast<ComboBox>().FirstOrDefault();
                // Mnemonic ampersands are stripped so "&Save" or "&Open" also match, and the first
                // such button in depth-first order is taken.
                var confirm = controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open");
                if (name == null || confirm == null)
                    return false;
                // BeginInvoke is needed because this runs on the polling thread. Returning true
                // right away stops the polling even though the click happens later.
                form.BeginInvoke(new Action(() =>
                {
                    name.Text = path;
                    confirm.PerformClick();
                }));
                return true;
            });
        }

        public static void AnswerFolderDialog(string path)
        {
            Answer(form =>
            {
                // The dialog's form knows its dialog (owner); the folder is chosen on the dialog.
                var owner = form.GetType().GetField("owner", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(form) as FolderBrowserDialog;
                var confirm = All(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "OK");
                if (owner == null || confirm == null)
                    return false;
                // The path is set on the FolderBrowserDialog itself, not on a control, and OK then
                // closes the dialog with that choice.
                form.BeginInvoke(new Action(() =>
                {
                    owner.SelectedPath = path;
                    confirm.PerformClick();
                }));
                return true;
            });
        }

        private static void Answer(Func<Form, bool> answer)
        {
            // The thread is a background thread so that a dialog which never appears cannot keep
            // the test process alive.
            new Thread(() =>
            {
                // 300 tries at 100 ms each give the dialog about 30 seconds to appear. After that
                // the thread ends and nothing is answered.
                for (var i = 0; i < 300; i++)
                {
                    Thread.Sleep(100);
                    // ToList takes a snapshot, so forms that open or close during the check do not
                    // change the sequence being walked. Any stops at the first form the matcher
                    // accepts.
                    if (Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().Any(answer))
                        return;
                }
            }) { IsBackground = true }.Start();
        }

        private static IEnumerable<Control> All(Control control)
        {
            // The walk is depth-first and yields each child before its own children. The root
            // control itself is not yielded.
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var grandChild in All(child))
                    yield return grandChild;
            }
        }
    }
}
