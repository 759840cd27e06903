/*
 * Shows a list of names as checkable entries in a combo box and writes the checked names into its
 * text. Assigning Nodes rebuilds the item list and binds it again. Each checkbox click then
 * rescans that same list and joins the checked names with commas. The joined string is kept, so
 * SelectText returns the last text shown, and ListItem exposes the live item objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FENRARA.Garriza.Plugin.Framework.Controls.MultiSelectCombobox
{
    /// <summary>
    /// Interaction logic for MultiComboBoxCom.xaml
    /// </summary>
    public partial class MultiComboBoxCom : UserControl
    {
        public MultiComboBoxCom()
        {
            InitializeComponent();
        }
        private List<MultiSelectItem> _listItem = new List<MultiSelectItem>();

        private string _selectText = "";

        /// <summary>
        /// Reads IsChecked from every item rather than from the sender, so the text reflects the
        /// whole list; for example, items a, b and c with a and c checked give "a,c".
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in _listItem)
            {
                if (item.IsChecked)
                {
                    sb.Append(item.Name + ",");
                }

            }
            _selectText = sb.ToString();
            // Drops the trailing comma the loop leaves; with nothing checked, the text stays
            // empty.
            if (_selectText.EndsWith(","))
            {
                _selectText = _selectText.Substring(0, _selectText.Length - 1);
            }
            combox.Text = _selectText;
        }

        public List<string> Nodes
        {
            set
            {
                // A null assignment is ignored and keeps the current items.
                if (value != null)
                {
                    _listItem.Clear();

                    foreach (var item in value)
                    {
                        MultiSelectItem itemEdit = new MultiSelectItem();
                        itemEdit.Name = item;

                        _listItem.Add(itemEdit);
                    }

                    // List<T> raises no change notifications, so the source is reset before the
                    // same instance is assigned again, which refreshes the drop-down.
                    combox.ItemsSource = null;
                    combox.ItemsSource = _listItem;
                }
            }
        }

        public List<MultiSelectItem> ListItem
        {
            get
            {
                return _listItem;
            }
        }

        public string SelectText
        {
            get { return _selectText; }
        }
    }

    /// <summary>
    /// One entry's name and checked flag; the click handler reads the flag when it rebuilds the
    /// combo text.
    /// </summary>
    public class MultiSelectItem
    {
        public string Name { get; set; }

        private bool _isChecked;

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                }
            }
        }
    }
}
