// Stand-in for Microsoft Word and the NetOffice library that drives it: the selection, ranges and
// paragraphs of a document. Not NetOffice's own code; written from the program's calls.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NetOffice.WordApi.Enums;

namespace NetOffice.WordApi
{
    public class Paragraph
    {
        // The body, header or footer that holds the paragraph; null in a table cell.
        internal List<object> Story;
        internal string Style;
        internal WdParagraphAlignment Alignment;
        internal string Text;

        internal Paragraph(List<object> story, string style, WdParagraphAlignment alignment, string text)
        {
            Story = story;
            Style = style;
            Alignment = alignment;
            Text = text;
        }

        internal _Document Document;
        public Range Range { get { return new Range(Document, new List<object> { this }); } }
    }

    public class Selection
    {
        private readonly _Document document;
        internal Paragraph Paragraph;
        private int start, length;
        private bool wholeParagraph;
        private Paragraph mainParagraph;
        private int mainStart;

        internal Selection(_Document document) { this.document = document; }

        internal void Place(Paragraph paragraph, int start, int length, bool wholeParagraph = false)
        {
            Paragraph = paragraph;
            this.start = start;
            this.length = length;
            this.wholeParagraph = wholeParagraph;
        }

        public Range Range { get { return new Range(document, Paragraph, start, length); } }
        public Paragraphs Paragraphs { get { return new Paragraphs(document, Paragraph); } }
        public InlineShapes InlineShapes { get { return new InlineShapes(this); } }

        /// <summary>
        /// Which and Count are ignored in this stub, and a page number or bookmark is read from
        /// Name alone, whereas Word uses Which and Count to pick next, previous or numbered
        /// targets.
        /// </summary>
        public Range GoTo(object What, object Which, object Count, object Name)
        {
            Range target = document.GoTo(Paragraph, What, Name);
            Place(target.Paragraph, target.Start, target.Length);
            return target;
        }

        // Replaces the selected text; "\r\n" starts a new paragraph.
        public void TypeText(string Text)
        {
            string[] pieces = Regex.Split(Text, "\r\n|\r|\n");
            for (int i = 0; i < pieces.Length; i++)
            {
                if (i > 0)
                    TypeParagraph();
                Insert(pieces[i]);
            }
        }

        internal void Insert(string text)
        {
            Paragraph.Text = Paragraph.Text.Remove(start, length).Insert(start, text);
            start += text.Length;
            length = 0;
        }

        // Ends the paragraph at the selection; the new one takes its style and alignment.
        public void TypeParagraph()
        {
            Place(Split(), 0, 0);
        }

        public void InsertBreak(object Type)
        {
            Paragraph after = Split();
            after.Story.Insert(after.Story.IndexOf(after), new Break { Section = (WdBreakType)Type == WdBreakType.wdSectionBreakNextPage });
            Place(after, 0, 0);
        }

        private Paragraph Split()
        {
            Insert("");
            var after = new Paragraph(Paragraph.Story, Paragraph.Style, Paragraph.Alignment, Paragraph.Text.Substring(start));
            Paragraph.Text = Paragraph.Text.Substring(0, start);
            Paragraph.Story.Insert(Paragraph.Story.IndexOf(Paragraph) + 1, after);
            return after;
        }

        // Inserts the body of a saved document at the selection, which ends up after it.
        public void InsertFile(string FileName, object Range, object ConfirmConversions, object Link, object Attachment)
        {
            // Range, ConfirmConversions, Link and Attachment are ignored here, so the whole body
            // of the file is always copied in, where Word can insert just a named range or a
            // linked field.
            Document source = _Document.Load(FileName);
            document.Styles.UnionWith(source.Styles);
            Insert("");
            List<object> story = Paragraph.Story;
            var blocks = new List<object>(source.Body);
            string before = Paragraph.Text.Substring(0, start), after = Paragraph.Text.Substring(start);
            if (before.Length > 0)
                blocks.Insert(0, new Paragraph(story, Paragraph.Style, Paragraph.Alignment, before));
            var last = blocks.Last() as Paragraph;
            if (last == null)
                blocks.Add(last = new Paragraph(story, Paragraph.Style, Paragraph.Alignment, ""));
            foreach (Paragraph paragraph in blocks.OfType<Paragraph>())
                paragraph.Story = story;
            int index = story.IndexOf(Paragraph);
            story.RemoveAt(index);
            story.InsertRange(index, blocks);
            Place(last, last.Text.Length, 0);
            last.Text += after;
        }

