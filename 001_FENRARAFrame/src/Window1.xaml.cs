/*
 * Hosts the application's plugins as tabs in tcPlugin and exposes them to plugins through
 * IApplication: an object registry, a name-based broadcast and the plugin manager. The constructor
 * wires the MQ connection, load, close and program-started events. Loaded sizes the window from
 * the screen, finds template parts and restores the saved placement. Initialize must run before
 * any plugin call: it creates the plugin manager, loads plugins and reopens the tabs stored for
 * the current user in an INI section. Closing writes that tab history, unloads plugins, sends
 * operation records and logs out, while repeated MQ disconnects eventually force a logout.
 */
using Brivalin.MQIII;
using Dragablz;
using MDT.Tools.Wpf.AutoUpdater;
using FENRARA.Common.Api;
using FENRARA.Common.Handler;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Handler.OperationRecord;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Utils;
using FENRARA.Common.Utils.Events;
using FENRARA.Frame.Common;
using FENRARA.Frame.CustomUI;
using FENRARA.Frame.Handler;
using FENRARA.Frame.Plugin;
using FENRARA.Frame.Plugin.WindowsPlugin;
using FENRARA.Frame.Properties;
using FENRARA.Frame.UI;
using FENRARA.Frame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Window = System.Windows.Window;

namespace FENRARA.Frame;

public partial class Window1 : Window, IForm, IApplication
{
	/// <summary>
	/// Prefix of the per-user INI section; GetCacheKey builds the same "OpenPlugin-&lt;user
	/// name&gt;" text from a literal.
	/// </summary>
	private const string OpenPlugin = "OpenPlugin";

	/// <summary>
	/// Key under which WriteHistory stores the open tabs and ReadHistory reads them, written as a
	/// literal there.
	/// </summary>
	private const string OpenPluginKey = "Plugin";

	/// <summary>
	/// Key holding the header of the tab that was selected at close.
	/// </summary>
	private const string SelectedTagKey = "FocusPlugin";

	/// <summary>
	/// Raised only when the user closes the warning window and reset to 0 on a successful MQ login.
	/// </summary>
	private int warningCount;

	/// <summary>
	/// Replaced in the constructor only by a configured value that parses as an integer above zero.
	/// </summary>
	private int MaxWarningCount = 5;

	private SysWarnGUI sysWarnGUI;

	private AutoUpdater autoUpdater = new AutoUpdater();

	/// <summary>
	/// Width computed in Loaded; Instance_DesignNotify derives the column layouts from it.
	/// </summary>
	private double defaultWidth;

	private const string OverflowScrollviewer = "PART_OverflowScrollviewer";

	/// <summary>
	/// Null until GetUI finds the template part; CalculateScrollViewerWidth does nothing while it
	/// is null.
	/// </summary>
	private CustomScrollViewer2 _scrollViewerOverflow;

	/// <summary>
	/// Assumed width of one tab, used both for the strip width and as the scroll step.
	/// </summary>
	private int TabItemWidth = 120;

	private IntPtr handle;

	private HwndSourceHook hook;

	/// <summary>
	/// Tracks whether hook is installed so AddHook never adds it twice.
	/// </summary>
	private bool isAddHook;

	private double currentWidth;

	private readonly PluginBroadCast _pluginBroadCast = new PluginBroadCast();

	private IPluginManager _pluginManager;

	private PluginUtils _pluginUtils;

	private Border unReadBorder;

	private Label unReadCount;

	/// <summary>
	/// Starts as the primary screen and is replaced by ResetMainScreen when the window loads.
	/// </summary>
	private static System.Windows.Forms.Screen mainScreen = System.Windows.Forms.Screen.PrimaryScreen;

	private Grid uiMainGrid;

	/// <summary>
	/// Fetched from EventHub on the first tab close and reused afterwards.
	/// </summary>
	private NotifyCloseTabItem notifyCloseTabItem;

	private bool isMax;

	public bool IsFold;

	/// <summary>
	/// Counter behind the headers and tags of tabs made by the plus button.
	/// </summary>
	private int index;

	/// <summary>
	/// -1 means no plugin has been focused yet.
	/// </summary>
	private int _preFocusPluginKey = -1;

	private bool _isFirst = true;

	public double widthCache = 1020.0;

