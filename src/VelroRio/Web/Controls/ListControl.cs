using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;

namespace VelroRio.Web.Controls
{
    /// <summary>
    /// A class with helper methods to manipulate <see cref="System.Web.UI.WebControls.ListControl"/> objects.
    /// </summary>
    public class ListControl
    {
        /// <summary>
        /// Sorts a <see cref="System.Web.UI.WebControls.ListControl"/> server control.
        /// </summary>
        /// <param name="control">Any ListControl to sort.</param>
        public static void SortItems(System.Web.UI.WebControls.ListControl control)
        {
            // Zero or one item needs no sorting, and returning early avoids clearing and re-adding
            // the items.
            if (control.Items.Count < 2) return;

            // Items are copied out because the collection is cleared before they are re-added. The
            // same ListItem objects are kept, so Value and Selected survive.
            var items = new ListItem[control.Items.Count];
            for (var i = 0; i < control.Items.Count; i++)
            {
                items[i] = control.Items[i];
            }
            Array.Sort(items, new ListItemComparer());
            control.Items.Clear();
            control.Items.AddRange(items);
        }

        private class ListItemComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                // Compares by Text only, ignoring case under the current culture. Array.Sort is
                // not stable, so items with equal text may change order.
                var comparer = new CaseInsensitiveComparer();
                return comparer.Compare(((ListItem)x).Text, ((ListItem)y).Text);
            }
        }
    }
}
