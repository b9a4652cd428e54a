/*
 * Fills the thread page. On each load it clears the placeholder and adds one ForumMessage per
 * message of the ThreadID thread, with the author's name, join date and post count, the parent
 * message's text as a quote, and LoadMessages itself as LM.
 */
using System;
using System.Web.Security;
using System.Web.UI.WebControls;

namespace LorvaVan
{
    /// <summary>
    /// A forum thread (ThreadID in the query string): one ForumMessage per message.
    /// </summary>
    public class Thread : System.Web.UI.Page
    {
        protected PlaceHolder phMessages;

        protected void Page_Load(object sender, EventArgs e)
        {
            LoadMessages();
        }

        private void LoadMessages()
        {
            phMessages.Controls.Clear();
            MembershipUser reader = Membership.GetUser();
            // Convert.ToInt32 turns a missing ThreadID into 0.
            foreach (LMSData.Message m in LMSData.Message.LoadThread(Convert.ToInt32(Request.QueryString["ThreadID"])))
            {
                MembershipUser author = Membership.GetUser(m.UserID);
                ForumMessage fm = (ForumMessage)LoadControl("~/LorvaVan/ForumMessage.ascx");
                fm.ID = "Message" + m.MessageID;
                fm.UserName = author.UserName;
                fm.Title = m.MessageTitle;
                fm.Message = m.MessageX;
                fm.MessageDate = m.DatePosted.ToString("g");
                fm.Joined = author.CreationDate.ToShortDateString();
                fm.Posts = LMSData.Message.CountByUser(m.UserID).ToString();
                if (m.ParentID != 0)
                    fm.Quote = new LMSData.Message(m.ParentID).MessageX;
                fm.ThreadID = m.ThreadID;
                fm.ParentID = m.MessageID;
                fm.IsDeleted = m.IsDeleted;
                // Only the signed-in author of a message gets DeleteID set, and this cast needs
                // ProviderUserKey to be an int.
                if (reader != null && (int)reader.ProviderUserKey == m.UserID)
                    fm.DeleteID = m.MessageID;
                fm.LM = LoadMessages;
                phMessages.Controls.Add(fm);
            }
        }
    }
}
