/*
 * Runs the whole publisher, once as a separate mono process started on SmartPublisher.exe and
 * otherwise in-process through CSmartPublisher.ExecuteSmartPublisher, then reads the log and
 * report files it writes. The checks cover argument handling and the log's leading lines, the full
 * report layout from the header to the last code, option values containing control characters, and
 * which display options turn off.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using static SmartPublisher.Tests.Export;

namespace SmartPublisher.Tests
{
    public class ReportTests
    {
        [Fact]
        public void StartStripsTheFirstTwoCharactersAndLogsEachStep()
        {
            // Exit code 0 is expected with no arguments and with only the -f path. The log file
            // appears in the export root only when that root is passed as the second argument.
            var export = new Export(CodeSystem(Code(1, "A", Codings(Coding("1", 10, "a")))));

            Assert.Equal(0, Start());
            Assert.Equal(0, Start("-f" + export.Xml));
            Assert.False(File.Exists(export.Root + "/SmartPublisherLog.txt"));
            Assert.Equal(0, Start("-f" + export.Xml, export.Root));

            var log = Lines(export.Root + "/SmartPublisherLog.txt");
            Assert.Matches(@"^Date/Time: \d{4}\.\d\d\.\d\d \d\d:\d\d:\d\d$", log[1]);
            Assert.Matches(@"^Microsoft \.NET Framework \S+  SP\d*$", log[2]);
            Assert.Equal("Word different", log[3]);
            Assert.Contains(export.Xml, log);
            Assert.Equal("Close Word ok", log.Last());
            Assert.True(File.Exists(export.Report));
        }

        private static int Start(params string[] args)
        {
            // Each argument is wrapped in quotes so a path with spaces stays one argument. The
            // working directory is set to the test base directory so that SmartPublisher.exe
            // resolves there.
            var start = new ProcessStartInfo("mono", "SmartPublisher.exe " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            };
            using (Process process = Process.Start(start))
            {
                // ExitCode can only be read after the process has exited, so the wait must come
                // first.
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void ReportHoldsTitlePageDocumentTableHeaderFooterPagesAndContents()
        {
            // Option 3 names an existing image and option 4 a missing one. The expected report
            // shows Image1 with the escaped file name and Image2 with a blank.
            var export = new Export(CodeSystem(Code(1, "Motivation", Codings(Coding("1", 50, "First"))), Code(2, "Joy", Codings(Coding("1", 30, "Happy", 2)))),
                "3=@FOLDER@\\Img\\logo.png", "4=@FOLDER@\\Img\\missing.png");
            export.AddFile("Img/logo.png");

            new CSmartPublisher().ExecuteSmartPublisher(export.Xml, export.Root);

            // The report is compared from its HEADER line onward. The first top-level code follows
            // a page break, while the second follows a section break.
            Assert.Equal(new[]
            {
                "HEADER", "PARA Normal Left \tHead",
                "FOOTER", "PARA Normal Left ", "PARA Normal Left Foot",
                "BODY",
                @"PARA Normal Right \<Date\>" + DateTime.Now.ToShortDateString() + @"\</Date\>",
                @"PARA Title Center \<Title\>Study\</Title\>",
                @"PARA Subtitle Center \<Subtitle\>Sub\</Subtitle\>",
                @"PARA Normal Center \<Image1\>\(logo.png\)\</Image1\>",
                @"PARA Normal Center \<Image2\> \</Image2\>",
                "BREAK Page",
                @"PARA Title Left \<ContentTable\>Inhalt\</ContentTable\>",
                @"PARA Normal Left \<Table\>\</Table\>",
                "TOC", "ENTRY 1 4 Motivation", "ENTRY 1 5 Joy", "END",
                "BREAK Page",
                @"PARA Title Left \<DocumentList\>Dokumente\</DocumentList\>",
                @"PARA Normal Left \<Documents\>",
                "TABLE MQ_Table 1 30 151.2 100.8 453.6",
                "ROW 1", "CELL Center Nr.", "CELL Center Dokument", "CELL Center Autor",
                "ROW 0", "CELL Right 1", "CELL Left Doc A", "CELL Left anna",
                "ROW 0", "CELL Right 2", "CELL Left Doc B", "CELL Left ben",
                "END",
                "PARA Normal Left ",
                "BREAK Page",
                "PARA MQ_Header1 Left Motivation", "PARA MQ_Numbering Left 1.   ", "PARA MQ_Standard Left \"First\"",
                "PARA MQ_Source Left " + Source(1, "1-2", 50), "PARA MQ_Source Left ",
                "BREAK Section",
                "PARA MQ_Header1 Left Joy", "PARA MQ_Numbering Left 1.   ", "PARA MQ_Standard Left \"Happy\"",
                "PARA MQ_Source Left " + Source(2, "1-2", 30),
            }, Lines(export.Report).SkipWhile(l => l != "HEADER"));
            // The export's working folder is removed once the run finishes.
            Assert.False(Directory.Exists(export.Folder));
            Assert.Equal("Close Word ok", Lines(export.Root + "/SmartPublisherLog.txt").Last());
        }

        [Fact]
        public void ReadsTheOptionsOfAnExportWithControlCharacters()
        {
            var export = new Export(CodeSystem(Code(1, "A", Codings(Coding("1", 10, "low"), Coding("1", 50, "hi\u000Cgh\u0002"), Coding("1", 90, "out")))),
                "5=3", "6=10", "7=50");

            new CSmartPublisher().ExecuteSmartPublisher(export.Xml, export.Root);

            Assert.Equal(new[] { "\"high\"", "\"low\"" }, Texts(export.Report));
        }

        [Fact]
        public void DisplaySwitchesTurnOffOnlyForZero()
        {
            // The options set to "0" remove their parts of the output, while the empty option 11
            // and "yes" for option 15 leave theirs on. The text then appears without quotes,
            // followed by the memo and a bracketed author and weight.
            var export = new Export(CodeSystem(Code(1, "A", Codings(Coding("1", 50, "text", 1, "memo")))),
                "10=0", "11=", "12=0", "13=0", "14=0", "15=yes");

            new CSmartPublisher().ExecuteSmartPublisher(export.Xml, export.Root);

            Assert.Equal(new[] { "MQ_Header1 A", "MQ_Numbering 1.   ", "MQ_Standard text", "MQ_Source memo", "MQ_Source [Autor: anna; Gewicht: 50]" },
                Paragraphs(export.Report).SkipWhile(p => p != "MQ_Header1 A"));
        }
    }
}
