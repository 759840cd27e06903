// Stand-in for the Dragablz tab library (TabablzControl, DragablzItem, ItemActionCallbackArgs<T>),
// which is not served here: a plain TabControl and the callback argument the frame's tab-close
// handler reads. No dragging or tearing out of tabs.
using System.Windows;
using System.Windows.Controls;

namespace Dragablz
{
    /// <summary>The tab control; here a plain TabControl.</summary>
    public class TabablzControl : TabControl
    {
    }

    /// <summary>The container of one tab.</summary>
    public class DragablzItem : ContentControl
    {
    }

    /// <summary>What an item action callback (such as closing a tab) is given.</summary>
    public class ItemActionCallbackArgs<TOwner> where TOwner : FrameworkElement
    {
        public ItemActionCallbackArgs(Window window, TOwner owner, DragablzItem dragablzItem)
        {
            Window = window;
            Owner = owner;
            DragablzItem = dragablzItem;
        }

        public Window Window { get; }

        public TOwner Owner { get; }

        public DragablzItem DragablzItem { get; }
    }
}
