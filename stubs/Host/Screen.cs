// Stand-in for Xamarin.Forms' renderers: shows the page on screen as text and numbers what the
// user can act on, and sends the page events and alerts that the renderers send.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public class Screen
    {
        readonly Application app;
        readonly Queue<AlertArguments> alerts = new Queue<AlertArguments>();
        Page shown;
        public readonly List<object> Targets = new List<object>();

        public Screen(Application app)
        {
            this.app = app;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => alerts.Enqueue(args));
        }

        public AlertArguments Alert => alerts.Count > 0 ? alerts.Peek() : null;

        /// <summary>The pages from the app's main page down to the one shown.</summary>
        public List<Page> Chain()
        {
            var chain = new List<Page>();
            Page page = app.MainPage;
            while (page != null)
            {
                chain.Add(page);
                if (page is NavigationPage nav) page = nav.CurrentPage;
                else if (page is MasterDetailPage md) page = md.IsPresented ? md.Master : md.Detail;
                else if (page is TabbedPage tabs) page = tabs.CurrentPage;
                else page = null;
            }
            return chain;
        }

        /// <summary>Runs queued work and sends Disappearing/Appearing until the page shown settles.</summary>
        public void Settle(TimeSpan wait = default)
        {
            MainThread.RunPending(wait);
            for (int i = 0; i < 10; i++)
            {
                var chain = Chain();
                foreach (var page in chain)
                    page.IsPlatformEnabled = true;
                Page leaf = chain.Last();
                if (leaf == shown)
                    break;
                shown?.SendDisappearing();
                shown = leaf;
                leaf.SendAppearing();
                MainThread.RunPending();
            }
        }

        public void Answer(bool accept)
        {
            var alert = alerts.Dequeue();
            alert.SetResult(accept && alert.Accept != null);
        }

        public string Render()
        {
            Targets.Clear();
            var lines = new List<string>();
            var chain = Chain();
            Page leaf = chain.Last();
            lines.Add("== " + leaf.Title + " ==");
            var tabs = chain.OfType<TabbedPage>().LastOrDefault();
            if (tabs != null)
                lines.Add("tabs: " + string.Join(" | ", tabs.Children.Select((c, i) => (i + 1) + " " + c.Title + (c == tabs.CurrentPage ? "*" : ""))));
            foreach (var item in chain.SelectMany(p => p.ToolbarItems))
                lines.Add(Number(item) + " menu: " + item.Text);
            if (leaf is ContentPage content && content.Content != null)
                Render(content.Content, lines);
            var alert = Alert;
            if (alert != null)
            {
                lines.Add("!! ALERT: " + alert.Title);
                lines.Add(alert.Message);
                lines.Add("answer accept: " + (alert.Accept ?? alert.Cancel) + (alert.Accept != null && alert.Cancel != null ? " | answer cancel: " + alert.Cancel : ""));
            }
            return string.Join(Environment.NewLine, lines);
        }

        string Number(object target)
        {
            Targets.Add(target);
            return "[" + Targets.Count + "]";
        }

        static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        /// <summary>A row of views shown side by side goes on one line.</summary>
        void Render(View view, List<string> lines)
        {
            if (!view.IsVisible)
                return;
            if (view is Grid grid && grid.Children.Any(c => Grid.GetColumn(c) > 0))
            {
                foreach (var row in grid.Children.Where(c => c.IsVisible).GroupBy(Grid.GetRow).OrderBy(g => g.Key))
                    lines.Add(string.Join(" ", row.Select(Inline).Where(t => t != "")));
            }
            else if (view is StackLayout stack && stack.Orientation == StackOrientation.Horizontal && stack.Children.All(c => !(c is Layout)))
            {
                string line = string.Join(" ", stack.Children.Where(c => c.IsVisible).Select(Inline).Where(t => t != ""));
                if (line != "") lines.Add(line);
            }
            else if (view is Layout<View> || view is ContentView)
            {
                // A tappable container (such as the ad card's frame) is numbered on its first line.
                string mark = Tappable(view) ? Number(view) + " " : "";
                var inner = new List<string>();
                foreach (var child in view is ContentView frame ? new[] { frame.Content } : ((Layout<View>)view).Children)
                    if (child != null) Render(child, inner);
                if (mark != "" && inner.Count > 0) inner[0] = mark + inner[0];
                lines.AddRange(inner);
            }
            else if (view is ScrollView scroll && scroll.Content != null)
                Render(scroll.Content, lines);
            else if (view is ListView list)
            {
                var cells = list.TemplatedItems.ToList();
                for (int i = 0; i < cells.Count; i++)
                {
                    var row = new List<string>();
                    if (cells[i] is ViewCell cell)
                        Render(cell.View, row);
                    else if (cells[i] is TextCell text)
                        row.Add(text.Text);
                    lines.Add(Number(new Row(list, i, cells[i])) + " " + string.Join(" | ", row));
                }
            }
            else if (view is WebView web)
                lines.AddRange(WebText(web));
            else
            {
                string text = Inline(view);
                if (text != "") lines.Add(text);
            }
        }

        string Inline(View view)
        {
            switch (view)
            {
                case Label label:
                    if (string.IsNullOrEmpty(label.Text)) return "";
                    return (Tappable(label) ? Number(label) + " " : "") + label.Text.Replace("\r\n", "\n");
                case Entry entry:
                    return Number(entry) + " [" + entry.Text + "]";
                case Button button:
                    return Number(button) + " (" + (string.IsNullOrEmpty(button.Text) ? button.ImageSource?.ToString().Replace("File: ", "") : button.Text) + ")";
                case Picker picker:
                    return Number(picker) + " <" + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : picker.Title) + ">";
                case Switch toggle:
                    return Number(toggle) + " {" + (toggle.IsToggled ? "on" : "off") + "}";
                case Image image:
                    if (image.Source == null) return "";
                    string source = image.Source is UriImageSource uri ? uri.Uri.ToString() : image.Source.ToString().Replace("File: ", "");
                    return (Tappable(image) ? Number(image) + " " : "") + "image: " + source;
                case CashCalC_Plus.AdBanner banner:
                    return "[Google ad banner: " + banner.Size + "]";
                case Layout layout:
                    var lines = new List<string>();
                    Render(layout, lines);
                    return string.Join(" ", lines);
                default:
                    return "";
            }
        }

        /// <summary>A page file shipped with the app is shown as its text; other addresses as they are.</summary>
        static IEnumerable<string> WebText(WebView web)
        {
            string url = (web.Source as UrlWebViewSource)?.Url;
            string file = url == null ? null : Path.Combine(AppContext.BaseDirectory, url);
            if (file == null || !File.Exists(file))
                return new[] { "web: " + url };
            string text = Regex.Replace(File.ReadAllText(file), "<head>.*?</head>|<[^>]+>", "", RegexOptions.Singleline);
            return text.Split('\n').Select(l => l.Trim()).Where(l => l != "");
        }

        public class Row
        {
            public readonly ListView List;
            public readonly int Index;
            public readonly Cell Cell;
            public Row(ListView list, int index, Cell cell) { List = list; Index = index; Cell = cell; }
        }
    }
}
