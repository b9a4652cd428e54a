using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace IMS_Navigator
{
    //Helper class: These help our existing classes by providing functionality for the node and other UI elements.

    //Change HyperLink Button
    public static class Helper
    {
        /// <summary>
        /// Decodes four-digit "&amp;#NNNN;" escapes in the string content and inserts a line break
        /// every 40 characters, adding 20 to the height per break.
        /// </summary>
        public static HyperlinkButton Convert(HyperlinkButton hb)
        {
            string Text = (string)(hb.Content);

            int i = 0;
            string escapeMark = "";

            while (i < Text.Length)
            {
                char marker = Text[i];

                if (marker == '&')
                    escapeMark = "&";

                ushort code;
                // The '&' must sit just before '#', since any other character clears escapeMark.
                // NumberStyles.None accepts digits only, so "&#0065;" becomes 'A'.
                if (marker == '#' && escapeMark == "&" && i + 5 < Text.Length && Text[i + 5] == ';' &&
                    ushort.TryParse(Text.Substring(i + 1, 4), NumberStyles.None, CultureInfo.InvariantCulture, out code))
                {
                    // Holding the digits instead of "&" keeps the next character from counting as
                    // following an ampersand.
                    escapeMark = Text.Substring(i + 1, 4);

                    // The seven-character escape starts at the '&' at i - 1.
                    Text = Text.Remove(i - 1, 7).Insert(i - 1, ((char)code).ToString());
                    continue; //The character after the escape now stands at i: look at it before moving on.
                }
                else if (marker != '&')
                    escapeMark = "";

                if (i % 40 == 39)
                {
                    // The newline takes index i and pushes the current character forward, so i++
                    // lands back on it.
                    Text = Text.Insert(i, "\n");
                    hb.Height += 20;
                }
                i++;
            }
            hb.Content = Text;
            return hb;
        }

        //Change TextBlock
        public static TextBlock Convert(TextBlock tb)
        {
            string Text = tb.Text;

            int j = 0;
            foreach (char marker in Text.ToCharArray())
            {
                // j walks the original length while Text grows. Breaks therefore fall every 40
                // positions of the new string, newlines included: 100 characters give breaks at 39
                // and 79 and 40 more height.
                if (j % 40 == 39)
                {
                    Text = Text.Insert(j, "\n");
                    tb.Height += 20;
                }
                j++;
            }
            tb.Text = Text;
            return tb;
        }
          
    }
}
