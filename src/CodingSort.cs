/*
 * Plain data holder pairing an id string with a score string.
 */
using System.Windows.Forms;
using System.Xml.XPath;
using Microsoft.Win32;
namespace SmartPublisher
{
    class CodingSort
    {
        public string id;
        public string score;
    }
}
