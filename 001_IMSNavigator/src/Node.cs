using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Browser;

namespace IMS_Navigator
{
//Node class: Is derived from the Stack Panel class and contains all methods associated with manipulating manifest elements. 
public class Node:StackPanel
    {
        public Node ParentNode; //Holds the parent of the node. If null, this is a root. (In the current demo, all nodes are registered as within a manifest)
        private StackPanel ChildNodes; //Holds the children of the node (Which are *also* nodes), all within a stackpanel to make expansion easier.
        private TextBlock en; //Expansion Button
        private string FName; //Associated Folder
        private Object DC; //Associated Resources
        private HyperlinkButton hb; //Node's Label Button
        private Page ConRef; //Page
        private int NodeNumber; //Associated Node Number on Navigation Tree

        //Change background color when a user selects a node. Called from Select()
        public Color BackgroundColor
        {
            // Only elements whose type is exactly StackPanel are searched, so Node children are
            // skipped. The label row holds hb, so only this node's own label is painted.
            set
            {
                //Parse through the stack panel children. Find child stackpanels. Paint the children inside (unless they are other nodes).
                foreach (UIElement e in Children)
                {
                    if (e.GetType() == typeof(StackPanel))
                    {
                        foreach (UIElement h in ((StackPanel)e).Children)
                        {
                            if (h.GetType() == typeof(HyperlinkButton))
                            {
                                ((HyperlinkButton)h).Background = new SolidColorBrush(value);
                            }
                        }
                    }
                }
            }
        }

        //Change ChildrenColor: Used when a user selects a node. Called from Select()
        public Color ChildrenColor
        {
            // Recurses through the whole subtree, painting every descendant's label.
            set
            {
                //We have to loop through all children, if they are nodes we can recursively call to BackgroundColor or ChildrenColor.
                foreach (UIElement e in ChildNodes.Children)
                {
                    if (e.GetType() == typeof(Node))
                    {
                        ((Node)e).BackgroundColor = value;
                        ((Node)e).ChildrenColor = value;
                    }
                }
            }
        }     

        //Check to see if this node should be visible.
        private bool CheckVisibility()
        {
            //If our children aren't visible, return false.
            if (this.ChildNodes.Visibility != Visibility.Visible)
                return false;
            //Parent Null? Return True
            if (ParentNode == null)
                return true;

            //Keep a recursive check going to the ParentNode. Only return when we hit a specific case.
            if (ParentNode.CheckVisibility() == true)
                return true;
            else
                return false;
        }

        //If the parent is null, we've reached the end of the chain. Show & Select. Otherwise we need to check visibility until we reach the base node.
        public bool Click()
        {
            //If the parent node is null, we've reached the end of the chain. Show & Select. Otherwise, parse chain.
            if (ParentNode == null)
            {
                // Unlike hb_Click, this path leaves ConRef.CurrentNode as it was.
                SelectNode();
                return true;
            }
            // True only if the parent and every ancestor up to the root are expanded. A root node
            // can always be selected.
            if (ParentNode.CheckVisibility())
            {
                SelectNode();
                return true;
            }
            return false;
        }

        //Constructor
        public Node(string Text, Object DataContext, int Indents, string FolderName, int NodeNum, Page conRef)
        {
            //Set our local variables.
            ConRef = conRef;
            NodeNumber = NodeNum;
            // A node stays a root until a parent's AddChild sets this.
            this.ParentNode = null;
            FName = FolderName;
            ChildNodes = new StackPanel();
            // Children start hidden, matching the "+" on the expand button.
            ChildNodes.Visibility = Visibility.Collapsed;

            //Make Spaces & Proper Horizontal Orientation
            StackPanel t = new StackPanel();
            t.Orientation = Orientation.Horizontal;

            //Initialize our expand button and node button.
            en = new TextBlock();
            en.Text = "+";
            en.FontSize = 8;
            en.Margin = new Thickness(0, 0, 3, 0);
            en.Cursor = Cursors.Hand;
            // ExpandNode casts sender to TextBlock, which holds because only en is wired to it.
            en.MouseLeftButtonDown += new MouseButtonEventHandler(ExpandNode);
            en.Visibility = Visibility.Collapsed; //Will be visible later, when it has children
            hb = new HyperlinkButton();

            //Let's set a few properties for the node's label button.
            TextBlock tx = new TextBlock();
            tx.Text = Text;
            tx.TextWrapping = TextWrapping.Wrap;
            tx.Width = 150;
            tx.FontSize = 11;
            tx.FontFamily = new FontFamily("Arial");
            tx.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 150));

            //Give it a special color if it's a folder
            if (DataContext.GetType() == typeof(QuickLMSws.Folder))
                tx.Foreground = new SolidColorBrush(Color.FromArgb(255, 100, 100, 0));

            hb.Content = tx;
            hb.Click += new RoutedEventHandler(hb_Click);
            // DataContext must not be null: GetType above throws otherwise, and SelectNode reads
            // DC the same way.
            DC = DataContext;

            //Space nodes according to their nesting level / indents
            for (int i = 0; i < Indents; i++)
            {
                TextBlock tx2 = new TextBlock();
                // Each indent level adds one four-space TextBlock ahead of the expand button.
                tx2.Text = "    ";
                t.Children.Add(tx2);
            }

