/*
 * Checks the LorvaVan course code against the running site: parsing a QTI quiz file with
 * Assessment, the Quiz.aspx page built from the sample quiz and its scoring on post-back, and
 * signing in, replying and deleting on the forum thread page. The parsing tests call Assessment
 * directly on a file. The page tests drive the shared site through Browser, whose cookies carry
 * the session from one request to the next. The forum test also reads the SQLite database the site
 * writes to.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Xunit;

/// <summary>
/// Joining the site collection gives this class the one shared Site fixture, so the server is
/// already running before any test here starts.
/// </summary>
[Collection("site")]
public class LorvaVanTests
{
    private static readonly string SampleQuiz = Path.Combine(Site.Root, "002_LorvaVan/src/Courses/sample/quiz.xml");

    [Fact]
    public void AssessmentParsesEachItemOfTheQtiFile()
    {
        // The second argument is a prefix placed before each item's image path, as the pkg/map.png
        // expectation shows.
        Assessment a = new Assessment(SampleQuiz, "pkg/");

        // Titles come back in the order the items appear in the file.
        Assert.Equal(new[] { "Capital", "Item: 2", "Rivers", "Fill in", "Ocean", "Essay" }, a.AssessmentItems.ConvertAll(i => i.ItemTitle));
        Assert.Equal(new[] { AssessmentItem.ItemTypes.MultipleChoiceSingleAnswer, AssessmentItem.ItemTypes.MultipleChoiceSingleAnswer,
            AssessmentItem.ItemTypes.MultipleChiceMultipleAnswer, AssessmentItem.ItemTypes.Text, AssessmentItem.ItemTypes.PatternMatch,
            AssessmentItem.ItemTypes.Essay }, a.AssessmentItems.ConvertAll(i => i.ItemType).ToArray());
        AssessmentItem capital = a.AssessmentItems[0];
        Assert.Equal("pkg/map.png", capital.ImageURL);
        // An item with no image gives null rather than the bare prefix.
        Assert.Null(a.AssessmentItems[1].ImageURL);
        Assert.Equal("Which city is the capital of France?", capital.ItemText);
        Assert.Equal("The Seine flows through Paris.", a.AssessmentItems[1].ItemText);
        Assert.Equal(new[] { "True", "False" }, a.AssessmentItems[1].Answers.ConvertAll(x => x.AnswerText));
        Assert.Equal(new[] { 100, 0 }, new[] { capital.MaxScore, capital.MinScore });
        AssessmentResponse paris = capital.Answers[0].Responses[0];
        Assert.Equal(new object[] { "A", 100, "Right: Paris is the capital." }, new object[] { paris.RefId, paris.Score, paris.FeedBacks[0].FeedBackText });
        // A wrong choice can carry a negative score: the third answer of the first item (Nice)
        // scores -1.
        Assert.Equal(-1, capital.Answers[2].Responses[0].Score);
        Assert.Equal("Nice is on the coast.", capital.Answers[2].Responses[0].FeedBacks[0].FeedBackText);
        // The fill-in item keeps one response per accepted pattern, Rome and Milan, under its
        // first answer; the pattern item has the single pattern Atlantic.
        Assert.Equal(new[] { "Rome", "Milan" }, a.AssessmentItems[3].Answers[0].Responses.ConvertAll(r => r.Pattern));
        Assert.Equal("Atlantic", a.AssessmentItems[4].Answers[0].Responses[0].Pattern);
    }

    [Fact]
    public void AssessmentRules_UnknownProfileQuotedAnswerTextMissingScoreLimitsAndWrappedTags()
    {
        string file = Path.GetTempFileName();
        // One item holds all the rule cases: an unknown cc_profile, no score limits on the
        // outcomes element, a line break inside the response_label tag, and a varequal that holds
        // the answer's text, with quotes and a different first-letter case, instead of its ident
        // Q.
        File.WriteAllText(file, "<?xml version=\"1.0\"?>\n<questestinterop xmlns=\"x\">\n<item><itemmetadata><qtimetadata><qtimetadatafield>" +
            "<fieldlabel>cc_profile</fieldlabel><fieldentry>cc.unknown</fieldentry></qtimetadatafield></qtimetadata></itemmetadata>" +
            "<presentation><response_lid><render_choice><response_label\nident=\"Q\"><material><mattext>It's \"x\"</mattext></material>" +
            "</response_label></render_choice></response_lid></presentation><resprocessing><outcomes varname=\"SCORE\"/>" +
            "<respcondition><conditionvar><varequal>it's \"x\"</varequal></conditionvar><setvar varname=\"SCORE\">5</setvar></respcondition>" +
            "</resprocessing></item>\n</questestinterop>\n");
        AssessmentItem item = new Assessment(file, "").AssessmentItems[0];
        // The temporary file is only needed while the constructor reads it.
        File.Delete(file);

        // An unrecognised profile falls back to single-answer multiple choice.
        Assert.Equal(AssessmentItem.ItemTypes.MultipleChoiceSingleAnswer, item.ItemType);
        // With no limits on the outcomes element, both scores stay 0.
        Assert.Equal(new[] { 0, 0 }, new[] { item.MaxScore, item.MinScore });
        // The setvar value 5 reaches the first answer's response, so the condition was tied to
        // that answer through its text.
        Assert.Equal(5, item.Answers[0].Responses[0].Score);
    }

    [Fact]
    public void QuizShowsEachItemByItsType()
    {
        // Each item is named QuestionN by position and its answer control is ctl00; checkbox
        // entries add their index, so $2 is the third choice.
        string html = new Browser().Open("Quiz.aspx");

        // Image sources take the course folder as the prefix, and an item without an image renders
        // no image element.
        Assert.Contains("<img id=\"Question0_aImage\" src=\"Courses/sample/map.png\"", html);
        Assert.DoesNotContain("Question1_aImage", html);
        Assert.Matches("type=\"radio\" name=\"Question1\\$ctl00\" value=\"T\" /><label[^>]*>True", html);
        Assert.Matches("type=\"checkbox\" name=\"Question2\\$ctl00\\$2\" value=\"H\" /><label[^>]*>Thames", html);
        // The fill-in item and the pattern item both render as a plain text box; the essay gets a
        // text area.
        Assert.Contains("<input type=\"text\" name=\"Question3$ctl00\" />", html);
        Assert.Contains("<input type=\"text\" name=\"Question4$ctl00\" />", html);
        Assert.Contains("<textarea cols=\"20\" rows=\"2\" name=\"Question5$ctl00\"", html);
    }

    [Fact]
    public void QuizSubmitShowsFeedbackColouredByScoreAndTheScore_ThenAnsweredItemsAreDisabled()
    {
        Browser visitor = new Browser();
        visitor.Open("Quiz.aspx");
        // C is the first item's third choice, whose response scores -1, while S and H tick the
        // first and third checkboxes.
        string html = visitor.Submit("Question0$ctl00", "C", "Question1$ctl00", "F", "Question2$ctl00$0", "S", "Question2$ctl00$2", "H",
            "Question3$ctl00", "Rome", "Question4$ctl00", "Pacific", "Question5$ctl00", "My town", "btnSubmit", "Submit");

        // Feedback colour follows the chosen response's score; the -1 response for Nice is shown
        // in Black.
        Assert.Contains("color:Black;font-size:12pt;\">Nice is on the coast.", html);
        Assert.Contains("color:DarkRed;font-size:12pt;\">It does flow through Paris.", html);
        Assert.Contains("color:DarkGreen;font-size:12pt;\">The Seine is in France.", html);
        Assert.Contains("color:DarkRed;font-size:12pt;\">The Thames is in England.", html);
        Assert.Contains("color:DarkGreen;font-size:12pt;\">Right: Rome.", html);
        // Pacific matches none of the pattern item's responses, so that item gets no feedback
        // panel at all.
        Assert.DoesNotContain("Question4_pnlFeedback", html);
        Assert.Contains("Score: 200", html);

        // Re-opening the page with the same cookies shows the stored answers: answered controls
        // are disabled, the chosen choice appears as plain text and the typed text stays as the
        // box's value.
        html = visitor.Open("Quiz.aspx");
        Assert.Matches("name=\"Question0\\$ctl00\" disabled=\"disabled\"", html);
        Assert.Contains("<span style=\"font-size:12pt;\">Nice</span>", html);
        Assert.Contains("value=\"Rome\" name=\"Question3$ctl00\"", html);
    }

    [Fact]
    public void QuizSubmitWithNothingChosenShowsNoFeedback()
    {
        Browser visitor = new Browser();
        visitor.Open("Quiz.aspx");
        // Only the button is posted, so no item has a chosen answer.
        string html = visitor.Submit("btnSubmit", "Submit");

        Assert.DoesNotContain("_pnlFeedback", html);
        Assert.Contains("Score: 0", html);
    }

    [Fact]
    public void ForumMemberSignsInRepliesThroughThePopupAndDeletesTheReply()
    {
        Browser bob = new Browser();
        // An anonymous visitor sees the login form on the thread page; posting it signs in and
        // returns the thread.
        Assert.Contains("Log In", bob.Open("Thread.aspx?ThreadID=1"));
        string html = bob.Submit("Login$UserName", "bob", "Login$Password", "bob-pass", "Login$LoginButton", "Log In");
        // The opening post belongs to another member, so the signed-in member gets neither a
        // Delete link nor the reply form.
        Assert.Contains("<b>alice</b>", html);
        Assert.Contains("Welcome to the course forum", html);
        Assert.DoesNotContain("Delete Post", html);
        Assert.DoesNotContain("Message1_NewTitle", html);

        // In ASP.NET, posting __EVENTTARGET on its own acts as a click on that link button, which
        // opens the reply fields; Cancel closes them again.
        Assert.Contains("Message1_NewTitle", bob.Submit("__EVENTTARGET", "Message1$lnkComment"));
        Assert.DoesNotContain("Message1_NewTitle", bob.Submit("Message1$btnCancel", "Cancel"));
        bob.Submit("__EVENTTARGET", "Message1$lnkComment");
        // A fresh Guid keeps the reply text unique, because the database keeps posts from earlier
        // runs.
        string text = "Hello from bob " + Guid.NewGuid();
        html = bob.Submit("Message1$NewTitle", "Hi", "Message1$NewMessage", text, "Message1$btnPostMessage", "Post");

        // The id is taken from the message panel whose author is the signed-in member and whose
        // text is this reply; the negative lookahead stops the match from running into another
        // panel.
        string id = Regex.Match(html, "Message(\\d+)_pnlMessage[^<]*<div><b>bob</b>(?:(?!_pnlMessage).)*" + text, RegexOptions.Singleline).Groups[1].Value;
        Assert.Contains("double black; padding: 5px;'>Introduce yourself here.</div>", html);
        Assert.Contains("Message" + id + "_lnkDelete\" href=\"javascript:__doPostBack(&#39;Message" + id + "$lnkDelete&#39;,&#39;&#39;)\">Delete Post", html);
        using (SqliteConnection db = new SqliteConnection("Data Source=" + Path.Combine(Site.Root, "002_LorvaVan/src/App_Data/LMSData.db")))
        {
            db.Open();
            // The stored row must belong to user 2 and be a reply to message 1.
            SqliteCommand select = new SqliteCommand("SELECT MessageX FROM Message WHERE MessageID = @id AND UserID = 2 AND ParentID = 1", db);
            select.Parameters.AddWithValue("@id", id);
            Assert.Equal(text, select.ExecuteScalar());
        }

        // Deleting replaces the message with a deleted panel and removes its text from the page.
        html = bob.Submit("__EVENTTARGET", "Message" + id + "$lnkDelete");
        Assert.Contains("Message" + id + "_pnlDeleted", html);
        Assert.DoesNotContain(text, html);
    }
}
