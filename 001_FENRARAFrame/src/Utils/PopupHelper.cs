/*
 * Shows transient popups stacked upward from the bottom-right of the working area of the screen
 * holding the main window. Each popup goes into a shared list that sets where the next one
 * appears, and it is removed and closed three seconds later on the UI dispatcher.
 */
using System.Linq;
using System.Windows;
using FENRARA.Common.Utils;
using FENRARA.Frame.UI;

namespace FENRARA.Frame.Utils
{
    public class PopupHelper
    {
        private static System.Collections.Generic.List<PopupGUI> list = new System.Collections.Generic.List<PopupGUI>();
        private static System.Windows.Forms.Screen mainScreen = System.Windows.Forms.Screen.PrimaryScreen;
        /// <summary>
        /// The screen is chosen again only when no popup is showing, so a running stack stays on
        /// one screen even if the main window moves.
        /// </summary>
        private static void ResetMainScreen()
        {
            if (list.Count == 0 && Application.Current.MainWindow != null)
            {
                LogHelper.Info("MainWindow Location Left:" + Application.Current.MainWindow.Left + ", Top:" + Application.Current.MainWindow.Top);
                mainScreen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)Application.Current.MainWindow.Left, (int)Application.Current.MainWindow.Top));
            }
        }

        public static void ShowFlow(PopupGUI gui)
        {
            ResetMainScreen();
            Point p = new Point();

            // The next popup sits directly above the last one added. Example: with a 1920x1040
            // working area at the origin and 300x100 popups, the first goes to (1620, 940) and the
            // second to (1620, 840).
            if (list.Any())
            {
                p.X = list.Last().Left;
                p.Y = list.Last().Top - gui.Height;
            }
            else
            {
                p.X = mainScreen.WorkingArea.Left + mainScreen.WorkingArea.Width - gui.Width;
                p.Y = mainScreen.WorkingArea.Bottom - gui.Height;
            }

            // Past the top edge, the stack starts a new column one popup width to the left, back
            // at the bottom; in the example the eleventh lands at (1320, 940).
            if (p.Y < mainScreen.WorkingArea.Top)
            {
                p.X -= gui.Width;
                p.Y = mainScreen.WorkingArea.Bottom - gui.Height;
            }

            // Past the left edge, placement wraps back to the bottom-right corner.
            if (p.X < mainScreen.WorkingArea.Left)
            {
                p.X = mainScreen.WorkingArea.Left + mainScreen.WorkingArea.Width - gui.Width;
                p.Y = mainScreen.WorkingArea.Bottom - gui.Height;
            }

            // When ShowPosition is "1", the popup is centred instead, but it is still added to the
            // list.
            if (!string.IsNullOrEmpty(LocalEnv.ConfInfo.ShowPosition) && LocalEnv.ConfInfo.ShowPosition.Equals("1"))
            {
                gui.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                gui.Top = p.Y;
                gui.Left = p.X;
            }

            list.Add(gui);
            gui.Show();

            // The three-second wait runs on a pool thread, and removal and close are marshalled
            // back to the UI thread that owns the list and the window.
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                System.Threading.Thread.Sleep(3000);
                Application.Current.Dispatcher.Invoke(delegate
                {
                    list.Remove(gui);
                    gui.Close();
                });
            });
        }

    }
}
