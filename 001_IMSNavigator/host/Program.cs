// Console host of the navigator: it does the browser's part. It makes the host page's WebContent frame and
// NonWebContent div, starts App, prints the tree and takes commands: "expand N" ("+" / "-"), "select N"
// (clicks the label), "click N" (Node.Click()), "quit". After each it prints what the two elements hold.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Media;

namespace IMS_Navigator
{
    public static class Program
    {
        public static int Main()
        {
            // CreateElement records the frame and the div in HtmlPage.Document, so a lookup by id
            // returns these same objects, which the loop reads back after every command.
            HtmlElement web = HtmlPage.Document.CreateElement("iframe");
            web.SetAttribute("id", "WebContent");
            HtmlElement nonWeb = HtmlPage.Document.CreateElement("div");
            nonWeb.SetAttribute("id", "NonWebContent");

            App app = new App();
            // RaiseStartup makes App set a new Page as RootVisual, and that Page's constructor
            // sends the first service request.
            app.RaiseStartup();
            Page page = (Page)app.RootVisual;
            // Page posts each reply to the dispatcher, and only this loop runs them, on this
            // thread. TreeLoaded turns true when LoadCourse runs past the last course, or at once
            // when the server sends no course list.
            while (!page.TreeLoaded)
            {
                // RunNext waits up to 60000 ms for one posted item, so the wait starts again after
                // each reply.
                if (!page.Dispatcher.RunNext(60000))
                {
                    Console.WriteLine("QuickLMSws did not answer");
                    return 1;
                }
            }

            // Index n - 1 holds node number n in Print's depth-first order. Hidden nodes are
            // numbered too, so a node keeps its number while folders above it open and close.
            List<Node> nodes = new List<Node>();
            Print(page.NavigationTree, nodes, true);
            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                // For "select 3" this gives ["select", "3"] and n = 3, and repeated spaces give no
                // empty words.
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int n;
                if (words.Length != 2 || !int.TryParse(words[1], out n) || n < 1 || n > nodes.Count)
                {
                    Console.WriteLine("no such node: " + line);
                    continue;
                }
                // A node's first child is its row, whose last two elements are the "+"/"-"
                // TextBlock and the label button; Print relies on the same layout.
                StackPanel row = (StackPanel)nodes[n - 1].Children[0];
                if (words[0] == "expand")
                    row.Children[row.Children.Count - 2].RaiseMouseLeftButtonDown();
                else if (words[0] == "select")
                    ((HyperlinkButton)row.Children[row.Children.Count - 1]).RaiseClick();
                else if (words[0] == "click")
                {
                    if (!nodes[n - 1].Click())
                        Console.WriteLine("node " + n + " is hidden");
                }
                else
                {
                    Console.WriteLine("unknown command: " + line);
                    continue;
                }
                // Print appends to the list, so the list is emptied before the tree is numbered
                // again.
                nodes.Clear();
                Print(page.NavigationTree, nodes, true);
                Console.WriteLine("CurrentNode: " + page.CurrentNode);
                Console.WriteLine("WebContent: display=" + web.GetStyleAttribute("display") + " src=" + web.GetAttribute("src"));
                Console.WriteLine("NonWebContent: display=" + nonWeb.GetStyleAttribute("display") + " innerHTML=" + nonWeb.GetProperty("innerHTML"));
            }
            return 0;
        }

        // Numbers every node in tree order and prints the shown ones: number, indent, "+"/"-", colour, label,
        // and "*" on the highlighted one.
        private static void Print(Panel panel, List<Node> nodes, bool shown)
        {
            foreach (UIElement e in panel.Children)
            {
                Node node = e as Node;
                if (node == null)
                    continue;
                nodes.Add(node);
                StackPanel row = (StackPanel)node.Children[0];
                TextBlock expand = (TextBlock)row.Children[row.Children.Count - 2];
                HyperlinkButton label = (HyperlinkButton)row.Children[row.Children.Count - 1];
                TextBlock text = (TextBlock)label.Content;
                SolidColorBrush background = label.Background as SolidColorBrush;
                // The indent is four spaces per row element before the last two; for example, a
                // row of four children gives eight spaces. "*" marks a label whose background
                // brush is not fully transparent.
                if (shown)
                    Console.WriteLine("{0,3} {1}{2} {3} {4}{5}", nodes.Count, new string(' ', 4 * (row.Children.Count - 2)),
                        expand.Visibility == Visibility.Visible ? expand.Text : " ", ((SolidColorBrush)text.Foreground).Color,
                        text.Text, background != null && background.Color.A != 0 ? " *" : "");
                Panel children = (Panel)node.Children[1];
                // Children are numbered even when hidden, but they print only while every
                // ancestor's child panel is visible.
                Print(children, nodes, shown && children.Visibility == Visibility.Visible);
            }
        }
    }
}
