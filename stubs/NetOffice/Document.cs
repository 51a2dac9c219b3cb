// Stand-in for Microsoft Word and the NetOffice library that drives it: a document as styled
// paragraphs, breaks, tables, a table of contents, a header and a footer, read from and written to
// plain UTF-8 text. Not NetOffice's own code; written from the program's calls.
//
// File format, one item a line after the first line "WORD STAND-IN DOCUMENT":
//   STYLE <name>                      a style the document defines
//   HEADER / FOOTER / BODY            the part that the following items go into
//   PARA <style> <alignment> <text>   a paragraph
//   BREAK Page / BREAK Section        a page break or a section break (next page)
//   TABLE <style> <borders> <column widths...> <preferred width>, then ROW <bold>, CELL <alignment> <text>, END
//   TOC, then ENTRY <level> <page> <text>, END
// In a text, \\ is a backslash, \v a line break, \(file\) a picture, \<name\> and \</name\> the start
// and end of a bookmark.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using NetOffice.WordApi.Enums;

namespace NetOffice.WordApi
{
    public class _Document
    {
        internal const char Picture = '\uE000', MarkEnd = '\uE001', BookmarkStart = '\uE002', BookmarkEnd = '\uE003';
        internal const string FirstLine = "WORD STAND-IN DOCUMENT";
        internal const float PageWidth = 453.6f;

        internal readonly HashSet<string> Styles = new HashSet<string>();
        internal readonly List<object> Body = new List<object>();
        internal readonly List<object> Header = new List<object>();
        internal readonly List<object> Footer = new List<object>();
        internal readonly Selection Selection;
        internal _Application Application;

        internal _Document() { Selection = new Selection(this); }

        public Tables Tables { get { return new Tables(this); } }
        public TablesOfContents TablesOfContents { get { return new TablesOfContents(this); } }

        public int ComputeStatistics(WdStatistic Statistic, object IncludeFootnotesAndEndnotes)
        {
            return PageOf(Body.Count);
        }

        public void SaveAs(object FileName, object FileFormat, object LockComments, object Password, object AddToRecentFiles,
            object WritePassword, object ReadOnlyRecommended, object EmbedTrueTypeFonts, object SaveNativePictureFormat,
            object SaveFormsData, object SaveAsAOCELetter, object Encoding, object InsertLineBreaks, object AllowSubstitutions,
            object LineEnding, object AddBiDiMarks)
        {
            var lines = new List<string> { FirstLine };
            lines.AddRange(Styles.Select(s => "STYLE " + s));
            lines.Add("HEADER");
            Write(Header, lines);
            lines.Add("FOOTER");
            Write(Footer, lines);
            lines.Add("BODY");
            Write(Body, lines);
            File.WriteAllLines(FileName.ToString(), lines, new UTF8Encoding(false));
        }

        public void Close()
        {
            Application.OpenDocuments.Remove((Document)this);
        }

        // The page a block is on: one more than the breaks before it.
        internal int PageOf(int index)
        {
            return 1 + Body.Take(index).OfType<Break>().Count();
        }

        internal void CheckStyle(object style)
        {
            if (!Styles.Contains(style.ToString()))
                throw new ArgumentException("The document defines no style " + style);
        }

        // Finds a bookmark, "\Page" (the page that holds the paragraph at) or, for wdGoToPage, the
        // start of a page. A missing bookmark throws.
        internal Range GoTo(Paragraph at, object What, object Name)
        {
            if (Convert.ToInt32(What) == (int)WdGoToItem.wdGoToPage)
            {
                int page = Convert.ToInt32(Name);
                int index = Enumerable.Range(0, Body.Count).First(i => Body[i] is Paragraph && PageOf(i) == page);
                return new Range(this, (Paragraph)Body[index], 0, 0);
            }
            string name = Name.ToString();
            if (name == "\\Page")
            {
                int page = PageOf(Body.IndexOf(at));
                var blocks = Body.Where((b, i) => PageOf(i) == page).ToList();
                return new Range(this, blocks);
            }
            foreach (Paragraph paragraph in Body.OfType<Paragraph>())
            {
                int start = paragraph.Text.IndexOf(BookmarkStart + name + MarkEnd, StringComparison.Ordinal);
                if (start < 0)
                    continue;
                start += name.Length + 2;
                int end = paragraph.Text.IndexOf(BookmarkEnd + name + MarkEnd, start, StringComparison.Ordinal);
                return new Range(this, paragraph, start, (end < 0 ? paragraph.Text.Length : end) - start);
            }
            throw new ArgumentException("The document has no bookmark " + name);
        }

