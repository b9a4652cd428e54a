using System;
using System.Web.UI.WebControls;

namespace LorvaVan
{
    /// <summary>
    /// The sample course's quiz: one AssessmentQuestion per item of its QTI file, kept for the visitor's session.
    /// </summary>
    public class Quiz : System.Web.UI.Page
    {
        protected PlaceHolder phQuestions;
        protected Label lblScore;

        protected void Page_Load(object sender, EventArgs e)
        {
            Assessment assessment = (Assessment)Session["Assessment"];
            if (assessment == null)
                Session["Assessment"] = assessment = new Assessment(Server.MapPath("~/Courses/sample/quiz.xml"), "~/Courses/sample/");

            for (int i = 0; i < assessment.AssessmentItems.Count; i++)
            {
                AssessmentQuestion q = (AssessmentQuestion)LoadControl("~/LorvaVan/AssessmentQuestion.ascx");
                q.ID = "Question" + i;
                q.Data = assessment.AssessmentItems[i];
                phQuestions.Controls.Add(q);
            }
        }

        // Feedback and score for the items answered now; an item answered before keeps its answer.
        protected void Submit(object sender, EventArgs e)
        {
            int score = 0;
            foreach (AssessmentQuestion q in phQuestions.Controls)
            {
                if (q.Data.AnswerGiven != "")
                    continue;
                q.ShowSelectedAnswerFeedBack();
                AssessmentResponse r = q.GetResponse();
                q.Data.AnswerGiven = r.RefId;
                if (r.Score > 0)
                    score += r.Score;
            }
            lblScore.Text = "Score: " + score;
        }
    }
}
