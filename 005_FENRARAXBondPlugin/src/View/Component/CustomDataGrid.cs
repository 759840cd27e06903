/*
 * Replaces the grid's copy command with custom clipboard output for order rows. Each copy method
 * walks the rows to copy, maps code columns to display text through ComboSourceUtil, and turns the
 * Info3 column into a bracketed summary with GetBondOrderInfo. It builds two strings in step: HTML
 * paragraphs with a colored side and tab entities, and tab-separated plain text. Both go to
 * ClipboardHelper.CopyToClipboard, and then a VenuesExecutionCopyWindow lists the copied rows. The
 * methods also write SideBrush and BondInfo back into the rows, so those columns must exist in the
 * table. The static mainScreen is shared by all instances and is only refreshed by
 * ResetMainScreen.
 */
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using System;
using System.Data;
using System.Text;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.View.Component
{
    public class CustomDataGrid : System.Windows.Controls.DataGrid
    {
        /// <summary>
        /// Shared by every grid. It starts as the primary screen and is replaced by ResetMainScreen
        /// only when CopyOneData is asked to reposition its window.
        /// </summary>
        static System.Windows.Forms.Screen mainScreen = System.Windows.Forms.Screen.PrimaryScreen;

        /// <summary>
        /// Only a grid named dg_VenuesExecution gets the single-row copy; other grids fall through
        /// to the default copy. If Source is not a DataGrid, the cast yields null and reading Name
        /// throws, which the catch logs, so nothing is copied.
        /// </summary>
        protected override void OnExecutedCopy(ExecutedRoutedEventArgs args)
        {
            try
            {
                if (args != null)
                {
                    System.Windows.Controls.DataGrid currentSender = args.Source as System.Windows.Controls.DataGrid;

                    if (currentSender.Name == "dg_VenuesExecution")
                    {
                        //单选复制
                        CopyOneData(currentSender);

                        // Returning here skips base.OnExecutedCopy, so the default copy of the
                        // selected cells never overwrites what CopyOneData put on the clipboard.
                        return;
                    }

                    base.OnExecutedCopy(args);
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is logged and swallowed, including a null CurrentItem in
                // CopyOneData, where indexing the row throws. The copy command therefore never
                // throws out to the UI.
                LogHelper.Error("OnExecutedCopy", ex);
            }
        }

        /// <summary>
        /// Copies every row of the view whose Status is one of the four active values, regardless
        /// of selection. It works on a ToTable copy, so the SideBrush and BondInfo writes land in
        /// that copy and not in the caller's table.
        /// </summary>
        public void CopyDataByStatus(System.Data.DataView dataView)
        {
            DataTable dt = dataView.ToTable();
            StringBuilder clipborText = new StringBuilder();
            StringBuilder clipborText_out = new StringBuilder();

            
            DataView dataView_Active = new DataView(dt);
            // This filter must list the same four values as the check in the loop, so that the
            // window shows exactly the rows put on the clipboard. The view follows dt, so it also
            // sees the brushes written later in the loop.
            dataView_Active.RowFilter = "Status = '处理中' or Status = '撤销中' or Status = '待处理' or  Status = '部分成交'";

            foreach (DataRow row in dt.Rows)
            {
                //添加选择的状态为‘待处理’,‘处理中’,‘撤销中’,‘部分成交’
                string status = CommonUtils.ConvertToString(row["Status"]);
                if (!string.IsNullOrEmpty(status))
                {
                    if (status == "处理中" || status == "撤销中" || status == "待处理" || status == "部分成交")
                    {
                        string venues = CommonUtils.ConvertToString(row["Venues"]);
                        venues = ComboSourceUtil.Instance.FindEnum(venues, "venues");
                        string side = CommonUtils.ConvertToString(row["Side"]);
                        var no = CommonUtils.ConvertToString(row["No"]);
                        // Side code "2" gets the first color, and any other value, including
                        // empty, gets the second. The same hex string colors the HTML span and the
                        // row's brush.
                        var SideBrush = side == "2" ? "#58B3FF" : "#FB943C";
                        row["SideBrush"] = new System.Windows.Media.SolidColorBrush(
                            (System.Windows.Media.Color)ColorConverter.ConvertFromString(SideBrush));

                        side = ComboSourceUtil.Instance.FindEnum(side, "side");
                        string SecurityID = CommonUtils.ConvertToString(row["SecurityID"]);
                        string FirmFlag = CommonUtils.ConvertToString(row["FirmFlag"]);
                        FirmFlag = ComboSourceUtil.Instance.FindEnum(FirmFlag, "firmflag");

                        string px = CommonUtils.ConvertToString(row["Px"]);
                        decimal intPx = 0;
                        decimal.TryParse(px, out intPx);
                        // A Px that fails to parse becomes 0 and prints as 0.0000%. A value of
                        // 99.5 gives 99.5000%, and larger values get group separators from the
                        // current culture.
                        string Px = $"{intPx.ToString("N4")}%";
                        string Qty = CommonUtils.ConvertToString(row["Qty"]);
                        string settlType = CommonUtils.ConvertToString(row["SettlType"]);

                        string info3 = CommonUtils.ConvertToString(row["Info3"]);
                        info3 = GetBondOrderInfo(info3);
                        row["BondInfo"] = info3;
                        settlType = ComboSourceUtil.Instance.FindEnum(settlType, "settletype");
                        // The separator goes only between entries, so a single row has no leading
                        // break.
                        if (clipborText.Length > 0)
                        {
                            clipborText.Append("</br>");

                        }
                        if (string.IsNullOrEmpty(info3))//无其他信息
                        {
                            // The HTML keeps the same column order as the plain text, with &#9;
                            // standing in for the tab. The info column is added only when
                            // GetBondOrderInfo returned text.
                            clipborText.Append($@"<p><span style=""color: {SideBrush}"">{side}</span>&#9;{SecurityID}&#9;{Px}&#9;{Qty}&#9;{settlType}</p>");
                        }
                        else
                        {
                            clipborText.Append($@"<p><span style=""color: {SideBrush}"">{side}</span>&#9;{SecurityID}&#9;{Px}&#9;{Qty}&#9;{settlType}&#9;{info3}</p>");
                        }

                        if (clipborText_out.Length > 0)
                        {
                            clipborText_out.Append("\n\r");

                        }
                        if (string.IsNullOrEmpty(info3))//无其他信息
                        {
                            clipborText_out.Append($@"{side}" + '\t' + $@"{SecurityID}" + '\t' + $@"{Px}" + '\t' + $@"{Qty}" + '\t' + $@"{settlType}");
                        }
                        else
                        {
                            clipborText_out.Append($@"{side}" + '\t' + $@"{SecurityID}" + '\t' + $@"{Px}" + '\t' + $@"{Qty}" + '\t' + $@"{settlType}" + '\t' + $@"{info3}");
                        }
                    }
                }
            }

            string clipbor = clipborText.ToString();
            string clipbor_out = clipborText_out.ToString();

            // When no row qualifies, both strings are empty and neither the clipboard nor the
            // window is touched.
            if (!string.IsNullOrEmpty(clipbor) && !string.IsNullOrEmpty(clipbor_out))
            {
                ClipboardHelper.CopyToClipboard(clipborText.ToString(), clipborText_out.ToString());

                var copyTips = new VenuesExecutionCopyWindow() { copyList = { ItemsSource = dataView_Active } };
                copyTips.Show();
            }
        }

        /// <summary>
        /// Copies only the selected rows that have an active status and skips the rest. Unlike the
        /// other two methods, Px is not reformatted: the raw text gets a % appended, so 99.5 stays
        /// 99.5%.
        /// </summary>
        public void CopyData(System.Windows.Controls.DataGrid dg)
        {
            StringBuilder clipborText = new StringBuilder();
            StringBuilder clipborText_out = new StringBuilder();

            var row = dg.CurrentItem as DataRowView;
            StringBuilder dataVW = new StringBuilder();


            foreach (DataRowView item in dg.SelectedItems)
            {
                //添加选择的状态为‘待处理’,‘处理中’,‘撤销中’,‘部分成交’
                string status = CommonUtils.ConvertToString(item["Status"]);
                if (!string.IsNullOrEmpty(status))
                {
                    if (status == "处理中" || status == "撤销中" || status == "待处理" || status == "部分成交")
                    {
                        if (dataVW.Length > 0)
                        {
                            dataVW.Append(" or ");
                        }
                        // Collects an Id filter for the copied rows. For example, Ids 5 and 9 give
                        // Id = '5' or Id = '9'.
                        dataVW.Append(string.Format("{0} = '{1}'", "Id", item["Id"]));

                        string side = CommonUtils.ConvertToString(item["Side"]);//买卖方向
                        var SideBrush = side == "2" ? "#58B3FF" : "#FB943C";     //买卖方向颜色字段
                        side = ComboSourceUtil.Instance.FindEnum(side, "side");
                        // These writes go into the grid's own rows before the ToTable below, so
                        // the snapshot shown in the window carries them.
                        item["SideBrush"] = new System.Windows.Media.SolidColorBrush(
                            (System.Windows.Media.Color)ColorConverter.ConvertFromString(SideBrush));
                        string SecurityID = CommonUtils.ConvertToString(item["SecurityID"]);//交易券种
                        string FirmFlag = CommonUtils.ConvertToString(item["FirmFlag"]);
                        FirmFlag = ComboSourceUtil.Instance.FindEnum(FirmFlag, "firmflag");

                        string Px = CommonUtils.ConvertToString(item["Px"]) + "%";//价格
                        string Qty = CommonUtils.ConvertToString(item["Qty"]);//总量
                        string settlType = CommonUtils.ConvertToString(item["SettlType"]);

                        string info3 = CommonUtils.ConvertToString(item["Info3"]);
                        info3 = GetBondOrderInfo(info3);
                        item["BondInfo"] = info3;
                        settlType = ComboSourceUtil.Instance.FindEnum(settlType, "settletype");
                        if (clipborText.Length > 0)
                        {
                            clipborText.Append("</br>");

                        }
                        if (string.IsNullOrEmpty(info3))//无其他信息
                        {
                            clipborText.Append($@"<p><span style=""color: {SideBrush}"">{side}</span>&#9;{SecurityID}&#9;{Px}&#9;{Qty}&#9;{settlType}</p>");
                        }
                        else
                        {
                            clipborText.Append($@"<p><span style=""color: {SideBrush}"">{side}</span>&#9;{SecurityID}&#9;{Px}&#9;{Qty}&#9;{settlType}&#9;{info3}</p>");
                        }

                        if (clipborText_out.Length > 0)
                        {
                            clipborText_out.Append("\n\r");

                        }
                        if (string.IsNullOrEmpty(info3))//无其他信息
                        {
                            clipborText_out.Append($@"{side}" + '\t' + $@"{SecurityID}" + '\t' + $@"{Px}" + '\t' + $@"{Qty}" + '\t' + $@"{settlType}");
                        }
                        else
                        {
                            clipborText_out.Append($@"{side}" + '\t' + $@"{SecurityID}" + '\t' + $@"{Px}" + '\t' + $@"{Qty}" + '\t' + $@"{settlType}" + '\t' + $@"{info3}");
                        }
                    }
                }
            }

            string clipbor = clipborText.ToString();
            string clipbor_out = clipborText_out.ToString();

            if (!string.IsNullOrEmpty(clipbor) && !string.IsNullOrEmpty(clipbor_out))
            {
                // ToTable snapshots the grid's current data, and the window gets its own view, so
                // filtering it leaves the grid untouched. The cast expects ItemsSource to be a
                // DataView.
                DataView dataViewForCopy = new DataView((dg.ItemsSource as DataView).ToTable());

                StringBuilder rowFilter = new StringBuilder();
                if (dataVW.Length > 0)
                {
                    // For the example above, the full filter becomes (Id = '5' or Id = '9') and
                    // (the four status values). Whenever this block runs, dataVW is non-empty,
                    // because an Id is added each time a row's text is appended.
                    rowFilter.Append(string.Format("({0})", dataVW));
                }

                rowFilter.Append(" and ");
                rowFilter.Append(@"(Status = '处理中' or Status = '撤销中' or Status = '待处理' or  Status = '部分成交')");
                dataViewForCopy.RowFilter = rowFilter.ToString();

                ClipboardHelper.CopyToClipboard(clipborText.ToString(), clipborText_out.ToString());

                var copyTips = new VenuesExecutionCopyWindow() { copyList = { ItemsSource = dataViewForCopy } };
                copyTips.Show();
            }
        }

        /// <summary>
        /// Deserializes Info3 into a TBondOrder and joins up to four parts in a fixed order: * or
        /// ** for BargainFlag 1 or 2, then ClearSpeed, then Text, then 打包 for OcoFlag 2 or OCO for
        /// 1. Each part ends with a comma; the last comma is cut and the rest is wrapped in
        /// parentheses. For example, BargainFlag 1, Text abc and OcoFlag 1 give *,abc,OCO, and then
        /// (*,abc,OCO). Empty input or no parts give an empty string.
        /// </summary>
        private string GetBondOrderInfo(string info3)
        {
            var sb = new StringBuilder();

            //`条线（*/**）`、`清算速度`、`文本`、`OCO（OCO/打包）`
            var res = string.Empty;
            string format = "{0},";

            if (!string.IsNullOrEmpty(info3))
            {
                try
                {
                    var order = Ats.Foundation.Message.MsgHelper.Deserialize<TBondOrder>(info3);

                    if (!string.IsNullOrEmpty(order.BargainFlag))
                    {
                        sb.Append(order.BargainFlag.Equals("1")
                            ? "*,"
                            : order.BargainFlag.Equals("2")
                                ? "**,"
                                : string.Empty);
                    }

                    if (!string.IsNullOrEmpty(order.ClearSpeed))
                    {
                        sb.Append(string.Format(format, $"{order.ClearSpeed}"));
                    }

                    if (!string.IsNullOrEmpty(order.Text))
                    {
                        sb.Append(string.Format(format, $"{order.Text}"));
                    }

                    if (!string.IsNullOrEmpty(order.OcoFlag))
                    {
                        sb.Append(string.Format(format, $"{(order.OcoFlag.Equals("2") ? "打包" : order.OcoFlag.Equals("1") ? "OCO" : string.Empty)}"));
                    }
                    res = sb.ToString();
                    if (res.Length > 0)
                    {
                        res = res.Substring(0, res.Length - 1);
                    }
                    res = res.Length > 0 ? "(" + res + ")" : string.Empty;
                }
                catch (System.Exception ex)
                {
                    // A failed deserialize is logged, and the method returns res, which is still
                    // empty because it is only assigned after every part is built.
                    LogHelper.Error(ex);
                }
            }
            return res;
        }

        /// <summary>
        /// Copies the grid's CurrentItem alone, whatever its status. Status is first mapped through
        /// CommonMapUtil with the venuestatus key, and mapped values 6 and 7 add a leading Refer
        /// column to the plain text and switch the window to its Refer layout. The HTML never
        /// includes the Info3 summary; only the plain text does. When reSetPosition is set, the
        /// window is moved to the main window's screen.
        /// </summary>
        public void CopyOneData(System.Windows.Controls.DataGrid dg, bool reSetPosition = false)
        {
            StringBuilder clipborText = new StringBuilder();
            StringBuilder clipborText_out = new StringBuilder();

            var row = dg.CurrentItem as DataRowView;

            var status = FENRARA.Common.Utils.CommonMapUtil.FindEnum(CommonUtils.ConvertToString(row["Status"]), "venuestatus");

            string venues = CommonUtils.ConvertToString(row["Venues"]);
            venues = ComboSourceUtil.Instance.FindEnum(venues, "venues");

            var no = CommonUtils.ConvertToString(row["No"]);//单号
            string side = CommonUtils.ConvertToString(row["Side"]);//买卖方向
            var SideBrush = side == "2" ? "#58B3FF" : "#FB943C";     //买卖方向颜色字段
            side = ComboSourceUtil.Instance.FindEnum(side, "side");
            row["SideBrush"] = new System.Windows.Media.SolidColorBrush(
                (System.Windows.Media.Color)ColorConverter.ConvertFromString(SideBrush));
            string SecurityID = CommonUtils.ConvertToString(row["SecurityID"]);//交易券种
            string FirmFlag = CommonUtils.ConvertToString(row["FirmFlag"]);
            FirmFlag = ComboSourceUtil.Instance.FindEnum(FirmFlag, "firmflag");

            string px = CommonUtils.ConvertToString(row["Px"]);//价格
            decimal pxDecimal;
            // Unlike CopyDataByStatus, an unparseable Px is kept as raw text with no % sign rather
            // than becoming 0.
            if (decimal.TryParse(px, out pxDecimal))
                px = string.Format("{0:N4}%", pxDecimal);


            string Qty = CommonUtils.ConvertToString(row["Qty"]);//总量
            string settlType = CommonUtils.ConvertToString(row["SettlType"]);

            string info3 = CommonUtils.ConvertToString(row["Info3"]);
            info3 = GetBondOrderInfo(info3);
            row["BondInfo"] = info3;
            settlType = ComboSourceUtil.Instance.FindEnum(settlType, "settletype");
            if (clipborText.Length > 0)
            {
                clipborText.Append("</br>");
            }

            clipborText.Append($@"<p><span style=""color: {SideBrush}"">{side}</span>&#9;{SecurityID}&#9;{px}&#9;{Qty}&#9;{settlType}</p>");

            if (clipborText_out.Length > 0)
            {
                clipborText_out.Append("\n\r");
            }

            var copyWindow = new VenuesExecutionCopyWindow();

            if (status == "6" || status == "7")  //所选数据状态为撤销中、已撤单，数据前面追加标志字符“Refer”
            {
                if (string.IsNullOrEmpty(info3))//无其他信息
                {
                    clipborText_out.Append($@"Refer" + '\t' + $@"{side}" + '\t' + $@"{SecurityID}" + '\t' + $@"{px}" + '\t' + $@"{Qty}" + '\t' + $@"{settlType}");
                }
                else
                {
                    clipborText_out.Append($@"Refer" + '\t' + $@"{side}" + '\t' + $@"{SecurityID}" + '\t' + $@"{px}" + '\t' + $@"{Qty}" + '\t' + $@"{settlType}" + '\t' + $@"{info3}");
                }
                copyWindow.tbTitle.Text = "撤销已复制";
                copyWindow.tbRefer.Visibility = System.Windows.Visibility.Visible;
                // The title, the Refer label and the list margin change only in this branch;
                // otherwise the window keeps its default layout.
                copyWindow.copyList.Margin = new System.Windows.Thickness(-15, 16, 20, 16);
            }
            else
            {
                if (string.IsNullOrEmpty(info3))//无其他信息
                {
                    clipborText_out.Append($@"{side}" + '\t' + $@"{SecurityID}" + '\t' + $@"{px}" + '\t' + $@"{Qty}" + '\t' + $@"{settlType}");
                }
                else
                {
                    clipborText_out.Append($@"{side}" + '\t' + $@"{SecurityID}" + '\t' + $@"{px}" + '\t' + $@"{Qty}" + '\t' + $@"{settlType}" + '\t' + $@"{info3}");
                }
            }

            ClipboardHelper.CopyToClipboard(clipborText.ToString(), clipborText_out.ToString());

            System.Collections.Generic.IList<DataRowView> newSource = new System.Collections.Generic.List<DataRowView>();
            // The window lists just this one row, held in a plain list rather than a filtered
            // view.
            newSource.Add(dg.CurrentItem as DataRowView);

            copyWindow.copyList.ItemsSource = newSource;

            // Moves the window horizontally to the screen holding the main window; only Left is
            // set, so vertical placement is left to the window. For example a 1920-wide work area
            // starting at 0 gives Left 760.
            if (reSetPosition)
            {
                // The main window's screen is re-read on every repositioned copy, since that
                // window may have moved to another monitor.
                ResetMainScreen();
                copyWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                var point = new System.Windows.Point();
                point.X = mainScreen.WorkingArea.Left + mainScreen.WorkingArea.Width / 2 - 200;
                copyWindow.Left = point.X;
            }

            copyWindow.Show();
        }

        /// <summary>
        /// Updates the shared mainScreen for all grids.
        /// </summary>
        private static void ResetMainScreen()
        {
            //假设多屏，导致复制窗口显示在第一个屏幕
            if (System.Windows.Application.Current.MainWindow != null)
            {
                // Picks the screen that contains the main window's top-left corner. When there is
                // no main window, the previously stored screen stays in use.
                mainScreen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)System.Windows.Application.Current.MainWindow.Left, (int)System.Windows.Application.Current.MainWindow.Top));

            }
        }
    }
}
