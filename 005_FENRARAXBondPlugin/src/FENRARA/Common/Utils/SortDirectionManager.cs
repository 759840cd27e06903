/*
 * Defines an attached WPF property, SortDirection, registered on SortDirectionManager, so any
 * DependencyObject, such as a list column, can carry a MyListSortDirection value that is read and
 * written through the static GetSortDirection and SetSortDirection accessors.
 */
using System.Windows;

namespace FENRARA.Common.Utils
{
    /// <summary>
    /// 对象的依赖属性 为了设置集合的排序方向
    /// </summary>
    public class SortDirectionManager : DependencyObject
    {
        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.RegisterAttached("SortDirection",
                typeof(MyListSortDirection),   //属性类型
                typeof(SortDirectionManager));  //宿主类型

        public static MyListSortDirection GetSortDirection(DependencyObject obj)
        {
            // The unboxing cast relies on the property being registered with type
            // MyListSortDirection, so no other value type can be stored under it.
            return (MyListSortDirection)obj.GetValue(SortDirectionProperty);
        }

        /// <summary>
        /// 设置 可以排序（列）的列是升序还是降序
        /// </summary>
        /// <param name="obj">设置对象</param>
        /// <param name="value">排序方向</param>
        public static void SetSortDirection(DependencyObject obj, MyListSortDirection value)
        {
            obj.SetValue(SortDirectionProperty, value);
        }

    }
}
