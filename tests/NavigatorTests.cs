/*
 * Drives the navigator through a console host process and checks the tree and content state it
 * prints, and also calls the Helper text-wrapping conversions directly. Each Host call starts a
 * fresh process, feeds it all the commands at once and returns the whole output. A test's steps
 * therefore build on one another only within a single call.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using IMS_Navigator;
using Xunit;

[Collection("site")]
public class NavigatorTests
{
    // Runs the console host against the site with the given commands and returns what it printed.
    private static string Host(params string[] commands)
    {
        // Standard input and output are redirected so the test can feed commands and read what is
        // printed.
        Process host = Process.Start(new ProcessStartInfo("mono", Path.Combine(Site.Root, "001_IMSNavigator/host/bin/Debug/NavigatorHost.exe"))
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
        host.StandardInput.Write(string.Join("\n", commands) + "\n");
        // Closing input tells the host there are no more commands, so it can exit.
        host.StandardInput.Close();
        // Output is read to the end before waiting for exit, so a full output pipe cannot leave
        // both processes waiting on each other.
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        Assert.Equal(0, host.ExitCode);
        return output;
    }

    [Fact]
    public void StartBuildsTheCourseTreeFromQuickLMSws_AndExpandCollapses()
    {
        // Each line shows the node id, + or - for a collapsed or expanded parent (blank for a
        // leaf), a colour and the title, indented by depth. A second expand of node 3 collapses it
        // again, leaving node 8 straight after it.
        string[] shown = Host("expand 1", "expand 3", "expand 3").Split('\n');

        Assert.Equal("  1 + #FF646400 Sample Course", shown[0]);
        Assert.Equal("  1 - #FF646400 Sample Course", shown[1]);
        Assert.Equal("  2       #FF000096 Introduction", shown[2]);
        Assert.Equal("  3     + #FF646400 Week 1", shown[3]);
        Assert.Equal("  8       #FF000096 practice-tool", shown[4]);
        Assert.Equal("  4           #FF000096 Discussion: questions & answers", shown[11]);
        Assert.Equal("  6         + #FF646400 Extras", shown[13]);
        Assert.Equal("  3     + #FF646400 Week 1", shown[20]);
        Assert.Equal("  8       #FF000096 practice-tool", shown[21]);
    }

    [Fact]
    public void SelectShowsEachResourceTypeInTheHostPage()
    {
        // Splitting at each state header gives one piece per printed state, each starting with the
        // current node id.
        string[] states = Host("expand 1", "expand 3", "expand 6", "select 2", "select 4", "select 5", "select 7", "select 8")
            .Split(new[] { "CurrentNode: " }, System.StringSplitOptions.None);

        // The star marking the selected node shows up in the piece before that node's own state:
        // Introduction's in states[3], node 4's in states[4].
        Assert.Contains("Introduction *", states[3]);
        Assert.StartsWith("2\nWebContent: display=block src=Courses/sample/intro.html\nNonWebContent: display=none", states[4]);
        Assert.DoesNotContain("Introduction *", states[4]);
        Assert.Contains("answers *", states[4]);
        // Non-web resources hide the web frame but keep its last src, and show their HTML-encoded
        // title above their own content.
        Assert.StartsWith("4\nWebContent: display=none src=Courses/sample/intro.html\nNonWebContent: display=block innerHTML=<div style='font-size: 20pt; " +
            "font-weight: bold;'>Discussion: questions &amp; answers</div><br><p>What did you find hardest this week?</p>", states[5]);
        Assert.StartsWith("5\nWebContent: display=none src=Courses/sample/intro.html\nNonWebContent: display=block innerHTML=<div style='font-size: 20pt; " +
            "font-weight: bold;'>Quiz</div><br>quiz.xml", states[6]);
        Assert.StartsWith("7\nWebContent: display=block src=http://www.example.org/reading.html\nNonWebContent: display=none", states[7]);
        // A tool resource loads LTILoader.aspx with the tool id and the URL-encoded provider
        // address.
        Assert.StartsWith("8\nWebContent: display=block src=LTILoader.aspx?ToolID=practice-tool&ProviderURL=http%3A%2F%2Ftools.example.org%2Flaunch", states[8]);
    }

    [Fact]
    public void ClickSelectsOnlyANodeShownThroughItsParents_AndNoNodeIsRefused()
    {
        // Node 7 sits under nodes 1, 3 and 6, so it can be clicked only after all three are
        // expanded.
        string output = Host("click 7", "select 99", "expand 1", "expand 3", "expand 6", "click 7");

        Assert.Contains("node 7 is hidden\n", output);
        // A refused click leaves the state empty, with current node 0.
        Assert.Contains("CurrentNode: 0\nWebContent: display= src=\n", output);
        Assert.Contains("no such node: select 99", output);
        Assert.Contains("Further reading *", output);
        Assert.EndsWith("WebContent: display=block src=http://www.example.org/reading.html\nNonWebContent: display=none innerHTML=\n", output);
    }

    [Fact]
    public void HelperConvertBreaksTextEvery40CharactersAndDecodesEscapes()
    {
        TextBlock tb = Helper.Convert(new TextBlock { Text = new string('a', 85), Height = 10 });
        // The 85 characters are cut into pieces of 39, 39 and 7.
        Assert.Equal(new[] { 39, 39, 7 }, System.Array.ConvertAll(tb.Text.Split('\n'), s => s.Length));
        // Each added line raises Height by 20: two breaks take 10 to 50, and one break takes 20 to
        // 40.
        Assert.Equal(50, tb.Height);

        HyperlinkButton hb = Helper.Convert(new HyperlinkButton { Content = "Caf&#0233; menu " + new string('b', 40), Height = 20 });
        // The numeric entity is decoded before measuring, so é counts as one character and the
        // first line still holds 39.
        Assert.Equal("Caf\u00e9 menu " + new string('b', 29) + "\n" + new string('b', 11), hb.Content);
        Assert.Equal(40, hb.Height);
        // Text that only looks like an entity, without &#, is left alone.
        Assert.Equal("Q&A week #1234; notes", Helper.Convert(new HyperlinkButton { Content = "Q&A week #1234; notes" }).Content);
        Assert.Equal("\u041f\u0440\u0430", Helper.Convert(new HyperlinkButton { Content = "&#1055;&#1088;&#1072;" }).Content);
    }
}
