// Stand-in for Flan.Controls.UpdatePanelPopupExtender, a popup extender that can't be had here.
// It shows its target UpdatePanel (TargetControlID) when asked and hides it again; the panel starts hidden.
// The stand-in shows the panel in place rather than floating it beside the given control.
using System;
using System.Web.UI;

namespace Flan.Controls
{
    public class UpdatePanelPopupExtender : Control
    {
        public string TargetControlID { get; set; }
        public event EventHandler Close;

        public void ShowAt(Control control)
        {
            ViewState["Shown"] = true;
        }

        public void Hide()
        {
            ViewState["Shown"] = false;
            if (Close != null) Close(this, EventArgs.Empty);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            NamingContainer.FindControl(TargetControlID).Visible = (ViewState["Shown"] as bool?) == true;
        }
    }
}
