// Stand-in for Microsoft Word and the NetOffice library that drives it: tables of rows and cells.
// Not NetOffice's own code; written from the program's calls.
using System.Collections.Generic;
using System.Linq;
using NetOffice.WordApi.Enums;

namespace NetOffice.WordApi
{
    public class Tables
    {
        private readonly _Document document;
        internal Tables(_Document document) { this.document = document; }

        // Puts a table in place of the range's text, splitting its paragraph around the table.
        public Table Add(Range Range, int NumRows, int NumColumns)
        {
            Paragraph paragraph = Range.Paragraph;
            var after = new Paragraph(paragraph.Story, paragraph.Style, paragraph.Alignment, paragraph.Text.Substring(Range.Start + Range.Length));
            paragraph.Text = paragraph.Text.Substring(0, Range.Start);
            var table = new Table(document, NumRows, NumColumns);
            int index = paragraph.Story.IndexOf(paragraph);
            paragraph.Story.InsertRange(index + 1, new object[] { table, after });
            document.Selection.Place(after, 0, 0);
            return table;
        }
    }

    public class Table
    {
        internal readonly _Document Document;
        internal string Style = "Normal";
        internal int BordersEnable;
        internal readonly float[] Widths;
        internal readonly List<Row> RowList = new List<Row>();

        // A new table's columns share the page width.
        internal Table(_Document document, int rows, int columns)
        {
            Document = document;
            Widths = Enumerable.Repeat(_Document.PageWidth / columns, columns).ToArray();
            for (int i = 0; i < rows; i++)
                RowList.Add(new Row(this, columns));
        }

        /// <summary>
        /// This range carries no row, so setting its Font.Bold throws in this stub, while Word
        /// bolds the text of the whole table.
        /// </summary>
        public Range Range { get { return new Range(this, null); } }
        public Borders Borders { get { return new Borders(this); } }
        public Columns Columns { get { return new Columns(this); } }
        public Rows Rows { get { return new Rows(this); } }
        public float PreferredWidth { get; set; }

        public Cell Cell(int Row, int Column)
        {
            return RowList[Row - 1].Cells[Column - 1];
        }
    }

    public class Row
    {
        private readonly Table table;
        internal readonly List<Cell> Cells = new List<Cell>();
        internal int Bold;

        internal Row(Table table, int columns)
        {
            this.table = table;
            for (int i = 0; i < columns; i++)
                Cells.Add(new Cell(table, new Paragraph(null, table.Style, WdParagraphAlignment.wdAlignParagraphLeft, "")));
        }

        public Range Range { get { return new Range(table, this); } }

        // A selection inside the row moves to just after the table.
        public void Delete()
        {
            table.RowList.Remove(this);
            Selection selection = table.Document.Selection;
            if (Cells.Any(c => c.Paragraph == selection.Paragraph))
            {
                List<object> body = table.Document.Body;
                selection.Place((Paragraph)body[body.IndexOf(table) + 1], 0, 0);
            }
        }
    }

    public class Cell
    {
        private readonly Table table;
        internal readonly Paragraph Paragraph;
        internal Cell(Table table, Paragraph paragraph) { this.table = table; Paragraph = paragraph; }

        public void Select()
        {
            table.Document.Selection.Place(Paragraph, 0, Paragraph.Text.Length);
        }
    }

    public class Rows
    {
        private readonly Table table;
        internal Rows(Table table) { this.table = table; }
        public Row this[int index] { get { return table.RowList[index - 1]; } }

        public Row Add()
        {
            var row = new Row(table, table.Widths.Length);
            table.RowList.Add(row);
            return row;
        }
    }

    public class Columns
    {
        private readonly Table table;
        internal Columns(Table table) { this.table = table; }
        public Column this[int index] { get { return new Column(table, index - 1); } }
    }

    public class Column
    {
        private readonly Table table;
        private readonly int index;
        internal Column(Table table, int index) { this.table = table; this.index = index; }
        public float Width { get { return table.Widths[index]; } set { table.Widths[index] = value; } }
    }

    public class Borders
    {
        private readonly Table table;
        internal Borders(Table table) { this.table = table; }
        public int Enable { set { table.BordersEnable = value; } }
    }
}
