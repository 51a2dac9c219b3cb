using System.Windows.Forms;
using System.Xml.XPath;

namespace SmartPublisher
{
    /// <summary>
    /// Declares no members, so an instance carries no state or behavior.
    /// </summary>
    partial class CReportCreator
    {

    }
}
