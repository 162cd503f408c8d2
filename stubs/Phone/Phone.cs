// Stand-in for the phone: it starts the app as Xamarin.Forms' platform would, shows the current
// page (or the popup over it) as text with its controls numbered, and carries out the person's
// commands. The tests drive it the same way.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Rg.Plugins.Popup.Services;
using SignaturePad.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace StandIns.Phone
{
    public class Phone
    {

        private readonly List<(object Control, Element Owner)> _controls = new List<(object, Element)>();

        public UiThread Ui { get; } = new UiThread();

        public Application App { get; private set; }

        public Shell Shell => (Shell)App.MainPage;

        /// <summary>Sets up the platform part on this thread, creates the app and sends it start.</summary>
        public static Phone Start(Func<Application> createApp)
        {
            var phone = new Phone();
            System.Threading.SynchronizationContext.SetSynchronizationContext(phone.Ui);
            Device.PlatformServices = new PhonePlatform(phone.Ui);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesStore>();
            if (!Log.Listeners.Any(l => l is FormsLog))
                Log.Listeners.Add(new FormsLog());
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync();
            phone.App = createApp();
            phone.App.SendStart();
            phone.Settle();
            return phone;
        }

        /// <summary>Runs the app's queued work until it is quiet and nothing is loading.</summary>
        public void Settle(int seconds = 60) => Ui.RunUntilQuiet(150, TimeSpan.FromSeconds(seconds), Realise);

        /// <summary>Creates the current ShellContent's page where a renderer would.</summary>
        private bool Realise()
        {
            var content = (App?.MainPage as Shell)?.CurrentItem?.CurrentItem?.CurrentItem;
            if (content != null && ((IShellContentController)content).Page == null)
            {
                ((IShellContentController)content).GetOrCreateContent();
                return true;
            }
            return Handset.Loading != null;
        }

        /// <summary>The popup on top, else the modal page on top, else the Shell's page.</summary>
        public Page CurrentPage
        {
            get
            {
                var popups = PopupNavigation.Instance.PopupStack;
                if (popups.Count > 0)
                    return popups[popups.Count - 1];
                var modals = Shell.Navigation.ModalStack;
                return modals.Count > 0 ? modals[modals.Count - 1] : Shell.CurrentPage;
            }
        }

        /// <summary>The screen as text; the numbers are those the commands take.</summary>
        public string Render()
        {
            _controls.Clear();
            var screen = new StringBuilder();
            if (Shell.FlyoutIsPresented)
                RenderFlyout(screen);
            else
            {
                var page = CurrentPage;
                screen.AppendLine($"== {page?.GetType().Name} {page?.Title} ==");
                if (page != null)
                    Walk(page, screen, 0);
            }
            if (Handset.Loading != null)
                screen.AppendLine($"[loading] {Handset.Loading}");
            foreach (var line in Handset.TakeShown())
                screen.AppendLine(line);
            return screen.ToString();
        }

        private void RenderFlyout(StringBuilder screen)
        {
            screen.AppendLine("== menu ==");
            var header = ((IShellController)Shell).FlyoutHeader;
            if (header != null)
                Walk(header, screen, 0);
            foreach (var item in ((IShellController)Shell).GenerateFlyoutGrouping().SelectMany(g => g))
                screen.AppendLine($"[{Number(item, item)}] {(item as BaseShellItem)?.Title ?? (item as MenuItem)?.Text}");
        }

        private int Number(object control, Element owner)
        {
            _controls.Add((control, owner));
            return _controls.Count;
        }

        private void Walk(Element element, StringBuilder screen, int depth)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            var line = Describe(element);
            if (line != null)
                screen.AppendLine(new string(' ', depth * 2) + line);
            if (element is ListView list)
            {
                var cells = list.TemplatedItems;
                for (int i = 0; i < cells.Count; i++)
                {
                    // Every templated item is listed and numbered, whereas a device shows only the
                    // rows on screen.
                    screen.AppendLine(new string(' ', depth * 2 + 2) + $"[{Number(cells[i], list)}] item");
                    if (cells[i] is ViewCell cell)
                        Walk(cell.View, screen, depth + 2);
                    else if (cells[i] is TextCell text)
                        screen.AppendLine(new string(' ', depth * 2 + 4) + text.Text);
                }
                return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, screen, line == null ? depth : depth + 1);
        }

        private string Describe(Element element)
        {
            string enabled = Disabled(element) ? " (disabled)" : "";
            switch (element)
            {
                case Entry entry:
                    return $"[{Number(entry, entry)}] entry \"{(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}\" ({entry.Placeholder}){enabled}";
                case Editor editor:
                    return $"[{Number(editor, editor)}] editor \"{editor.Text}\" ({editor.Placeholder}){enabled}";
                case SearchBar search:
                    return $"[{Number(search, search)}] search \"{search.Text}\"";
                case Button button:
                    return $"[{Number(button, button)}] button {button.Text ?? (button.ImageSource as FileImageSource)?.File}{enabled}";
                case ImageButton image:
                    return $"[{Number(image, image)}] button ({(image.Source as FileImageSource)?.File}){enabled}";
                case Picker picker:
                    var chosen = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                    return $"[{Number(picker, picker)}] picker \"{chosen}\" of " + string.Join(" | ", picker.Items.Select((item, i) => $"{i}:{item}")) + enabled;
                case Switch toggle:
                    return $"[{Number(toggle, toggle)}] switch {(toggle.IsToggled ? "on" : "off")}{enabled}";
                case CheckBox check:
                    return $"[{Number(check, check)}] checkbox [{(check.IsChecked ? "x" : " ")}] {(check as MitaDex.Elements.CustomCheckBox)?.Text}{enabled}";
                case RadioButton radio:
                    return $"[{Number(radio, radio)}] radio ({(radio.IsChecked ? "x" : " ")}) {radio.Content}{enabled}";
                case DatePicker date:
                    return $"[{Number(date, date)}] date {date.Date:dd/MM/yyyy}{enabled}";
                case TimePicker time:
                    return $"[{Number(time, time)}] time {time.Time:hh\\:mm}{enabled}";
                case Label label:
                    var spans = label.FormattedText?.Spans;
                    var text = spans != null ? string.Concat(spans.Select(span => span.GestureRecognizers.Count > 0 ? $"[{Number(span, label)}]{span.Text}" : span.Text)) : label.Text;
                    return Tappable(label) ? $"[{Number(label, label)}] {text}{enabled}" : string.IsNullOrEmpty(text) ? null : text;
                case Map map:
                    return "map: " + string.Join(", ", map.Pins.Select(p => $"pin at {p.Position.Latitude.ToString(CultureInfo.InvariantCulture)};{p.Position.Longitude.ToString(CultureInfo.InvariantCulture)}"));
                case SignaturePadView pad:
                    return $"[{Number(pad, pad)}] signature pad ({pad.Strokes.Count} strokes){enabled}";
                case Image image when image.Source != null:
                    return $"image {(image.Source as FileImageSource)?.File ?? "(picture)"}";
                case View view when Tappable(view):
                    return $"[{Number(view, view)}] >{enabled}";
                default:
                    return null;
            }
        }

        /// <summary>A disabled layout takes the touches of the controls inside it, as the platforms' renderers do.</summary>
        private static bool Disabled(Element element)
        {
            for (; element != null; element = element.Parent)
                if (element is VisualElement visual && !visual.IsEnabled)
                    return true;
            return false;
        }

        /// <summary>
        /// Only a TapGestureRecognizer makes a view tappable here; other gesture recognizers are
        /// neither shown nor driven.
        /// </summary>
        private static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        /// <summary>Carries out one command and lets the app settle; false for quit.</summary>
        public bool Do(string command)
        {
            var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                Settle();
                return true;
            }
            object control = null;
            Element owner = null;
            if (words.Length > 1 && int.TryParse(words[1], out int n) && n >= 1 && n <= _controls.Count)
                (control, owner) = _controls[n - 1];
            string argument = words.Length > 2 ? words[2] : "";
            if (owner != null && Disabled(owner))
            {
                Handset.Show($"[phone] {words[1]} is disabled");
                return true;
            }

            switch (words[0])
            {
                case "quit":
                    return false;
                case "menu":
                    Shell.FlyoutIsPresented = true;
                    break;
                case "offline":
                    Handset.Online = false;
                    break;
                case "online":
                    Handset.Online = true;
                    break;
                case "back":
                    if (Shell.FlyoutIsPresented)
                        Shell.FlyoutIsPresented = false;
                    else if (PopupNavigation.Instance.PopupStack.Count > 0)
                        PopupNavigation.Instance.PopAsync();
                    else if (Shell.Navigation.ModalStack.Count > 0)
                        Shell.Navigation.PopModalAsync();
                    else if (Shell.GetBackButtonBehavior(CurrentPage)?.Command is System.Windows.Input.ICommand back)
                        back.Execute(Shell.GetBackButtonBehavior(CurrentPage).CommandParameter);
                    else
                        Shell.SendBackButtonPressed();
                    break;
                case "type" when control is InputView input:
                    Focus(input, true);
                    // Sets the whole text in one assignment, so TextChanged fires once; typing on
                    // a device raises it for each keystroke.
                    input.Text = argument;
                    Focus(input, false);
                    break;
                case "pick" when control is Picker picker:
                    picker.SelectedIndex = int.Parse(argument);
                    break;
                case "toggle" when control is Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case "toggle" when control is CheckBox check:
                    check.IsChecked = !check.IsChecked;
                    break;
                case "toggle" when control is RadioButton radio:
                    // Toggling a checked radio button unchecks it here, while a tap on a device
                    // only ever checks one.
                    radio.IsChecked = !radio.IsChecked;
                    break;
                case "date" when control is DatePicker date:
                    // Sets Date directly without the platform's dialog.
                    date.Date = DateTime.ParseExact(argument, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    break;
                case "time" when control is TimePicker time:
                    time.Time = TimeSpan.Parse(argument, CultureInfo.InvariantCulture);
                    break;
                case "tap" when control != null:
                    Tap(control, owner);
                    break;
                default:
                    Handset.Show($"[phone] unknown command: {command} (type N text, tap N, pick N i, toggle N, date N dd/MM/yyyy, time N HH:mm, back, menu, offline, online, quit)");
                    break;
            }
            Settle();
            return true;
        }

        private void Tap(object control, Element owner)
        {
            switch (control)
            {
                case Button button:
                    // Raises Clicked and runs Command only; the Pressed and Released events a
                    // device sends around a tap are not raised here.
                    button.SendClicked();
                    break;
                case ImageButton image:
                    image.SendClicked();
                    break;
                case InputView input:
                    Focus(input, true);
                    Focus(input, false);
                    break;
                case Cell cell:
                    var list = (ListView)owner;
                    list.NotifyRowTapped(list.TemplatedItems.IndexOf(cell), cell);
                    break;
                case IMenuItemController menu:
                    menu.Activate();
                    break;
                case ShellItem item:
                    Shell.FlyoutIsPresented = false;
                    Shell.CurrentItem = item;
                    break;
                case Span span:
                    foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped((View)owner);
                    break;
                case View view:
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(view);
                    break;
            }
        }

        private static void Focus(VisualElement element, bool focused)
            => ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);
    }
}
