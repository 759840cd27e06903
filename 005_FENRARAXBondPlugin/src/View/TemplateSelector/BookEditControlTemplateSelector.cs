/*
 * Chooses the DataTemplate for each BookEditItemViewModel from its PanelType, mapping each of
 * eight panel names to a resource with the same name plus a _PART suffix, looked up from the
 * container upward. The comparison ignores case, so "idb" and "IDB" pick the same template. A null
 * container yields no template, and any other item type or unmatched PanelType falls back to the
 * base selector.
 */
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View.TemplateSelector
{
    public class BookEditControlTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // With no container there is no element to search resources from, so no template is
            // returned.
            if (container == null)
            {
                return null;
            }
            else if (item is BookEditItemViewModel)
            {
                var viewModel = item as BookEditItemViewModel;

                // Each branch tests for whole-string equality, so IDB_UNDERLINE is not caught by
                // the IDB branch and reaches its own branch further down.
                if (viewModel.PanelType.Equals("IDB", StringComparison.OrdinalIgnoreCase))
                {
                    // FindResource throws when the key is not found anywhere in the container's
                    // resource chain; the as-cast gives null only when the resource exists but is
                    // not a DataTemplate.
                    return (container as FrameworkElement).FindResource("IDB_PART") as DataTemplate;
                }
                else if (viewModel.PanelType.Equals("MARKET", StringComparison.OrdinalIgnoreCase))
                {
                    return (container as FrameworkElement).FindResource("MARKET_PART") as DataTemplate;
                }
                else if (viewModel.PanelType.Equals("BROKER", StringComparison.OrdinalIgnoreCase))
                {
                    return (container as FrameworkElement).FindResource("BROKER_PART") as DataTemplate;
                }
                else if (viewModel.PanelType.Equals("SELF", StringComparison.OrdinalIgnoreCase))
                {
                    return (container as FrameworkElement).FindResource("SELF_PART") as DataTemplate;
                }
                else if (viewModel.PanelType.Equals("IDB_UNDERLINE", StringComparison.OrdinalIgnoreCase))
                {
                    return (container as FrameworkElement).FindResource("IDB_UNDERLINE_PART") as DataTemplate;
                }
                else if (viewModel.PanelType.Equals("MARKET_UNDERLINE", StringComparison.OrdinalIgnoreCase))
                {
                    return (container as FrameworkElement).FindResource("MARKET_UNDERLINE_PART") as DataTemplate;
                }
                else if (viewModel.PanelType.Equals("BROKER_UNDERLINE", StringComparison.OrdinalIgnoreCase))
                {
                    return (container as FrameworkElement).FindResource("BROKER_UNDERLINE_PART") as DataTemplate;
                }
                else if (viewModel.PanelType.Equals("SELF_UNDERLINE", StringComparison.OrdinalIgnoreCase))
                {
                    return (container as FrameworkElement).FindResource("SELF_UNDERLINE_PART") as DataTemplate;
                }
            }

            // Reached for items of any other type and for a PanelType that matches none of the
            // eight names.
            return base.SelectTemplate(item, container);
        }
    }
}