        // Removes the selected paragraph, or the selected text.
        public void Cut()
        {
            // Nothing is put on the clipboard in this stub, unlike Word's Cut.
            if (wholeParagraph)
                document.RemoveBlocks(new List<object> { Paragraph });
            else
                Insert("");
        }

        internal void Seek(WdSeekView view)
        {
            if (view == WdSeekView.wdSeekMainDocument)
            {
                if (mainParagraph != null)
                    Place(mainParagraph, mainStart, 0);
                mainParagraph = null;
                return;
            }
            if (mainParagraph == null)
            {
                mainParagraph = Paragraph;
                mainStart = start;
            }
            List<object> story = view == WdSeekView.wdSeekCurrentPageHeader ? document.Header : document.Footer;
            Paragraph last = _Document.LastParagraph(story);
            Place(last, last.Text.Length, 0);
        }
    }

    public class Range
    {
        private readonly _Document document;
        internal readonly Paragraph Paragraph;
        internal readonly int Start, Length;
        private readonly List<object> blocks;
        private readonly Table table;
        private readonly Row row;

        internal Range(_Document document, Paragraph paragraph, int start, int length)
        {
            this.document = document;
            Paragraph = paragraph;
            Start = start;
            Length = length;
        }

        internal Range(_Document document, List<object> blocks)
        {
            this.document = document;
            this.blocks = blocks;
        }

        internal Range(Table table, Row row)
        {
            this.table = table;
            this.row = row;
            document = table.Document;
        }

        // Sets the style of the paragraph or table; the document must define it.
        public object Style
        {
            set
            {
                document.CheckStyle(value);
                if (table != null)
                    table.Style = value.ToString();
                else
                    Paragraph.Style = value.ToString();
            }
        }

        public ParagraphFormat ParagraphFormat { get { return new ParagraphFormat(Paragraph); } }
        public Font Font { get { return new Font(row); } }

        public Range GoTo(object What, object Which, object Count, object Name)
        {
            return document.GoTo(Paragraph, What, Name);
        }

        public void Delete()
        {
            if (blocks != null)
                document.RemoveBlocks(blocks);
            else
                Paragraph.Text = Paragraph.Text.Remove(Start, Length);
        }

        public void Select()
        {
            // Only a range built from whole blocks can be selected here; a text range such as a
            // bookmark's has no blocks and throws, while Word selects any range.
            document.Selection.Place((Paragraph)blocks[0], 0, 0, true);
        }
    }

    public class Paragraphs
    {
        private readonly _Document document;
        private readonly Paragraph paragraph;
        internal Paragraphs(_Document document, Paragraph paragraph) { this.document = document; this.paragraph = paragraph; }
        public WdParagraphAlignment Alignment { set { paragraph.Alignment = value; } }

        // The selection's paragraph, tied to its document so that its Range can select it.
        public Paragraph Last { get { paragraph.Document = document; return paragraph; } }
    }

    public class ParagraphFormat
    {
        private readonly Paragraph paragraph;
        internal ParagraphFormat(Paragraph paragraph) { this.paragraph = paragraph; }
        public WdParagraphAlignment Alignment { set { paragraph.Alignment = value; } }
    }

    public class Font
    {
        private readonly Row row;
        internal Font(Row row) { this.row = row; }
        /// <summary>
        /// Bold is kept only per table row: a range from Row.Range sets it, and any other range has
        /// no row and throws here, unlike Word, which bolds the range's characters.
        /// </summary>
        public int Bold { set { row.Bold = value; } }
    }

    public class InlineShapes
    {
        private readonly Selection selection;
        internal InlineShapes(Selection selection) { this.selection = selection; }

        // Puts the picture, kept by its file name, at the selection; a missing file throws.
        public void AddPicture(string FileName, object LinkToFile, object SaveWithDocument)
        {
            // LinkToFile and SaveWithDocument are ignored, and only the file name is kept as a
            // marker in the text, where Word embeds or links the picture itself.
            if (!File.Exists(FileName))
                throw new FileNotFoundException("No picture file", FileName);
            selection.Insert(_Document.Picture + Path.GetFileName(FileName.Replace('\\', '/')) + _Document.MarkEnd);
        }
    }
}
