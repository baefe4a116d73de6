namespace Ixronex.RegExHelper
{
    using System;
    using System.Windows.Forms;
    using System.Text.RegularExpressions;
    using System.Web;

    using Ixronex.Common;

    internal delegate void RegExMatchHandler(int regExInfoId, MatchCollection matches);

    internal delegate void RegExInvalidHandler(int regExInfoId, ArgumentException e);
}

namespace Ixronex.Common
{
    internal delegate void SelectEventHandler(object sender, SelectEventArgs e);
}

namespace Ixronex.RegExHelper
{
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// Colours every capture of every group in the source box, group 0 first and higher groups
    /// over it, and restores the plain look; the user's selection is kept.
    /// </summary>
    internal class HighLighter
    {
        /// <summary>
        /// The box is only referenced, not created here; callers must pass a live RichTextBox
        /// before calling Clear or HighLight.
        /// </summary>
        private RichTextBox _sourceBox;

        public HighLighter(RichTextBox sourceBox)
        {
            _sourceBox = sourceBox;
        }

        public void Clear()
        {
            // RichTextBox formats only through the current selection, so the caret and selection
            // are saved here and put back at the end.
            int start = _sourceBox.SelectionStart;
            int length = _sourceBox.SelectionLength;

            _sourceBox.SelectAll();
            _sourceBox.SelectionFont = Settings.NormalSourceFont;
            _sourceBox.SelectionColor = Settings.NormalSourceColor;
            _sourceBox.SelectionBackColor = Settings.NormalSourceBackColor;

            _sourceBox.Select(start, length);
        }

        public void HighLight(MatchCollection matches)
        {
            // Without this reset, text coloured by an earlier match set would stay coloured.
            Clear();

            int start = _sourceBox.SelectionStart;
            int length = _sourceBox.SelectionLength;

            foreach (Match match in matches)
            {
                // For pattern (a)(b) on "ab", group 0 colours indexes 0–1, then group 1 recolours
                // 0 and group 2 recolours 1.
                for (int group = 0; group < match.Groups.Count; group++)
                {
                    // A quantified group such as (a)+ on "aaa" yields three captures, each
                    // coloured separately; zero-length captures select nothing.
                    foreach (Capture capture in match.Groups[group].Captures)
                    {
                        _sourceBox.Select(capture.Index, capture.Length);
                        _sourceBox.SelectionFont = Settings.MatchSourceFont;
                        _sourceBox.SelectionColor = Settings.MatchSourceColor(group);
                        _sourceBox.SelectionBackColor = Settings.MatchBackColor;
                    }
                }
            }

            // Undoes the selection changes made by the capture loop.
            _sourceBox.Select(start, length);
        }
    }
}