        // Removes blocks from the body; the selection moves to the paragraph that now stands there, or
        // to the last one.
        internal void RemoveBlocks(List<object> blocks)
        {
            int index = Body.IndexOf(blocks[0]);
            Body.RemoveAll(blocks.Contains);
            if (Body.IndexOf(Selection.Paragraph) >= 0)
                return;
            Selection.Place(Body.Skip(index).OfType<Paragraph>().FirstOrDefault() ?? LastParagraph(Body), 0, 0);
        }

        // The last paragraph of a body, header or footer; an empty one is added when it has none.
        internal static Paragraph LastParagraph(List<object> story)
        {
            if (!story.OfType<Paragraph>().Any())
                story.Add(new Paragraph(story, "Normal", WdParagraphAlignment.wdAlignParagraphLeft, ""));
            return story.OfType<Paragraph>().Last();
        }

        internal static Document Load(string path)
        {
            string[] lines = File.ReadAllLines(path, Encoding.UTF8);
            if (lines.Length == 0 || lines[0] != FirstLine)
                throw new InvalidDataException("Not a document: " + path);
            var document = new Document();
            List<object> story = document.Body;
            Table table = null;
            TableOfContents contents = null;
            foreach (string line in lines.Skip(1))
            {
                string[] part = line.Split(new[] { ' ' }, 4);
                string text = part.Length > 3 ? Unescape(part[3]) : "";
                switch (part[0])
                {
                    case "STYLE": document.Styles.Add(part[1]); break;
                    case "HEADER": story = document.Header; break;
                    case "FOOTER": story = document.Footer; break;
                    case "BODY": story = document.Body; break;
                    case "PARA": story.Add(new Paragraph(story, part[1], Alignment(part[2]), text)); break;
                    case "BREAK": story.Add(new Break { Section = part[1] == "Section" }); break;
                    case "TABLE":
                        string[] numbers = line.Split(' ');
                        table = new Table(document, 0, numbers.Length - 4) { Style = numbers[1], BordersEnable = int.Parse(numbers[2]) };
                        for (int i = 0; i < table.Widths.Length; i++)
                            table.Widths[i] = float.Parse(numbers[3 + i], CultureInfo.InvariantCulture);
                        table.PreferredWidth = float.Parse(numbers.Last(), CultureInfo.InvariantCulture);
                        story.Add(table);
                        break;
                    case "ROW": table.RowList.Add(new Row(table, 0) { Bold = int.Parse(part[1]) }); break;
                    case "CELL":
                        string[] cell = line.Split(new[] { ' ' }, 3);
                        text = cell.Length > 2 ? Unescape(cell[2]) : "";
                        table.RowList.Last().Cells.Add(new Cell(table, new Paragraph(null, table.Style, Alignment(part[1]), text)));
                        break;
                    case "TOC": story.Add(contents = new TableOfContents(document)); break;
                    case "ENTRY": contents.Lines.Add(Unescape(line.Substring(6))); break;
                }
            }
            LastParagraph(document.Body);
            document.Selection.Place(document.Body.OfType<Paragraph>().First(), 0, 0);
            return document;
        }

