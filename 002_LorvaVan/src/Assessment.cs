/*
 * Turns a QTI question file into an in-memory tree of items, answer options, scored response
 * conditions and feedback texts. The Assessment constructor does the parsing. It first strips
 * namespace and DOCTYPE lines from the raw text and loads the result as an XPathDocument. For each
 * item it then collects the answer options, matches every response condition back to those answers
 * by identifier or text, and resolves each feedback reference to its itemfeedback text.
 * XPathLiteral quotes every value spliced into those queries. The other classes hold data, and
 * their constructors set the defaults the parser leaves in place when the file lacks a value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using System.Xml;

public class Assessment
{
    public string xmlName;
    public string Title;
    /// <summary>
    /// Filled in document order of the item elements, one entry per item, including items with no
    /// answers.
    /// </summary>
    public List<AssessmentItem> AssessmentItems;

    /// <summary>
    /// URL is prefixed verbatim to each image uri with no separator added, so it must end however
    /// the uri needs, for example with a slash before a relative path.
    /// </summary>
    public Assessment(string FileName, string URL)
    {
        string qti = "";
        string line = "";
        StreamReader qtiFile = new StreamReader(FileName);

        while (!qtiFile.EndOfStream)
        {
            line = qtiFile.ReadLine();
            // Any line containing xmlns is replaced whole by a bare questestinterop start tag.
            // This drops the default namespace so the unprefixed XPath queries below can match.
            // Every other line that happens to contain xmlns is replaced the same way, losing its
            // content.
            if (line.Contains("xmlns"))
                qti += "\n<questestinterop>";
            else if ( !line.Contains("!DOCTYPE"))
                qti += line + "\n";
        }
        qtiFile.Close();

        // DOCTYPE lines were dropped above because an XmlReader created without settings prohibits
        // DTDs and would throw on one.
        XmlReader reader = XmlReader.Create(new StringReader(qti));
        XPathDocument doc = new XPathDocument(reader);
        XPathNavigator nav = doc.CreateNavigator();

        AssessmentItems = new List<AssessmentItem>();
        // //item finds item elements at any depth, so items nested in sections are included.
        foreach (XPathNavigator item in nav.Select("//item"))
        {
            AssessmentItem tItem = new AssessmentItem();
            tItem.ItemTitle = item.GetAttribute("title", "");
            // An untitled item is named from its position. For example, a third item with no title
            // attribute becomes "Item: 3" because two items are already in the list.
            if (tItem.ItemTitle == "")
                tItem.ItemTitle = "Item: " + Convert.ToString(AssessmentItems.Count + 1);
            // Selects the fieldentry beside the fieldlabel whose text is cc_profile. A missing or
            // unrecognised profile keeps the constructor default MultipleChoiceSingleAnswer.
            // True/false shares that type because it is also a single pick among labels.
            foreach (XPathNavigator interactionType in item.Select("./itemmetadata/qtimetadata/qtimetadatafield/fieldlabel[. = 'cc_profile']/parent::node()/fieldentry"))
            {
                if (interactionType.Value == "cc.multiple_choice.v0p1")  tItem.ItemType = AssessmentItem.ItemTypes.MultipleChoiceSingleAnswer;
                if (interactionType.Value == "cc.true_false.v0p1")       tItem.ItemType = AssessmentItem.ItemTypes.MultipleChoiceSingleAnswer;
                if (interactionType.Value == "cc.fib.v0p1")              tItem.ItemType = AssessmentItem.ItemTypes.Text;
                if (interactionType.Value == "cc.multiple_response.v0p1")tItem.ItemType = AssessmentItem.ItemTypes.MultipleChiceMultipleAnswer;
                if (interactionType.Value == "cc.pattern_match.v0p1")    tItem.ItemType = AssessmentItem.ItemTypes.PatternMatch;
                if (interactionType.Value == "cc.essay.v0p1")            tItem.ItemType = AssessmentItem.ItemTypes.Essay;
            }

            // Every match overwrites ImageURL, so the last image wins and a hotspot image
            // overrides a plain presentation image.
            foreach (XPathNavigator image in item.Select("./presentation/material/matimage"))
                tItem.ImageURL = URL + image.GetAttribute("uri", "");
            foreach (XPathNavigator image in item.Select("./presentation/flow/response_lid/render_hotspot/material/matimage"))
                tItem.ImageURL = URL + image.GetAttribute("uri", "" );
            // The three text locations are read in this order and each match overwrites the last,
            // so text under flow/response_lid/material takes precedence over the other two.
            foreach (XPathNavigator questionText in item.Select("./presentation/flow/material/mattext"))
                tItem.ItemText = questionText.Value;
            foreach (XPathNavigator questionText in item.Select("./presentation/material/mattext"))
                tItem.ItemText = questionText.Value;
            foreach (XPathNavigator questionText in item.Select("./presentation/flow/response_lid/material/mattext"))
                tItem.ItemText = questionText.Value;
            // Choice labels can sit in three different layouts. All three are searched and every
            // label found is appended, in this order, so the list order follows layout first and
            // document order second.
            foreach (XPathNavigator answerOption in item.Select("./presentation/response_lid/render_choice/response_label"))
            {
                AssessmentAnswer tAnswer = new AssessmentAnswer();
                tAnswer.Identifier = answerOption.GetAttribute("ident", "");
                // A flow_mat text, when present, overwrites a plain material text for the same
                // label.
                foreach (XPathNavigator optionText in answerOption.Select("./material/mattext"))
                    tAnswer.AnswerText = optionText.Value;
                foreach (XPathNavigator optionText in answerOption.Select("./flow_mat/material/mattext"))
                    tAnswer.AnswerText = optionText.Value;
                tItem.Answers.Add(tAnswer);
            }
            foreach (XPathNavigator answerOption in item.Select("./presentation/flow/response_lid/render_choice/response_label"))
            {
                AssessmentAnswer tAnswer = new AssessmentAnswer();
                tAnswer.Identifier = answerOption.GetAttribute("ident", "");
                foreach (XPathNavigator optionText in answerOption.Select("./material/mattext"))
                    tAnswer.AnswerText = optionText.Value;
                foreach (XPathNavigator optionText in answerOption.Select("./flow_mat/material/mattext"))
                    tAnswer.AnswerText = optionText.Value;
                tItem.Answers.Add(tAnswer);
            }
            foreach (XPathNavigator answerOption in item.Select("./presentation/flow/response_lid/render_choice/flow_label/response_label"))
            {
                AssessmentAnswer tAnswer = new AssessmentAnswer();
                tAnswer.Identifier = answerOption.GetAttribute("ident", "");
                foreach (XPathNavigator optionText in answerOption.Select("./material/mattext"))
                    tAnswer.AnswerText = optionText.Value;
                foreach (XPathNavigator optionText in answerOption.Select("./flow_mat/material/mattext"))
                    tAnswer.AnswerText = optionText.Value;
                tItem.Answers.Add(tAnswer);
            }
            //Pattern Matching Answer -  The students answer MUST match the content of the response_str field
            foreach (XPathNavigator answerOption in item.Select("./presentation/response_str"))
            {
                // A free-text answer carries only the response_str identifier. AnswerText stays
                // "", so it matches conditions only through the identifier and respident searches
                // below.
                AssessmentAnswer tAnswer = new AssessmentAnswer();
                tAnswer.Identifier = answerOption.GetAttribute("ident", "");
                tItem.Answers.Add(tAnswer);
            }
            foreach (XPathNavigator processing in item.Select("./resprocessing/outcomes"))
            {
                // TryParse writes 0 when an attribute is missing or not an integer, so MaxScore
                // and MinScore end as 0 rather than unset.
                if (processing.GetAttribute("varname", "") == "SCORE")
                {
                    Int32.TryParse(processing.GetAttribute("maxscore", ""), out tItem.MaxScore);
                    Int32.TryParse(processing.GetAttribute("minscore", ""), out tItem.MinScore);
                }
            }
            // Each respcondition is tested against every answer with five queries. The two parent
            // steps climb from the varequal or varsubstring through conditionvar back to the
            // respcondition, so each query yields that condition at most once. One condition can
            // still satisfy several queries for the same answer, giving that answer more than one
            // response.
            foreach (XPathNavigator respCondition in item.Select("./resprocessing/respcondition"))
            {
                foreach (AssessmentAnswer tAnswer in tItem.Answers)
                {
                    // Matches conditions whose varequal text is the answer's identifier, the usual
                    // form for choice items.
                    foreach (XPathNavigator rCondition in respCondition.Select("./conditionvar/varequal[. = " + XPathLiteral(tAnswer.Identifier) + "]/parent::node()/parent::node()"))
                    {
                        AssessmentResponse tResponse = new AssessmentResponse();
                        tResponse.RefId = tAnswer.Identifier;

                        foreach (XPathNavigator feedback in rCondition.Select("./displayfeedback"))
                        {
                            FeedBack tFeedback = new FeedBack();
                            tFeedback.RefId = feedback.GetAttribute("linkrefid", "");
                            tResponse.FeedBacks.Add(tFeedback);
                        }
                        // Score stays at the constructor's -1 when no SCORE setvar exists, and
                        // becomes 0 when the setvar text is not an integer, for example "1.5".
                        foreach (XPathNavigator score in rCondition.Select("./setvar"))
                        {
                            if (score.GetAttribute("varname", "") == "SCORE")
                                Int32.TryParse(score.Value, out tResponse.Score);
                        }
                        tAnswer.Responses.Add(tResponse);
                    }
                    foreach (XPathNavigator rCondition in respCondition.Select("./conditionvar/varsubstring[. = " + XPathLiteral(tAnswer.Identifier) + "]/parent::node()/parent::node()"))
                    {
                        AssessmentResponse tResponse = new AssessmentResponse();
                        tResponse.RefId = tAnswer.Identifier;

                        foreach (XPathNavigator feedback in rCondition.Select("./displayfeedback"))
                        {
                            FeedBack tFeedback = new FeedBack();
                            tFeedback.RefId = feedback.GetAttribute("linkrefid", "");
                            tResponse.FeedBacks.Add(tFeedback);
                        }
                        foreach (XPathNavigator score in rCondition.Select("./setvar"))
                        {
                            if (score.GetAttribute("varname", "") == "SCORE")
                                Int32.TryParse(score.Value, out tResponse.Score);
                        }
                        tAnswer.Responses.Add(tResponse);
                    }
                    // Matches on the respident attribute, where the varequal text is the expected
                    // typed answer. Pattern takes that text, the last varequal's if the condition
                    // has several.
                    foreach (XPathNavigator rCondition in respCondition.Select("./conditionvar/varequal[@respident = " + XPathLiteral(tAnswer.Identifier) + "]/parent::node()/parent::node()"))
                    {
                        AssessmentResponse tResponse = new AssessmentResponse();
                        tResponse.RefId = tAnswer.Identifier;

                        foreach (XPathNavigator feedback in rCondition.Select("./displayfeedback"))
                        {
                            FeedBack tFeedback = new FeedBack();
                            tFeedback.RefId = feedback.GetAttribute("linkrefid", "");
                            tResponse.FeedBacks.Add(tFeedback);
                        }
                        foreach (XPathNavigator score in rCondition.Select("./setvar"))
                        {
                            if (score.GetAttribute("varname", "") == "SCORE")
                                Int32.TryParse(score.Value, out tResponse.Score);
                        }
                        foreach (XPathNavigator checkString in rCondition.Select("./conditionvar/varequal"))
                            tResponse.Pattern = checkString.Value;

                        tAnswer.Responses.Add(tResponse);
                    }
                    // Same as the respident varequal case, but Pattern holds a substring the typed
                    // answer must contain.
                    foreach (XPathNavigator rCondition in respCondition.Select("./conditionvar/varsubstring[@respident = " + XPathLiteral(tAnswer.Identifier) + "]/parent::node()/parent::node()"))
                    {
                        AssessmentResponse tResponse = new AssessmentResponse();
                        tResponse.RefId = tAnswer.Identifier;

                        foreach (XPathNavigator feedback in rCondition.Select("./displayfeedback"))
                        {
                            FeedBack tFeedback = new FeedBack();
                            tFeedback.RefId = feedback.GetAttribute("linkrefid", "");
                            tResponse.FeedBacks.Add(tFeedback);
                        }
                        foreach (XPathNavigator score in rCondition.Select("./setvar"))
                        {
                            if (score.GetAttribute("varname", "") == "SCORE")
                                Int32.TryParse(score.Value, out tResponse.Score);
                        }
                        foreach (XPathNavigator checkString in rCondition.Select("./conditionvar/varsubstring"))
                            tResponse.Pattern = checkString.Value;

                        tAnswer.Responses.Add(tResponse);
                    }
                    // Matches the condition text against the answer text in lower case. Because
                    // XPath comparison is case-sensitive, an answer "Paris" matches only a
                    // varequal of exactly "paris".
                    foreach (XPathNavigator rCondition in respCondition.Select("./conditionvar/varequal[. = " + XPathLiteral(tAnswer.AnswerText.ToLower()) + "]/parent::node()/parent::node()"))
                    {
                        AssessmentResponse tResponse = new AssessmentResponse();
                        tResponse.RefId = tAnswer.Identifier;

                        foreach (XPathNavigator feedback in rCondition.Select("./displayfeedback"))
                        {
                            FeedBack tFeedback = new FeedBack();
                            tFeedback.RefId = feedback.GetAttribute("linkrefid", "");
                            tResponse.FeedBacks.Add(tFeedback);
                        }
                        foreach (XPathNavigator score in rCondition.Select("./setvar"))
                        {
                            if (score.GetAttribute("varname", "") == "SCORE")
                                Int32.TryParse(score.Value, out tResponse.Score);
                        }
                        tAnswer.Responses.Add(tResponse);
                    }
                }
            }

            // Feedback is resolved only after all responses exist, since responses hold just the
            // linkrefid. The material path is queried second, so it overrides a flow_mat text. A
            // RefId with no matching itemfeedback leaves FeedBackText as "".
            foreach (AssessmentAnswer tAnswer in tItem.Answers)
            {
                foreach (AssessmentResponse tResponse in tAnswer.Responses)
                {
                    foreach (FeedBack tFeedback in tResponse.FeedBacks)
                    {
                        foreach (XPathNavigator feedback in item.Select("./itemfeedback[@ident = " + XPathLiteral(tFeedback.RefId) + "]/flow_mat/material/mattext"))
                            tFeedback.FeedBackText = feedback.Value;
                        foreach (XPathNavigator feedback in item.Select("./itemfeedback[@ident = " + XPathLiteral(tFeedback.RefId) + "]/material/mattext"))
                            tFeedback.FeedBackText = feedback.Value;
                    }
                }
            }
            AssessmentItems.Add(tItem);
        }
    }

    /// <summary>
    /// XPath 1.0 literals have no escape character, so the quote style is chosen from the content.
    /// Null becomes the empty literal ''. A value without single quotes is wrapped in them.
    /// Otherwise, a value without double quotes is wrapped in those, so O'Neil becomes "O'Neil".
    /// </summary>
    private static string XPathLiteral(string value)
    {
        if (value == null)
            value = "";
        if (!value.Contains("'"))
            return "'" + value + "'";
        if (!value.Contains("\""))
            return "\"" + value + "\"";
        // Values with both quote kinds are split at each single quote and rejoined with concat.
        // For example, a'b"c becomes concat('a', "'", 'b"c').
        return "concat('" + value.Replace("'", "', \"'\", '") + "')";
    }
}
public class AssessmentItem
{
    /// <summary>
    /// The parser assigns only these five values. Several profiles map to the same one, and 0 is
    /// also the default when no profile is recognised.
    /// </summary>
    public enum ItemTypes
    {
        MultipleChoiceSingleAnswer = 0,
        MultipleChiceMultipleAnswer = 1,
        Text = 2,
        PatternMatch = 3,
        Essay = 4
    }
    /// <summary>
    /// Starts at -1 and is never assigned by the parser.
    /// </summary>
    public int AssessmentItemID;
    public string ItemTitle;
    public string ItemText;
    public string ImageURL;
    public ItemTypes ItemType;
    public List<AssessmentAnswer> Answers;
    public int MaxScore;
    public int MinScore;
    public string AnswerGiven;

    public AssessmentItem()
    {
        AssessmentItemID = -1;
        ItemTitle = "";
        ItemText = "";
        ItemType = ItemTypes.MultipleChoiceSingleAnswer;
        Answers = new List<AssessmentAnswer>();
        AnswerGiven = "";
    }
}
/// <summary>
/// Represents one selectable label or one typed-answer slot. Responses collects every response
/// condition that referenced it.
/// </summary>
public class AssessmentAnswer
{
    /// <summary>
    /// Starts false and is never set by the parser.
    /// </summary>
    public bool Correct;
    public List<AssessmentResponse> Responses;

    private string _AnswerText;
    private string _Identifier;
    public string AnswerText
    {
        get { return _AnswerText; }
        set { _AnswerText = value; }
    }
    public string Identifier
    {
        get { return _Identifier; }
        set { _Identifier = value; }
    }

    public AssessmentAnswer()
    {
        AnswerText = "";
        Identifier = "";
        Correct = false;
        Responses = new List<AssessmentResponse>();
    }
    public AssessmentAnswer(string Answer, string Ident)
    {
        AnswerText = Answer;
        Identifier = Ident;
        Correct = false;
        Responses = new List<AssessmentResponse>();
    }
}
/// <summary>
/// Records one response condition as it applies to one answer. RefId is that answer's identifier,
/// copied regardless of which query matched.
/// </summary>
public class AssessmentResponse
{
    public string RefId;
    public int Score;
    /// <summary>
    /// Stays null unless the condition was matched through a respident attribute.
    /// </summary>
    public string Pattern;
    public List<FeedBack> FeedBacks;

    public AssessmentResponse()
    {
        RefId = "";
        FeedBacks = new List<FeedBack>();
        // -1 marks a condition with no SCORE setvar, which keeps it distinct from a parsed or
        // defaulted 0.
        Score = -1;
    }
    public AssessmentResponse(string rid)
    {
        RefId = rid;
        FeedBacks = new List<FeedBack>();
        Score = -1;
    }
}
/// <summary>
/// Links one displayfeedback to its text. RefId is the linkrefid, and FeedBackText is filled
/// afterwards from the itemfeedback with that ident.
/// </summary>
public class FeedBack
{
    public string RefId;
    public string FeedBackText;

    public FeedBack()
    {
        RefId = "";
        FeedBackText = "";
    }

    public FeedBack(string rid)
    {
        RefId = rid;
        FeedBackText = "";
    }
}
