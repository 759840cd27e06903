/*
 * Code-behind for a popup window that hosts caller-supplied elements and moves by manual dragging
 * instead of DragMove. A left press records the pointer position in screen coordinates. Moves then
 * capture the mouse and shift the window by the converted delta, and release ends the drag and
 * frees capture. IsLocationChanged tells callers the user moved it, and closing returns focus to
 * the owner.
 */
using System.Windows;
using System.Windows.Input;
using FENRARA.Frame.Utils;
using System.Windows.Controls;

namespace FENRARA.Frame.UI
{
    /// <summary>
    /// PopupGUI.xaml 的交互逻辑
    /// </summary>
    public partial class PopupGUI
    {
        /// <summary>
        /// 交易流水
        /// </summary>
        public string orderid;
        public bool isA;

        /// <summary>
        /// Set on the first drag movement and never cleared here, so it stays true once the window
        /// has been moved.
        /// </summary>
        public bool IsLocationChanged = false;
        private bool isDrag = false;
        /// <summary>
        /// Last pointer position in screen pixels; each move is measured from it.
        /// </summary>
        private Point anchorPoint;
        /// <summary>
        /// Limits CaptureMouse to one call per drag.
        /// </summary>
        private bool iscaptured;

        public PopupGUI()
        {
            this.InitializeComponent();
            this.Closed += this.TransactionFlowGUI_Closed;
        }

        public void AddUI(UIElement ui)
        {
            // Elements are appended, so repeated calls stack several children in gMain.
            gMain.Children.Add(ui);
        }

        private void TransactionFlowGUI_Closed(object sender, System.EventArgs e)
        {
            if (this.Owner != null)
            {
                this.Owner.Focus();
            }
        }

        private void TransactionFlowGUI_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The base handler is not called; the press only records the anchor and starts a drag.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            anchorPoint = this.PointToScreen(e.GetPosition(this));
            isDrag = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (isDrag)
            {
                if (!iscaptured)
                {
                    // Capture keeps mouse moves arriving even when a fast drag leaves the window.
                    this.CaptureMouse();
                    iscaptured = true;
                }

                Point curPoint = this.PointToScreen(e.GetPosition(this));
                // The window moves by the pointer delta converted to device-independent units,
                // e.g. at 100 percent scaling anchor (100,100) and pointer (105,98) give Left +5
                // and Top -2. The anchor is then reset, so the next move adds only new movement.
                Vector delta = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice.Transform(curPoint - anchorPoint);
                this.Left += delta.X;
                this.Top += delta.Y;
                anchorPoint = curPoint;
                this.IsLocationChanged = true;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (isDrag)
            {
                // Capture is released only when a drag was active, and both flags are reset for
                // the next press.
                isDrag = false;
                iscaptured = false;
                this.ReleaseMouseCapture();
            }
        }
    }
}
