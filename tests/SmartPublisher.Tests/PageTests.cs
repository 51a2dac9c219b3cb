/*
 * Exercises page generation through the Export test helper. Each test builds a tree of codes and
 * codings, calls Pages with one of the ordering names "Rep", "Rep_weight_inc" or "Rep_weight_dec",
 * and then reads the paragraphs written to the page files. The tests cover heading levels by
 * nesting depth, numbering that restarts in each codings block, and stable weight sorting. They
 * also cover inclusive weight bounds, gaps in the numbering for missing pictures, and the negative
 * results for a template without an MQ style or an export without a code system.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;
using static SmartPublisher.Tests.Export;

namespace SmartPublisher.Tests
{
    public class PageTests
    {
        [Fact]
        public void SystemOrderWritesAPageFilePerTopLevelCodeWithHeadingsByLevel()
        {
            // The expected output shows how codings become paragraphs: <NewLine> splits a text
            // into two paragraphs, an empty text with document 2 becomes "<MEDIA>", and
            // <NewLineSoft> becomes \v within one paragraph. Each nested Code goes one heading
            // level deeper.
            var export = new Export(CodeSystem(
                Code(1, "Motivation",
                    Codings(Coding("1", 50, "First<NewLine>line", 1, "Key"), Coding("3", 10, "", 2), Coding("1", 30, "Third<NewLineSoft>soft")),
                    Code(2, "Learning", Codings(Coding("1", 5, "Deep")),
                        Code(3, "Courses", Codings(Coding("1", 7, "Deeper"))))),
                Code(900000001, "Joy", Codings(Coding("1", 30, "Happy", 2)))));
            // A picture named after code 900000001 makes page 2's heading begin with the escaped
            // file name, as the last assert checks.
            export.AddFile("Img/emocodes/900000001.png");

            Assert.Equal(3, export.Pages("Rep"));

            Assert.Equal(new[]
            {
                "MQ_Header1 Motivation",
                "MQ_Numbering 1.   ", "MQ_Standard \"First", "MQ_Standard line\"", "MQ_Source Key", "MQ_Source " + Source(1, "1-2", 50),
                "MQ_Numbering 2.   ", "MQ_Standard \"<MEDIA>\"", "MQ_Source " + Source(2, "11-12", 10),
                "MQ_Numbering 3.   ", "MQ_Standard \"Third\\vsoft\"", "MQ_Source " + Source(1, "1-2", 30),
                "MQ_Header2 Learning",
                "MQ_Numbering 1.   ", "MQ_Standard \"Deep\"", "MQ_Source " + Source(1, "1-2", 5),
                "MQ_Header3 Courses",
                "MQ_Numbering 1.   ", "MQ_Standard \"Deeper\"", "MQ_Source " + Source(1, "1-2", 7),
                "MQ_Source ",
            }, Paragraphs(export.Page(1)));
            Assert.Equal("MQ_Header1 \\(900000001.png\\) Joy", Paragraphs(export.Page(2))[0]);
        }

        /// <summary>
        /// Code A holds five codings, including two with weight 30 in a fixed order and one with an
        /// empty weight. Its child B has its own block, so sorting has to stay inside each block.
        /// </summary>
        private static Export Weighted()
        {
            return new Export(CodeSystem(Code(1, "A",
                Codings(Coding("1", 50, "w50"), Coding("1", "", "none"), Coding("1", 10, "w10"), Coding("1", 30, "w30 first"), Coding("1", 30, "w30 second")),
                Code(2, "B", Codings(Coding("1", 20, "b20"), Coding("1", 40, "b40"))))));
        }

        [Theory]
        [InlineData("Rep_weight_inc", "none|w10|w30 first|w30 second|w50|b20|b40")]
        [InlineData("Rep_weight_dec", "w50|w30 first|w30 second|w10|none|b40|b20")]
        public void WeightOrderSortsEachCodingsBlockAndKeepsEqualWeightsInOrderWithAnEmptyWeightAsZero(string method, string texts)
        {
            Export export = Weighted();

            Assert.Equal(2, export.Pages(method));

            Assert.Equal(texts.Split('|').Select(t => "\"" + t + "\""), Texts(export.Page(1)));
            Assert.Equal(new[] { "MQ_Header1 A", "MQ_Header2 B" }, Paragraphs(export.Page(1)).Where(p => p.StartsWith("MQ_Header")));
            // Numbering restarts for B's block: A's five codings run 1. to 5., then B counts 1.
            // and 2.
            Assert.Equal(new[] { "1.", "2.", "3.", "4.", "5.", "1.", "2." }, Numbers(export));
        }

        private static string[] Numbers(Export export)
        {
            // Substring(13) drops "MQ_Numbering" and its following space (12 letters plus one),
            // and Trim removes the padding after numbers such as "1.   ".
            return Paragraphs(export.Page(1)).Where(p => p.StartsWith("MQ_Numbering")).Select(p => p.Substring(13).Trim()).ToArray();
        }

        [Theory]
        [InlineData("Rep")]
        [InlineData("Rep_weight_inc")]
        [InlineData("Rep_weight_dec")]
        public void WeightRangeKeepsBothEnds(string method)
        {
            var export = new Export(CodeSystem(Code(1, "A", Codings(Coding("1", 9, "nine"), Coding("1", 10, "ten"), Coding("1", 20, "twenty"), Coding("1", 21, "more")))));

            // The bounds 10 and 20 are inclusive: weights 9 and 21 are dropped, and 10 and 20
            // stay. The texts are sorted before comparing because their order depends on the
            // method.
            export.Pages(method, 10, 20);

            Assert.Equal(new[] { "\"ten\"", "\"twenty\"" }, Texts(export.Page(1)).OrderBy(t => t));
            Assert.Equal(new[] { "1.", "2." }, Numbers(export));
        }

        [Theory]
        [InlineData("Rep", "1. 2. 4.")]
        [InlineData("Rep_weight_inc", "1. 2. 4.")]
        [InlineData("Rep_weight_dec", "1. 3. 4.")]
        public void MissingPictureLeavesAGapInTheNumbering(string method, string numbers)
        {
            // Codings with "0" hold picture paths. When a picture file is absent its number is
            // skipped, not reused. With weights 10, 20, 30 and 40 in ascending order the missing
            // one is third, giving 1. 2. 4. In descending order it is second, giving 1. 3. 4.
            var export = new Export(CodeSystem(Code(1, "A", Codings(Coding("1", 10, "a"), Coding("0", 20, ".\\Img\\there.png"),
                Coding("0", 30, ".\\Img\\missing.png"), Coding("1", 40, "d")))));
            export.AddFile("Img/there.png");

            export.Pages(method);

            Assert.Equal(numbers, string.Join(" ", Numbers(export)));
            Assert.Contains("MQ_Standard \\(there.png\\)", Paragraphs(export.Page(1)));
        }

        [Fact]
        public void SourceLineWithTheVariablesAloneIsClosed()
        {
            var export = new Export(CodeSystem(Code(1, "A", Codings(Coding("1", 10, "a")))));

            export.Pages("Rep", variable: "7");

            // With only the variable option set, the source paragraph holds just the bracketed
            // value.
            Assert.Contains("MQ_Source [teacher]", Paragraphs(export.Page(1)));
        }

        [Theory]
        [InlineData("Rep")]
        [InlineData("Rep_weight_inc")]
        [InlineData("Rep_weight_dec")]
        public void MalformedCodingFailsThePageRunInsteadOfDroppingTheRestSilently(string method)
        {
            // "ten" cannot be read as a weight, so the run fails on the second coding instead of
            // skipping the rest. The FormatException arrives wrapped in a
            // TargetInvocationException because Pages is reached through reflection, and pages.log
            // records the failure.
            var export = new Export(CodeSystem(Code(1, "A", Codings(Coding("1", 10, "a"), Coding("1", "ten", "b"))), Code(2, "B", Codings(Coding("1", 10, "c")))));

            var error = Assert.Throws<TargetInvocationException>(() => export.Pages(method));

            Assert.IsType<FormatException>(error.InnerException);
            Assert.Contains("create pages error", Lines(export.Root + "/pages.log"));
        }

        [Theory]
        [InlineData("Rep")]
        [InlineData("Rep_weight_inc")]
        [InlineData("Rep_weight_dec")]
        public void TemplateWithoutAnMqStyleGivesMinusTwo(string method)
        {
            var export = new Export(CodeSystem(Code(1, "A", Codings(Coding("1", 10, "a")))));
            string template = export.Root + "/broken.dot";
            // Copies the shared Template without its "STYLE MQ_Source" line, so one required MQ
            // style is missing. Pages then returns -2 and writes no page file.
            File.WriteAllLines(template, File.ReadAllLines(Template).Where(l => l != "STYLE MQ_Source"));

            Assert.Equal(-2, export.Pages(method, template: template));
            Assert.False(File.Exists(export.Page(1)));
        }

        [Theory]
        [InlineData("Rep")]
        [InlineData("Rep_weight_inc")]
        [InlineData("Rep_weight_dec")]
        public void ExportWithoutCodeSystemGivesMinusThree(string method)
        {
            // An empty export holds no code system, which gives -3 and no page file.
            var export = new Export("");

            Assert.Equal(-3, export.Pages(method));
            Assert.False(File.Exists(export.Page(1)));
        }
    }
}
