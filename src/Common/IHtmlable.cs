/*
 * Contract for types that write themselves as HTML through an XmlWriter.
 */
using System.Xml;

namespace Ixronex.Common
{
    public interface IHtmlable
    {
        void ToHtml(XmlWriter writer);
    }
}