	private int WarningCount
	{
		get
		{
			return warningCount;
		}
		set
		{
			warningCount = value;
			LogHelper.Info("reconnect count:{0}", warningCount);
		}
	}

	public Window1()
	{
		InitializeComponent();
		Name = "MainWindow";
		sysWarnGUI = new SysWarnGUI();
		sysWarnGUI.MClosed += SysWarnGUI_MClosed;
		if (int.TryParse(LocalEnv.ConfInfo.MaxWarningCount, out var result) && result > 0)
		{
			MaxWarningCount = result;
		}
		LogHelper.Info("MaxWarningCount:{0}", MaxWarningCount);
		// Loaded runs GetUI, which needs the control template to be applied, so template lookups
		// wait for this event.
		base.Loaded += new RoutedEventHandler(Window1_Loaded);
		MQIIIManager.Instance.MQConnectionEvent += Instance_MQConnectionEvent;
		Closed += new EventHandler(Window1_Closed);
		// RestoreBounds is Empty once the window is closed, so the placement is saved while it closes.
		Closing += (sender, e) => SaveLocation();
		base.Icon = LocalEnv.ServerInfo.AppImage;
		base.Title = LocalEnv.ServerInfo.AppName;
		SourceInitialized += new EventHandler(win_SourceInitialized);
		tcPlugin.Items.Clear();
		floatNavPanel.EventOpenModule += FloatNavPanel_EventOpenModule;
		// With timeout -1 and executeOnlyOnce false, OnProgramStarted runs on a thread-pool thread
		// each time the event is signaled, for as long as the process lives.
		ThreadPool.RegisterWaitForSingleObject(BaseMachineHelper._appEvent, OnProgramStarted, null, -1, executeOnlyOnce: false);
	}

	private void ButtonScrollRight_Click(object sender, RoutedEventArgs e)
	{
		// Steps one tab width right but never past the end; with offset 300 and ScrollableWidth
		// 360, min(420, 360) gives 360.
		double offset = Math.Min(_scrollViewerOverflow.CurrentHorizontalOffset + (double)TabItemWidth, _scrollViewerOverflow.ScrollableWidth);
		_scrollViewerOverflow.ScrollToHorizontalOffsetInternal(offset, 500.0);
	}

	private void ButtonScrollLeft_Click(object sender, RoutedEventArgs e)
	{
		// Steps one tab width left, clamped at 0.
		double offset = Math.Max(_scrollViewerOverflow.CurrentHorizontalOffset - (double)TabItemWidth, 0.0);
		_scrollViewerOverflow.ScrollToHorizontalOffsetInternal(offset, 500.0);
	}

	private void tcPlugin_SizeChanged(object sender, SizeChangedEventArgs e)
	{
		CalculateScrollViewerWidth();
	}

	private void CalculateScrollViewerWidth()
	{
		if (_scrollViewerOverflow != null)
		{
			double tabsWidth = (double)tcPlugin.Items.Count * TabItemWidth;
			// Ten tabs need 1200; in a control 1000 wide the strip gets min(660, 1200) = 660,
			// while a control 400 wide gives 60, which is raised to 145.
			double stripWidth = Math.Min(tcPlugin.ActualWidth - 340.0, tabsWidth);
			if (stripWidth <= 145.0)
			{
				stripWidth = 145.0;
			}
			_scrollViewerOverflow.Width = stripWidth;
			_scrollViewerOverflow.LineDown();
		}
	}

	private void InitLocation()
	{
		try
		{
			Rect mainRestoreBounds = Settings.Default.MainRestoreBounds;
			// An all-zero rect means nothing was saved yet, so the size computed in Loaded stays.
			if (mainRestoreBounds.Left == 0.0 && mainRestoreBounds.Top == 0.0 && mainRestoreBounds.Width == 0.0 && mainRestoreBounds.Height == 0.0)
			{
				return;
			}
			// The window is put in Normal first so the bounds apply to the restored frame; the
			// saved state (such as Maximized) is applied last. Any failure is swallowed and leaves
			// the Loaded sizing.
			base.WindowState = WindowState.Normal;
			base.Left = mainRestoreBounds.Left;
			base.Top = mainRestoreBounds.Top;
			base.Width = mainRestoreBounds.Width;
			base.Height = mainRestoreBounds.Height;
			base.WindowState = Settings.Default.MainWindowState;
		}
		catch
		{
		}
	}