            //Add children
            t.Children.Add(en);
            t.Children.Add(hb);
            // The label row goes in before ChildNodes so that children stack beneath the label.
            this.Children.Add(t);
            this.Children.Add(ChildNodes);         
        }

        //Expand node event handler, delegate
        private void ExpandNode(object sender, MouseButtonEventArgs e)
        {
            //Set proper visibility attributes. "+" or "-"
            if (ChildNodes.Visibility == Visibility.Collapsed)
            {
                ((TextBlock)sender).Text = "-";
                ChildNodes.Visibility = Visibility.Visible;
            }
            else
            {
                ((TextBlock)sender).Text = "+";
                ChildNodes.Visibility = Visibility.Collapsed;
            }
        }

        //if the hyperlink button is clicked, call SelectNode()
        private void hb_Click(object sender, RoutedEventArgs e)
        {
            //Set the current node number in the registrar.
            ConRef.CurrentNode = NodeNumber;
            //Select this node
            SelectNode();
        }

        //Select the node using HTML DOM! Called from hb_Click when the user selects it.
        private void SelectNode()
        {
            //Change all the nodes back to their unselected state. Then set ours.
            foreach (UIElement e in ConRef.NavigationTree.Children)
            {
                // Only Nodes placed directly in NavigationTree are reset here. ChildrenColor then
                // clears their descendants, so a selection at any depth is cleared.
                if (e.GetType() == typeof(Node))
                {
                    ((Node)e).BackgroundColor = Colors.Transparent;
                    ((Node)e).ChildrenColor = Colors.Transparent;
                }
            }

            // This is painted after the reset loop. Reversing the order would erase the highlight.
            hb.Background = new SolidColorBrush(Color.FromArgb(255, 220, 220, 220));

            //Our user-pointed resource and HTML DOM representation of iFrames.
            IMS_Navigator.QuickLMSws.Resource res = null;
            // The host page must contain elements with the ids WebContent and NonWebContent.
            HtmlElement web = HtmlPage.Document.GetElementById("WebContent");
            HtmlElement nonWeb = HtmlPage.Document.GetElementById("NonWebContent");

            //DC has identifier info. Only resources are displayed.
            if (DC.GetType() == typeof(IMS_Navigator.QuickLMSws.Resource))
            {
                // Folders and other non-Resource contexts only move the highlight. The frames keep
                // what they showed.
                res = (IMS_Navigator.QuickLMSws.Resource)DC;
                // A Resource whose Type matches none of these branches also leaves both frames
                // unchanged.
                if (res.Type == "webcontent")
                {
                    // For webcontent, Reference is a path under this node's course folder in
                    // Courses. A web link below loads Reference as given.
                    web.SetStyleAttribute("display", "block");
                    //Embed the content using IFrames!
                    web.SetAttribute("src", "Courses/" + FName + "/" + res.Reference);
                    nonWeb.SetStyleAttribute("display", "none");
                }
                else if (res.Type == "imswl_xmlv1p0")
                {
                    web.SetStyleAttribute("display", "block");
                    //Embed the Web Link!
                    web.SetAttribute("src", res.Reference);
                    nonWeb.SetStyleAttribute("display", "none");
                }
//Currently, the "linking" and the "identification" aspects have been de-linked. Now, for a Discussion Topic, we need to display non-web.
                else if (res.Type == "imsdt_xmlv1p0")
                {
                    web.SetStyleAttribute("display", "none");
                    //Change the non-web div appropriately.
                    nonWeb.SetProperty("innerHTML", "<div style='font-size: 20pt; font-weight: bold;'>" + HttpUtility.HtmlEncode(res.Title) + "</div><br>");
                    // The first call replaces the div's content with the encoded title, and this
                    // call appends Reference after it.
                    nonWeb.SetProperty("innerHTML", nonWeb.GetProperty("innerHTML") + res.Reference);
                    nonWeb.SetStyleAttribute("display", "block");
                }
                else if (res.Type == "imsqti_xmlv1p2/imscc_xmlv1p0/assessment") //QTI Assessment 
                {
                    web.SetStyleAttribute("display", "none");
                    nonWeb.SetProperty("innerHTML", "<div style='font-size: 20pt; font-weight: bold;'>" + HttpUtility.HtmlEncode(res.Title) + "</div><br>");
                    nonWeb.SetProperty("innerHTML", nonWeb.GetProperty("innerHTML") + res.Reference);
                    nonWeb.SetStyleAttribute("display", "block");
                }
                else if (res.Type == "imstiptdd_xmlv1p0") //LTI -Basic- Resource!
                {
                    web.SetStyleAttribute("display", "block");
                    // Title and Reference go in as UrlEncoded query values, so an '&' or '='
                    // inside them cannot split the query string.
                    web.SetAttribute("src", "LTILoader.aspx?ToolID=" + HttpUtility.UrlEncode(res.Title) + "&ProviderURL=" + HttpUtility.UrlEncode(res.Reference));
                    nonWeb.SetStyleAttribute("display", "none");
                }
            }
        }

        //AddChild(), called from the Main Window to set up our nodes.
        public void AddChild(Node nd)
        {
            nd.ParentNode = this;
            // ParentNode must be set so that CheckVisibility can walk up from nd.
            ChildNodes.Children.Add(nd);
            en.Visibility = Visibility.Visible; //Now that it has a nonzero # of children, allow expansion.
        }
    }
}
