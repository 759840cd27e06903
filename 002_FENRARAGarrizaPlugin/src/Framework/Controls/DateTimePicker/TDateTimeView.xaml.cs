/*
 * Seeds a calendar and a time text box from the given string. On OK it joins the picked date with
 * the typed time into one formatted string for DateTimeOK.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.Garriza.Plugin.Framework.Controls.DateTimePicker
{
    /// <summary>
    /// The drop-down of DateTimePicker: a date and a time, given back as "yyyy-MM-dd HH:mm:ss"
    /// through DateTimeOK.
    /// </summary>
    public partial class TDateTimeView : UserControl
    {
        public event Action<string> DateTimeOK;

        public TDateTimeView(string txt)
        {
            InitializeComponent();
            DateTime dt;
            // Unparsable or empty text falls back to the current time, so the picker never opens
            // blank.
            if (!DateTime.TryParse(txt, out dt))
            {
                dt = DateTime.Now;
            }
            uiCalendar.SelectedDate = dt.Date;
            uiCalendar.DisplayDate = dt.Date;
            uiTime.Text = dt.ToString("HH:mm:ss");
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // With no date selected, today is used.
            DateTime date = uiCalendar.SelectedDate ?? DateTime.Today;
            TimeSpan time;
            // An unparsable time such as "abc" becomes midnight, giving "yyyy-MM-dd 00:00:00".
            if (!TimeSpan.TryParse(uiTime.Text, out time))
            {
                time = TimeSpan.Zero;
            }
            DateTimeOK?.Invoke(date.Add(time).ToString("yyyy-MM-dd HH:mm:ss"));
        }
    }
}
