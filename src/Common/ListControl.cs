/*
 * Callback signatures for drawing one column of a list item and for producing its displayed value.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixronex.Common
{
	internal delegate void DrawListItemHandler(object item, string column,
		Graphics graphics, Rectangle bounds, Font font, Brush textBrush);

    internal delegate object PresentListItemHandler(object item, string column);
}