	private void FloatNavPanel_EventOpenModule(int key, string header)
	{
		floatNav.IsOpen = false;
		TabItem tabItem = AppUtils.Application.Panel.SelectedItem as TabItem;
		bool found = false;
		// The search for an open tab runs only when a tab is selected and its header differs from
		// the requested one; otherwise found stays false and the enable path below runs.
		if (tabItem != null && !tabItem.Header.Equals(header))
		{
			foreach (TabItem item in AppUtils.Application.Panel.Items)
			{
				if (item.Header.ToString().Equals(header))
				{
					AppUtils.Application.Panel.SelectedItem = item;
					found = true;
					break;
				}
			}
		}
		if (!found && AppUtils.Application.PluginManager.GetPlugin(key) != null)
		{
			// Enabling the plugin adds its tab, which is then located by header and selected.
			AppUtils.Application.PluginManager.EnablePlugin(key);
			if (AppUtils.Application.Panel.Items.Count > 0)
			{
				foreach (TabItem item in AppUtils.Application.Panel.Items)
				{
					if (item.Header.ToString().Equals(header))
					{
						AppUtils.Application.Panel.SelectedItem = item;
						found = true;
						break;
					}
				}
			}
			CalculateScrollViewerWidth();
		}
	}

	private void win_SourceInitialized(object sender, EventArgs e)
	{
		// SourceInitialized is the first point at which the window handle exists, so the window
		// procedure hook is installed here.
		handle = new WindowInteropHelper(this).Handle;
		hook = WindowProcHelper.WindowProc;
		HwndSource.FromHwnd(handle).AddHook(hook);
		isAddHook = true;
	}

	private void AddHook()
	{
		if (!isAddHook && hook != null)
		{
			HwndSource.FromHwnd(handle).AddHook(hook);
			isAddHook = true;
		}
	}

	/// <summary>
	/// fullBox_Click removes the hook; Escape and maximize put it back through AddHook.
	/// </summary>
	private void RemoveHook()
	{
		if (hook != null)
		{
			HwndSource.FromHwnd(handle).RemoveHook(hook);
			isAddHook = false;
		}
	}

	private void OnProgramStarted(object o, bool timedout)
	{
		LogHelper.Info("OnProgramStarted");
		try
		{
			// This runs on a thread-pool thread, so the window is shown and activated through the
			// dispatcher; errors are only logged.
			base.Dispatcher.Invoke(delegate
			{
				base.WindowState = WindowState.Normal;
				Activate();
				Focus();
				Show();
			});
		}
		catch (Exception ex)
		{
			LogHelper.Error(ex);
		}
	}

	private void LogoInfo_OnMinClick(object sender, RoutedEventArgs e)
	{
		base.WindowState = WindowState.Minimized;
	}

	private void OnMaxClick()
	{
		// Puts back the hook that full-screen mode removes before maximizing again.
		AddHook();
		if (base.WindowState != WindowState.Maximized)
		{
			base.WindowState = WindowState.Normal;
			base.WindowState = WindowState.Maximized;
		}
		else
		{
			base.WindowState = WindowState.Normal;
		}
	}

	private void LogoInfo_OnCloseClick(object sender, RoutedEventArgs e)
	{
		Close();
	}

	private void Window1_Closed(object sender, EventArgs e)
	{
		// History is written first, while the tabs and the plugin manager are still in place;
		// closeBox_Click then unloads plugins and exits.
		WriteHistory();
		closeBox_Click(null, null);
		OperationRecordHandler.Instance.SendRecord();
		ClientApi.Instance.Logout();
		WindowIconHelper.Instance.Clear();
	}

	private void Window1_StateChanged(object sender, EventArgs e)
	{
	}

	private void Window1_SizeChanged(object sender, SizeChangedEventArgs e)
	{
		SetMargin();
	}

