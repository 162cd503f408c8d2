/*
 * Carries a tapped tree item and its group as untyped objects, fixed at construction, to event
 * handlers.
 */
using System;

namespace MitaDex.Elements
{
    public class TreeItemTappedEventArgs : EventArgs
    {
        public TreeItemTappedEventArgs(object group, object item)
        {
            Group = group;
            Item = item;
        }

        public object Group { get; }
        public object Item { get; }
    }
}
