using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SBO.UI.HostedForm.View
{
    public class FreePlacementHosterForm : AbstractHosterForm
    {
        readonly int _top;
        readonly int _left;
        readonly int _bottom;
        readonly int _right;
        readonly int _width;
        readonly int _height;
        readonly Point _widthFromSideAndHeightFromBottom;
        /// <summary>
        /// True only for the top/left/bottom/right constructor. It selects margin-based sizing in
        /// both InitializeForm and DoResized.
        /// </summary>
        readonly bool _useBottomAndRight;

        /// <summary>
        /// All offsets are zero here, so DoResized later sizes the control to the full client area
        /// of the parent.
        /// </summary>
        public FreePlacementHosterForm()
        {
            _top = 0;
            _left = 0;
            _width = 0;
            _height = 0;
        }

        [Obsolete("Constructor deprecated due to confusing parameters. Use other constructors instead.")]
        public FreePlacementHosterForm(int top, int left, int width, int height, Point widthFromSideAndHeightFromBottom)
        {
            _top = top;
            _left = left;
            _width = width;
            _height = height;
            _widthFromSideAndHeightFromBottom = widthFromSideAndHeightFromBottom;
            _useBottomAndRight = false;
        }

        /// <summary>
        /// Positions the user controlls from the specified distances. Top and left are from top left of the parent b1 form,
        /// while bottom and right is from bottom right of parent b1 form.
        /// </summary>
        public FreePlacementHosterForm(int top, int left, int bottom, int right)
        {
            _top = top;
            _left = left;
            _bottom = bottom;
            _right = right;
            _useBottomAndRight = true;
        }

        public override void InitializeForm()
        {
            CallInitializeComponents();

            Location = new Point(_left, _top);

            // The size is applied before FormLoaded and again after it, so any size change made
            // during loading is replaced by the computed size.
            if (_useBottomAndRight)
            {
                Width = GetUsercontrolWidth();
                Height = GetUsercontrolHeight();
                FormLoaded();
                Width = GetUsercontrolWidth();
                Height = GetUsercontrolHeight();
            }
            else
            {
                Width = _width;
                Height = _height;
                FormLoaded();
                Width = _width;
                Height = _height;
            }
        }

        private int GetUsercontrolHeight()
        {
            // Example: a client height of 600 with top 20 and bottom 30 gives 550. The result
            // turns negative if the margins exceed the client area.
            return ParentB1Form.ClientHeight - _top - _bottom;
        }

        private int GetUsercontrolWidth()
        {
            return ParentB1Form.ClientWidth - _left - _right;
        }

        /// <summary>
        /// Resize notifications can arrive off the UI thread. BeginInvoke queues the work, so this
        /// may return before the new size is applied.
        /// </summary>
        public override void Resized()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(DoResized));
            }
            else
            {
                DoResized();
            }
        }

        private void DoResized()
        {
            if (_useBottomAndRight)
            {
                Size = new Size(GetUsercontrolWidth(), GetUsercontrolHeight());
            }
            else
            {
                // In this mode X and Y are subtracted directly from the client size. Example:
                // client 800x600 with (10,40) gives 790x560, and top and left are ignored.
                Size = new Size(ParentB1Form.ClientWidth - _widthFromSideAndHeightFromBottom.X,
                    ParentB1Form.ClientHeight - _widthFromSideAndHeightFromBottom.Y);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl-Enter presses the default button of the parent form
            if (keyData == (Keys.Control | Keys.Enter))
            {
                // Clicking the button might take some time, so we want to do this asynchronously.
                // Furthermore we can't do this reliably on the main SAP thread, since this seems to interfere with the handling of the notification
                ThreadPool.QueueUserWorkItem(asyncOwner =>
                    {
                        try
                        {
                            var addButtonUid = ParentB1Form.DefButton;

                            // A form without a default button is left untouched.
                            if (!string.IsNullOrEmpty(addButtonUid))
                            {
                                // This will in turn produce a event and dispatch it to registered event handler.
                                ParentB1Form.Buttons[addButtonUid].Click();
                            }
                        }
                        catch (Exception)
                        {
                            // Silently swallow exception. If the button is not found it is not that important.
                        }
                    });
                // Returning true keeps Ctrl+Enter from reaching the focused control as well.
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
