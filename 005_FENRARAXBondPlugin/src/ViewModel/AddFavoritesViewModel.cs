/*
 * Shows every favorites group as a checkable row for one bond and writes the user's ticks back to
 * the server as per-group add or remove requests. Setting SecurityID reloads the rows
 * asynchronously. A row starts checked when its group already holds that bond, and isCheck records
 * whether any group does. ChangeGroupBonds runs on a thread-pool thread, compares each row's tick
 * with group data requested at that moment, sends only the differences and notifies other
 * listeners after each success. An AddGroup notification from elsewhere appends the new group as
 * an unchecked row; the subscription made in the constructor is released by Dispose.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Timers;
using FENRARA.Common.Utils;
using FENRARA.Common.Model;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel.Data;
using FENRARA.Frame.Utils;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Frame.Enums;
using FENRARA.Common.Model.Admin;
using System.Threading;
using System.Windows.Data;
using FENRARA.Common.Model.Fix;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class AddFavoritesViewModel : ViewModelBase
    {

        private String _securityID = string.Empty;

        private String _securityName = string.Empty;

        /// <summary>
        /// Set to true by LoadGroups when at least one group already contains SecurityID, and reset
        /// to false at the start of every load.
        /// </summary>
        public bool isCheck = false;

        /// <summary>
        /// Guards the group list; the same object is registered with WPF in the constructor, so
        /// bindings can coordinate access to the collection with code on other threads.
        /// </summary>
        private object _lock = new object();

        public string SecurityID
        {
            get { return _securityID; }
            set
            {
                // Reloads only on a real change, so assigning the same ID again keeps the current
                // rows and any ticks the user has changed.
                if (this.SecurityID != value)
                {
                    this._securityID = value;
                    // LoadGroups is async void, so the rows may still be loading when the change
                    // notification below is raised.
                    LoadGroups();
                    OnPropertyChanged("SecurityID");
                }
            }
        }

        public string SecurityName
        {
            get { return _securityName; }
            set
            {
                // Raises no change notification; here it supplies the symbol and remark of add
                // requests.
                _securityName = value;
            }
        }

        // 用到的领域模型对象
        private ObservableCollection<GroupItems> _groupsList = new ObservableCollection<GroupItems>();

        // 用到的领域模型对象
        public ObservableCollection<GroupItems> GroupsList
        {
            get
            {
                lock (_lock)
                {
                    return _groupsList;
                }

            }
        }

        /// <summary>
        /// 构造添加收藏ViewModel对象，监听收藏分组变化
        /// </summary>
        public AddFavoritesViewModel()
        {
            HomePageDataHandler.OnFavoritesChanged += HomePageDataHandler_OnFavoritesChanged;

            // Lets WPF bindings take _lock when they read or change _groupsList from threads other
            // than the UI thread.
            BindingOperations.EnableCollectionSynchronization(_groupsList, _lock);
        }

        ~AddFavoritesViewModel()
        {
            Dispose();
        }

        public void Dispose()
        {

            // Detaches from the static HomePageDataHandler event, whose delegate otherwise keeps a
            // reference to this view model.
            HomePageDataHandler.OnFavoritesChanged -= HomePageDataHandler_OnFavoritesChanged;
            base.Dispose();
        }

        /// <summary>
        /// 查询收藏的分组
        /// </summary>
        private async void LoadGroups()
        {
            // Reset first, so a bond found in no group leaves isCheck false.
            isCheck = false;
            // The existing list is cleared before the groups are appended, so changing SecurityID
            // again replaces the rows.
            var groups = await HomePageDataHandler.AsyncRequestGroups(true);
            _groupsList.Clear();
            if (groups != null)
            {
                foreach (var pair in groups)
                {
                    var group = pair.Value;
                    var item = new GroupItems();

                    // Example: with group A holding SecurityID and group B not, A's row starts
                    // ticked, B's starts unticked, and isCheck ends true.
                    item.IsChecked = group.securityids.Any(bond => bond.securityid == SecurityID);

                    item.isChanged = false;
                    item.GroupId = group.id;
                    item.GroupName = group.groupname;
                    _groupsList.Add(item);
                    if (item.IsChecked) 
                    {
                        isCheck = true;
                    }
                }
            }
        }

        /// <summary>
        /// 修改收藏分组中的债券
        /// </summary>
        public void ChangeGroupBonds()
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    // Groups are requested again here, so each row is compared with the group data
                    // returned now rather than with what LoadGroups saw.
                    var groups = HomePageDataHandler.RequestGroups(false);
                    if (groups != null)
                    {
                        foreach (var item in _groupsList)
                        {
                            // Rows whose group is not found in the returned data are skipped.
                            var group = HomePageDataHandler.GetHomeGroupInfo(groups, item.GroupId);
                            if (group != null)
                            {
                                var sids = group.securityids.Where(value => value.securityid == SecurityID);
                                bool isExist = sids.Count() > 0;
                                // isChanged holds the row's current tick state. Combined with
                                // isExist, only two cases send anything: present but unticked, or
                                // absent but ticked.
                                bool isChanged = item.IsChecked;

                                // Present but unticked: the request targets the group entry by the
                                // id of the first entry matching SecurityID.
                                if (isExist && !isChanged)
                                {
                                    var req = new HomeGroupSecurityidsUpdateReq
                                    {
                                        groupid = item.GroupId,
                                        id = sids.First().id,
                                        action = "3",
                                    };
                                    var delPo = HomePageDataHandler.UpdateSecurityids(req);
                                    if (delPo != null && delPo.Code == "0000")
                                    {
                                        // Only a response with Code "0000" leads to the groups
                                        // being requested again and DelBond being raised for this
                                        // group and bond.
                                        HomePageDataHandler.RequestGroups(true);
                                        //删除成功通知
                                        HomePageDataHandler.Notify(HomePageDataHandler.FavoriteTypeEnum.DelBond, item.GroupId, SecurityID);
                                    }
                                }
                                else if (!isExist)
                                {
                                    // Absent and ticked: the bond is added with SecurityName as
                                    // symbol, both values in the remark and the server version as
                                    // terminal.
                                    if (isChanged)
                                    {
                                        var req = new HomeGroupSecurityidsUpdateReq
                                        {
                                            securityid = SecurityID,
                                            symbol = SecurityName,
                                            action = "1",
                                            remark = SecurityID + "  " + SecurityName + " ",
                                            terminal = LocalEnv.ServerInfo.Version,
                                            groupid = item.GroupId
                                        };
                                        var addPo = HomePageDataHandler.UpdateSecurityids(req);
                                        if (addPo != null && addPo.Code == "0000")
                                        {
                                            // As with removal, a "0000" response is needed before
                                            // the refresh and the AddBond notification.
                                            HomePageDataHandler.RequestGroups(true);
                                            //添加成功通知
                                            HomePageDataHandler.Notify(HomePageDataHandler.FavoriteTypeEnum.AddBond, item.GroupId, SecurityID);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    // An exception ends processing of the remaining rows and is only logged; the
                    // caller receives no result.
                    LogHandler.Error(e);
                }
            });
        }

        private void HomePageDataHandler_OnFavoritesChanged(HomePageDataHandler.FavoriteTypeEnum favoriteTypeEnum, string groupID, string securityID)
        {
            // Only AddGroup notifications change the rows. Bond add and remove notifications,
            // including those raised by ChangeGroupBonds, are ignored here.
            if (favoriteTypeEnum == HomePageDataHandler.FavoriteTypeEnum.AddGroup)
            {
                var groups = HomePageDataHandler.RequestGroups(false);
                if (groups != null)
                {
                    // Treats the last entry returned as the newly created group and appends it
                    // unticked; rows already shown are left as they are.
                    var group = groups.Last().Value;
                    var item = new GroupItems();
                    item.IsChecked = false;
                    item.GroupId = group.id;
                    item.GroupName = group.groupname;
                    _groupsList.Add(item);
                }
            }
        }
    }
}
