namespace Ixronex.RegExHelper
{
    using System;
    using System.Windows.Forms;
    using System.Text.RegularExpressions;
    using System.Web;

    using Ixronex.Common;

    /// <summary>
    /// Callback for a successful match; regExInfoId identifies which expression produced the
    /// matches.
    /// </summary>
    internal delegate void RegExMatchHandler(int regExInfoId, MatchCollection matches);

    /// <summary>
    /// Callback for a pattern rejected by Regex, passing the thrown ArgumentException.
    /// </summary>
    internal delegate void RegExInvalidHandler(int regExInfoId, ArgumentException e);
}

namespace Ixronex.Common
{
    internal delegate void SelectEventHandler(object sender, SelectEventArgs e);
}
