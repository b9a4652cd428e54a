/*
 * Displays one forum post and handles deleting it and posting a reply in a popup. The host sets
 * the display fields, the thread and parent ids, DeleteID and the LM callback. Page_Load shows
 * either the message panel or the deleted panel. DeletePost and PostMessage save through
 * LMSData.Message and then call LM so the host can reload its messages. Both call LM without a
 * null check, so it must be assigned before either handler runs.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace LorvaVan
{
    public class ForumMessage : System.Web.UI.UserControl
    {
        protected Panel pnlMessage;
        protected LinkButton lnkComment;
        protected LinkButton lnkDelete;
        protected Panel pnlDeleted;
        protected Flan.Controls.UpdatePanelPopupExtender UpdatePanelPopupExtender;
        protected UpdatePanel upnlComment;
        protected TextBox NewTitle;
        protected TextBox NewMessage;
        protected Button btnPostMessage;
        protected Button btnCancel;

        private string _UserName;
        private string _Title;
        private string _Message;
        private string _MessageDate;
        private string _Joined;
        private string _Posts;
        private int _ForumID;
        private int _ThreadID;
        private int _ParentID;
        private string _Quote;
        /// <summary>
        /// -1 marks a post the viewer may not delete; any other value is the message id that
        /// DeletePost loads.
        /// </summary>
        private int _DeleteID = -1;
        private bool _IsDeleted = false;

        /// <summary>
        /// Callback the host supplies to reload its message list after a save.
        /// </summary>
        public delegate void LoadMessages();
        public LoadMessages LM;

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        public string MessageDate
        {
            get { return _MessageDate; }
            set { _MessageDate = value; }
        }

        public string Joined
        {
            get { return _Joined; }
            set { _Joined = value; }
        }

        public string Posts
        {
            get { return _Posts; }
            set { _Posts = value; }
        }

        public int ForumID
        {
            get { return _ForumID; }
            set { _ForumID = value; }
        }

        public int ThreadID
        {
            get { return _ThreadID; }
            set { _ThreadID = value; }
        }

        public int ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }

        public string Quote
        {
            get { return _Quote; }
            // The setter stores the value wrapped in a bordered div, so the getter returns HTML:
            // setting "hi" yields the div around "hi" followed by a line break.
            set { _Quote = "<div style='background-color: #ffffff; border: 2px double black; padding: 5px;'>" + value + "</div><br />"; }
        }

        public int DeleteID
        {
            get { return _DeleteID; }
            set { _DeleteID = value; }
        }

        public bool IsDeleted
        {
            get { return _IsDeleted; }
            set { _IsDeleted = value; }
        }

        /// <summary>
        /// Exactly one of the two panels is visible, chosen by IsDeleted.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if(_IsDeleted)
            {
                pnlDeleted.Visible = true;
                pnlMessage.Visible = false;
            }
            else
            {
                pnlMessage.Visible = true;
                pnlDeleted.Visible = false;
            }
            if(_DeleteID != -1)
                lnkDelete.Text = "Delete Post";
        }

        protected void CommentPost(object sender, EventArgs e)
        {
            UpdatePanelPopupExtender.ShowAt(lnkComment);
        }

        /// <summary>
        /// Marks the message deleted and saves it, leaving the stored row in place; LM then
        /// refreshes the display.
        /// </summary>
        protected void DeletePost(object sender, EventArgs e)
        {
            LMSData.Message m = new LMSData.Message(_DeleteID);
            m.IsDeleted = true;
            m.Save();

            LM();
        }

        protected void UpdatePanelPopupExtender_Close(object sender, EventArgs e)
        {
        }
        protected void CancelComment(object sender, EventArgs e)
        {
            // Closes the popup without saving anything.
            UpdatePanelPopupExtender.Hide();
        }
        /// <summary>
        /// Saves a reply only when ThreadID is not -1, with Sequence fixed at 1 and the parent
        /// taken from ParentID. LM is called in both cases.
        /// </summary>
        protected void PostMessage(object sender, EventArgs e)
        {
            int userID = 0;

            try
            {
                userID = Convert.ToInt32(Membership.GetUser().ProviderUserKey);
            }
            catch { }

            LMSData.Message newMessage = new LMSData.Message();

            if(ThreadID != -1)
            {
                newMessage.MessageTitle = NewTitle.Text;
                newMessage.UserID = Convert.ToInt32(Membership.GetUser().ProviderUserKey);
                newMessage.MessageX = NewMessage.Text;
                newMessage.ThreadID = ThreadID;
                newMessage.Sequence = 1;
                newMessage.ParentID = ParentID;
                newMessage.IsDeleted = false;
                newMessage.Save();
            }
            LM();
        }
    }
}
