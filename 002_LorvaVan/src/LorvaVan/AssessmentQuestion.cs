/*
 * Renders one quiz item from the AssessmentItem assigned to Data, so Data must be set before
 * Page_Load, where BindData reads it. BindData copies the title, text and type from Data, shows
 * the image, and adds one answer control to pnlAnswers by item type: a radio list, a checkbox
 * list, a textbox or a multiline textbox. The change handlers of those controls write the chosen
 * identifiers and their display text into two hidden fields. ShowSelectedAnswerFeedBack and
 * GetResponse later read those fields to match answers and responses.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

/// <summary>
/// Displays assessment question item for quiz
/// </summary>
namespace LorvaVan
{
    public class AssessmentQuestion : System.Web.UI.UserControl
    {
        private int _AssessmentItemID;
        private string _Title;
        private string _QuestionText;
        /// <summary>
        /// Source for every displayed value; BindData overwrites _Title, _QuestionText and
        /// _QuestionType from it, so values set through those properties do not survive a load.
        /// </summary>
        private AssessmentItem _Data;
        private AssessmentItem.ItemTypes _QuestionType;

        protected System.Web.UI.WebControls.Image aImage;
        protected Panel pnlAnswers;
        protected Panel pnlFeedback;
        /// <summary>
        /// For choice items this holds answer identifiers joined by "||"; for text items it holds
        /// the typed text, compared exactly against AssessmentResponse.Pattern.
        /// </summary>
        protected HiddenField hidResponseID;
        /// <summary>
        /// Holds the display text matching hidResponseID; GetResponse copies it into RefId of the
        /// response it returns.
        /// </summary>
        protected HiddenField hidResponseText;

        public int AssessmentItemID
        {
            set { _AssessmentItemID = value; }
            get { return _AssessmentItemID; }
        }

        public string Title
        {
            set { _Title = value; }
            get { return _Title; }
        }

        public string QuestionText
        {
            set { _QuestionText = value; }
            get { return _QuestionText; }
        }

        public AssessmentItem Data
        {
            set { _Data = value; }
            get { return _Data; }
        }

        public AssessmentItem.ItemTypes QuestionType
        {
            set { _QuestionType = value; }
            get { return _QuestionType; }
        }

        /// <summary>
        /// The answer controls are created in code rather than declared, so they are rebuilt on
        /// every request, postbacks included.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            BindData();
        }

        private void BindData()
        {
            _Title = _Data.ItemTitle;
            _QuestionText = _Data.ItemText;
            _QuestionType = _Data.ItemType;
            // With no image URL, aImage keeps whatever visibility it already has.
            if (_Data.ImageURL != null)
            {
                aImage.ImageUrl = _Data.ImageURL;
                aImage.Visible = true;
            }

            // Each type block is tested separately, but the type is a single enum value, so only
            // one block adds a control.
            if(_QuestionType == AssessmentItem.ItemTypes.MultipleChoiceSingleAnswer)
            {
                RadioButtonList rbl = new RadioButtonList();
                rbl.DataTextField = "AnswerText";
                // The value field becomes hidResponseID, which IsChosen compares against
                // AssessmentAnswer.Identifier, so both must come from the same property.
                rbl.DataValueField = "Identifier";
                rbl.DataSource = _Data.Answers;
                rbl.SelectedIndexChanged += new EventHandler(rbl_SelectedIndexChanged);
                rbl.DataBind();

                // Once an answer is recorded the choice is locked; the text types below refill the
                // box instead and stay editable.
                if (_Data.AnswerGiven != "") rbl.Enabled = false;
                pnlAnswers.Controls.Add(rbl);
            }

            if (_QuestionType == AssessmentItem.ItemTypes.MultipleChiceMultipleAnswer)
            {
                CheckBoxList cbl = new CheckBoxList();
                cbl.DataTextField = "AnswerText";
                cbl.DataValueField = "Identifier";
                cbl.DataSource = _Data.Answers;
                cbl.SelectedIndexChanged += new EventHandler(cbl_SelectedIndexChanged);
                cbl.DataBind();

                if (_Data.AnswerGiven != "") cbl.Enabled = false;
                pnlAnswers.Controls.Add(cbl);
            }

            if (_QuestionType == AssessmentItem.ItemTypes.Text)
            {
                TextBox tb = new TextBox();
                tb.TextChanged += new EventHandler(tb_TextChanged);

                if (_Data.AnswerGiven != "") tb.Text = _Data.AnswerGiven;
                pnlAnswers.Controls.Add(tb);
            }

            //Pattern
            if (_QuestionType == AssessmentItem.ItemTypes.PatternMatch)
            {
                TextBox tb = new TextBox();
                tb.TextChanged += new EventHandler(tb_TextChanged);

                if (_Data.AnswerGiven != "") tb.Text = _Data.AnswerGiven;
                pnlAnswers.Controls.Add(tb);
            }

            if (_QuestionType == AssessmentItem.ItemTypes.Essay)
            {
                TextBox tb = new TextBox();
                tb.TextChanged += new EventHandler(tb_TextChanged);
                // Essay differs from the Text and PatternMatch boxes only in being multiline at a
                // fixed 800 by 100 size.
                tb.TextMode = TextBoxMode.MultiLine;
                tb.Height = 100;
                tb.Width = 800;

                if (_Data.AnswerGiven != "") tb.Text = _Data.AnswerGiven;
                pnlAnswers.Controls.Add(tb);
            }

            // Only choice items echo the recorded answer into the feedback panel; text items
            // already show it in their textbox.
            if(_Data.AnswerGiven != "")
            {
                if ((_QuestionType == AssessmentItem.ItemTypes.MultipleChiceMultipleAnswer) ||
                    (_QuestionType == AssessmentItem.ItemTypes.MultipleChoiceSingleAnswer))
                {
                    pnlFeedback.Controls.Clear();
                    pnlFeedback.BorderColor = System.Drawing.Color.Black;
                    pnlFeedback.BorderStyle = BorderStyle.Solid;
                    pnlFeedback.BorderWidth = 1;

                    System.Web.UI.WebControls.Label l = new System.Web.UI.WebControls.Label();
                    l.Text = _Data.AnswerGiven;
                    l.Font.Size = 12;
                    pnlFeedback.Controls.Add(l);
                }
            }

        }

        /// <summary>
        /// Walks every answer. For a chosen answer it adds one label per feedback of each of its
        /// responses. For PatternMatch and Text items it adds feedback only for responses whose
        /// Pattern equals hidResponseID. The panel is hidden when nothing was added.
        /// </summary>
        public void ShowSelectedAnswerFeedBack()
        {
            
            pnlFeedback.Controls.Clear();
            pnlFeedback.BorderColor = System.Drawing.Color.Black;
            pnlFeedback.BorderStyle = BorderStyle.Solid;
            pnlFeedback.BorderWidth = 1;

            bool found = false;

            foreach(AssessmentAnswer a in _Data.Answers)
            {
                //check for multiple choice
                if(IsChosen(a))
                {
                    foreach(AssessmentResponse r in a.Responses)
                    {
                        foreach (FeedBack f in r.FeedBacks)
                        {
                            System.Web.UI.WebControls.Label l = new System.Web.UI.WebControls.Label();

                            // Colour follows the score: 100 is dark green, -1 black, 0 dark red;
                            // any other score, such as 50, keeps the default colour.
                            if(r.Score == 100)
                                l.ForeColor = System.Drawing.Color.DarkGreen;
                            else if(r.Score == -1)
                                l.ForeColor = System.Drawing.Color.Black;
                            else if(r.Score == 0)
                                l.ForeColor = System.Drawing.Color.DarkRed;
                            
                            l.Font.Size = 12;
                            // Label writes its text without encoding, so the appended breaks
                            // render as HTML line breaks between feedback entries.
                            l.Text = f.FeedBackText + "<br><br>";
                            pnlFeedback.Controls.Add(l);
                            found = true;
                        }
                    }
                }
                if(_Data.ItemType == AssessmentItem.ItemTypes.PatternMatch || _Data.ItemType == AssessmentItem.ItemTypes.Text)
                {
                    foreach(AssessmentResponse r in a.Responses)
                    {
                        // String equality here is exact and case-sensitive: a typed "paris" does
                        // not match a Pattern of "Paris".
                        if(hidResponseID.Value == r.Pattern)
                        {
                            foreach (FeedBack f in r.FeedBacks)
                            {
                                System.Web.UI.WebControls.Label l = new System.Web.UI.WebControls.Label();
                                if (r.Score == 100)
                                    l.ForeColor = System.Drawing.Color.DarkGreen;
                                else if (r.Score == -1)
                                    l.ForeColor = System.Drawing.Color.Black;
                                else if (r.Score == 0)
                                    l.ForeColor = System.Drawing.Color.DarkRed;

                                l.Font.Size = 12;
                                l.Text = f.FeedBackText + "<br><br>";
                                pnlFeedback.Controls.Add(l);
                                found = true;
                            }
                        }
                    }
                }

            }

            if (!found)
                pnlFeedback.Visible = false;
            else
                pnlFeedback.Visible = true;
        }

        /// <summary>
        /// For choice items, returns the first response of the first chosen answer in Answers
        /// order. With "A||C" chosen, A's response is returned and C's is ignored. For other items,
        /// returns the first response whose Pattern equals the typed text. The returned object
        /// itself gets its RefId set. When nothing matches, a new response with score -1 is
        /// returned.
        /// </summary>
        public AssessmentResponse GetResponse()
        {
            foreach(AssessmentAnswer a in _Data.Answers)
            {
                if(_Data.ItemType == AssessmentItem.ItemTypes.MultipleChiceMultipleAnswer || Data.ItemType == AssessmentItem.ItemTypes.MultipleChoiceSingleAnswer)
                {
                    if(IsChosen(a))
                    {
                        // A chosen answer with no responses is skipped and the search moves on to
                        // the next answer.
                        if(a.Responses.Count > 0)
                        {
                            a.Responses[0].RefId = hidResponseText.Value;
                            return a.Responses[0];
                        }
                    }
                }
                else
                {
                    foreach(AssessmentResponse r in a.Responses)
                    {
                        if(hidResponseID.Value == r.Pattern)
                        {
                            r.RefId = hidResponseText.Value;
                            return r;
                        }
                    }
                }
            }

            AssessmentResponse re = new AssessmentResponse();
            // -1 is the same score that ShowSelectedAnswerFeedBack shows in black.
            re.Score = -1;
            re.RefId = hidResponseText.Value;
            return re;
        }

        // hidResponseID holds the chosen identifier; a multiple answer holds each one, joined by "||".
        private bool IsChosen(AssessmentAnswer a)
        {
            // "B||D" splits into "B" and "D", so answers B and D both count as chosen.
            return Array.IndexOf(hidResponseID.Value.Split(new string[] { "||" }, StringSplitOptions.None), a.Identifier) != -1;
        }

        /// <summary>
        /// Rebuilds both fields from every selected item, then cuts the trailing separator. With B
        /// and D ticked, "B||D||" becomes "B||D". With none ticked, both fields stay "".
        /// </summary>
        private void cbl_SelectedIndexChanged(object sender, EventArgs e)
        {
            hidResponseID.Value = "";
            hidResponseText.Value = "";
            CheckBoxList cbl = (CheckBoxList)sender;
            foreach(ListItem l in cbl.Items)
            {
                if (l.Selected)
                {
                    hidResponseID.Value += l.Value + "||";
                    hidResponseText.Value += l.Text + "||";
                }
            }
            if (hidResponseID.Value != "") hidResponseID.Value = hidResponseID.Value.Remove(hidResponseID.Value.Length - 2, 2);
            if (hidResponseText.Value != "") hidResponseText.Value = hidResponseText.Value.Remove(hidResponseText.Value.Length - 2, 2);

        }

        private void rbl_SelectedIndexChanged(object sender, EventArgs e)
        {

            hidResponseID.Value = ((RadioButtonList)sender).SelectedValue;
            hidResponseText.Value = ((RadioButtonList)sender).SelectedItem.Text;


        }

        private void tb_TextChanged(object sender, EventArgs e)
        {
            // Both fields get the whole typed text, so pattern matching compares the full entry
            // rather than parts of it.
            hidResponseID.Value = ((TextBox)sender).Text;
            hidResponseText.Value = ((TextBox)sender).Text;

        }

    }//End class
}//End namespace
