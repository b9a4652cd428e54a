using System.Windows;

namespace IMS_Navigator
{
    //App class: the Silverlight application. On startup its root visual is the navigator Page.
    public class App : Application
    {
        public App()
        {
            this.Startup += Application_Startup;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new Page();
        }
    }
}