        private static void Write(List<object> story, List<string> lines)
        {
            foreach (object block in story)
            {
                var paragraph = block as Paragraph;
                var table = block as Table;
                var contents = block as TableOfContents;
                if (paragraph != null)
                    lines.Add("PARA " + paragraph.Style + " " + Name(paragraph.Alignment) + " " + Escape(paragraph.Text));
                else if (block is Break)
                    lines.Add("BREAK " + (((Break)block).Section ? "Section" : "Page"));
                else if (table != null)
                {
                    lines.Add("TABLE " + table.Style + " " + table.BordersEnable + " "
                        + string.Join(" ", table.Widths.Concat(new[] { table.PreferredWidth }).Select(w => w.ToString(CultureInfo.InvariantCulture))));
                    foreach (Row row in table.RowList)
                    {
                        lines.Add("ROW " + row.Bold);
                        lines.AddRange(row.Cells.Select(c => "CELL " + Name(c.Paragraph.Alignment) + " " + Escape(c.Paragraph.Text)));
                    }
                    lines.Add("END");
                }
                else if (contents != null)
                {
                    lines.Add("TOC");
                    lines.AddRange(contents.Lines.Select(l => "ENTRY " + Escape(l)));
                    lines.Add("END");
                }
            }
        }

        private static string Name(WdParagraphAlignment alignment)
        {
            return alignment.ToString().Substring("wdAlignParagraph".Length);
        }

        private static WdParagraphAlignment Alignment(string name)
        {
            return (WdParagraphAlignment)Enum.Parse(typeof(WdParagraphAlignment), "wdAlignParagraph" + name);
        }

        private static string Escape(string text)
        {
            var result = new StringBuilder();
            char close = ')';
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': result.Append("\\\\"); break;
                    case '\v': result.Append("\\v"); break;
                    case Picture: result.Append("\\("); close = ')'; break;
                    case BookmarkStart: result.Append("\\<"); close = '>'; break;
                    case BookmarkEnd: result.Append("\\</"); close = '>'; break;
                    case MarkEnd: result.Append('\\').Append(close); break;
                    default: result.Append(c); break;
                }
            }
            return result.ToString();
        }

        private static string Unescape(string text)
        {
            var result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != '\\' || i + 1 == text.Length)
                {
                    result.Append(text[i]);
                    continue;
                }
                char next = text[++i];
                if (next == 'v') result.Append('\v');
                else if (next == '(') result.Append(Picture);
                else if (next == ')' || next == '>') result.Append(MarkEnd);
                else if (next == '<' && i + 1 < text.Length && text[i + 1] == '/') { result.Append(BookmarkEnd); i++; }
                else if (next == '<') result.Append(BookmarkStart);
                else result.Append(next);
            }
            return result.ToString();
        }

        // A heading's text without its bookmarks, as a table of contents shows it.
        internal static string Visible(string text)
        {
            return Regex.Replace(text, "[" + BookmarkStart + BookmarkEnd + "][^" + MarkEnd + "]*" + MarkEnd, "");
        }
    }

    public class Document : _Document { }

    internal class Break
    {
        internal bool Section;
    }

    public class TablesOfContents
    {
        private readonly _Document document;
        internal TablesOfContents(_Document document) { this.document = document; }
        // Counted from 1; throws when the document has no such table of contents.
        public TableOfContents this[int index] { get { return document.Body.OfType<TableOfContents>().ElementAt(index - 1); } }
    }

    public class TableOfContents
    {
        private readonly _Document document;
        private List<Paragraph> headings = new List<Paragraph>();
        internal readonly List<string> Lines = new List<string>();
        internal TableOfContents(_Document document) { this.document = document; }

        // Lists the heading paragraphs (styles MQ_Header1 to MQ_Header9) with their level.
        public void Update()
        {
            headings = document.Body.OfType<Paragraph>().Where(p => Regex.IsMatch(p.Style, "^MQ_Header[1-9]$")).ToList();
            Fill(p => "-");
        }

        // Adds the page that each heading is on.
        public void UpdatePageNumbers()
        {
            Fill(p => document.PageOf(document.Body.IndexOf(p)).ToString());
        }

        private void Fill(Func<Paragraph, string> page)
        {
            Lines.Clear();
            Lines.AddRange(headings.Select(p => p.Style.Substring(9) + " " + page(p) + " " + _Document.Visible(p.Text)));
        }
    }
}
