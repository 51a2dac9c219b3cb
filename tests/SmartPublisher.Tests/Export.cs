using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using System.Xml;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SmartPublisher.Tests
{
    // A small export in a fresh folder, written as the calling program does, and what the Word
    // stand-in saved from it.
    class Export
    {
        /// <summary>
        /// Found once, by walking up from the test binaries, and shared by all exports along with
        /// the template that lies in it.
        /// </summary>
        public static readonly string Stubs = FindStubs();
        public static readonly string Template = Path.Combine(Stubs, "_Smart_Publisher_Template_A4.dot");
        private static readonly DateTime Coded = new DateTime(2012, 3, 5, 14, 30, 0);
        /// <summary>
        /// Formatted with the current culture, with two spaces between date and time; it is the
        /// same moment as each coding's date attribute, 20120305143000.
        /// </summary>
        public static readonly string Date = Coded.ToShortDateString() + "  " + Coded.ToShortTimeString();
        /// <summary>
        /// Static and never reset, so coding ids stay unique across all exports in one test run.
        /// </summary>
        private static int lastId;

        /// <summary>
        /// A new GUID folder for each instance keeps tests from sharing files.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "sp-" + Guid.NewGuid().ToString("N"));
        public string Folder { get { return Root + "/export"; } }
        // The code cuts the export's folder at its last backslash.
        public string Xml { get { return Folder + "\\export.xml"; } }
        public string Report { get { return Root + "/report.doc"; } }
        public string PageFolder { get { return Folder + "\\doc\\"; } }

        public Export(string codeSystem, params string[] options)
        {
            // Default option values by id; ids 8 to 15 become "1" below. An option "id=value"
            // replaces a default, and @FOLDER@ in the value becomes Folder, so "3=@FOLDER@/x" sets
            // id 3 to Folder + "/x".
            var values = new Dictionary<int, string> { { 0, Root + "\\report.doc" }, { 1, "Study" }, { 2, "Sub" }, { 3, "" }, { 4, "" },
                { 5, "1" }, { 6, "0" }, { 7, "100" }, { 16, "" }, { 17, "Head" }, { 18, "Foot" }, { 20, Stubs } };
            for (int id = 8; id <= 15; id++)
                values[id] = "1";
            foreach (string option in options)
                values[int.Parse(option.Split('=')[0])] = option.Substring(option.IndexOf('=') + 1).Replace("@FOLDER@", Folder);
            Directory.CreateDirectory(Folder);
            // Option values are escaped, but codeSystem is inserted as raw XML exactly as given.
            File.WriteAllText(Folder + "/export.xml", "<MAXQDA><OPTIONS>"
                + string.Concat(values.Select(v => "<OPTION id=\"" + v.Key + "\">" + SecurityElement.Escape(v.Value) + "</OPTION>"))
                + "</OPTIONS><STRINGS><STRING id=\"102427\">Absatz</STRING><STRING id=\"102430\">Autor</STRING><STRING id=\"102431\">Gewicht</STRING>"
                + "<STRING id=\"102435\">Nr.</STRING><STRING id=\"102436\">Dokument</STRING><STRING id=\"102411\">Inhalt</STRING><STRING id=\"102412\">Dokumente</STRING></STRINGS>"
                + "<DOCUMENTS><DOCUMENT id=\"1\" name=\"Doc A\" author=\"anna\"><VARS><VAR id=\"7\">teacher</VAR></VARS></DOCUMENT><DOCUMENT id=\"2\" name=\"Doc B\" author=\"ben\" /></DOCUMENTS>"
                + codeSystem + "</MAXQDA>");
        }

        public static string CodeSystem(params string[] codes) { return "<CODESYSTEM>" + string.Concat(codes) + "</CODESYSTEM>"; }

        public static string Code(int id, string name, params string[] children)
        {
            // The name goes into the attribute unescaped.
            return "<CODE id=\"" + id + "\" name=\"" + name + "\">" + string.Concat(children) + "</CODE>";
        }

        public static string Codings(params string[] codings) { return "<CODINGS>" + string.Concat(codings) + "</CODINGS>"; }

        // Text and pictures give pos1-pos2 as 1-2, audio pos11-pos21 as 11-12.
        public static string Coding(string type, object weight, string text, int doc = 1, string comment = "")
        {
            // Pre-increment, so the first coding in a run gets id 1; the author follows doc,
            // "anna" for 1 and "ben" otherwise, matching the DOCUMENT elements. The comment is not
            // escaped.
            return "<CODING id=\"" + ++lastId + "\" type=\"" + type + "\" doc_id=\"" + doc + "\" pos1=\"1\" pos2=\"2\" pos11=\"11\" pos21=\"12\" author=\""
                + (doc == 1 ? "anna" : "ben") + "\" weight=\"" + weight + "\" date=\"20120305143000\" comment=\"" + comment + "\">" + SecurityElement.Escape(text) + "</CODING>";
        }

        // The source line of a coding with every switch on.
        public static string Source(int doc, string position, int weight)
        {
            // For example, Source(1, "1-2", 100) gives "[Doc A; Absatz: 1-2; Autor: anna; " + Date
            // + "; Gewicht: 100]".
            return "[" + (doc == 1 ? "Doc A; Absatz: " : "Doc B; Absatz: ") + position + "; Autor: " + (doc == 1 ? "anna" : "ben") + "; " + Date + "; Gewicht: " + weight + "]";
        }

        public void AddFile(string path)
        {
            // Creates any folders that a nested path needs; the file itself is left empty.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Folder, path)));
            File.WriteAllText(Path.Combine(Folder, path), "");
        }

        // Runs one of the page builders as CSmartPublisher calls it; with a variable id, the source
        // line shows that variable alone.
        public int Pages(string method, int min = 0, int max = 100, string template = null, string variable = null)
        {
            // With no variable, the first six switches are true and the seventh false; with a
            // variable, the reverse, and the variable list holds just that id.
            bool all = variable == null;
            var xml = new XmlDocument();
            xml.Load(Folder + "/export.xml");
            // The builder's int result is returned; an exception thrown inside it arrives wrapped
            // in a TargetInvocationException.
            using (var log = new StreamWriter(Root + "/pages.log"))
                return (int)typeof(CReportCreator).GetMethod(method).Invoke(new CReportCreator(), new object[] { new ProgressBar(), xml, "", Xml,
                    all, all, all, all, all, all, !all, min, max, "", all ? new List<string>() : new List<string> { variable }, "", PageFolder, template ?? Template, log });
        }

        public string Page(int number) { return Folder + "/doc/doc" + number + ".doc"; }

        // The paragraphs of a saved body as "style text".
        public static List<string> Paragraphs(string file)
        {
            // Starts at the BODY line, so header and footer paragraphs are skipped. Splitting into
            // four keeps the text whole and escaped as saved: "PARA MQ_Standard Left hello" gives
            // "MQ_Standard hello".
            return Lines(file).SkipWhile(l => l != "BODY").Where(l => l.StartsWith("PARA ")).Select(l => l.Split(new[] { ' ' }, 4))
                .Select(p => p[1] + " " + (p.Length > 3 ? p[3] : "")).ToList();
        }

        public static List<string> Texts(string file)
        {
            // 12 is the length of "MQ_Standard " with its space.
            return Paragraphs(file).Where(p => p.StartsWith("MQ_Standard ")).Select(p => p.Substring(12)).ToList();
        }

        // Reads a file that the program may still hold open.
        public static List<string> Lines(string file)
        {
            // FileShare.ReadWrite lets the file open while another handle still writes it.
            // Trimming the final newline avoids a trailing empty line, and trimming '\r' handles
            // CRLF endings.
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd().TrimEnd('\n').Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        }

        private static string FindStubs()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(folder, "stubs")))
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            return Path.Combine(folder, "stubs");
        }
    }
}
