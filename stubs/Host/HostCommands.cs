// Stands in for the phone's touch screen and its map renderer: lists the screen on top and takes the user's touches,
// one command a line (see Help), as the platform would hand them to the app's views.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace GarveRen.Host
{
    /// <summary>
    /// The user's touches, read from lines of text.
    /// </summary>
    public sealed class HostCommands
    {
        #region Fields

        private const string Help = @"Commands:
  screen              list the open alerts and the screen on top, each item with its number
  menu                open the side menu and list it, each entry with its number (m1, m2...)
  tap WHAT            tap a button, toolbar item, tappable view or list row by its number or text (a whole text
                      before whole words of it), or side menu entry mN; while the side menu is open and no popup
                      covers it, a tap goes to the side menu
  type N TEXT         type the text into entry N (replacing what it holds)
  pick N ITEM         choose the item in picker N
  set N VALUE         set date picker N (yyyy-mm-dd), time picker N (hh:mm), switch N (on/off), stepper or slider N
  tab TITLE           select the tab with the title
  back                press Back (an open side menu closes)
  map LAT,LON         tap the map shown at the position
  y / n               answer the oldest open alert (y accepts; an alert not open yet is waited for)";

        private static readonly MethodInfo GetContext = typeof(BindableObject).GetMethod("GetContext", BindingFlags.Instance | BindingFlags.NonPublic);
        private readonly HostPlatform _platform;

        #endregion

        /// <summary>
        /// The touch screen of the platform.
        /// </summary>
        public HostCommands(HostPlatform platform)
        {
            _platform = platform;
        }

        #region Running a command

        /// <summary>
        /// Carries out one command line and prints what it showed or why it could not be done.
        /// </summary>
        public void Run(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "screen":
                        foreach (var alert in _platform.OpenAlerts)
                        {
                            _platform.Print("Open alert: " + HostPlatform.Describe(alert));
                        }
                        List(_platform.TopScreen(), "");
                        break;
                    case "menu":
                        // As a swipe does: the side menu is presented, and appears.
                        var flyoutPage = Application.Current.MainPage as FlyoutPage ?? throw new InvalidOperationException("no side menu");
                        flyoutPage.IsPresented = true;
                        _platform.Pump();
                        List(flyoutPage.Flyout, "m");
                        break;
                    case "tap":
                        Tap(rest);
                        break;
                    case "type":
                        var (entry, text) = Target<InputView>(rest);
                        // The whole text is set at once, so TextChanged fires a single time with
                        // the full text. Typing on the device instead changes Text with each
                        // keystroke, and each change raises its own TextChanged.
                        entry.Text = text;
                        break;
                    case "pick":
                        Pick(rest);
                        break;
                    case "set":
                        Set(rest);
                        break;
                    case "tab":
                        var tabs = Tabs() ?? throw new InvalidOperationException("no tabs on the screen");
                        tabs.CurrentPage = tabs.Children.FirstOrDefault(page => Same(page.Title, rest)) ?? throw new InvalidOperationException("no tab " + rest);
                        break;
                    case "back":
                        Back();
                        break;
                    case "map":
                        var position = rest.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                        var map = _platform.TopScreen().Descendants().OfType<MapChoiceMap>().FirstOrDefault(x => !Hidden(x)) ?? throw new InvalidOperationException("no map to tap on the screen");
                        map.SendMapClicked(new Position(position[0], position[1]));
                        break;
                    default:
                        _platform.Print(Help);
                        break;
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
            {
                _platform.Print("Cannot: " + e.Message);
            }
        }

        #endregion

        #region Listing

        private void List(Page screen, string prefix)
        {
            if (screen == null)
                throw new InvalidOperationException("no side menu");
            var names = Names(screen);
            _platform.Print("Screen: " + (string.IsNullOrEmpty(screen.Title) ? screen.GetType().Name : $"{screen.GetType().Name} \"{screen.Title}\"")
                + (prefix == "" && MenuOpen() ? " (the side menu is open over it)" : prefix == "m" && !MenuOpen() ? " (a popup covers it)" : ""));
            var tabs = prefix == "" ? Tabs() : null;
            if (tabs != null)
            {
                _platform.Print("  tabs: " + string.Join(", ", tabs.Children.Select(page => page == tabs.CurrentPage ? $"[{page.Title}]" : page.Title)));
            }
            var number = 0;
            foreach (var (element, description) in Items(screen, names))
            {
                _platform.Print(element == null ? "  " + description : $"  [{prefix}{++number}] {description}");
            }
        }

        /// <summary>
        /// What the screen shows, in its order: the labels (with no element, as they take no touch) and the elements
        /// that take a touch, each described as it is listed.
        /// </summary>
        private IEnumerable<(Element, string)> Items(Page screen, Dictionary<Element, string> names)
        {
            var shown = screen is TabbedPage tabbed ? tabbed.CurrentPage : screen;
            foreach (var item in Pages(shown).SelectMany(page => page.ToolbarItems).Distinct())
            {
                yield return (item, $"toolbar \"{(string.IsNullOrEmpty(item.Text) ? Named(item, names) : item.Text)}\"");
            }
            foreach (var item in Walk(shown, names))
            {
                yield return item;
            }
        }

        private IEnumerable<(Element, string)> Walk(Element element, Dictionary<Element, string> names)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            var name = Named(element, names);
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text ?? label.FormattedText?.ToString()))
                        yield return (null, $"\"{label.Text ?? label.FormattedText.ToString()}\"" + Colour(label));
                    yield break;
                case Button button:
                    var buttonText = string.IsNullOrEmpty(button.Text) ? (button.ImageSource as FileImageSource)?.File ?? name : button.Text;
                    yield return (button, $"button \"{buttonText}\"" + Colour(button) + (button.IsEnabled ? "" : " (disabled)"));
                    yield break;
                case Entry entry:
                    yield return (entry, $"entry{Words(name, entry.Placeholder)} = \"{(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}\"");
                    yield break;
                case Editor editor:
                    yield return (editor, $"editor{Words(name)} = \"{editor.Text}\"");
                    yield break;
                case Picker picker:
                    yield return (picker, $"picker{Words(name, picker.Title)} = \"{picker.SelectedItem}\" of: {string.Join(", ", picker.Items)}");
                    yield break;
                case DatePicker datePicker:
                    yield return (datePicker, $"date{Words(name)} = {datePicker.Date:yyyy-MM-dd}");
                    yield break;
                case TimePicker timePicker:
                    yield return (timePicker, $"time{Words(name)} = {timePicker.Time:hh\\:mm}");
                    yield break;
                case Switch toggle:
                    yield return (toggle, $"switch{Words(name)} = {(toggle.IsToggled ? "on" : "off")}");
                    yield break;
                case Stepper stepper:
                    yield return (stepper, $"stepper{Words(name)} = {stepper.Value.ToString(CultureInfo.InvariantCulture)} ({stepper.Minimum}..{stepper.Maximum})");
                    yield break;
                case Slider slider:
                    yield return (slider, $"slider{Words(name)} = {slider.Value.ToString(CultureInfo.InvariantCulture)} ({slider.Minimum}..{slider.Maximum})");
                    yield break;
                case Map map:
                    var pins = string.Join("; ", map.Pins.Select(pin => $"{pin.Label} {Format(pin.Position)}"));
                    yield return (null, $"map{Words(name)}: centre {(map.VisibleRegion == null ? "not set" : Format(map.VisibleRegion.Center))}, pins: {pins}");
                    yield break;
                case ListView list:
                    for (var row = 0; row < (list.ItemsSource?.Cast<object>().Count() ?? 0); row++)
                    {
                        var cell = list.TemplatedItems[row];
                        yield return (new Row(list, row), $"row \"{Text(cell)}\"" + ((cell as ViewCell)?.View is View cellView ? Colour(cellView) : ""));
                    }
                    yield break;
                case View view when Tappable(view):
                    var text = Text(view);
                    yield return (view, $"tap \"{(string.IsNullOrEmpty(text) ? (string.IsNullOrEmpty(name) ? view.ClassId : name) : text)}\"" + Colour(view));
                    yield break;
                case Image image:
                    var source = Source(image);
                    if (source.Length > 0)
                        yield return (null, "image " + source + Colour(image));
                    yield break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                foreach (var item in Walk(child, names))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// The texts of the labels, images and switches the element shows, joined.
        /// </summary>
        private string Text(Element element)
        {
            var root = element is ViewCell cell ? cell.View : element;
            if (element is TextCell textCell)
                return string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(x => !string.IsNullOrEmpty(x)));
            if (root == null)
                return "";
            if (root is Image image)
                return Source(image).Length > 0 ? "image " + Source(image) : "";
            // The element's own children, so that a tappable view is not listed again inside itself.
            var parts = root is Label ? new[] { root } : ((IElementController)root).LogicalChildren.ToArray();
            return string.Join(" | ", parts.SelectMany(part => Walk(part, new Dictionary<Element, string>()))
                .Where(item => item.Item1 == null || item.Item1 is Switch).Select(item => item.Item2.Replace("\"", "")));
        }

        /// <summary>
        /// What an image shows: its source file, else its style's key (with "(photo)" for a picture from a stream).
        /// </summary>
        private static string Source(Image image)
        {
            if (image.Source is FileImageSource file && !string.IsNullOrEmpty(file.File))
                return file.File;
            var style = image.Style == null ? null : Application.Current.Resources.FirstOrDefault(pair => pair.Value == image.Style).Key;
            return (style + (image.Source is StreamImageSource ? " (photo)" : "")).Trim();
        }

        /// <summary>
        /// The background colour set on the view itself (by the code, a binding or its page), not by a style or a
        /// resource, after " on ".
        /// </summary>
        private static string Colour(VisualElement view)
        {
            var context = GetContext.Invoke(view, new object[] { VisualElement.BackgroundColorProperty });
            var how = context?.GetType().GetField("Attributes").GetValue(context).ToString() ?? "IsDefaultValue";
            var colour = view.BackgroundColor;
            if (how.Contains("IsSetFromStyle") || how.Contains("IsDynamicResource") || colour == Color.Default || colour.A == 0)
                return "";
            var named = typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(field => field.FieldType == typeof(Color) && (Color)field.GetValue(null) == colour);
            return " on " + (named?.Name ?? colour.ToHex());
        }

        /// <summary>
        /// The x:Name of each element of the screen that has one: the fields the page and its own views keep of them.
        /// </summary>
        private static Dictionary<Element, string> Names(Page screen)
        {
            var names = new Dictionary<Element, string>();
            foreach (var owner in screen.Descendants().Prepend(screen).Where(x => x.GetType().Assembly == typeof(App).Assembly))
            {
                foreach (var field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                {
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(owner) is Element element && !names.ContainsKey(element))
                        names[element] = field.Name;
                }
                foreach (var item in (owner as Page)?.ToolbarItems ?? Enumerable.Empty<ToolbarItem>())
                {
                    if (!names.ContainsKey(item))
                        names[item] = item.IconImageSource is FileImageSource icon ? icon.File : "";
                }
            }
            return names;
        }

        /// <summary>
        /// The x:Name and the quoted title of an item, those it has, each after a space.
        /// </summary>
        private static string Words(string name, string title = null) =>
            (string.IsNullOrEmpty(name) ? "" : " " + name) + (string.IsNullOrEmpty(title) ? "" : $" \"{title}\"");

        private static string Named(Element element, Dictionary<Element, string> names) => names.TryGetValue(element, out var name) ? name : "";

        private static string Format(Position position) =>
            position.Latitude.ToString(CultureInfo.InvariantCulture) + "," + position.Longitude.ToString(CultureInfo.InvariantCulture);

        #endregion

        #region Touches

        /// <summary>
        /// A row of a list, as the screen lists it.
        /// </summary>
        private sealed class Row : Element
        {
            public Row(ListView list, int index)
            {
                List = list;
                Index = index;
            }

            public ListView List { get; }

            public int Index { get; }
        }

        /// <summary>
        /// Taps what the word names: a side menu entry mN, else while the side menu is open one of its entries, else an
        /// item of the screen on top.
        /// </summary>
        private void Tap(string what)
        {
            var menu = MenuOpen() || Regex.IsMatch(what, "^m[0-9]+$");
            var (target, description) = Find(what, menu ? (Application.Current.MainPage as FlyoutPage)?.Flyout : _platform.TopScreen(), menu ? "m" : "");
            switch (target)
            {
                case null:
                    throw new InvalidOperationException("nothing to tap named " + what + (menu ? " in the side menu" : ""));
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    break;
                case Button button:
                    // Only Clicked is raised here, which also runs the button's Command. A touch
                    // on the device also raises Pressed before it and Released after it.
                    button.SendClicked();
                    break;
                case Row row:
                    row.List.NotifyRowTapped(row.Index, null);
                    break;
                case View view when Tappable(view):
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    {
                        // Every tap recognizer on the view fires once, whatever its
                        // NumberOfTapsRequired. On the device, a recognizer that needs two taps
                        // fires only on a double tap.
                        tap.SendTapped(view);
                    }
                    break;
                default:
                    throw new InvalidOperationException(description.Trim() + " takes no tap");
            }
        }

        /// <summary>
        /// The item of the screen that the word names, and its description: its number in the listing, or its text
        /// (first the whole text, then whole words of it).
        /// </summary>
        private (Element, string) Find(string what, Page screen, string prefix)
        {
            if (screen == null)
                return (null, null);
            var items = Items(screen, Names(screen)).Where(item => item.Item1 != null).ToList();
            if (what.StartsWith(prefix, StringComparison.Ordinal) && int.TryParse(what.Substring(prefix.Length), out var number))
                return number >= 1 && number <= items.Count ? items[number - 1] : (null, null);
            if (prefix == "m" && int.TryParse(what, out _))
                return (null, null);
            var whole = items.FirstOrDefault(item => Quoted(item.Item2).Any(text => Same(text, what)));
            var words = new Regex(@"(?<!\w)" + Regex.Escape(what.Trim()) + @"(?!\w)", RegexOptions.IgnoreCase);
            return whole.Item1 != null ? whole : items.FirstOrDefault(item => Quoted(item.Item2).Any(words.IsMatch));
        }

        /// <summary>
        /// True while the side menu is presented and no popup or modal page covers it.
        /// </summary>
        private static bool MenuOpen() =>
            Application.Current.MainPage is FlyoutPage flyoutPage && flyoutPage.IsPresented && PopupNavigation.Instance.PopupStack.Count == 0 && flyoutPage.Navigation.ModalStack.Count == 0;

        private static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        private static IEnumerable<string> Quoted(string description)
        {
            var start = description.IndexOf('"');
            var end = description.IndexOf('"', start + 1);
            var text = start < 0 || end < 0 ? "" : description.Substring(start + 1, end - start - 1);
            return text.Split('|').Select(x => x.Trim()).Append(text).Append(text.Replace(" | ", " "));
        }

        private static bool Same(string text, string what) => string.Equals(text?.Trim(), what.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The element of the type that the number in front of the words names, and the words after it.
        /// </summary>
        private (T, string) Target<T>(string words) where T : Element
        {
            var parts = words.Split(new[] { ' ' }, 2);
            var target = Find(parts[0], _platform.TopScreen(), "").Item1 as T ?? throw new InvalidOperationException($"item {parts[0]} is no {typeof(T).Name.ToLowerInvariant()}");
            return (target, parts.Length > 1 ? parts[1] : "");
        }

        private void Pick(string words)
        {
            var (picker, item) = Target<Picker>(words);
            var index = picker.Items.ToList().FindIndex(x => Same(x, item));
            picker.SelectedIndex = index >= 0 ? index : throw new InvalidOperationException("no item " + item);
        }

        private void Set(string words)
        {
            var (target, value) = Target<View>(words);
            switch (target)
            {
                case DatePicker datePicker:
                    datePicker.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case TimePicker timePicker:
                    timePicker.Time = TimeSpan.ParseExact(value, "h\\:mm", CultureInfo.InvariantCulture);
                    break;
                case Switch toggle:
                    toggle.IsToggled = Same(value, "on");
                    break;
                case Stepper stepper:
                    stepper.Value = double.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case Slider slider:
                    ((ISliderController)slider).SendDragStarted();
                    slider.Value = double.Parse(value, CultureInfo.InvariantCulture);
                    ((ISliderController)slider).SendDragCompleted();
                    break;
                default:
                    throw new InvalidOperationException("item " + words.Split(' ')[0] + " takes no value");
            }
        }

        /// <summary>
        /// Back: the top popup, then the top modal page, is asked to handle it; an open side menu closes; else the main
        /// page is asked, which goes back a page or, at the first page, offers to close the app.
        /// </summary>
        private void Back()
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            var main = Application.Current.MainPage;
            if (popup != null)
            {
                // Whether the popup handles Back or not, it stays open here. On Android, the Rg
                // popup plugin pops the top popup when its SendBackButtonPressed returns false.
                popup.SendBackButtonPressed();
            }
            else if (main.Navigation.ModalStack.Count > 0)
            {
                if (!main.Navigation.ModalStack.Last().SendBackButtonPressed())
                    main.Navigation.PopModalAsync();
            }
            else if (MenuOpen())
            {
                ((FlyoutPage)main).IsPresented = false;
            }
            else
            {
                main.SendBackButtonPressed();
            }
        }

        private TabbedPage Tabs() => Pages(_platform.TopScreen()).OfType<TabbedPage>().FirstOrDefault();

        /// <summary>
        /// The page and the pages that hold it.
        /// </summary>
        private static IEnumerable<Page> Pages(Element element)
        {
            for (; element != null; element = element.Parent)
            {
                if (element is Page page)
                    yield return page;
            }
        }

        private static bool Hidden(Element element)
        {
            for (; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && !visual.IsVisible)
                    return true;
            }
            return false;
        }

        #endregion
    }
}