	private void Instance_MQConnectionEvent(string appName, MQIIIEventStatus status)
	{
		switch (status)
		{
		case MQIIIEventStatus.CONNECTION_LOGIN_SUCCESS:
			LogHelper.Info("{0}: CONNECTION_LOGIN_SUCCESS", appName);
			ShowStatus(show: false);
			BaseHandler.Instance.Reset();
			WarningCount = 0;
			break;
		case MQIIIEventStatus.CONNECTION_CLOSED:
			LogHelper.Info("{0}: CONNECTION_CLOSED", appName);
			// With the limit at 5, each warning closed by the user adds one; once five have been
			// closed, the next CONNECTION_CLOSED logs out instead of showing the warning again.
			if (WarningCount >= MaxWarningCount)
			{
				LoginHelper.Instance.Logout2("多次尝试重新连接失败，请重新登录");
			}
			else
			{
				ShowStatus(show: true);
			}
			break;
		default:
			LogHelper.Info("{0}: {1}", appName, status);
			break;
		}
	}

	private void SysWarnGUI_MClosed()
	{
		WarningCount++;
	}

	private void ShowStatus(bool show)
	{
		// Marshals to the UI thread; the delegate reads the captured show rather than its own
		// parameter, which carries the same value.
		base.Dispatcher.Invoke(new Action<bool>(delegate(bool showWarn)
		{
			if (show)
			{
				sysWarnGUI.Show();
			}
			else
			{
				sysWarnGUI.Hide();
			}
		}), show);
	}

	private void Window1_Loaded(object sender, RoutedEventArgs e)
	{
		DesignHandler.Instance.DesignNotify += Instance_DesignNotify;
		sysWarnGUI.Owner = this;
		SetMargin();
		base.Dispatcher.Invoke(delegate
		{
			ReflectionHelper.GetFrameVersion();
			File.GetLastWriteTime(GetType().Assembly.Location);
			ResetMainScreen();
			Rectangle workingArea = mainScreen.WorkingArea;
			// Integer arithmetic: a 1920x1040 working area gives Height 1040/5*4 = 832, Width
			// 1920/4*3+100 = 1540 and Top (1040-832)/2 = 104.
			base.Height = workingArea.Height / 5 * 4;
			workingArea = mainScreen.WorkingArea;
			defaultWidth = (currentWidth = (base.Width = workingArea.Width / 4 * 3 + 100));
			workingArea = mainScreen.WorkingArea;
			base.Top = (double)((workingArea.Height - base.Height) / 2);
			DataTimeSequence.Instance.Number = 1;
			DesignHandler.IsShow = true;
			GetUI();
			// Runs last so a saved placement overrides the computed size and position.
			InitLocation();
		});
	}

	private void SetUserDrag()
	{
		new Thread(UpdateDrag)
		{
			IsBackground = true
		}.Start();
	}

	private void UpdateDrag()
	{
	}

	private void Instance_DesignNotify(DisplayModel displayModel)
	{
		base.Dispatcher.Invoke(delegate
		{
			// With a default width of 1540, OneCol gives 540, TwoCol 1040 and FourCol 1540; any
			// other model leaves the width unchanged.
			if (displayModel == DisplayModel.OneCol)
			{
				base.Width = defaultWidth - 1000.0;
			}
			else if (displayModel == DisplayModel.TwoCol)
			{
				base.Width = defaultWidth - 500.0;
			}
			else if (displayModel == DisplayModel.FourCol)
			{
				base.Width = defaultWidth;
			}
		});
	}

	private void SetMargin()
	{
	}

	private void LoadPlugin()
	{
		_pluginManager.Loading();
	}

