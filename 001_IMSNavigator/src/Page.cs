using System;
using System.Windows.Controls;
using IMS_Navigator.QuickLMSws;

namespace IMS_Navigator
{
    //Page class: the navigator's window. Asks QuickLMSws for the courses, then each course's folder, and builds the tree of Nodes.
    public class Page : UserControl
    {
        public StackPanel NavigationTree = new StackPanel(); //Holds one root node per course
        public int CurrentNode; //Number of the node the user selected
        public bool TreeLoaded; //Set once every course has been built
        private QuickLMSwsSoap Service = new QuickLMSwsSoapClient();
        private ArrayOfFolder Courses;
        private int NodeCount = 0;

        public Page()
        {
            this.Content = NavigationTree;
            //Service answers come on a pool thread; the tree is built on the UI thread.
            Service.BeginGetServerRoot(new GetServerRootRequest(new GetServerRootRequestBody()), r => Dispatcher.BeginInvoke(() => ServerRootLoaded(r)), null);
        }

        private void ServerRootLoaded(IAsyncResult r)
        {
            Courses = Service.EndGetServerRoot(r).Body.GetServerRootResult;
            LoadCourse(0);
        }

        //Courses are asked for one after another, so nodes are numbered in order.
        private void LoadCourse(int i)
        {
            if (Courses == null || i == Courses.Count)
            {
                TreeLoaded = true;
                return;
            }
            Service.BeginGetFolder(new GetFolderRequest(new GetFolderRequestBody(Courses[i].Name)), r => Dispatcher.BeginInvoke(() => CourseLoaded(i, r)), null);
        }

        private void CourseLoaded(int i, IAsyncResult r)
        {
            Node course = new Node(Courses[i].Title, Courses[i], 0, Courses[i].Name, ++NodeCount, this);
            NavigationTree.Children.Add(course);
            AddItems(course, Service.EndGetFolder(r).Body.GetFolderResult, 1, Courses[i].Name);
            LoadCourse(i + 1);
        }

        //One node per folder or resource, indented by its depth.
        private void AddItems(Node parent, ArrayOfAnyType items, int depth, string folderName)
        {
            if (items == null)
                return;
            foreach (object item in items)
            {
                Folder folder = item as Folder;
                Node nd = new Node(folder != null ? folder.Title : ((Resource)item).Title, item, depth, folderName, ++NodeCount, this);
                parent.AddChild(nd);
                if (folder != null)
                    AddItems(nd, folder.Items, depth + 1, folderName);
            }
        }
    }
}
