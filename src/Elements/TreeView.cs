/*
 * Renders a hierarchical list as nested Xamarin Forms views inside a scroll view. Setting
 * ItemsSource or ItemTemplate makes Populate build a vertical StackLayout with one node per
 * top-level item through AddNode. AddNode inflates the template, reads the child list named by
 * ListAttribute by reflection, and wraps items that have children in an Expander whose contents
 * are built only when it first opens. Taps go through one shared command that raises ItemTapped
 * and sets SelectedItem, whose change callback searches the built views, opens the groups on the
 * path and paints the match. expandedItems records which groups have loaded their children and is
 * reset on each rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace MitaDex.Elements
{
    public class TreeView : ScrollView
    {
        /// <summary>
        /// Changing either the template or the source rebuilds the whole tree. Setting both one
        /// after the other builds it twice, and the first pass clears Content if the other value is
        /// still null.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(TreeView), null, BindingMode.OneWay, null, (bindable, value, newValue) => Populate(bindable));

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(TreeView), null, BindingMode.OneWay, null, (bindable, value, newValue) => Populate(bindable));

        /// <summary>
        /// Two-way so a tap can push the selection back to a binding. The change callback searches
        /// the nodes already built in Content and paints the match, and does nothing when Content
        /// is not a StackLayout.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(TreeView), null, BindingMode.TwoWay, null, (bindable, value, newValue) => (bindable as TreeView)?.SelectItem(((bindable as TreeView)?.Content as StackLayout)?.Children, newValue));

        public static readonly BindableProperty GroupIconProperty =
            BindableProperty.Create(nameof(GroupIcon), typeof(ImageSource), typeof(TreeView), null, BindingMode.OneWay, null, null);

        public static readonly BindableProperty ItemIconProperty =
            BindableProperty.Create(nameof(ItemIcon), typeof(ImageSource), typeof(TreeView), null, BindingMode.OneWay, null, null);

        /// <summary>
        /// Names a property on each item whose value, if it is a non-empty IList, makes that item a
        /// group. It is looked up by reflection for every node.
        /// </summary>
        public static readonly BindableProperty ListAttributeProperty =
            BindableProperty.Create(nameof(ListAttribute), typeof(string), typeof(TreeView), null, BindingMode.OneWay, null, null);

        /// <summary>
        /// Left margin of each group's child stack. Stacks nest, so with the default 10 a
        /// grandchild sits 20 units in from its top-level ancestor.
        /// </summary>
        public static readonly BindableProperty IdentationProperty =
            BindableProperty.Create(nameof(Identation), typeof(int), typeof(TreeView), 10, BindingMode.OneWay, null, null);


        /// <summary>
        /// Transparent, the default, turns selection painting off entirely.
        /// </summary>
        public static BindableProperty SelectionBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectionBackgroundColor), typeof(Color), typeof(TreeView), Color.Transparent, BindingMode.OneWay, null, null);

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public ImageSource GroupIcon
        {
            get { return (ImageSource)GetValue(GroupIconProperty); }
            set { SetValue(GroupIconProperty, value); }
        }

        public ImageSource ItemIcon
        {
            get { return (ImageSource)GetValue(ItemIconProperty); }
            set { SetValue(ItemIconProperty, value); }
        }

        public string ListAttribute
        {
            get { return (string)GetValue(ListAttributeProperty); }
            set { SetValue(ListAttributeProperty, value); }
        }

        public int Identation
        {
            get { return (int)GetValue(IdentationProperty); }
            set { SetValue(IdentationProperty, value); }
        }

        public Color SelectionBackgroundColor
        {
            get { return (Color)GetValue(SelectionBackgroundColorProperty); }
            set { SetValue(SelectionBackgroundColorProperty, value); }
        }

        /// <summary>
        /// Reads the top-level node views from the StackLayout that Populate puts in Content.
        /// </summary>
        public IList<View> Children => (Content as StackLayout).Children;
      

        public event EventHandler ItemsUpdated;
        public event EventHandler<TreeItemTappedEventArgs> ItemTapped;

        private Command<object> ItemTappedCommand;

        /// <summary>
        /// Ids of groups whose child nodes have already been created, so reopening a group does not
        /// add them again. Populate clears it on each rebuild.
        /// </summary>
        public List<string> expandedItems = new List<string>();


        public TreeView()
        {
            // The parameter is the tapped node view itself, and its BindingContext is the item.
            // ItemTapped is raised before SelectedItem changes, so handlers still read the
            // previous selection.
            ItemTappedCommand = new Command<object>((o) =>
            {
                this.ItemTapped?.Invoke(this, new TreeItemTappedEventArgs(null, (o as View).BindingContext));
                this.SelectedItem = (o as View).BindingContext;
            });

        }

        /// <summary>
        /// First resets the background of every built node, using the header for groups since that
        /// is the view painted when a group is selected. Then it paints the given view.
        /// </summary>
        private void PaintSelectedItem(object o)
        {
            if (this.SelectionBackgroundColor != Color.Transparent)
            {
                UpdateChildren(this.Children, (item) =>
                {
                    if (item is Expander)
                        ((item as Expander).Header as View).BackgroundColor = Color.Transparent;
                    else
                        (item as View).BackgroundColor = Color.Transparent;

                });

                (o as View).BackgroundColor = this.SelectionBackgroundColor;
            }
        }

        /// <summary>
        /// Depth-first walk that applies p to each view and then descends into an Expander's
        /// content stack, so nodes at every built depth are visited.
        /// </summary>
        private void UpdateChildren(IList<View> children, Action<View> p)
        {
            foreach (var item in children)
            {
                p(item);
                if (item is Expander)
                {
                    var exp = item as Expander;
                    UpdateChildren((exp.Content as StackLayout).Children, p);
                }
            }
        }

        /// <summary>
        /// Depth-first search that compares each BindingContext to newValue by reference. Only
        /// built nodes can match, because a group never opened has an empty content stack. When the
        /// match lies inside a group, each Expander on the way back up is opened, so a match two
        /// levels deep opens both ancestors. Returns whether a match was found.
        /// </summary>
        private bool SelectItem(IList<View> children, object newValue)
        {
            var found = false;
            if (children == null)
                return found;
            foreach (var child in children)
            {
                if (child.BindingContext == newValue)
                {
                    if (child is Expander exp)
                        PaintSelectedItem(exp.Header);
                    else
                        PaintSelectedItem(child);
                    found = true;
                }
                else if (child is Expander exp)
                {
                    // A hit in this subtree ends the loop below, so later siblings are not
                    // searched.
                    found = this.SelectItem((exp.Content as StackLayout).Children, newValue);

                    if (found)
                        exp.IsExpanded = found;
                }

                if (found)
                    break;
            }
            return found;
        }

        static void Populate(BindableObject bindable)
        {
            var tree = (TreeView)bindable;

            // Without both a source and a template nothing can be drawn, so the old tree is
            // removed.
            if (tree.ItemsSource == null || tree.ItemTemplate == null)
            {
                tree.Content = null;
            }
            else
            {
                try
                {
                    StackLayout stackLayout = new StackLayout();

                    // ItemsSource must be an IList. Any exception here is caught and traced below, and
                    // Content keeps its previous tree because it is assigned only after the loop.
                    for (int index = 0; index < (tree.ItemsSource as IList).Count; index++)
                    {
                        AddNode(tree, stackLayout, (tree.ItemsSource as IList)[index]);
                    }
                    // Replaces the previous tree in one step, after all top-level nodes are built.
                    tree.Content = stackLayout;

                    // Reapplies the current selection to the new views, since the previously
                    // painted views were just discarded.
                    if (tree.SelectedItem != null)
                        tree.SelectItem(stackLayout.Children, tree.SelectedItem);

                    // The new tree has no opened groups, so the ids are reset and every group
                    // loads its children again on its first open.
                    tree.expandedItems.Clear();

                    tree.ItemsUpdated?.Invoke(tree, new EventArgs());
                }
                catch (Exception ex)
                {
                    App.Trace(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Builds one node for viewModel and appends it to list. A selector picks a template per
        /// item, a ViewCell result is unwrapped to its View, and anything else throws. Items whose
        /// list property holds a non-empty IList become Expanders with an indented, initially empty
        /// child stack, and all others become leaves. The BindingContext is set last on the
        /// outermost view, so the template view and header inherit it.
        /// </summary>
        static void AddNode(TreeView tree, StackLayout list, object viewModel)
        {
            Object content;
            if (tree.ItemTemplate is DataTemplateSelector selector)
            {
                content = selector.SelectTemplate(viewModel, list).CreateContent();
            }
            else
            {
                content = tree.ItemTemplate.CreateContent();
            }

            if (!(content is View) && (!(content is Xamarin.Forms.ViewCell)))
                throw new Exception("Invalid visual object content");

            View itemView = content is View ? content as View : (content as ViewCell).View;

            // The property is looked up on each item's runtime type, so items of different types
            // can be mixed. A type without the property yields null and becomes a leaf.
            var listAttributeProp = viewModel.GetType().GetProperty(tree.ListAttribute);
            var groupItems = listAttributeProp?.GetValue(viewModel) as IList;

            // isLeaf stays true for entries drawn as leaves: no such property, a value that is
            // not an IList, or an empty list.
            var isLeaf = true;
            if (groupItems is IList list2)
            {
                if (listAttributeProp != null)
                {
                    if (list2 != null && list2.Count > 0)
                    {
                        Xamarin.Forms.Image groupImage = null;
                        // With a group icon, the header becomes a horizontal row of a 20 by 20
                        // image followed by the template view. The image is kept so the expand
                        // handler can rotate it.
                        if (tree.GroupIcon != null)
                        {
                            var layout = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Spacing = 5
                            };
                            groupImage = new Xamarin.Forms.Image { Source = tree.GroupIcon,
                                HeightRequest = 20,
                                WidthRequest = 20,
                                Margin = new Thickness(5, 0, 0, 0),
                                HorizontalOptions = LayoutOptions.Center
                            };
                            layout.Children.Add(groupImage);
                            layout.Children.Add(itemView);

                            itemView = layout;
                        }

                        // The tap listener goes on the header rather than on the Expander. The
                        // command therefore receives the header view, whose BindingContext comes
                        // from the Expander.
                        SetTapListener(itemView, itemView, tree.ItemTappedCommand);

                        StackLayout innerStackLayout = new StackLayout
                        {
                            Margin = new Thickness((double)tree.Identation, 0, 0, 0)
                        };

                        itemView = new Expander {
                            Header = itemView,
                            Content = innerStackLayout
                         };

                        // Every group loads its children when it opens, with or without an icon.
                        // PropertyChanging runs before IsExpanded flips, so a false value here
                        // means the group is about to open.
                        itemView.PropertyChanging += (sender, e) =>
                        {
                            if (e.PropertyName == "IsExpanded")
                            {
                                var exp = itemView as Expander;
                                if (!exp.IsExpanded)
                                {
                                    var item = (sender as Expander).BindingContext;
                                    var itType = item.GetType();
                                    // Only Location and ListTreeItem items have their children
                                    // loaded here, read from their Children property rather than
                                    // through ListAttribute. A group of any other type opens with
                                    // an empty stack.
                                    if (itType == typeof(Data.Entities.Location))
                                    {
                                        // Because of the id check, the first opening builds the
                                        // child nodes and later openings reuse those views.
                                        if (!tree.expandedItems.Contains((item as Data.Entities.Location).Id))
                                        {
                                            tree.expandedItems.Add((item as Data.Entities.Location).Id);
                                            var children = (item as Data.Entities.Location).Children;

                                            for (int index = 0; index < children.Count; index++)
                                            {
                                                AddNode(tree, ((sender as Expander).Content as StackLayout), children[index]);
                                            }
                                        }

                                    }
                                    else if (itType == typeof(Data.Entities.ListTreeItem))
                                    {
                                        if (!tree.expandedItems.Contains((item as Data.Entities.ListTreeItem).Id))
                                        {
                                            tree.expandedItems.Add((item as Data.Entities.ListTreeItem).Id);
                                            var children = (item as Data.Entities.ListTreeItem).Children;

                                            for (int index = 0; index < children.Count; index++)
                                            {
                                                AddNode(tree, ((sender as Expander).Content as StackLayout), children[index]);
                                            }
                                        }
                                    }

                                    // Turns the group icon to 90 degrees over 250 ms while opening
                                    // and back to 0 when closing. Without a group icon, groupImage
                                    // is null and nothing animates.
                                    groupImage?.RotateTo(90.0, 250, Easing.SinInOut);
                                }
                                else
                                    groupImage?.RotateTo(0.0, 250, Easing.SinInOut);
                            }
                        };
                        isLeaf = false;
                    }
                }
            }

            if (isLeaf)
            {
                // Uses the same row layout as the group header, but with ItemIcon, and keeps no
                // reference to the image because leaves do not animate.
                if (tree.ItemIcon != null)
                {
                    var layout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 5
                    };

                    layout.Children.Add(
                                new Xamarin.Forms.Image
                                {
                                    Source = tree.ItemIcon,
                                    HeightRequest = 20,
                                    WidthRequest = 20,
                                    Margin = new Thickness(5, 0, 0, 0),
                                    HorizontalOptions = LayoutOptions.Center
                                });
                    layout.Children.Add(itemView);

                    itemView = layout;
                }

                SetTapListener(itemView, itemView, tree.ItemTappedCommand);
            }

            itemView.BindingContext = viewModel;
            list.Children.Add(itemView);
        }

        /// <summary>
        /// Adds a tap recognizer that passes item to command. Both callers pass the node view
        /// itself, so the command can read its BindingContext. A null view gets no recognizer.
        /// </summary>
        private static void SetTapListener(View v, object item, Command command)
        {
            if (v != null)
            {
                v.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = command,
                    CommandParameter = item
                });
            }
        }
    }
}
