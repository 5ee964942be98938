/*
 * Loads the redirect endpoints for a group connection's system node through an XPO session and
 * fills an image combo box with them, sorted by name. The list always starts with an entry whose
 * value is DBNull.Value. FillRedirectEndpoints then picks the selection in a fixed order: first a
 * requested endpoint matched by Id, then the item that was selected before the refill, then, if
 * asked, the DBNull entry.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.Xpo;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.Xpo;

    using ObvaTo.Data;
    using ObvaTo.Data.SpDef;

    internal static class RedirectEndpointComboHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<DbRedirectEndpoint> GetRedirectEndpoints(Session session, DbGroupConnection dbGroupConnection)
        {
            List<DbRedirectEndpoint> result = new List<DbRedirectEndpoint>();
            // When there is no SystemNodeId, the empty list is returned rather than null.
            if (dbGroupConnection.SystemNodeId != null)
            {
                result = session.Query<DbRedirectEndpoint>()
                                       .Where(x => x.SystemNodeId.Id == dbGroupConnection.SystemNodeId.Id).ToList();
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ImageComboBoxItem GetSelectedItem(ImageComboBoxEdit combo)
        {
            return combo.SelectedItem as ImageComboBoxItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FillRedirectEndpoints(ImageComboBoxEdit combo, IEnumerable<DbRedirectEndpoint> endpoints, DbRedirectEndpoint defaultToSelectItem, bool selectAllIfNone)
        {
            var sortedEndpoints = endpoints.OrderBy(x => x.Name).ToList();
            // The selection is captured before Items.Clear, because clearing the items would lose
            // it.
            var selectedItem = GetSelectedItem(combo);

            combo.Properties.Items.Clear();
            // This entry uses image index -1, while endpoints use index 0.
            combo.Properties.Items.Add(new ImageComboBoxItem("<Для всех потребителей>", DBNull.Value, -1));

            foreach (var endpoint in sortedEndpoints)
            {
                combo.Properties.Items.Add(new ImageComboBoxItem(endpoint.Name, endpoint, 0));
            }

            // Matching by Id lets the default be selected even when it is a different object
            // instance for the same record.
            ImageComboBoxItem itemToSelect = defaultToSelectItem != null
                                                                     ? combo.Properties.Items.FirstOrDefault(
                                                                         x => (x.Value is DbRedirectEndpoint &&
                                                                               ((DbRedirectEndpoint)x.Value).Id ==
                                                                               defaultToSelectItem.Id))
                                                                     : null;
            // The old value is compared with ==, which on object is reference equality. Only the
            // same endpoint instance, or DBNull.Value, matches again.
            if (itemToSelect == null)
                itemToSelect = selectedItem != null
                                                       ? combo.Properties.Items.FirstOrDefault(
                                                           x => x.Value == selectedItem.Value)
                                                       : null;
            // For example, with no default and no previous selection, selectAllIfNone set to true
            // picks the DBNull entry. When it is false, the selection is cleared below.
            if (itemToSelect == null && selectAllIfNone)
                itemToSelect = combo.Properties.Items.FirstOrDefault(x => x.Value == DBNull.Value);

            if (itemToSelect != null)
            {
                combo.SelectedItem = itemToSelect;
            }
            else
            {
                combo.SelectedItem = null;
            }
        }
    }
}