	/// <summary>
	/// Stores each open tab as "key-header", comma separated; tabs tagged 5 "A" and 7 "B" give
	/// "5-A,7-B" after the trailing comma is cut. Every tab's Tag must be a boxed int, negative
	/// tags are stored as 22, and tabs whose plugin is unknown are left out.
	/// </summary>
	private void WriteHistory()
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (TabItem item in Panel.Items)
		{
			int pluginKey = (int)item.Tag;
			if (pluginKey < 0)
			{
				pluginKey = 22;
			}
			if (_pluginManager.GetPlugin(pluginKey) != null)
			{
				stringBuilder.Append($"{pluginKey}-{item.Header},");
			}
		}
		string history = stringBuilder.ToString();
		history = ((history.Length <= 0) ? string.Empty : history.Substring(0, history.Length - 1));
		if (Panel.SelectedItem is TabItem tabItem)
		{
			IniFileHelper.WriteValue(GetCacheKey(), "FocusPlugin", tabItem.Header as string);
		}
		IniFileHelper.WriteValue(GetCacheKey(), "Plugin", history);
	}

	private string GetCacheKey()
	{
		return $"{"OpenPlugin"}-{LocalEnv.UserInfo.UserName}";
	}

	/// <summary>
	/// Reads back what WriteHistory stored, enabling each known and permitted plugin in stored
	/// order and passing the saved header as PluginData. Split drops empty pieces, so a header
	/// containing '-' keeps only its text up to that '-'. Unparsable keys are skipped.
	/// </summary>
	private void ReadHistory()
	{
		string history = IniFileHelper.ReadValue(GetCacheKey(), "Plugin");
		string focusHeader = IniFileHelper.ReadValue(GetCacheKey(), "FocusPlugin");
		if (!string.IsNullOrEmpty(history))
		{
			string[] entries = history.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
			if (entries != null && entries.Length != 0)
			{
				foreach (string entry in entries)
				{
					string[] parts = entry.Split(new string[1] { "-" }, StringSplitOptions.RemoveEmptyEntries);
					int pluginKey = -1;
					if (parts != null && parts.Length != 0 && int.TryParse(parts[0], out pluginKey))
					{
						IPlugin plugin = _pluginManager.GetPlugin(pluginKey);
						if (plugin != null && CheckPermission(pluginKey))
						{
							plugin.PluginData = ((parts.Length > 1) ? parts[1] : string.Empty);
							_pluginManager.EnablePlugin(pluginKey);
						}
					}
				}
			}
		}
		// Focus is restored only when a header was saved and at least one tab opened.
		if (string.IsNullOrEmpty(focusHeader) || Panel.Items.Count <= 0)
		{
			return;
		}
		// focusIndex ends as the index of the first tab whose header equals the saved focus header.
		int focusIndex = 0;
		foreach (object item in Panel.Items)
		{
			string header = ((TabItem)item).Header as string;
			if (!string.IsNullOrEmpty(header) && focusHeader.Equals(header))
			{
				break;
			}
			focusIndex++;
		}
		if (Panel.Items.Count >= focusIndex)
		{
			Panel.SelectedIndex = focusIndex;
		}
	}

	/// <summary>
	/// Keys 40 and 100 are allowed only when AdminHandler knows module "2001" or "3010"
	/// respectively; every other key passes.
	/// </summary>
	private bool CheckPermission(int pluginKey)
	{
		bool result = true;
		if (pluginKey == 40)
		{
			if (AdminHandler.Instance.GetModuleById("2001") == null)
			{
				result = false;
			}
		}
		else if (pluginKey == 100 && AdminHandler.Instance.GetModuleById("3010") == null)
		{
			result = false;
		}
		return result;
	}

	private void mainWindow_StateChanged(object sender, EventArgs e)
	{
		// Any state but Minimized stops the taskbar icon effect.
		if (sender is Window { WindowState: WindowState.Maximized or WindowState.Normal })
		{
			WindowIconHelper.Instance.Stop();
		}
	}

	public void Initialize()
	{
		Panel.Items.Clear();
		// The plugin files for the user's products are joined with a trailing comma, so ["a.dll",
		// "b.dll"] gives "a.dll,b.dll,".
		List<string> pluginFile = RoleHelper.GetPluginFile(LocalEnv.UserInfo.prods);
		string pluginSign = "";
		foreach (string item in pluginFile)
		{
			pluginSign = pluginSign + item + ",";
		}
		PluginHelper.PluginSign1 = pluginSign;
		_pluginUtils = new PluginUtils();
		_pluginManager = new PluginManagers();
		// The window is set as Application on both FrameAdapter and the manager before Init runs.
		FrameAdapter.Application = (_pluginManager.Application = this);
		_pluginManager.Init();
		AppUtils.Application = this;
		PluginManager.PluginChanged += PluginManager_PluginChanged;
		LoadPlugin();
		// Must follow LoadPlugin, since it looks plugins up by key to enable them.
		ReadHistory();
	}

	/// <summary>
	/// When history exists, disables every plugin outside the fixed key list, then calls
	/// DisEnablePlugin for each stored, permitted key; key 22 is also marked not enabled.
	/// </summary>
	private void CheckHistory()
	{
		string history = IniFileHelper.ReadValue(GetCacheKey(), "Plugin");
		if (string.IsNullOrEmpty(history))
		{
			return;
		}
		string[] entries = history.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
		if (entries == null || entries.Length == 0)
		{
			return;
		}
		if (!string.IsNullOrEmpty(history))
		{
			foreach (IPlugin plugin in _pluginManager.PluginList)
			{
				if (plugin.PluginKey != (int)Plugin_Type.BaseData && plugin.PluginKey != 3 && plugin.PluginKey != 60 && plugin.PluginKey != 21 && plugin.PluginKey != 70 && plugin.PluginKey != 250)
				{
					plugin.Enabled = false;
				}
			}
		}
		foreach (string entry in entries)
		{
			string[] parts = entry.Split(new string[1] { "-" }, StringSplitOptions.RemoveEmptyEntries);
			int pluginKey = -1;
			if (parts != null && parts.Length != 0 && int.TryParse(parts[0], out pluginKey))
			{
				IPlugin storedPlugin = _pluginManager.GetPlugin(pluginKey);
				if (storedPlugin != null && CheckPermission(pluginKey))
				{
					_pluginManager.DisEnablePlugin(pluginKey);
					if (storedPlugin.PluginKey == 22)
					{
						storedPlugin.Enabled = false;
					}
				}
			}
		}
	}

	private void PluginManager_PluginChanged()
	{
	}

	public IPluginManager PluginManager => _pluginManager;

	/// <summary>
	/// Each read returns a new control, so nothing set on it is kept between calls.
	/// </summary>
	public TabablzControl TabablzPanel => new TabablzControl();

	public TabControl Panel => tcPlugin;

	public Grid CommonPanel => uiCommonPanel;

	public Grid CustomePanel => new Grid();

	public void RegisterObject(string name, object obj)
	{
		// _pluginUtils is created in Initialize; the registry calls need it to have run.
		_pluginUtils.RegisterObject(name, obj);
	}

	public object GetObject(string name)
	{
		return _pluginUtils.GetObject(name);
	}

	public void Remove(string name)
	{
		_pluginUtils.Remove(name);
	}

	public void Exit()
	{
		_pluginManager.Unloading();
	}

	public void Subscribe(string name, IPlugin plugin)
	{
		_pluginBroadCast.Subscribe(name, plugin);
	}

	public void Unsubscribe(string name, IPlugin plugin)
	{
		_pluginBroadCast.Unsubscribe(name, plugin);
	}

	public void BroadCast(string name, object o)
	{
		_pluginBroadCast.BroadCast(name, o);
	}

	public void NoticeMsg(int number)
	{
		// Does nothing until GetUI has found the badge parts; any number other than 0, negatives
		// included, shows the badge.
		if (unReadBorder != null && unReadCount != null)
		{
			if (number == 0)
			{
				unReadBorder.Visibility = Visibility.Collapsed;
			}
			else
			{
				unReadBorder.Visibility = Visibility.Visible;
			}
			unReadCount.Content = number.ToString() ?? "";
		}
	}

	private void GetUI()
	{
		// Each lookup uses 'as', so a missing or differently typed part leaves its field null.
		uiMainGrid = tcPlugin.Template.FindName("uiMainGrid", tcPlugin) as Grid;
		unReadCount = tcPlugin.Template.FindName("labelNumber", tcPlugin) as Label;
		unReadBorder = tcPlugin.Template.FindName("bdNumber", tcPlugin) as Border;
		_scrollViewerOverflow = tcPlugin.Template.FindName("PART_OverflowScrollviewer", tcPlugin) as CustomScrollViewer2;
		CalculateScrollViewerWidth();
	}

	private void btnSetting_MouseEnter(object sender, MouseEventArgs e)
	{
		DesignHandler.Instance.MouseoverDesignUI(sender);
	}

	private void btnTabClose_Click(object sender, RoutedEventArgs e)
	{
	}

	private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		// A double click toggles maximize; a single press starts a drag, and DragMove throws when
		// the button is no longer down, hence the empty catch.
		if (e.ClickCount == 2)
		{
			OnMaxClick();
			return;
		}
		if (e.ButtonState == MouseButtonState.Pressed)
		{
			try
			{
				DragMove();
			}
			catch
			{
			}
		}
	}

	private void mainWindow_Activated(object sender, EventArgs e)
	{
		if (sender is Window { IsActive: not false })
		{
			WindowIconHelper.Instance.Stop();
		}
	}

	public void SetCommonVisibility(Visibility visibility)
	{
	}

	private void tcPlugin_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if ((sender as TabControl).SelectedItem is not TabItem)
		{
			return;
		}
		// Tags are unboxed as int, so every tab here must carry an int Tag.
		TabItem tabItem = (TabItem)((sender as TabControl)?.SelectedItem);
		if (tabItem == null || tabItem.Tag == null)
		{
			return;
		}
		int key = (int)tabItem.Tag;
		// Re-selecting the same plugin skips logging.
		// The first selection and calls with null args always proceed.
		if (!_isFirst && e != null && _preFocusPluginKey != -1 && _preFocusPluginKey == key)
		{
			return;
		}
		_isFirst = false;
		_preFocusPluginKey = key;
		// For a known plugin an operation record is queued with the module, machine and user
		// details; a tab with a negative key and no plugin only resets common visibility.
		IPlugin plugin = _pluginManager.GetPlugin(key);
		if (plugin != null)
		{
			if (plugin.IsFullScreen)
			{
				SetCommonVisibility(Visibility.Collapsed);
			}
			else
			{
				SetCommonVisibility(Visibility.Visible);
			}
			OperationRecordPo operationRecordPo = new OperationRecordPo();
			operationRecordPo.module = plugin.Description;
			operationRecordPo.terminal = LocalEnv.ServerInfo.Version;
			operationRecordPo.mac = EngineHelper.GetMacByNetworkInterface();
			operationRecordPo.ip = EngineHelper.GetIp();
			operationRecordPo.update_time = DateTimeEx.ServerTime;
			operationRecordPo.user_name = LocalEnv.UserInfo.UserName;
			operationRecordPo.party = LocalEnv.UserInfo.InstitutionShortname;
			operationRecordPo.role = LocalEnv.UserInfo.UserType;
			OperationRecordHandler.Instance.AddRecord(operationRecordPo);
		}
		else if (key < 0)
		{
			SetCommonVisibility(Visibility.Visible);
		}
		CalculateScrollViewerWidth();
	}

	public void OnTabItemClose(ItemActionCallbackArgs<TabablzControl> args)
	{
		if (((FrameworkElement)args.DragablzItem).DataContext != null)
		{
			TabItem tabItem = ((FrameworkElement)args.DragablzItem).DataContext as TabItem;
			if (notifyCloseTabItem == null)
			{
				notifyCloseTabItem = EventHub.GetEvent<NotifyCloseTabItem>();
			}
			// Subscribers identify the closing tab by its GetHashCode value; only positive keys
			// are passed to DisEnablePlugin.
			notifyCloseTabItem.Publish(tabItem.GetHashCode());
			if (tabItem != null)
			{
				int pluginKey = (int)tabItem.Tag;
				if (pluginKey > 0)
				{
					FrameAdapter.Application.PluginManager.DisEnablePlugin(pluginKey);
				}
			}
		}
	}

	private void minBox_Click(object sender, RoutedEventArgs e)
	{
		base.WindowState = WindowState.Minimized;
	}

	private void maxBox_Click(object sender, RoutedEventArgs e)
	{
		OnMaxClick();
	}

	private void closeBox_Click(object sender, RoutedEventArgs e)
	{
		// Also called from Window1_Closed with null arguments; plugins unload before the
		// application exits.
		Exit();
		LoginHelper.Instance.AppExit();
	}

	private void SaveLocation()
	{
		// RestoreBounds keeps the normal-state frame even while maximized, and InitLocation
		// restores it together with the state.
		Settings.Default.MainRestoreBounds = base.RestoreBounds;
		Settings.Default.MainWindowState = base.WindowState;
		Settings.Default.Save();
	}

	private static void ResetMainScreen()
	{
		// Picks the screen holding the main window's top-left corner, which Loaded then uses for
		// sizing.
		mainScreen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)Application.Current.MainWindow.Left, (int)Application.Current.MainWindow.Top));
	}

	/// <summary>
	/// 在当前元素的可视化树中查找指定类型的父级元素
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="element"></param>
	/// <returns></returns>
	public static T FindParent<T>(FrameworkElement element) where T : FrameworkElement
	{
		// The walk starts at the parent, so the element itself is never returned; reaching the
		// root without a match gives null.
		DependencyObject obj = element;
		while ((obj = VisualTreeHelper.GetParent(obj)) != null)
		{
			if (obj is T)
			{
				return obj as T;
			}
		}
		return null;
	}

	private void closeTabItem_Click(object sender, RoutedEventArgs e)
	{
		try
		{
			TabItem tabItem = FindParent<TabItem>(sender as System.Windows.Controls.Button);
			if (notifyCloseTabItem == null)
			{
				notifyCloseTabItem = EventHub.GetEvent<NotifyCloseTabItem>();
			}
			// The close is published while the tab is still there, as OnTabItemClose does. The tab
			// is removed before its plugin is disabled. Any failure is logged and swallowed.
			notifyCloseTabItem.Publish(tabItem.GetHashCode());
			tcPlugin.Items.Remove(tabItem);
			int pluginKey = (int)tabItem.Tag;
			if (pluginKey > 0)
			{
				PluginManager.DisEnablePlugin(pluginKey);
			}
		}
		catch (Exception ex)
		{
			LogHelper.Error(ex);
		}
	}

	public bool FloatNavVisible
	{
		get
		{
			return floatNav.IsOpen;
		}
		set
		{
			floatNav.IsOpen = value;
		}
	}

	private void plusButton_Click(object sender, RoutedEventArgs e)
	{
		index++;
		TabItem tabItem = new TabItem();
		tabItem.Header = "新标签页" + index;
		// The third click makes tag 203 and a header ending in 3; these tags are positive, so
		// closing one passes its tag to DisEnablePlugin.
		tabItem.Tag = 200 + index;
		tabItem.IsSelected = true;
		tcPlugin.Items.Add(tabItem);
	}

	private void logoIconLabel_Click(object sender, RoutedEventArgs e)
	{
		floatNav.IsOpen = true;
	}

	private void userBox_Click(object sender, RoutedEventArgs e)
	{
		// Goes through the same path as the navigation panel, with a fixed key and header.
		FloatNavPanel_EventOpenModule(121, "用户信息");
	}

	private void btnMsgUI_Click(object sender, RoutedEventArgs e)
	{
		OpenMsgUI();
	}

	private void OpenMsgUI()
	{
		floatNav.IsOpen = false;
		// The selected tab's Tag is converted to int and the message view opens only if a plugin
		// has that key.
		if (AppUtils.Application.Panel.SelectedItem is TabItem { Tag: var tag } && AppUtils.Application.PluginManager.GetPlugin(Convert.ToInt32(tag)) != null)
		{
			AppUtils.Application.PluginManager.OpenMsgUI(Convert.ToInt32(tag));
		}
	}

	private void mainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
	{
		// Escape leaves full-screen mode: the first row gets its 48 height back, and a non-normal
		// window is restored, hooked again and made resizable. It acts only when the grid has
		// exactly two rows.
		if (e.Key == Key.Escape && uiMainGrid != null && uiMainGrid.RowDefinitions != null && uiMainGrid.RowDefinitions.Count == 2)
		{
			uiMainGrid.RowDefinitions[0].Height = new System.Windows.GridLength(48.0);
			if (base.WindowState != WindowState.Normal)
			{
				AddHook();
				base.WindowState = WindowState.Normal;
				base.ResizeMode = ResizeMode.CanResize;
			}
		}
	}

	private void fullBox_Click(object sender, RoutedEventArgs e)
	{
		// Full screen hides the first row, maximizes and disables resizing with the hook removed;
		// Escape in mainWindow_PreviewKeyDown undoes it.
		RemoveHook();
		if (uiMainGrid != null && uiMainGrid.RowDefinitions != null && uiMainGrid.RowDefinitions.Count == 2)
		{
			uiMainGrid.RowDefinitions[0].Height = new System.Windows.GridLength(0.0);
			base.WindowState = WindowState.Normal;
			base.WindowState = WindowState.Maximized;
			base.ResizeMode = ResizeMode.NoResize;
		}
	}
}
