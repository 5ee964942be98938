/*
 * Holds two initially empty lists of DevExpress bar items; the menu list pairs each item with a
 * boolean flag.
 */
using DevExpress.XtraBars;
using System;
using System.Collections.Generic;

namespace ObvaTo.Forms
{
    public class MakeSkinMenuItemsResult
    {
        public List<BarItem> ItemsToBarManager { get; private set; } = new List<BarItem>();

        public List<Tuple<BarItem, bool>> ItemsToMenu { get; private set; } = new List<Tuple<BarItem, bool>>();
    }
}
