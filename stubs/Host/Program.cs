// The app's start under the stand-in host: reads one command a line and shows the page after each.
using System;
using System.Linq;
using CashCalC_Plus;
using Xamarin.Forms;

namespace Host
{
    public static class Program
    {
        const string Help = "commands: tap N | type N text | pick N item | toggle N | drawer | tab N | back | answer accept|cancel | wait S | network on|off | quit";

        public static void Main()
        {
            Platform.Init();
            var screen = new Screen(new App());
            screen.Settle();
            Console.WriteLine(screen.Render());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "" || line.StartsWith("#"))
                    continue;
                Console.WriteLine();
                Console.WriteLine("> " + line);
                if (line == "quit")
                    break;
                try
                {
                    Run(screen, line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.GetBaseException().Message);
                }
                screen.Settle(TimeSpan.FromMilliseconds(200));
                Console.WriteLine(screen.Render());
            }
            Console.Out.Flush();
            Environment.Exit(0);
        }

        static void Run(Screen screen, string line)
        {
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string command = words[0];
            object target = null;
            if (words.Length > 1 && int.TryParse(words[1], out int n) && command != "tab" && command != "wait")
                target = n >= 1 && n <= screen.Targets.Count ? screen.Targets[n - 1] : throw new ArgumentException("no item " + n);
            string rest = words.Length > 2 ? words[2] : "";

            if (screen.Alert != null && command != "answer" && command != "wait")
                throw new InvalidOperationException("answer the alert first");
            var chain = screen.Chain();
            switch (command)
            {
                case "answer":
                    screen.Answer(words[1] == "accept");
                    break;
                case "tap":
                    Tap(target);
                    break;
                case "type":
                    ((Entry)target).Text = rest;
                    break;
                case "pick":
                    var picker = (Picker)target;
                    var items = picker.ItemsSource?.Cast<object>().Select(i => i.ToString()).ToList() ?? picker.Items.ToList();
                    int index = items.IndexOf(rest);
                    if (index < 0) index = items.FindIndex(i => i.StartsWith(rest, StringComparison.OrdinalIgnoreCase));
                    picker.SelectedIndex = index >= 0 ? index : throw new ArgumentException("no item " + rest);
                    break;
                case "toggle":
                    ((Switch)target).IsToggled = !((Switch)target).IsToggled;
                    break;
                case "drawer":
                    var md = chain.OfType<MasterDetailPage>().Last();
                    md.IsPresented = !md.IsPresented;
                    break;
                case "tab":
                    var tabs = chain.OfType<TabbedPage>().Last();
                    tabs.CurrentPage = tabs.Children[int.Parse(words[1]) - 1];
                    break;
                case "back":
                    var nav = chain.OfType<NavigationPage>().LastOrDefault(p => p.Navigation.NavigationStack.Count > 1);
                    if (nav != null) _ = nav.PopAsync();
                    break;
                case "wait":
                    screen.Settle(TimeSpan.FromSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case "network":
                    Plugin.Connectivity.CrossConnectivity.Current.IsConnected = words[1] == "on";
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }

        static void Tap(object target)
        {
            switch (target)
            {
                case Button button:
                    button.SendClicked();
                    break;
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    break;
                case Screen.Row row:
                    row.List.NotifyRowTapped(row.Index, row.Cell);
                    break;
                case View view:
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.SendTapped(view);
                    break;
            }
        }
    }
}
