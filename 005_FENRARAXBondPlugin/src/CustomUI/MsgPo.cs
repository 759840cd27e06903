/*
 * Holds one notification message as a bindable view model: nearly every property stores its value
 * and calls OnPropertyChanged with its own name so WPF bindings refresh, while Id, Level and the
 * lower-case public fields are plain storage. MsgFloatUI reads the texts, brushes, Level, MsgType,
 * ContentType, Detail, Venue, CloseBy and readFlag to build its card and choose its actions.
 * MsgSort orders a list of messages by UpdateTime, largest string first.
 */
using FENRARA.Common.Model;
using FENRARA.Common.Model.Admin;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FENRARA.XBond.Plugin.CustomUI
{
    /// <summary>
    /// The names passed to OnPropertyChanged are literal strings, so renaming a property needs the
    /// matching string changed as well, or bound controls stop refreshing.
    /// </summary>
    public class MsgPo : BaseViewModel
    {
        /// <summary>
        /// These public fields raise no change notification, and WPF data binding does not bind to
        /// fields, so they can only be read from code.
        /// </summary>
        public String username;
        public String counterpartyid;
        public String counterpartyname;
        public String counterpartysubid;
        public String counterpartysubname;
        public String transacttime;
        public String createtime;
        /// <summary>
        /// MsgFloatUI searches readFlag for the current user id as a substring to decide whether
        /// the acknowledge button shows.
        /// </summary>
        public String readFlag;
        public String securityid;
        public String source;
        public String strategyOrderId;
        /// <summary>
        /// Starting visibilities: these three begin Collapsed and the next two Hidden, while every
        /// Visibility backing field without an initializer begins as Visible, the enum's zero
        /// value.
        /// </summary>
        private Visibility _popQuickDealVisibility = Visibility.Collapsed;
        private Visibility _popRefuseVisibility = Visibility.Collapsed;
        private Visibility _timeOutTxtVisibility = Visibility.Collapsed;
        private Visibility detaileVisibility = Visibility.Hidden;
        private Visibility unReadVisibility = Visibility.Hidden;
        /// <summary>
        /// Starting sizes for StatusWidth and CloseByHeight until a caller sets them; MsgFloatUI
        /// sets widths on its own status control rather than through this property.
        /// </summary>
        private double statusWidth = 35;
        private double closeByHeight = 22;

        private bool _timeOut;
        public bool TimeOut
        {
            get { return _timeOut; }
            set
            {
                _timeOut = value;
                OnPropertyChanged("TimeOut");
            }
        }

        /// <summary>
        /// InnerColorAnimation and Storyboard only store WPF animation objects and notify; setting
        /// them does not start or stop anything.
        /// </summary>
        private ColorAnimation _innerColorAnimation;
        public ColorAnimation InnerColorAnimation
        {
            get { return _innerColorAnimation; }
            set { _innerColorAnimation = value; OnPropertyChanged("InnerColorAnimation"); }
        }


        /// <summary>
        /// This field has no initializer, so PopDealVisibility starts Visible, unlike
        /// PopQuickDealVisibility and PopRefuseVisibility, which start Collapsed.
        /// </summary>
        private Visibility _popDealVisibility;
        /// <summary>
        /// Reads and writes _popQuickDealVisibility, declared with the other defaults above, not
        /// the _popDealVisibility field just before it.
        /// </summary>
        public Visibility PopQuickDealVisibility
        {
            get { return _popQuickDealVisibility; }
            set { _popQuickDealVisibility = value; OnPropertyChanged("PopQuickDealVisibility"); }
        }

        public Visibility PopDealVisibility
        {
            get { return _popDealVisibility; }
            set { _popDealVisibility = value; OnPropertyChanged("PopDealVisibility"); }
        }

        public Visibility PopRefuseVisibility
        {
            get { return _popRefuseVisibility; }
            set { _popRefuseVisibility = value; OnPropertyChanged("PopRefuseVisibility"); }
        }

        private Visibility _popIgnoreVisibility;
        public Visibility PopIgnoreVisibility
        {
            get { return _popIgnoreVisibility; }
            set { _popIgnoreVisibility = value; OnPropertyChanged("PopIgnoreVisibility"); }
        }

        private Visibility _lookVisibility;
        public Visibility LookVisibility
        {
            get { return _lookVisibility; }
            set { _lookVisibility = value; OnPropertyChanged("LookVisibility"); }
        }

        /// <summary>
        /// Typed as GridLength so it can bind directly to a row height or column width.
        /// </summary>
        private GridLength _gridHeight;
        public GridLength GridHeight
        {
            get { return _gridHeight; }
            set { _gridHeight = value; OnPropertyChanged("GridHeight"); }
        }


        /// <summary>
        /// TimeOutTxt pairs with TimeOutTxtVisibility, which starts Collapsed, so timeout text
        /// stays hidden until a caller shows it.
        /// </summary>
        private String _timeOutTxt;
        public String TimeOutTxt
        {
            get { return _timeOutTxt; }
            set { _timeOutTxt = value; OnPropertyChanged("TimeOutTxt"); }
        }

        public Visibility TimeOutTxtVisibility
        {
            get { return _timeOutTxtVisibility; }
            set { _timeOutTxtVisibility = value; OnPropertyChanged("TimeOutTxtVisibility"); }
        }

        private bool isPopShow;
        public bool IsPopShow
        {
            get { return isPopShow; }
            set { isPopShow = value; OnPropertyChanged("IsPopShow"); }
        }

        /// <summary>
        /// MsgFloatUI compares ContentType with "ER" and "IT" to pick both the window opened by the
        /// handle button and the action taken on acknowledge.
        /// </summary>
        private String contentType;
        public String ContentType
        {
            get { return contentType; }
            set
            {
                contentType = value;
                OnPropertyChanged("ContentType");
            }
        }

        private TMessageContent messageContent;
        public TMessageContent MessageContent
        {
            get { return messageContent; }
            set
            {
                messageContent = value;
                OnPropertyChanged("MessageContent");
            }
        }
        /// <summary>
        /// Venue "IDB", together with a non-null Detail, makes the card show the look button
        /// instead of the handle button.
        /// </summary>
        private String venue;
        public String Venue
        {
            get { return venue; }
            set
            {
                venue = value;
                OnPropertyChanged("Venue");
            }
        }

        private String btnShowTxt;
        public String BtnShowTxt
        {
            get { return btnShowTxt; }
            set { btnShowTxt = value; OnPropertyChanged("BtnShowTxt"); }
        }

        private String btnDealShowTxt;
        public String BtnDealShowTxt
        {
            get { return btnDealShowTxt; }
            set { btnDealShowTxt = value; OnPropertyChanged("BtnDealShowTxt"); }
        }

        private String delFlag;
        public String DelFlag
        {
            get { return delFlag; }
            set
            {
                delFlag = value;
                OnPropertyChanged("DelFlag");
            }
        }

        /// <summary>
        /// Serialized text that MsgFloatUI deserializes into PriceMatchDetail; null skips the
        /// venue-based button switch in Init, while an empty string still triggers it but opens or
        /// cancels nothing on click.
        /// </summary>
        private String detail;
        public String Detail
        {
            get { return detail; }
            set
            {
                detail = value;
                OnPropertyChanged("Detail");
            }
        }

        /// <summary>
        /// MsgFloatUI treats MsgType "1" as a risk message and every other value as a trade notice.
        /// </summary>
        private String msgType;
        public String MsgType
        {
            get { return msgType; }
            set
            {
                msgType = value;
                OnPropertyChanged("MsgType");
            }
        }

        private String borderName;
        public String BorderName
        {
            get { return borderName; }
            set
            {
                borderName = value;
                OnPropertyChanged("BorderName");
            }
        }

        private Storyboard storyboard;
        public Storyboard Storyboard
        {
            get { return storyboard; }
            set
            {
                storyboard = value;
                OnPropertyChanged("Storyboard");
            }
        }

        /// <summary>
        /// Id and Level are set without OnPropertyChanged, so bound controls keep their first value
        /// if either changes later.
        /// </summary>
        private string id;
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Level "1", "2" or "3" picks the card's flash colors, and Level "1" or "2" also picks the
        /// risk status text.
        /// </summary>
        private string level;
        public string Level
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary>
        /// ShowBG becomes the card's border background in Init.
        /// </summary>
        private Brush showBG;
        public Brush ShowBG
        {
            get { return showBG; }
            set
            {
                showBG = value;
                OnPropertyChanged("ShowBG");
            }
        }

        private Brush showPopBG;
        public Brush ShowPopBG
        {
            get { return showPopBG; }
            set
            {
                showPopBG = value;
                OnPropertyChanged("ShowPopBG");
            }
        }

        /// <summary>
        /// Applied to the card border only once the card is pressed; until then the border is
        /// transparent.
        /// </summary>
        private Brush showBorderBrush;
        public Brush ShowBorderBrush
        {
            get { return showBorderBrush; }
            set
            {
                showBorderBrush = value;
                OnPropertyChanged("ShowBorderBrush");
            }
        }

        private double showBorderThickness;
        public double ShowBorderThickness
        {
            get { return showBorderThickness; }
            set
            {
                showBorderThickness = value;
                OnPropertyChanged("ShowBorderThickness");
            }
        }

        /// <summary>
        /// MsgFloatUI searches HeaderTitle for fixed phrases that override the status text of risk
        /// messages.
        /// </summary>
        private string headerTitle;
        public string HeaderTitle
        {
            get { return headerTitle; }
            set
            {
                headerTitle = value;
                OnPropertyChanged("HeaderTitle");
            }
        }

        private Brush contentTypeBrush;
        public Brush ContentTypeBrush
        {
            get { return contentTypeBrush; }
            set
            {
                contentTypeBrush = value;
                OnPropertyChanged("ContentTypeBrush");
            }
        }

        /// <summary>
        /// An empty or null CloseBy collapses the close-by row on the card.
        /// </summary>
        private string closeBy;
        public string CloseBy
        {
            get { return closeBy; }
            set
            {
                closeBy = value;
                OnPropertyChanged("CloseBy");
            }
        }

        private Brush closeByBrush;
        public Brush CloseByBrush
        {
            get { return closeByBrush; }
            set
            {
                closeByBrush = value;
                OnPropertyChanged("CloseByBrush");
            }
        }

        private string content;
        public string Content
        {
            get { return content; }
            set
            {
                content = value;
                OnPropertyChanged("Content");
            }
        }

        private Brush contentBrush;
        public Brush ContentBrush
        {
            get { return contentBrush; }
            set
            {
                contentBrush = value;
                OnPropertyChanged("ContentBrush");
            }
        }

        private string status;
        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                OnPropertyChanged("Status");
            }
        }

        private Brush statusBrush;
        public Brush StatusBrush
        {
            get { return statusBrush; }
            set
            {
                statusBrush = value;
                OnPropertyChanged("StatusBrush");
            }
        }

        private string valueTime;
        public string ValueTime
        {
            get { return valueTime; }
            set
            {
                valueTime = value;
                OnPropertyChanged("ValueTime");
            }
        }

        private Brush valueTimeBrush;
        public Brush ValueTimeBrush
        {
            get { return valueTimeBrush; }
            set
            {
                valueTimeBrush = value;
                OnPropertyChanged("ValueTimeBrush");
            }
        }

        /// <summary>
        /// UpdateTime is kept as a string and is the only key MsgSort compares.
        /// </summary>
        private string updateTime;
        public string UpdateTime
        {
            get { return updateTime; }
            set
            {
                updateTime = value;
                OnPropertyChanged("UpdateTime");
            }
        }

        /// <summary>
        /// Without an initializer this starts Visible, as do ValueTimeVisibility, StatusVisibility,
        /// CloseByVisibility, DealVisibility and KnowVisibility below.
        /// </summary>
        private Visibility updateTimeVisibility;
        public Visibility UpdateTimeVisibility
        {
            get { return updateTimeVisibility; }
            set
            {
                updateTimeVisibility = value;
                OnPropertyChanged("UpdateTimeVisibility");
            }
        }

        private string detaileId;
        public string DetaileId
        {
            get { return detaileId; }
            set
            {
                detaileId = value;
                OnPropertyChanged("DetaileId");
            }
        }

        /// <summary>
        /// Starts Hidden from its field initializer, as does UnReadVisibility.
        /// </summary>
        public Visibility DetaileVisibility
        {
            get { return detaileVisibility; }
            set
            {
                detaileVisibility = value;
                OnPropertyChanged("DetaileVisibility");
            }
        }

        public Visibility UnReadVisibility
        {
            get { return unReadVisibility; }
            set
            {
                unReadVisibility = value;
                OnPropertyChanged("UnReadVisibility");
            }
        }

        private Brush updateTimeBrush;
        public Brush UpdateTimeBrush
        {
            get { return updateTimeBrush; }
            set
            {
                updateTimeBrush = value;
                OnPropertyChanged("UpdateTimeBrush");
            }
        }

        private Brush showStatusBG;
        public Brush ShowStatusBG
        {
            get { return showStatusBG; }
            set
            {
                showStatusBG = value;
                OnPropertyChanged("ShowStatusBG");
            }
        }

        private Visibility dealVisibility;
        public Visibility DealVisibility
        {
            get { return dealVisibility; }
            set
            {
                dealVisibility = value;
                OnPropertyChanged("DealVisibility");
            }
        }

        private Visibility knowVisibility;
        public Visibility KnowVisibility
        {
            get { return knowVisibility; }
            set
            {
                knowVisibility = value;
                OnPropertyChanged("KnowVisibility");
            }
        }

        private Visibility valueTimeVisibility;
        public Visibility ValueTimeVisibility
        {
            get { return valueTimeVisibility; }
            set
            {
                valueTimeVisibility = value;
                OnPropertyChanged("ValueTimeVisibility");
            }
        }

        private Visibility statusVisibility;
        public Visibility StatusVisibility
        {
            get { return statusVisibility; }
            set
            {
                statusVisibility = value;
                OnPropertyChanged("StatusVisibility");
            }
        }

        private double showPopHeight;
        public double ShowPopHeight
        {
            get { return showPopHeight; }
            set
            {
                showPopHeight = value;
                OnPropertyChanged("ShowPopHeight");
            }
        }

        private double showHeight;
        public double ShowHeight
        {
            get { return showHeight; }
            set
            {
                showHeight = value;
                OnPropertyChanged("ShowHeight");
            }
        }
        /// <summary>
        /// Starts at 35 from its field initializer, while CloseByHeight below starts at 22.
        /// </summary>
        public double StatusWidth
        {
            get { return statusWidth; }
            set
            {
                statusWidth = value;
                OnPropertyChanged("StatusWidth");
            }
        }

        private Visibility closeByVisibility;
        public Visibility CloseByVisibility
        {
            get { return closeByVisibility; }
            set
            {
                closeByVisibility = value;
                OnPropertyChanged("CloseByVisibility");
            }
        }


        public double CloseByHeight
        {
            get { return closeByHeight; }
            set
            {
                closeByHeight = value;
                OnPropertyChanged("CloseByHeight");
            }
        }

        private string presult;
        public string Presult
        {
            get { return presult; }
            set
            {
                presult = value;
                OnPropertyChanged("Presult");
            }
        }

        private string ptime;
        public string Ptime
        {
            get { return ptime; }
            set
            {
                ptime = value;
                OnPropertyChanged("Ptime");
            }
        }

    }

    /// <summary>
    /// Sorts messages in descending UpdateTime order by comparing y against x rather than x against
    /// y.
    /// </summary>
    public class MsgSort : IComparer<MsgPo>
    {
        public int Compare(MsgPo x, MsgPo y)
        {
            // For x "10:05" and y "09:30", y.CompareTo(x) is negative, so x sorts first; this is
            // string order, so times come out chronological only when their text format sorts that
            // way.
            return y.UpdateTime.CompareTo(x.UpdateTime);
        }
    }
}
