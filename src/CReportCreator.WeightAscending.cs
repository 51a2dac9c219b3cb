/*
 * Builds one Word document per top-level code of an XML code system, listing the codings under
 * each code in ascending weight order. It starts Word and cleans a copy of the chosen template. It
 * saves that copy as doc.dot under pfadXML and checks that the copy defines every MQ_ style the
 * pages use. It then walks the CODESYSTEM tree down to nine heading levels and saves each
 * top-level code as doc1.doc, doc2.doc and so on. Codings are sorted by weight, filtered to the
 * ScoreMin..ScoreMax range and written as text, image or media entries, each followed by a source
 * line from optionalParameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Security.Permissions;

using NetOffice;
using NetOffice.WordApi;
using NetOffice.WordApi.Enums;


namespace SmartPublisher
{
    partial class CReportCreator
    {
        /// <summary>
        /// Returns one more than the number of pages saved. Three top-level codes give doc1.doc to
        /// doc3.doc and a result of 4, and a CODESYSTEM element with no children gives 1. It
        /// returns -2 when the template can't be opened or lacks a required style, and -3 when the
        /// XML has no CODESYSTEM element. Failures while saving doc.dot or building pages quit Word
        /// and are rethrown. The caller owns oStreamFile and Progressbar: this method writes to
        /// both but closes neither.
        /// </summary>
        public int Rep_weight_inc(ProgressBar Progressbar, XmlDocument xmlDoc, String Paragraph, String xml, bool documentBool, bool quote, bool source, bool timestamp, bool author, bool weight, bool variables, int ScoreMin, int ScoreMax, String MessageBoxStringPleaseWait, List<String> list, String Reportname, String pfadXML, String pathTemplate, StreamWriter oStreamFile)
        {
            oStreamFile.WriteLine("");
            // Each stage writes a marker line to the log before and after its work, so the last
            // line in the file shows which step a failed run reached. oStreamFile must already be
            // open for writing, since these first calls use it.
            oStreamFile.WriteLine("Rep start");
            string StringQuote = "";
            // Missing.Value fills the optional COM parameters of GoTo, ComputeStatistics and
            // SaveAs that are left at Word's own defaults.
            object oMissing = System.Reflection.Missing.Value;

            // Folder and file paths are built by plain string concatenation, so pfadXML needs a
            // trailing backslash. With C:\out\ the cleaned template lands at C:\out\dot\doc.dot,
            // but with C:\out it would become C:\outdot\doc.dot. Every code page is later created
            // from this file, so the same prefix must be used for both.
            String pathTemplateNew = pfadXML + "dot\\doc.dot";
            // Page counter. It numbers the saved files doc1.doc, doc2.doc and so on, goes up by
            // one after each save, and is the method's return value.
            int count = 1;
            // Boxed false for the AddToRecentFiles argument, the fifth parameter of both SaveAs
            // calls, so neither doc.dot nor the page files are added to Word's recent-files list.
            object falseObject = false;

            oStreamFile.WriteLine("Create Word Application");

            NetOffice.WordApi.Application wordApp;
            // Starts a separate Word process through NetOffice. An early return or throw added
            // after this point needs the same Quit and Dispose pair that the error paths below
            // use, or that Word process keeps running after the method has ended.
            wordApp = new NetOffice.WordApi.Application();
            wordApp.DisplayAlerts = NetOffice.WordApi.Enums.WdAlertLevel.wdAlertsNone;  // Avoid to show Warningmessages, like file exists..

            oStreamFile.WriteLine("Create Word Application ok");

            // No spell checking
            wordApp.CheckLanguage = false;

            // CreateDirectory also builds any missing parent folders, so a nested output path is
            // created in one call.
            if (Directory.Exists(pfadXML))
            {
                oStreamFile.WriteLine("pfadXML exists");
            }
            else
            {
                oStreamFile.WriteLine("pfadXML create");
                Directory.CreateDirectory(pfadXML);
            }

            // Creating the dot subfolder here gives the later SaveAs of doc.dot an existing folder
            // to write into.
            if (Directory.Exists(pfadXML + "dot"))
            {
                oStreamFile.WriteLine("pfadXML+dot exists");
            }
            else
            {
                oStreamFile.WriteLine("pfadXML+dot create");
                Directory.CreateDirectory(pfadXML + "dot");
            }

            oStreamFile.WriteLine("get Codesytsem-tag");
            // The node is looked up before Word opens any document but is only tested for null
            // after the template has been cleaned and saved. At that point a missing CODESYSTEM
            // element makes the method return -3.
            XmlNode ListCode = xmlDoc.SelectSingleNode("/MAXQDA/CODESYSTEM");

            oStreamFile.WriteLine("Create Word document");
            // Doc refers to the one Word document this method is working on at any time: first the
            // copy of the template, then each code page in turn. It is set back to null after each
            // Close.
            Document Doc = null;

            // Builds a permission set that holds only write access to the template path. The next
            // step compares it with what the current application domain has been granted.
            System.Security.PermissionSet ps = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.None);
            System.Security.Permissions.FileIOPermission fileIOPerm = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, pathTemplate);
            ps.AddPermission(fileIOPerm);

            // IsSubsetOf is true when every permission in ps is also in the domain's granted set,
            // and only then is Word asked to open the template. A failed check is reported to the
            // user exactly like a template that Word can't open.
            if (ps.IsSubsetOf(System.AppDomain.CurrentDomain.PermissionSet))
            {
                // The Code Identity has write permission for the template path.
                try
                {
                    // Documents.Add creates a new, unsaved document based on the template, so the
                    // bookmark and page deletions that follow change this copy and never the
                    // user's template file.
                    Doc = wordApp.Documents.Add(pathTemplate);
                }
                catch
                {
                    // The message shows the template path so the user can pick another one. The
                    // method then shuts Word down and reports -2.
                    string sMessage = "Can't open Word template. Please choose another one. \n\n" + pathTemplate;
                    MessageBox.Show(sMessage);
                    // The log text here ends in an underscore, unlike the permission branch below,
                    // so the two causes of -2 can be told apart in the log file.
                    oStreamFile.WriteLine("no Permission for Template Path_");
                    wordApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                    wordApp.Dispose();
                    // Same result as the permission failure: the caller gets -2 for any template
                    // that can't be used.
                    return -2;
                }
            }
            else
            {
                // The Code Identity does not have write permission for the template path.
                string sMessage = "Can't open Word template. Please choose another one. \n\n" + pathTemplate;
                MessageBox.Show(sMessage);
                oStreamFile.WriteLine("no Permission for Template Path");
                wordApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                wordApp.Dispose();
                return -2;
            }

            // Guard on the document reference before the bookmarks are touched. Documents.Add
            // either returns a document or throws, and a throw is handled by the catch above.
            if (Doc == null)
            {
                return -2;
            }

            //DELETE THIS HEADER-FIELDS
            try
            {
                // Each template bookmark is cleared in its own try with an empty catch, so a
                // template without that bookmark simply skips it and the remaining bookmarks are
                // still tried. GoTo is asked for the bookmark by name, and Delete is called on the
                // range Word returns.
                wordApp.Selection.Range.GoTo(WdGoToItem.wdGoToBookmark, oMissing, oMissing, "Date").Delete();
            }
            catch
            {
            }
            try
            {
                // Title and Subtitle follow the same pattern. None of these deletions is logged on
                // its own, so a skipped bookmark leaves no trace in the log file.
                wordApp.Selection.Range.GoTo(WdGoToItem.wdGoToBookmark, oMissing, oMissing, "Title").Delete();
            }
            catch
            {
            }
            try
            {
                wordApp.Selection.Range.GoTo(WdGoToItem.wdGoToBookmark, oMissing, oMissing, "Subtitle").Delete();
            }
            catch
            {
            }
            try
            {
                // Image1 and Image2 are cleared like the text bookmarks. Nothing here checks what
                // kind of content the bookmark held.
                wordApp.Selection.Range.GoTo(WdGoToItem.wdGoToBookmark, oMissing, oMissing, "Image1").Delete();
            }
            catch
            {
            }
            try
            {
                wordApp.Selection.Range.GoTo(WdGoToItem.wdGoToBookmark, oMissing, oMissing, "Image2").Delete();
            }
            catch
            {
            }
            try
            {
                // ContentTable through Codings complete the ten names tried here. A new bookmark
                // name added to templates needs its own try block here to be cleared.
                wordApp.Selection.Range.GoTo(WdGoToItem.wdGoToBookmark, oMissing, oMissing, "ContentTable").Delete();
            }
            catch
            {
            }
            try
            {
                wordApp.Selection.Range.GoTo(WdGoToItem.wdGoToBookmark, oMissing, oMissing, "DocumentList").Delete();
            }
            catch
            {
            }
            try
            {
                wordApp.Selection.Range.GoTo(WdGoToItem.wdGoToBookmark, oMissing, oMissing, "Documents").Delete();
            }
            catch
            {
            }
            try
            {
                wordApp.Selection.Range.GoTo(WdGoToItem.wdGoToBookmark, oMissing, oMissing, "Table").Delete();
            }
            catch
            {
            }
            try
            {
                wordApp.Selection.Range.GoTo(WdGoToItem.wdGoToBookmark, oMissing, oMissing, "Codings").Delete();
            }
            catch
            {
            }

            // This marker is written whether or not any bookmark was found, because every failure
            // in the block above is swallowed.
            oStreamFile.WriteLine("deleting template ranges ok");

            // The page count is taken once, before the loop, so the loop runs a fixed number of
            // times even though each deletion changes the document. A template with three pages
            // runs the deletion three times.
            int Pagecount = Doc.ComputeStatistics(WdStatistic.wdStatisticPages, oMissing);

            // delete all pages
            for (int i = 0; i < Pagecount; i++)
            {
                // "\\Page" in C# source is the string \Page, Word's predefined bookmark for the
                // page that holds the selection. Each pass deletes at the range Word returns for
                // it.
                wordApp.Selection.Range.GoTo(WdGoToItem.wdGoToBookmark, oMissing, oMissing, "\\Page").Delete();
            }

            // SaveAs takes its file name as a by-reference object, so the path is boxed into
            // filename first.
            object filename = pathTemplateNew;
            oStreamFile.WriteLine("saving new template path");
            try
            {
                // Saves the cleaned copy as doc.dot inside the dot folder, with FileFormat left to
                // Word's default. The page loop creates every code page from this saved file, so
                // it must exist on disk before that loop starts.
                Doc.SaveAs(filename, oMissing, oMissing, oMissing, falseObject, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing);
            }
            catch
            {
                wordApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                wordApp.Dispose();
                // throw; passes on the original exception with its stack trace after Word has been
                // shut down.
                throw;
            }
            oStreamFile.WriteLine("saving new template path ok");

            // With quote set, each text passage and each <MEDIA> placeholder is wrapped in double
            // quote characters. Otherwise StringQuote stays empty and the text is written as it
            // is.
            if (quote)
            {
                StringQuote = "\"";
            }

#region GetAllFonts
            try
            {
                oStreamFile.WriteLine("get all fonts");

                // Each assignment is a probe: Word throws when a style name isn't defined in the
                // document. A template that lacks any of these twelve styles therefore ends the
                // run with -2 before any page is written. The assignments go to the open copy
                // only, after doc.dot has been saved.
                wordApp.Selection.Range.Style = "MQ_Header1";
                wordApp.Selection.Range.Style = "MQ_Header2";
                wordApp.Selection.Range.Style = "MQ_Header3";
                wordApp.Selection.Range.Style = "MQ_Header4";
                wordApp.Selection.Range.Style = "MQ_Header5";
                wordApp.Selection.Range.Style = "MQ_Header6";
                wordApp.Selection.Range.Style = "MQ_Header7";
                wordApp.Selection.Range.Style = "MQ_Header8";
                wordApp.Selection.Range.Style = "MQ_Header9";
                wordApp.Selection.Range.Style = "MQ_Numbering";
                wordApp.Selection.Range.Style = "MQ_Standard";
                wordApp.Selection.Range.Style = "MQ_Source";
            }
            catch
            {
                oStreamFile.WriteLine("get all fonts error");
                wordApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                wordApp.Dispose();
                // Here -2 means a missing style, the same code that an unusable template gives.
                // Only the log line tells the two apart.
                return -2;
            }
#endregion

            oStreamFile.WriteLine("get all fonts ok");

            // Everything from here to the end of the page loop sits in one try. An exception in
            // any page ends all remaining top-level codes; such exceptions include a missing
            // attribute, an unparsable weight or date, or the progress bar passing its Maximum.
            // The page being built is left unsaved, the catch logs the failure and quits Word, and
            // the exception is passed on to the caller.
            try
            {
                // The template copy is closed before any page is built, and each code page then
                // gets its own document from doc.dot.
                Doc.Close();
                Doc = null;

                // No CODESYSTEM element: Word is shut down and -3 returned. doc.dot was already
                // written to disk earlier and stays there.
                if (ListCode == null)
                {
                    wordApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                    wordApp.Dispose();
                    return -3;
                }

                oStreamFile.WriteLine("get CODESYSTEM -tag");
                // Looks up the same node again. xmlDoc hasn't changed since the first lookup, so
                // ListCode is not null from here on.
                ListCode = xmlDoc.SelectSingleNode("/MAXQDA/CODESYSTEM");

                //Codepage
                foreach (XmlNode node in ListCode.ChildNodes)
                {
                    // Every child of CODESYSTEM becomes one page document, created from doc.dot so
                    // that it has the template's MQ_ styles. Unlike the deeper levels, this loop
                    // doesn't check the node name, so every child is read as a code with id and
                    // name attributes.
                    Doc = wordApp.Documents.Add(pathTemplateNew);

                    //Emoticons
                    if (System.Convert.ToInt32(node.Attributes["id"].Value) > 900000000) //Emotion
                    {
                        // Codes whose id is above 900000000 get a picture in front of their
                        // heading. Convert.ToInt32 runs on every top-level id, so a non-numeric
                        // id, or one beyond Int32 range, throws and ends the run through the catch
                        // around the page loop.
                        wordApp.Selection.Range.Style = "MQ_Header1";

                        // xml.Length - (xml.Length - k) is just k, the position after the last
                        // backslash, so the prefix is the XML file's folder with its trailing
                        // backslash. For C:\data\export.xml and id 900000005 the result is
                        // C:\data\Img\emocodes\900000005.png. When xml has no backslash, k is 0
                        // and the path is relative to the working directory.
                        string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + "Img\\emocodes\\" + node.Attributes["id"].Value + ".png";

                        // A missing icon file isn't an error. The heading is then written without
                        // a picture, starting with the space typed below.
                        if (File.Exists(pointer))
                        {
                            // LinkToFile false and SaveWithDocument true embed the picture in the
                            // page instead of linking it, so the saved doc file doesn't depend on
                            // the Img folder.
                            wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                        }

                        // The space separates icon and name. No paragraph is typed here, so the
                        // picture and the code name end up in one heading paragraph.
                        wordApp.Selection.TypeText(" ");
                    }

                    // Setting MQ_Header1 again here covers codes without an icon, whose heading
                    // style hasn't been set yet on the new page.
                    wordApp.Selection.Range.Style = "MQ_Header1";
                    wordApp.Selection.TypeText(node.Attributes["name"].Value);
                    // Ends the heading paragraph so that the first coding or sub-code starts in a
                    // paragraph of its own.
                    wordApp.Selection.TypeParagraph();

                    // Children of a top-level code are handled in document order. A CODINGS
                    // element lists entries under this heading, and nested CODE elements become
                    // sub-headings. Children with any other name are passed over.
                    foreach (XmlNode child1 in node.ChildNodes)
                    {
                        //INSERT CODINGS
                        List<CodingSort> CSortC = new List<CodingSort>();

                        // Codings attached directly to the top-level code. They appear above the
                        // sub-codes only if the CODINGS element comes before the CODE elements
                        // among the children, because output follows the XML order.
                        if (child1.Name == "CODINGS")
                        {
                            // number1 is the visible list number. It starts at 1 for each CODINGS
                            // element and counts the codings that pass the weight filter.
                            int number1 = 1;
                            // The first pass over the codings collects one id and weight pair per
                            // entry, in export order. This list is what gets sorted, and the XML
                            // nodes themselves stay in their original order.
                            foreach (XmlNode a in child1.ChildNodes)
                            {
                                CodingSort C1 = new CodingSort();
                                C1.id = a.Attributes["id"].Value;
                                // An empty weight is stored as the string 0, so unweighted codings
                                // sort together with weight 0. A missing weight attribute makes
                                // Attributes["weight"] null, and reading its Value throws here.
                                C1.score = a.Attributes["weight"].Value == "" ? "0" : a.Attributes["weight"].Value;
                                CSortC.Add(C1);
                            }

                            bool sorted;
                            CodingSort hilf;

                            // Bubble sort ascending by weight. sorted means "no swap in this
                            // pass", so the loop ends after the first pass that swaps nothing. For
                            // weights 3, 1, 2 the first pass gives 1, 3, 2 and then 1, 2, 3, and
                            // the second pass swaps nothing and ends the loop. Swaps happen only
                            // when one weight is strictly greater than the next, so codings with
                            // equal weight keep their order from the export. An empty weight was
                            // stored as "0"; any other weight must be a decimal integer here:
                            // Convert.ToInt32 throws FormatException on a non-numeric string, and
                            // the catch around the page loop then ends the run.
                            do
                            {
                                sorted = true;
                                for (int i1 = 0; i1 < CSortC.Count - 1; i1++)
                                {
                                    if (System.Convert.ToInt32(CSortC[i1].score) > System.Convert.ToInt32(CSortC[i1 + 1].score))
                                    {
                                        hilf = CSortC[i1];
                                        CSortC[i1] = CSortC[i1 + 1];
                                        CSortC[i1 + 1] = hilf;
                                        sorted = false;
                                    }
                                }
                            } while (sorted == false);

                            // Output walks the sorted list and, for each entry, scans every coding
                            // node again to find the ones with that id. The work therefore grows
                            // with the square of the number of codings. Ids are compared as plain
                            // strings.
                            for (int i1 = 0; i1 < CSortC.Count; i1++)
                            {
                                foreach (XmlNode a in child1.ChildNodes)
                                {
                                    // If two codings share an id, the list holds that id twice and
                                    // each entry matches both nodes, so each of those codings is
                                    // written twice.
                                    if (CSortC[i1].id == a.Attributes["id"].Value)
                                    {
                                        int score;
                                        // The weight is parsed again from the node instead of
                                        // being taken from the sorted entry. An empty value counts
                                        // as 0, matching how it was stored for sorting.
                                        if (a.Attributes["weight"].Value == "")
                                        {
                                            score = 0;
                                        }
                                        else
                                        {
                                            score = Int32.Parse(a.Attributes["weight"].Value);
                                        }

                                        // Both bounds are inclusive. With ScoreMin 0 and ScoreMax
                                        // 100, weights 0, 50 and 100 are written and 101 is
                                        // skipped. A coding with an empty weight counts as 0 and
                                        // is dropped whenever ScoreMin is above 0. Filtered
                                        // codings don't advance the list number.
                                        if (ScoreMin <= score && score <= ScoreMax)
                                        {
                                            String tmpDate;
                                            // Every coding inside the range must carry a date
                                            // attribute. An empty value is passed on unchanged to
                                            // optionalParameter.
                                            tmpDate = a.Attributes["date"].Value;
                                            if (tmpDate != "")
                                            {
                                                // The stamp must be exactly fourteen digits: four
                                                // for the year, then two each for month, day, hour,
                                                // minute and second. Anything else, including an
                                                // out-of-range month such as 13, throws
                                                // FormatException and ends the run.
                                                DateTime dt1 = DateTime.ParseExact(tmpDate, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                // Date and time use the current culture's short
                                                // patterns and are joined by two spaces, so the
                                                // printed form follows the regional settings of the
                                                // machine running the report.
                                                tmpDate = dt1.ToShortDateString() + "  " + dt1.ToShortTimeString();
                                            }

                                            // The type is compared as a string, so only exactly 1,
                                            // 0 or 3 produce output. A value such as 01 matches
                                            // none of the three branches and writes nothing.
                                            if (a.Attributes["type"].Value == "1") // Text
                                            {
                                                wordApp.Selection.Range.Style = "MQ_Numbering";
                                                // The number goes in its own MQ_Numbering paragraph,
                                                // for example 1 with a dot and three spaces, and the
                                                // passage starts in the next paragraph.
                                                wordApp.Selection.TypeText(number1 + ".   ");
                                                wordApp.Selection.TypeParagraph();

                                                wordApp.Selection.Range.Style = "MQ_Standard";

                                                // TrimEnd and TrimStart with an empty array remove
                                                // white space, so leading and trailing blanks and
                                                // line breaks of the passage are dropped.
                                                string sZText = a.InnerText.TrimEnd(new char[0]);
                                                sZText = sZText.TrimStart(new char[0]);
                                                // The export marks line breaks with the literal tags
                                                // <NewLine> and <NewLineSoft>. Replacing <NewLine>
                                                // first causes no clash, because that tag doesn't
                                                // occur inside <NewLineSoft>.
                                                sZText = sZText.Replace("<NewLine>", "\r\n");
                                                // Character 11 is what Word uses for a manual line
                                                // break, so a soft break stays inside the same
                                                // paragraph, while \r\n starts a new one.
                                                sZText = sZText.Replace("<NewLineSoft>", ((char)11).ToString());

                                                wordApp.Selection.TypeText(StringQuote + sZText + StringQuote);
                                                wordApp.Selection.TypeParagraph();

                                                wordApp.Selection.Range.Style = "MQ_Source";
                                                // The coding's comment is trimmed and written as its
                                                // own MQ_Source paragraph only when something is
                                                // left, so a blank comment adds no empty line.
                                                string commenttxt = a.Attributes["comment"].Value.Trim();

                                                if (commenttxt.Length > 0)
                                                {
                                                    wordApp.Selection.TypeText(commenttxt);
                                                    wordApp.Selection.TypeParagraph();
                                                }

                                                // The source line comes from optionalParameter,
                                                // which receives the formatted date, the document
                                                // id, the two position attributes, author and
                                                // weight, together with the report switches and
                                                // list. The switches are passed as timestamp,
                                                // weight, author, which differs from this method's
                                                // own parameter order. Keep the call matched to
                                                // optionalParameter's signature when editing it.
                                                wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                wordApp.Selection.TypeParagraph();

                                                // One step per coding written. The caller has to
                                                // size the bar's Maximum for every coding written
                                                // across all pages.
                                                Progressbar.Value += 1;
                                            }

                                            // An image coding is written only when its file
                                            // exists. Otherwise the coding produces no number,
                                            // picture or source line, and the progress bar isn't
                                            // advanced for it.
                                            if (a.Attributes["type"].Value == "0") // Image
                                            {
                                                // The image path is the XML file's folder plus the
                                                // coding's inner text without its first two
                                                // characters. With C:\data\export.xml and inner text
                                                // xxImg\p.png the path becomes C:\data\Img\p.png.
                                                // Inner text shorter than two characters makes
                                                // Substring throw.
                                                string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + a.InnerText.Substring(2);

                                                if (File.Exists(pointer))
                                                {
                                                    wordApp.Selection.Range.Style = "MQ_Numbering";
                                                    wordApp.Selection.TypeText(number1 + ".   ");
                                                    wordApp.Selection.TypeParagraph();

                                                    wordApp.Selection.Range.Style = "MQ_Standard";

                                                    //ImageForArea
                                                    wordApp.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                    // The paragraph is aligned left before the picture
                                                    // goes in. The picture is embedded, not linked, as
                                                    // with the code icons.
                                                    wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                    wordApp.Selection.TypeParagraph();

                                                    wordApp.Selection.Range.Style = "MQ_Source";
                                                    string commenttxt = a.Attributes["comment"].Value.Trim();

                                                    if (commenttxt.Length > 0)
                                                    {
                                                        wordApp.Selection.TypeText(commenttxt);
                                                        wordApp.Selection.TypeParagraph();
                                                    }

                                                    wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                    wordApp.Selection.TypeParagraph();

                                                    Progressbar.Value += 1;
                                                }
                                            }

                                            // A type 3 coding has no content of its own in the
                                            // page. The fixed placeholder fills the passage slot,
                                            // and the number, comment and source line are written
                                            // as for text.
                                            if (a.Attributes["type"].Value == "3") // Art
                                            {
                                                wordApp.Selection.Range.Style = "MQ_Numbering";
                                                wordApp.Selection.TypeText(number1 + ".   ");
                                                wordApp.Selection.TypeParagraph();

                                                wordApp.Selection.Range.Style = "MQ_Standard";

                                                string text2 = "<MEDIA>";

                                                wordApp.Selection.TypeText(StringQuote + text2 + StringQuote);
                                                wordApp.Selection.TypeParagraph();

                                                wordApp.Selection.Range.Style = "MQ_Source";
                                                string commenttxt = a.Attributes["comment"].Value.Trim();

                                                if (commenttxt.Length > 0)
                                                {
                                                    wordApp.Selection.TypeText(commenttxt);
                                                    wordApp.Selection.TypeParagraph();
                                                }

                                                // Media codings pass pos11 and pos21, where text and
                                                // image codings pass pos1 and pos2, so each type 3
                                                // coding must carry those two attributes.
                                                wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos11"].Value, a.Attributes["pos21"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                wordApp.Selection.TypeParagraph();

                                                Progressbar.Value += 1;
                                            }

                                            // Advances once per coding inside the weight range,
                                            // after whichever type branch ran.
                                            number1++;
                                        }
                                    }
                                }
                            }
                            number1 = 1;
                        }

                        // A nested code under the top-level code. It gets a heading in the same
                        // page, followed by its own codings and deeper codes. The structure from
                        // here to the ninth level repeats the same steps with the next heading
                        // style and the next counter.
                        if (child1.Name == "CODE") // It's a Code
                        {
                            //Emoticons
                            if (System.Convert.ToInt32(child1.Attributes["id"].Value) > 900000000) //Emotion
                            {
                                // The level-2 icon uses the same folder rule as the top-level one;
                                // only the id now comes from child1.
                                wordApp.Selection.Range.Style = "MQ_Header2";
                                string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + "Img\\emocodes\\" + child1.Attributes["id"].Value + ".png";

                                if (File.Exists(pointer))
                                {
                                    wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                }

                                wordApp.Selection.TypeText(" ");
                            }
                            //Title
                            wordApp.Selection.Range.Style = "MQ_Header2";
                            // Code names are typed exactly as they appear in the name attribute. A
                            // missing attribute throws and ends the run.
                            wordApp.Selection.TypeText(child1.Attributes["name"].Value);
                            wordApp.Selection.TypeParagraph();

                            // Children of a level-2 code: its CODINGS are numbered with number2 and
                            // its sub-codes become level-3 headings.
                            foreach (XmlNode child2 in child1.ChildNodes)
                            {
                                // DoEvents lets the form handle pending messages, such as
                                // repainting the progress bar, once per child of this code.
                                // Top-level codes and their own codings run without it. Any event
                                // handler that fires here runs in the middle of report generation.
                                System.Windows.Forms.Application.DoEvents();

                                //INSERT CODINGS
                                List<CodingSort> CSortC2 = new List<CodingSort>();

                                // Codings of a level-2 code go through the same collect, sort,
                                // filter and write steps as at the top level.
                                if (child2.Name == "CODINGS")
                                {
                                    // Each nesting level has its own counter, from number1 through
                                    // number2 to number9, so numbering restarts at 1 under every code.
                                    int number2 = 1;
                                    foreach (XmlNode a in child2.ChildNodes)
                                    {
                                        CodingSort C1 = new CodingSort();
                                        C1.id = a.Attributes["id"].Value;
                                        // Sort example at this level: weights empty, 5 and 2 are
                                        // stored as 0, 5 and 2. The first pass swaps 5 and 2 to
                                        // give 0, 2, 5, and the second pass swaps nothing.
                                        C1.score = a.Attributes["weight"].Value == "" ? "0" : a.Attributes["weight"].Value;
                                        CSortC2.Add(C1);
                                    }

                                    bool sorted;
                                    CodingSort hilf;

                                    // The do-while always makes at least one pass. For an empty
                                    // list or a one-entry list the inner for runs zero times and
                                    // the loop ends at once.
                                    do
                                    {
                                        sorted = true;
                                        for (int i1 = 0; i1 < CSortC2.Count - 1; i1++)
                                        {
                                            if (System.Convert.ToInt32(CSortC2[i1].score) > System.Convert.ToInt32(CSortC2[i1 + 1].score))
                                            {
                                                hilf = CSortC2[i1];
                                                CSortC2[i1] = CSortC2[i1 + 1];
                                                CSortC2[i1 + 1] = hilf;
                                                sorted = false;
                                            }
                                        }
                                    } while (sorted == false);

                                    // The written order is the sorted order, not the export order.
                                    // Codings with weights 4, 1 and 3, all in range, are numbered
                                    // 1 for weight 1, 2 for weight 3 and 3 for weight 4.
                                    for (int i1 = 0; i1 < CSortC2.Count; i1++)
                                    {
                                        foreach (XmlNode a in child2.ChildNodes)
                                        {
                                            // Each sorted entry finds its node again by id. Since
                                            // both sides come from the same attribute, every entry
                                            // finds at least its own node.
                                            if (CSortC2[i1].id == a.Attributes["id"].Value)
                                            {
                                                int score;
                                                if (a.Attributes["weight"].Value == "")
                                                {
                                                    score = 0;
                                                }
                                                else
                                                {
                                                    // Int32.Parse accepts a leading sign and surrounding
                                                    // white space. A weight of -2 therefore sorts before
                                                    // 0 and passes the filter only when ScoreMin is -2
                                                    // or lower.
                                                    score = Int32.Parse(a.Attributes["weight"].Value);
                                                }

                                                // Filter example: with ScoreMin 2 and ScoreMax 4,
                                                // sorted weights 1, 2, 4 and 5 give two entries,
                                                // weight 2 as number 1 and weight 4 as number 2.
                                                if (ScoreMin <= score && score <= ScoreMax)
                                                {
                                                    String tmpDate;
                                                    tmpDate = a.Attributes["date"].Value;
                                                    if (tmpDate != "")
                                                    {
                                                        // The parse uses CurrentCulture, so both reading and
                                                        // printing the stamp follow the machine's culture
                                                        // settings.
                                                        DateTime dt1 = DateTime.ParseExact(tmpDate, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                        tmpDate = dt1.ToShortDateString() + "  " + dt1.ToShortTimeString();
                                                    }

                                                    if (a.Attributes["type"].Value == "1") // Text
                                                    {
                                                        wordApp.Selection.Range.Style = "MQ_Numbering";
                                                        wordApp.Selection.TypeText(number2 + ".   ");
                                                        wordApp.Selection.TypeParagraph();

                                                        wordApp.Selection.Range.Style = "MQ_Standard";

                                                        // A passage made only of white space ends up empty.
                                                        // It is typed as the two StringQuote characters
                                                        // alone, or as nothing when quoting is off.
                                                        string sZText = a.InnerText.TrimEnd(new char[0]);
                                                        sZText = sZText.TrimStart(new char[0]);
                                                        sZText = sZText.Replace("<NewLine>", "\r\n");
                                                        // Replace is case-sensitive, so tags spelled
                                                        // differently from <NewLine> or <NewLineSoft> stay
                                                        // in the text as typed.
                                                        sZText = sZText.Replace("<NewLineSoft>", ((char)11).ToString());

                                                        wordApp.Selection.TypeText(StringQuote + sZText + StringQuote);
                                                        wordApp.Selection.TypeParagraph();

                                                        wordApp.Selection.Range.Style = "MQ_Source";
                                                        string commenttxt = a.Attributes["comment"].Value.Trim();

                                                        if (commenttxt.Length > 0)
                                                        {
                                                            wordApp.Selection.TypeText(commenttxt);
                                                            wordApp.Selection.TypeParagraph();
                                                        }

                                                        // The source line is written for every text coding,
                                                        // after the optional comment. If optionalParameter
                                                        // returns an empty string, the result is an empty
                                                        // MQ_Source paragraph.
                                                        wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                        wordApp.Selection.TypeParagraph();

                                                        Progressbar.Value += 1;
                                                    }

                                                    if (a.Attributes["type"].Value == "0") // Image
                                                    {
                                                        // Image paths under nested codes resolve against the
                                                        // same XML folder as everywhere else; the nesting
                                                        // level doesn't change the path.
                                                        string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + a.InnerText.Substring(2);

                                                        if (File.Exists(pointer))
                                                        {
                                                            wordApp.Selection.Range.Style = "MQ_Numbering";
                                                            wordApp.Selection.TypeText(number2 + ".   ");
                                                            wordApp.Selection.TypeParagraph();

                                                            wordApp.Selection.Range.Style = "MQ_Standard";

                                                            //ImageForArea
                                                            wordApp.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                            // AddPicture inserts at the selection. The
                                                            // TypeParagraph after it moves on, so the comment
                                                            // and source line start below the picture.
                                                            wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                            wordApp.Selection.TypeParagraph();

                                                            wordApp.Selection.Range.Style = "MQ_Source";
                                                            string commenttxt = a.Attributes["comment"].Value.Trim();

                                                            if (commenttxt.Length > 0)
                                                            {
                                                                wordApp.Selection.TypeText(commenttxt);
                                                                wordApp.Selection.TypeParagraph();
                                                            }

                                                            wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                            wordApp.Selection.TypeParagraph();

                                                            Progressbar.Value += 1;
                                                        }
                                                    }

                                                    if (a.Attributes["type"].Value == "3") // Art
                                                    {
                                                        wordApp.Selection.Range.Style = "MQ_Numbering";
                                                        wordApp.Selection.TypeText(number2 + ".   ");
                                                        wordApp.Selection.TypeParagraph();

                                                        wordApp.Selection.Range.Style = "MQ_Standard";

                                                        // The placeholder text is fixed; nothing from the
                                                        // media coding's inner text is used.
                                                        string text2 = "<MEDIA>";

                                                        wordApp.Selection.TypeText(StringQuote + text2 + StringQuote);
                                                        wordApp.Selection.TypeParagraph();

                                                        wordApp.Selection.Range.Style = "MQ_Source";
                                                        string commenttxt = a.Attributes["comment"].Value.Trim();

                                                        if (commenttxt.Length > 0)
                                                        {
                                                            wordApp.Selection.TypeText(commenttxt);
                                                            wordApp.Selection.TypeParagraph();
                                                        }

                                                        wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos11"].Value, a.Attributes["pos21"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                        wordApp.Selection.TypeParagraph();

                                                        Progressbar.Value += 1;
                                                    }

                                                    // number2 counts only the in-range codings of this
                                                    // CODINGS element. Codings of deeper codes use their
                                                    // own counters and don't affect it.
                                                    number2++;
                                                }
                                            }
                                        }
                                    }
                                    number2 = 1;
                                }

                                // A code nested two deep. A CODINGS element and CODE elements can
                                // be mixed in any order under a code, and each is handled when the
                                // loop reaches it, so output order mirrors the XML.
                                if (child2.Name == "CODE")
                                {
                                    //Emoticons
                                    if (System.Convert.ToInt32(child2.Attributes["id"].Value) > 900000000) //Emotion
                                    {
                                        // Level-3 heading for a code nested two deep. Its codings
                                        // are numbered with number3.
                                        wordApp.Selection.Range.Style = "MQ_Header3";
                                        string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + "Img\\emocodes\\" + child2.Attributes["id"].Value + ".png";

                                        if (File.Exists(pointer))
                                        {
                                            wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                        }

                                        wordApp.Selection.TypeText(" ");
                                    }
                                    //Title
                                    wordApp.Selection.Range.Style = "MQ_Header3";
                                    // The heading text follows the icon, if there is one, in the
                                    // same paragraph, exactly as at the higher levels.
                                    wordApp.Selection.TypeText(child2.Attributes["name"].Value);
                                    wordApp.Selection.TypeParagraph();

                                    // Children of this code are visited in XML order, with a
                                    // DoEvents call at the start of each one.
                                    foreach (XmlNode child3 in child2.ChildNodes)
                                    {
                                        System.Windows.Forms.Application.DoEvents();

                                        //INSERT CODINGS
                                        List<CodingSort> CSortC3 = new List<CodingSort>();

                                        // CSortC3 is created fresh for every child node, even one
                                        // that isn't a CODINGS element, so no entries carry over
                                        // from one CODINGS element to the next.
                                        if (child3.Name == "CODINGS")
                                        {
                                            int number3 = 1;
                                            foreach (XmlNode a in child3.ChildNodes)
                                            {
                                                CodingSort C1 = new CodingSort();
                                                C1.id = a.Attributes["id"].Value;
                                                // Weights must fit in an Int32. A value such as
                                                // 3000000000 makes Convert.ToInt32 throw
                                                // OverflowException in the sort, which ends the run.
                                                C1.score = a.Attributes["weight"].Value == "" ? "0" : a.Attributes["weight"].Value;
                                                CSortC3.Add(C1);
                                            }

                                            bool sorted;
                                            CodingSort hilf;

                                            // Worst case for this sort is a list in descending
                                            // order: four codings weighted 4, 3, 2, 1 take four
                                            // passes, three with swaps and a final pass without
                                            // any.
                                            do
                                            {
                                                sorted = true;
                                                for (int i1 = 0; i1 < CSortC3.Count - 1; i1++)
                                                {
                                                    if (System.Convert.ToInt32(CSortC3[i1].score) > System.Convert.ToInt32(CSortC3[i1 + 1].score))
                                                    {
                                                        hilf = CSortC3[i1];
                                                        CSortC3[i1] = CSortC3[i1 + 1];
                                                        CSortC3[i1 + 1] = hilf;
                                                        sorted = false;
                                                    }
                                                }
                                            } while (sorted == false);

                                            // The whole list is sorted before the range test, so
                                            // codings outside ScoreMin..ScoreMax still take part
                                            // in the sort and must have a numeric weight even
                                            // though they are never written.
                                            for (int i1 = 0; i1 < CSortC3.Count; i1++)
                                            {
                                                foreach (XmlNode a in child3.ChildNodes)
                                                {
                                                    if (CSortC3[i1].id == a.Attributes["id"].Value)
                                                    {
                                                        int score;
                                                        if (a.Attributes["weight"].Value == "")
                                                        {
                                                            score = 0;
                                                        }
                                                        else
                                                        {
                                                            score = Int32.Parse(a.Attributes["weight"].Value);
                                                        }

                                                        // Both limits come from the caller unchanged. If
                                                        // ScoreMin is greater than ScoreMax, no coding
                                                        // passes and the pages carry only headings.
                                                        if (ScoreMin <= score && score <= ScoreMax)
                                                        {
                                                            String tmpDate;
                                                            tmpDate = a.Attributes["date"].Value;
                                                            if (tmpDate != "")
                                                            {
                                                                DateTime dt1 = DateTime.ParseExact(tmpDate, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                tmpDate = dt1.ToShortDateString() + "  " + dt1.ToShortTimeString();
                                                            }

                                                            if (a.Attributes["type"].Value == "1") // Text
                                                            {
                                                                wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                wordApp.Selection.TypeText(number3 + ".   ");
                                                                wordApp.Selection.TypeParagraph();

                                                                wordApp.Selection.Range.Style = "MQ_Standard";

                                                                // InnerText joins the text of all descendants of the
                                                                // coding element, so markup inside a coding
                                                                // contributes only its text.
                                                                string sZText = a.InnerText.TrimEnd(new char[0]);
                                                                sZText = sZText.TrimStart(new char[0]);
                                                                sZText = sZText.Replace("<NewLine>", "\r\n");
                                                                sZText = sZText.Replace("<NewLineSoft>", ((char)11).ToString());

                                                                wordApp.Selection.TypeText(StringQuote + sZText + StringQuote);
                                                                wordApp.Selection.TypeParagraph();

                                                                wordApp.Selection.Range.Style = "MQ_Source";
                                                                string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                if (commenttxt.Length > 0)
                                                                {
                                                                    wordApp.Selection.TypeText(commenttxt);
                                                                    wordApp.Selection.TypeParagraph();
                                                                }

                                                                // optionalParameter receives the whole xmlDoc and
                                                                // the list argument with every call, once per
                                                                // written coding.
                                                                wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                wordApp.Selection.TypeParagraph();

                                                                // Text codings advance the bar after their source
                                                                // line, so an exception while one coding is being
                                                                // written leaves that coding uncounted on the bar.
                                                                Progressbar.Value += 1;
                                                            }

                                                            if (a.Attributes["type"].Value == "0") // Image
                                                            {
                                                                string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + a.InnerText.Substring(2);

                                                                // File.Exists returns false for an invalid path as
                                                                // well as for a missing file, so a malformed image
                                                                // reference is skipped quietly instead of raising an
                                                                // error.
                                                                if (File.Exists(pointer))
                                                                {
                                                                    wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                    wordApp.Selection.TypeText(number3 + ".   ");
                                                                    wordApp.Selection.TypeParagraph();

                                                                    wordApp.Selection.Range.Style = "MQ_Standard";

                                                                    //ImageForArea
                                                                    wordApp.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                    wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                                    wordApp.Selection.TypeParagraph();

                                                                    wordApp.Selection.Range.Style = "MQ_Source";
                                                                    string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                    if (commenttxt.Length > 0)
                                                                    {
                                                                        wordApp.Selection.TypeText(commenttxt);
                                                                        wordApp.Selection.TypeParagraph();
                                                                    }

                                                                    wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                    wordApp.Selection.TypeParagraph();

                                                                    Progressbar.Value += 1;
                                                                }
                                                            }

                                                            // Media codings are written whether or not any media
                                                            // file exists; there is no file check for type 3.
                                                            if (a.Attributes["type"].Value == "3") // Art
                                                            {
                                                                wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                wordApp.Selection.TypeText(number3 + ".   ");
                                                                wordApp.Selection.TypeParagraph();

                                                                wordApp.Selection.Range.Style = "MQ_Standard";

                                                                string text2 = "<MEDIA>";
                                                                wordApp.Selection.TypeText(StringQuote + text2 + StringQuote);
                                                                wordApp.Selection.TypeParagraph();

                                                                wordApp.Selection.Range.Style = "MQ_Source";
                                                                string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                if (commenttxt.Length > 0)
                                                                {
                                                                    wordApp.Selection.TypeText(commenttxt);
                                                                    wordApp.Selection.TypeParagraph();
                                                                }

                                                                wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos11"].Value, a.Attributes["pos21"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                wordApp.Selection.TypeParagraph();

                                                                Progressbar.Value += 1;
                                                            }

                                                            // This counter runs independently of number2 in the
                                                            // enclosing code, so a page can show several lists
                                                            // that each start at 1.
                                                            number3++;
                                                        }
                                                    }
                                                }
                                            }
                                            number3 = 1;
                                        }

                                        // A code nested three deep, handled with the same steps as
                                        // the levels above.
                                        if (child3.Name == "CODE")
                                        {
                                            //Emoticons
                                            if (System.Convert.ToInt32(child3.Attributes["id"].Value) > 900000000) //Emotion
                                            {
                                                // Level-4 heading. Codings directly under this code
                                                // are numbered with number4.
                                                wordApp.Selection.Range.Style = "MQ_Header4";
                                                // The icon is looked up as at the other levels.
                                                // Every id at every depth goes through
                                                // Convert.ToInt32, so all code ids in the tree must
                                                // be integers within Int32 range.
                                                string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + "Img\\emocodes\\" + child3.Attributes["id"].Value + ".png";

                                                if (File.Exists(pointer))
                                                {
                                                    wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                }

                                                wordApp.Selection.TypeText(" ");
                                            }
                                            //Title
                                            wordApp.Selection.Range.Style = "MQ_Header4";
                                            wordApp.Selection.TypeText(child3.Attributes["name"].Value);
                                            wordApp.Selection.TypeParagraph();

                                            // Only the names CODINGS and CODE are recognised among
                                            // these children; any other child node is ignored
                                            // after the DoEvents call.
                                            foreach (XmlNode child4 in child3.ChildNodes)
                                            {
                                                System.Windows.Forms.Application.DoEvents();

                                                //INSERT CODINGS
                                                List<CodingSort> CSortC4 = new List<CodingSort>();

                                                // Codings directly under this code, sorted ascending
                                                // like every other list in this method.
                                                if (child4.Name == "CODINGS")
                                                {
                                                    int number4 = 1;
                                                    foreach (XmlNode a in child4.ChildNodes)
                                                    {
                                                        CodingSort C1 = new CodingSort();
                                                        C1.id = a.Attributes["id"].Value;
                                                        C1.score = a.Attributes["weight"].Value == "" ? "0" : a.Attributes["weight"].Value;
                                                        CSortC4.Add(C1);
                                                    }

                                                    bool sorted;
                                                    CodingSort hilf;

                                                    // Each pass compares every neighbouring pair, so a
                                                    // list of n codings takes up to n passes of n-1
                                                    // comparisons, and each comparison parses two weight
                                                    // strings again.
                                                    do
                                                    {
                                                        sorted = true;
                                                        for (int i1 = 0; i1 < CSortC4.Count - 1; i1++)
                                                        {
                                                            if (System.Convert.ToInt32(CSortC4[i1].score) > System.Convert.ToInt32(CSortC4[i1 + 1].score))
                                                            {
                                                                hilf = CSortC4[i1];
                                                                CSortC4[i1] = CSortC4[i1 + 1];
                                                                CSortC4[i1 + 1] = hilf;
                                                                sorted = false;
                                                            }
                                                        }
                                                    } while (sorted == false);

                                                    for (int i1 = 0; i1 < CSortC4.Count; i1++)
                                                    {
                                                        foreach (XmlNode a in child4.ChildNodes)
                                                        {
                                                            // A coding node without an id attribute would
                                                            // already have thrown while the list was collected
                                                            // above.
                                                            if (CSortC4[i1].id == a.Attributes["id"].Value)
                                                            {
                                                                int score;
                                                                if (a.Attributes["weight"].Value == "")
                                                                {
                                                                    score = 0;
                                                                }
                                                                else
                                                                {
                                                                    score = Int32.Parse(a.Attributes["weight"].Value);
                                                                }

                                                                // Codings whose weight falls outside the range are
                                                                // dropped without a log line or a progress step.
                                                                if (ScoreMin <= score && score <= ScoreMax)
                                                                {
                                                                    String tmpDate;
                                                                    tmpDate = a.Attributes["date"].Value;
                                                                    if (tmpDate != "")
                                                                    {
                                                                        DateTime dt1 = DateTime.ParseExact(tmpDate, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                        tmpDate = dt1.ToShortDateString() + "  " + dt1.ToShortTimeString();
                                                                    }

                                                                    if (a.Attributes["type"].Value == "1") // Text
                                                                    {
                                                                        wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                        wordApp.Selection.TypeText(number4 + ".   ");
                                                                        wordApp.Selection.TypeParagraph();

                                                                        wordApp.Selection.Range.Style = "MQ_Standard";

                                                                        // White space is trimmed before the tags are
                                                                        // replaced, so a <NewLine> at the very end of a
                                                                        // passage still becomes a line break.
                                                                        string sZText = a.InnerText.TrimEnd(new char[0]);
                                                                        sZText = sZText.TrimStart(new char[0]);
                                                                        sZText = sZText.Replace("<NewLine>", "\r\n");
                                                                        sZText = sZText.Replace("<NewLineSoft>", ((char)11).ToString());

                                                                        wordApp.Selection.TypeText(StringQuote + sZText + StringQuote);
                                                                        wordApp.Selection.TypeParagraph();

                                                                        wordApp.Selection.Range.Style = "MQ_Source";
                                                                        string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                        if (commenttxt.Length > 0)
                                                                        {
                                                                            wordApp.Selection.TypeText(commenttxt);
                                                                            wordApp.Selection.TypeParagraph();
                                                                        }

                                                                        // No blank paragraph is typed between entries, so
                                                                        // any gap between one coding's source line and the
                                                                        // next number has to come from the MQ_ styles'
                                                                        // paragraph spacing.
                                                                        wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                        wordApp.Selection.TypeParagraph();

                                                                        Progressbar.Value += 1;
                                                                    }

                                                                    if (a.Attributes["type"].Value == "0") // Image
                                                                    {
                                                                        string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + a.InnerText.Substring(2);

                                                                        if (File.Exists(pointer))
                                                                        {
                                                                            wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                            wordApp.Selection.TypeText(number4 + ".   ");
                                                                            wordApp.Selection.TypeParagraph();

                                                                            wordApp.Selection.Range.Style = "MQ_Standard";

                                                                            //ImageForArea
                                                                            wordApp.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                            wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                                            wordApp.Selection.TypeParagraph();

                                                                            wordApp.Selection.Range.Style = "MQ_Source";
                                                                            string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                            if (commenttxt.Length > 0)
                                                                            {
                                                                                wordApp.Selection.TypeText(commenttxt);
                                                                                wordApp.Selection.TypeParagraph();
                                                                            }

                                                                            wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                            wordApp.Selection.TypeParagraph();

                                                                            Progressbar.Value += 1;
                                                                        }
                                                                    }

                                                                    // The three type checks are separate ifs rather than
                                                                    // else-ifs, but since a coding has a single type
                                                                    // value, at most one of them runs.
                                                                    if (a.Attributes["type"].Value == "3") // Art
                                                                    {
                                                                        wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                        wordApp.Selection.TypeText(number4 + ".   ");
                                                                        wordApp.Selection.TypeParagraph();

                                                                        wordApp.Selection.Range.Style = "MQ_Standard";

                                                                        string text2 = "<MEDIA>";

                                                                        wordApp.Selection.TypeText(StringQuote + text2 + StringQuote);
                                                                        wordApp.Selection.TypeParagraph();

                                                                        wordApp.Selection.Range.Style = "MQ_Source";
                                                                        string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                        if (commenttxt.Length > 0)
                                                                        {
                                                                            wordApp.Selection.TypeText(commenttxt);
                                                                            wordApp.Selection.TypeParagraph();
                                                                        }

                                                                        wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos11"].Value, a.Attributes["pos21"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                        wordApp.Selection.TypeParagraph();

                                                                        Progressbar.Value += 1;
                                                                    }

                                                                    number4++;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    number4 = 1;
                                                }

                                                // A code nested four deep. After all of its children
                                                // are written, a garbage collection is forced.
                                                if (child4.Name == "CODE")
                                                {
                                                    //Emoticons
                                                    if (System.Convert.ToInt32(child4.Attributes["id"].Value) > 900000000) //Emotion
                                                    {
                                                        // Level-5 heading. Codings directly under this code
                                                        // are numbered with number5.
                                                        wordApp.Selection.Range.Style = "MQ_Header5";
                                                        string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + "Img\\emocodes\\" + child4.Attributes["id"].Value + ".png";

                                                        if (File.Exists(pointer))
                                                        {
                                                            wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                        }

                                                        wordApp.Selection.TypeText(" ");
                                                    }
                                                    //Title
                                                    wordApp.Selection.Range.Style = "MQ_Header5";
                                                    wordApp.Selection.TypeText(child4.Attributes["name"].Value);
                                                    wordApp.Selection.TypeParagraph();

                                                    // Children of this code, each preceded by a DoEvents
                                                    // call, as at every level from two downwards.
                                                    foreach (XmlNode child5 in child4.ChildNodes)
                                                    {
                                                        System.Windows.Forms.Application.DoEvents();

                                                        //INSERT CODINGS
                                                        List<CodingSort> CSortC5 = new List<CodingSort>();

                                                        if (child5.Name == "CODINGS")
                                                        {
                                                            // Counter for the codings directly under this code,
                                                            // starting at 1.
                                                            int number5 = 1;
                                                            foreach (XmlNode a in child5.ChildNodes)
                                                            {
                                                                CodingSort C1 = new CodingSort();
                                                                C1.id = a.Attributes["id"].Value;
                                                                C1.score = a.Attributes["weight"].Value == "" ? "0" : a.Attributes["weight"].Value;
                                                                CSortC5.Add(C1);
                                                            }

                                                            bool sorted;
                                                            CodingSort hilf;

                                                            // Sorting happens in memory on the CodingSort
                                                            // entries. The CODINGS element keeps its export
                                                            // order, and the output scan below walks that order
                                                            // once for every entry.
                                                            do
                                                            {
                                                                sorted = true;
                                                                for (int i1 = 0; i1 < CSortC5.Count - 1; i1++)
                                                                {
                                                                    if (System.Convert.ToInt32(CSortC5[i1].score) > System.Convert.ToInt32(CSortC5[i1 + 1].score))
                                                                    {
                                                                        hilf = CSortC5[i1];
                                                                        CSortC5[i1] = CSortC5[i1 + 1];
                                                                        CSortC5[i1 + 1] = hilf;
                                                                        sorted = false;
                                                                    }
                                                                }
                                                            } while (sorted == false);

                                                            // Example at this level: three codings with ids 7,
                                                            // 8, 9 and weights 2, 0, 2 sort to 8, 7, 9, so the
                                                            // output shows id 8 as 1, id 7 as 2 and id 9 as 3.
                                                            for (int i1 = 0; i1 < CSortC5.Count; i1++)
                                                            {
                                                                foreach (XmlNode a in child5.ChildNodes)
                                                                {
                                                                    if (CSortC5[i1].id == a.Attributes["id"].Value)
                                                                    {
                                                                        int score;
                                                                        if (a.Attributes["weight"].Value == "")
                                                                        {
                                                                            score = 0;
                                                                        }
                                                                        else
                                                                        {
                                                                            score = Int32.Parse(a.Attributes["weight"].Value);
                                                                        }

                                                                        // ScoreMin and ScoreMax are the same at every depth;
                                                                        // no level has a range of its own.
                                                                        if (ScoreMin <= score && score <= ScoreMax)
                                                                        {
                                                                            String tmpDate;
                                                                            tmpDate = a.Attributes["date"].Value;
                                                                            if (tmpDate != "")
                                                                            {
                                                                                DateTime dt1 = DateTime.ParseExact(tmpDate, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                                tmpDate = dt1.ToShortDateString() + "  " + dt1.ToShortTimeString();
                                                                            }

                                                                            if (a.Attributes["type"].Value == "1") // Text
                                                                            {
                                                                                wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                wordApp.Selection.TypeText(number5 + ".   ");
                                                                                wordApp.Selection.TypeParagraph();

                                                                                wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                string sZText = a.InnerText.TrimEnd(new char[0]);
                                                                                sZText = sZText.TrimStart(new char[0]);
                                                                                sZText = sZText.Replace("<NewLine>", "\r\n");
                                                                                sZText = sZText.Replace("<NewLineSoft>", ((char)11).ToString());

                                                                                wordApp.Selection.TypeText(StringQuote + sZText + StringQuote);
                                                                                wordApp.Selection.TypeParagraph();

                                                                                wordApp.Selection.Range.Style = "MQ_Source";
                                                                                string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                if (commenttxt.Length > 0)
                                                                                {
                                                                                    wordApp.Selection.TypeText(commenttxt);
                                                                                    wordApp.Selection.TypeParagraph();
                                                                                }

                                                                                wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                wordApp.Selection.TypeParagraph();

                                                                                Progressbar.Value += 1;
                                                                            }

                                                                            if (a.Attributes["type"].Value == "0") // Image
                                                                            {
                                                                                // The image reference is resolved the same way
                                                                                // however deep the code sits.
                                                                                string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + a.InnerText.Substring(2);

                                                                                if (File.Exists(pointer))
                                                                                {
                                                                                    wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                    wordApp.Selection.TypeText(number5 + ".   ");
                                                                                    wordApp.Selection.TypeParagraph();

                                                                                    wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                    //ImageForArea
                                                                                    wordApp.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                                    wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                                                    wordApp.Selection.TypeParagraph();

                                                                                    wordApp.Selection.Range.Style = "MQ_Source";
                                                                                    string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                    if (commenttxt.Length > 0)
                                                                                    {
                                                                                        wordApp.Selection.TypeText(commenttxt);
                                                                                        wordApp.Selection.TypeParagraph();
                                                                                    }

                                                                                    wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                    wordApp.Selection.TypeParagraph();

                                                                                    Progressbar.Value += 1;
                                                                                }
                                                                            }

                                                                            // Type 3 is the only branch with no file check, so a
                                                                            // media coding always gets its number, placeholder
                                                                            // and source line once it passes the range test.
                                                                            if (a.Attributes["type"].Value == "3") // Art
                                                                            {
                                                                                wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                wordApp.Selection.TypeText(number5 + ".   ");
                                                                                wordApp.Selection.TypeParagraph();

                                                                                wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                string text2 = "<MEDIA>";

                                                                                wordApp.Selection.TypeText(StringQuote + text2 + StringQuote);
                                                                                wordApp.Selection.TypeParagraph();
                                                                                wordApp.Selection.Range.Style = "MQ_Source";
                                                                                string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                if (commenttxt.Length > 0)
                                                                                {
                                                                                    wordApp.Selection.TypeText(commenttxt);
                                                                                    wordApp.Selection.TypeParagraph();
                                                                                }

                                                                                // The media branch reads pos11 and pos21 at this
                                                                                // level too.
                                                                                wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos11"].Value, a.Attributes["pos21"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                wordApp.Selection.TypeParagraph();

                                                                                Progressbar.Value += 1;
                                                                            }

                                                                            number5++;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            number5 = 1;
                                                        }

                                                        // A code nested five deep, handled with the same
                                                        // steps.
                                                        if (child5.Name == "CODE")
                                                        {
                                                            //Emoticons
                                                            if (System.Convert.ToInt32(child5.Attributes["id"].Value) > 900000000) //Emotion
                                                            {
                                                                // Level-6 heading. Codings directly under this code
                                                                // are numbered with number6.
                                                                wordApp.Selection.Range.Style = "MQ_Header6";
                                                                string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + "Img\\emocodes\\" + child5.Attributes["id"].Value + ".png";

                                                                if (File.Exists(pointer))
                                                                {
                                                                    wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                                }

                                                                wordApp.Selection.TypeText(" ");
                                                            }
                                                            //Title
                                                            wordApp.Selection.Range.Style = "MQ_Header6";
                                                            wordApp.Selection.TypeText(child5.Attributes["name"].Value);
                                                            wordApp.Selection.TypeParagraph();

                                                            // Each child of this code is checked against both
                                                            // names in turn, so one child runs at most one of
                                                            // the two blocks below.
                                                            foreach (XmlNode child6 in child5.ChildNodes)
                                                            {
                                                                System.Windows.Forms.Application.DoEvents();

                                                                //INSERT CODINGS
                                                                List<CodingSort> CSortC6 = new List<CodingSort>();

                                                                if (child6.Name == "CODINGS")
                                                                {
                                                                    // number6 restarts at 1 for each CODINGS element
                                                                    // under this code.
                                                                    int number6 = 1;
                                                                    foreach (XmlNode a in child6.ChildNodes)
                                                                    {
                                                                        CodingSort C1 = new CodingSort();
                                                                        C1.id = a.Attributes["id"].Value;
                                                                        // Weights are kept as strings in CodingSort and
                                                                        // converted at each comparison, so a weight written
                                                                        // as 05 sorts as 5 and is passed to
                                                                        // optionalParameter as the original 05.
                                                                        C1.score = a.Attributes["weight"].Value == "" ? "0" : a.Attributes["weight"].Value;
                                                                        CSortC6.Add(C1);
                                                                    }

                                                                    bool sorted;
                                                                    CodingSort hilf;

                                                                    do
                                                                    {
                                                                        sorted = true;
                                                                        for (int i1 = 0; i1 < CSortC6.Count - 1; i1++)
                                                                        {
                                                                            if (System.Convert.ToInt32(CSortC6[i1].score) > System.Convert.ToInt32(CSortC6[i1 + 1].score))
                                                                            {
                                                                                hilf = CSortC6[i1];
                                                                                CSortC6[i1] = CSortC6[i1 + 1];
                                                                                CSortC6[i1 + 1] = hilf;
                                                                                sorted = false;
                                                                            }
                                                                        }
                                                                    } while (sorted == false);

                                                                    // The entry list and the node list have the same
                                                                    // length, and each pass of this loop scans the whole
                                                                    // node list.
                                                                    for (int i1 = 0; i1 < CSortC6.Count; i1++)
                                                                    {
                                                                        foreach (XmlNode a in child6.ChildNodes)
                                                                        {
                                                                            if (CSortC6[i1].id == a.Attributes["id"].Value)
                                                                            {
                                                                                int score;
                                                                                if (a.Attributes["weight"].Value == "")
                                                                                {
                                                                                    score = 0;
                                                                                }
                                                                                else
                                                                                {
                                                                                    score = Int32.Parse(a.Attributes["weight"].Value);
                                                                                }

                                                                                // Entries outside the range still cost a full scan
                                                                                // to find their node before the range test rejects
                                                                                // them.
                                                                                if (ScoreMin <= score && score <= ScoreMax)
                                                                                {
                                                                                    String tmpDate;
                                                                                    tmpDate = a.Attributes["date"].Value;
                                                                                    if (tmpDate != "")
                                                                                    {
                                                                                        DateTime dt1 = DateTime.ParseExact(tmpDate, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                                        tmpDate = dt1.ToShortDateString() + "  " + dt1.ToShortTimeString();
                                                                                    }

                                                                                    if (a.Attributes["type"].Value == "1") // Text
                                                                                    {
                                                                                        wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                        wordApp.Selection.TypeText(number6 + ".   ");
                                                                                        wordApp.Selection.TypeParagraph();

                                                                                        wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                        string sZText = a.InnerText.TrimEnd(new char[0]);
                                                                                        sZText = sZText.TrimStart(new char[0]);
                                                                                        sZText = sZText.Replace("<NewLine>", "\r\n");
                                                                                        // Soft breaks become character 11 even inside quoted
                                                                                        // text, so a quoted passage can span several lines
                                                                                        // of one paragraph.
                                                                                        sZText = sZText.Replace("<NewLineSoft>", ((char)11).ToString());

                                                                                        wordApp.Selection.TypeText(StringQuote + sZText + StringQuote);
                                                                                        wordApp.Selection.TypeParagraph();

                                                                                        wordApp.Selection.Range.Style = "MQ_Source";
                                                                                        string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                        if (commenttxt.Length > 0)
                                                                                        {
                                                                                            wordApp.Selection.TypeText(commenttxt);
                                                                                            wordApp.Selection.TypeParagraph();
                                                                                        }

                                                                                        wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                        wordApp.Selection.TypeParagraph();

                                                                                        Progressbar.Value += 1;
                                                                                    }

                                                                                    if (a.Attributes["type"].Value == "0") // Image
                                                                                    {
                                                                                        // An image whose file exists but can't be inserted
                                                                                        // makes AddPicture throw. That exception ends the
                                                                                        // run through the catch around the page loop.
                                                                                        string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + a.InnerText.Substring(2);

                                                                                        if (File.Exists(pointer))
                                                                                        {
                                                                                            wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                            wordApp.Selection.TypeText(number6 + ".   ");
                                                                                            wordApp.Selection.TypeParagraph();

                                                                                            wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                            //ImageForArea
                                                                                            wordApp.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                                            wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                                                            wordApp.Selection.TypeParagraph();

                                                                                            wordApp.Selection.Range.Style = "MQ_Source";
                                                                                            string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                            if (commenttxt.Length > 0)
                                                                                            {
                                                                                                wordApp.Selection.TypeText(commenttxt);
                                                                                                wordApp.Selection.TypeParagraph();
                                                                                            }

                                                                                            wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                            wordApp.Selection.TypeParagraph();

                                                                                            Progressbar.Value += 1;
                                                                                        }
                                                                                    }

                                                                                    if (a.Attributes["type"].Value == "3") // Art
                                                                                    {
                                                                                        wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                        wordApp.Selection.TypeText(number6 + ".   ");
                                                                                        wordApp.Selection.TypeParagraph();

                                                                                        wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                        string text2 = "<MEDIA>";

                                                                                        wordApp.Selection.TypeText(StringQuote + text2 + StringQuote);
                                                                                        wordApp.Selection.TypeParagraph();

                                                                                        wordApp.Selection.Range.Style = "MQ_Source";
                                                                                        string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                        if (commenttxt.Length > 0)
                                                                                        {
                                                                                            wordApp.Selection.TypeText(commenttxt);
                                                                                            wordApp.Selection.TypeParagraph();
                                                                                        }

                                                                                        wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos11"].Value, a.Attributes["pos21"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                        wordApp.Selection.TypeParagraph();

                                                                                        Progressbar.Value += 1;
                                                                                    }

                                                                                    number6++;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    number6 = 1;
                                                                }

                                                                // A code nested six deep, again written with the
                                                                // shared steps.
                                                                if (child6.Name == "CODE")
                                                                {
                                                                    //Emoticons
                                                                    if (System.Convert.ToInt32(child6.Attributes["id"].Value) > 900000000) //Emotion
                                                                    {
                                                                        // Level-7 heading. Codings directly under this code
                                                                        // are numbered with number7.
                                                                        wordApp.Selection.Range.Style = "MQ_Header7";
                                                                        string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + "Img\\emocodes\\" + child6.Attributes["id"].Value + ".png";

                                                                        if (File.Exists(pointer))
                                                                        {
                                                                            wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                                        }

                                                                        wordApp.Selection.TypeText(" ");
                                                                    }
                                                                    //Title
                                                                    wordApp.Selection.Range.Style = "MQ_Header7";
                                                                    wordApp.Selection.TypeText(child6.Attributes["name"].Value);
                                                                    wordApp.Selection.TypeParagraph();

                                                                    // Children of this code, visited in XML order.
                                                                    foreach (XmlNode child7 in child6.ChildNodes)
                                                                    {
                                                                        System.Windows.Forms.Application.DoEvents();

                                                                        //INSERT CODINGS
                                                                        List<CodingSort> CSortC7 = new List<CodingSort>();

                                                                        if (child7.Name == "CODINGS")
                                                                        {
                                                                            int number7 = 1;
                                                                            foreach (XmlNode a in child7.ChildNodes)
                                                                            {
                                                                                CodingSort C1 = new CodingSort();
                                                                                C1.id = a.Attributes["id"].Value;
                                                                                C1.score = a.Attributes["weight"].Value == "" ? "0" : a.Attributes["weight"].Value;
                                                                                CSortC7.Add(C1);
                                                                            }

                                                                            bool sorted;
                                                                            CodingSort hilf;

                                                                            // For a list that is already ascending, the sort
                                                                            // ends after one pass without swaps, costing n-1
                                                                            // comparisons.
                                                                            do
                                                                            {
                                                                                sorted = true;
                                                                                for (int i1 = 0; i1 < CSortC7.Count - 1; i1++)
                                                                                {
                                                                                    if (System.Convert.ToInt32(CSortC7[i1].score) > System.Convert.ToInt32(CSortC7[i1 + 1].score))
                                                                                    {
                                                                                        hilf = CSortC7[i1];
                                                                                        CSortC7[i1] = CSortC7[i1 + 1];
                                                                                        CSortC7[i1 + 1] = hilf;
                                                                                        sorted = false;
                                                                                    }
                                                                                }
                                                                            } while (sorted == false);

                                                                            for (int i1 = 0; i1 < CSortC7.Count; i1++)
                                                                            {
                                                                                foreach (XmlNode a in child7.ChildNodes)
                                                                                {
                                                                                    if (CSortC7[i1].id == a.Attributes["id"].Value)
                                                                                    {
                                                                                        int score;
                                                                                        if (a.Attributes["weight"].Value == "")
                                                                                        {
                                                                                            score = 0;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            score = Int32.Parse(a.Attributes["weight"].Value);
                                                                                        }

                                                                                        // In-range codings are written in ascending weight
                                                                                        // order, with numbering starting at 1 for each list.
                                                                                        if (ScoreMin <= score && score <= ScoreMax)
                                                                                        {
                                                                                            String tmpDate;
                                                                                            tmpDate = a.Attributes["date"].Value;
                                                                                            if (tmpDate != "")
                                                                                            {
                                                                                                DateTime dt1 = DateTime.ParseExact(tmpDate, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                                                tmpDate = dt1.ToShortDateString() + "  " + dt1.ToShortTimeString();
                                                                                            }

                                                                                            if (a.Attributes["type"].Value == "1") // Text
                                                                                            {
                                                                                                wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                                wordApp.Selection.TypeText(number7 + ".   ");
                                                                                                wordApp.Selection.TypeParagraph();

                                                                                                wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                                // The passage text comes from the coding's inner
                                                                                                // text; attributes such as comment and author are
                                                                                                // read separately.
                                                                                                string sZText = a.InnerText.TrimEnd(new char[0]);
                                                                                                sZText = sZText.TrimStart(new char[0]);
                                                                                                sZText = sZText.Replace("<NewLine>", "\r\n");
                                                                                                sZText = sZText.Replace("<NewLineSoft>", ((char)11).ToString());

                                                                                                wordApp.Selection.TypeText(StringQuote + sZText + StringQuote);
                                                                                                wordApp.Selection.TypeParagraph();

                                                                                                wordApp.Selection.Range.Style = "MQ_Source";
                                                                                                string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                                if (commenttxt.Length > 0)
                                                                                                {
                                                                                                    wordApp.Selection.TypeText(commenttxt);
                                                                                                    wordApp.Selection.TypeParagraph();
                                                                                                }

                                                                                                wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                wordApp.Selection.TypeParagraph();

                                                                                                Progressbar.Value += 1;
                                                                                            }

                                                                                            if (a.Attributes["type"].Value == "0") // Image
                                                                                            {
                                                                                                // The image path here combines the same XML folder
                                                                                                // with the coding's inner text minus its first two
                                                                                                // characters.
                                                                                                string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + a.InnerText.Substring(2);

                                                                                                if (File.Exists(pointer))
                                                                                                {
                                                                                                    wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                                    wordApp.Selection.TypeText(number7 + ".   ");
                                                                                                    wordApp.Selection.TypeParagraph();

                                                                                                    wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                                    //ImageForArea
                                                                                                    wordApp.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                                                    wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                                                                    wordApp.Selection.TypeParagraph();

                                                                                                    wordApp.Selection.Range.Style = "MQ_Source";
                                                                                                    string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                                    if (commenttxt.Length > 0)
                                                                                                    {
                                                                                                        wordApp.Selection.TypeText(commenttxt);
                                                                                                        wordApp.Selection.TypeParagraph();
                                                                                                    }

                                                                                                    wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                    wordApp.Selection.TypeParagraph();

                                                                                                    Progressbar.Value += 1;
                                                                                                }
                                                                                            }

                                                                                            // A media coding writes the same four parts as a
                                                                                            // text coding: number, placeholder, optional
                                                                                            // comment, source line.
                                                                                            if (a.Attributes["type"].Value == "3") // Art
                                                                                            {
                                                                                                wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                                wordApp.Selection.TypeText(number7 + ".   ");
                                                                                                wordApp.Selection.TypeParagraph();

                                                                                                wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                                string text2 = "<MEDIA>";

                                                                                                wordApp.Selection.TypeText(StringQuote + text2 + StringQuote);
                                                                                                wordApp.Selection.TypeParagraph();

                                                                                                wordApp.Selection.Range.Style = "MQ_Source";
                                                                                                string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                                if (commenttxt.Length > 0)
                                                                                                {
                                                                                                    wordApp.Selection.TypeText(commenttxt);
                                                                                                    wordApp.Selection.TypeParagraph();
                                                                                                }

                                                                                                wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos11"].Value, a.Attributes["pos21"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                wordApp.Selection.TypeParagraph();

                                                                                                Progressbar.Value += 1;
                                                                                            }

                                                                                            number7++;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                            number7 = 1;
                                                                        }

                                                                        // A code nested seven deep.
                                                                        if (child7.Name == "CODE")
                                                                        {
                                                                            //Emoticons
                                                                            if (System.Convert.ToInt32(child7.Attributes["id"].Value) > 900000000) //Emotion
                                                                            {
                                                                                // Level-8 heading. Codings directly under this code
                                                                                // are numbered with number8.
                                                                                wordApp.Selection.Range.Style = "MQ_Header8";
                                                                                string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + "Img\\emocodes\\" + child7.Attributes["id"].Value + ".png";

                                                                                if (File.Exists(pointer))
                                                                                {
                                                                                    wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                                                }

                                                                                wordApp.Selection.TypeText(" ");
                                                                            }
                                                                            //Title
                                                                            wordApp.Selection.Range.Style = "MQ_Header8";
                                                                            wordApp.Selection.TypeText(child7.Attributes["name"].Value);
                                                                            wordApp.Selection.TypeParagraph();

                                                                            // Children of this code, each with a DoEvents call
                                                                            // first.
                                                                            foreach (XmlNode child8 in child7.ChildNodes)
                                                                            {
                                                                                System.Windows.Forms.Application.DoEvents();

                                                                                //INSERT CODINGS
                                                                                List<CodingSort> CSortC8 = new List<CodingSort>();

                                                                                if (child8.Name == "CODINGS")
                                                                                {
                                                                                    // Counter for codings directly under this code.
                                                                                    int number8 = 1;
                                                                                    foreach (XmlNode a in child8.ChildNodes)
                                                                                    {
                                                                                        CodingSort C1 = new CodingSort();
                                                                                        C1.id = a.Attributes["id"].Value;
                                                                                        C1.score = a.Attributes["weight"].Value == "" ? "0" : a.Attributes["weight"].Value;
                                                                                        CSortC8.Add(C1);
                                                                                    }

                                                                                    bool sorted;
                                                                                    CodingSort hilf;

                                                                                    // Same in-place bubble sort as the other levels,
                                                                                    // over CSortC8.
                                                                                    do
                                                                                    {
                                                                                        sorted = true;
                                                                                        for (int i1 = 0; i1 < CSortC8.Count - 1; i1++)
                                                                                        {
                                                                                            if (System.Convert.ToInt32(CSortC8[i1].score) > System.Convert.ToInt32(CSortC8[i1 + 1].score))
                                                                                            {
                                                                                                hilf = CSortC8[i1];
                                                                                                CSortC8[i1] = CSortC8[i1 + 1];
                                                                                                CSortC8[i1 + 1] = hilf;
                                                                                                sorted = false;
                                                                                            }
                                                                                        }
                                                                                    } while (sorted == false);

                                                                                    // From this level down, the output loop over sorted
                                                                                    // entries ends each iteration with a forced garbage
                                                                                    // collection.
                                                                                    for (int i1 = 0; i1 < CSortC8.Count; i1++)
                                                                                    {
                                                                                        foreach (XmlNode a in child8.ChildNodes)
                                                                                        {
                                                                                            if (CSortC8[i1].id == a.Attributes["id"].Value)
                                                                                            {
                                                                                                int score;
                                                                                                if (a.Attributes["weight"].Value == "")
                                                                                                {
                                                                                                    score = 0;
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    score = Int32.Parse(a.Attributes["weight"].Value);
                                                                                                }

                                                                                                // Codings outside the range produce no output here
                                                                                                // either.
                                                                                                if (ScoreMin <= score && score <= ScoreMax)
                                                                                                {
                                                                                                    String tmpDate;
                                                                                                    tmpDate = a.Attributes["date"].Value;
                                                                                                    if (tmpDate != "")
                                                                                                    {
                                                                                                        DateTime dt1 = DateTime.ParseExact(tmpDate, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                                                        tmpDate = dt1.ToShortDateString() + "  " + dt1.ToShortTimeString();
                                                                                                    }

                                                                                                    if (a.Attributes["type"].Value == "1") // Text
                                                                                                    {
                                                                                                        wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                                        wordApp.Selection.TypeText(number8 + ".   ");
                                                                                                        wordApp.Selection.TypeParagraph();

                                                                                                        wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                                        // InnerText is trimmed and its tags replaced before
                                                                                                        // quoting, as at the other levels.
                                                                                                        string sZText = a.InnerText.TrimEnd(new char[0]);
                                                                                                        sZText = sZText.TrimStart(new char[0]);
                                                                                                        sZText = sZText.Replace("<NewLine>", "\r\n");
                                                                                                        sZText = sZText.Replace("<NewLineSoft>", ((char)11).ToString());

                                                                                                        wordApp.Selection.TypeText(StringQuote + sZText + StringQuote);
                                                                                                        wordApp.Selection.TypeParagraph();

                                                                                                        wordApp.Selection.Range.Style = "MQ_Source";
                                                                                                        string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                                        if (commenttxt.Length > 0)
                                                                                                        {
                                                                                                            wordApp.Selection.TypeText(commenttxt);
                                                                                                            wordApp.Selection.TypeParagraph();
                                                                                                        }

                                                                                                        wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                        wordApp.Selection.TypeParagraph();

                                                                                                        Progressbar.Value += 1;
                                                                                                    }

                                                                                                    if (a.Attributes["type"].Value == "0") // Image
                                                                                                    {
                                                                                                        // Image lookup here follows the same folder and
                                                                                                        // two-character rule as the other levels.
                                                                                                        string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + a.InnerText.Substring(2);

                                                                                                        if (File.Exists(pointer))
                                                                                                        {
                                                                                                            wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                                            wordApp.Selection.TypeText(number8 + ".   ");
                                                                                                            wordApp.Selection.TypeParagraph();

                                                                                                            wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                                            //ImageForArea
                                                                                                            wordApp.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                                                            wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                                                                            wordApp.Selection.TypeParagraph();

                                                                                                            wordApp.Selection.Range.Style = "MQ_Source";
                                                                                                            string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                                            if (commenttxt.Length > 0)
                                                                                                            {
                                                                                                                wordApp.Selection.TypeText(commenttxt);
                                                                                                                wordApp.Selection.TypeParagraph();
                                                                                                            }

                                                                                                            wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                            wordApp.Selection.TypeParagraph();

                                                                                                            Progressbar.Value += 1;
                                                                                                        }
                                                                                                    }

                                                                                                    // Media codings use pos11 and pos21 at this level
                                                                                                    // too.
                                                                                                    if (a.Attributes["type"].Value == "3") // Art
                                                                                                    {
                                                                                                        wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                                        wordApp.Selection.TypeText(number8 + ".   ");
                                                                                                        wordApp.Selection.TypeParagraph();

                                                                                                        wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                                        string text2 = "<MEDIA>";

                                                                                                        wordApp.Selection.TypeText(StringQuote + text2 + StringQuote);
                                                                                                        wordApp.Selection.TypeParagraph();

                                                                                                        wordApp.Selection.Range.Style = "MQ_Source";
                                                                                                        string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                                        if (commenttxt.Length > 0)
                                                                                                        {
                                                                                                            wordApp.Selection.TypeText(commenttxt);
                                                                                                            wordApp.Selection.TypeParagraph();
                                                                                                        }

                                                                                                        wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos11"].Value, a.Attributes["pos21"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                        wordApp.Selection.TypeParagraph();

                                                                                                        Progressbar.Value += 1;
                                                                                                    }

                                                                                                    // Counter increment for this level's list.
                                                                                                    number8++;
                                                                                                }
                                                                                            }
                                                                                        }

                                                                                        // Forces a full garbage collection after each sorted
                                                                                        // entry has been scanned and written, so a list of n
                                                                                        // codings triggers n collections. This changes
                                                                                        // timing only; the document content doesn't depend
                                                                                        // on it.
                                                                                        GC.Collect();
                                                                                    }
                                                                                    number8 = 1;
                                                                                }

                                                                                // The deepest code level read here. Only CODINGS
                                                                                // children of a code at this depth are written: CODE
                                                                                // children nested below it, and everything under
                                                                                // them, are not read and don't appear on the page.
                                                                                if (child8.Name == "CODE")
                                                                                {
                                                                                    //Emoticons
                                                                                    if (System.Convert.ToInt32(child8.Attributes["id"].Value) > 900000000) //Emotion
                                                                                    {
                                                                                        // Level-9 heading, the deepest heading style used.
                                                                                        // Codings directly under this code are numbered with
                                                                                        // number9.
                                                                                        wordApp.Selection.Range.Style = "MQ_Header9";
                                                                                        string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + "Img\\emocodes\\" + child8.Attributes["id"].Value + ".png";

                                                                                        if (File.Exists(pointer))
                                                                                        {
                                                                                            wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                                                        }

                                                                                        wordApp.Selection.TypeText(" ");
                                                                                    }
                                                                                    //Title
                                                                                    wordApp.Selection.Range.Style = "MQ_Header9";
                                                                                    wordApp.Selection.TypeText(child8.Attributes["name"].Value);
                                                                                    wordApp.Selection.TypeParagraph();

                                                                                    // Children of the deepest code, each preceded by a
                                                                                    // DoEvents call.
                                                                                    foreach (XmlNode child9 in child8.ChildNodes)
                                                                                    {
                                                                                        System.Windows.Forms.Application.DoEvents();

                                                                                        //INSERT CODINGS
                                                                                        List<CodingSort> CSortC9 = new List<CodingSort>();

                                                                                        // Only CODINGS is checked at this depth; there is no
                                                                                        // CODE branch.
                                                                                        if (child9.Name == "CODINGS")
                                                                                        {
                                                                                            // Counter for the deepest lists.
                                                                                            int number9 = 1;
                                                                                            foreach (XmlNode a in child9.ChildNodes)
                                                                                            {
                                                                                                CodingSort C1 = new CodingSort();
                                                                                                C1.id = a.Attributes["id"].Value;
                                                                                                C1.score = a.Attributes["weight"].Value == "" ? "0" : a.Attributes["weight"].Value;
                                                                                                CSortC9.Add(C1);
                                                                                            }

                                                                                            bool sorted;
                                                                                            CodingSort hilf;

                                                                                            // Same bubble sort as at every other level.
                                                                                            do
                                                                                            {
                                                                                                sorted = true;
                                                                                                for (int i1 = 0; i1 < CSortC9.Count - 1; i1++)
                                                                                                {
                                                                                                    if (System.Convert.ToInt32(CSortC9[i1].score) > System.Convert.ToInt32(CSortC9[i1 + 1].score))
                                                                                                    {
                                                                                                        hilf = CSortC9[i1];
                                                                                                        CSortC9[i1] = CSortC9[i1 + 1];
                                                                                                        CSortC9[i1 + 1] = hilf;
                                                                                                        sorted = false;
                                                                                                    }
                                                                                                }
                                                                                            } while (sorted == false);

                                                                                            // Output loop for the deepest level, which also
                                                                                            // forces a collection after each entry.
                                                                                            for (int i1 = 0; i1 < CSortC9.Count; i1++)
                                                                                            {
                                                                                                foreach (XmlNode a in child9.ChildNodes)
                                                                                                {
                                                                                                    if (CSortC9[i1].id == a.Attributes["id"].Value)
                                                                                                    {
                                                                                                        int score;
                                                                                                        if (a.Attributes["weight"].Value == "")
                                                                                                        {
                                                                                                            score = 0;
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            score = Int32.Parse(a.Attributes["weight"].Value);
                                                                                                        }

                                                                                                        // Range test, inclusive at both ends, as elsewhere.
                                                                                                        if (ScoreMin <= score && score <= ScoreMax)
                                                                                                        {
                                                                                                            String tmpDate;
                                                                                                            tmpDate = a.Attributes["date"].Value;
                                                                                                            if (tmpDate != "")
                                                                                                            {
                                                                                                                // Date parse with the fixed fourteen-digit pattern.
                                                                                                                DateTime dt1 = DateTime.ParseExact(tmpDate, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                                                                tmpDate = dt1.ToShortDateString() + "  " + dt1.ToShortTimeString();
                                                                                                            }

                                                                                                            if (a.Attributes["type"].Value == "1") // Text
                                                                                                            {
                                                                                                                wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                                                wordApp.Selection.TypeText(number9 + ".   ");
                                                                                                                wordApp.Selection.TypeParagraph();

                                                                                                                wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                                                // Passage trimming and tag replacement follow.
                                                                                                                string sZText = a.InnerText.TrimEnd(new char[0]);
                                                                                                                sZText = sZText.TrimStart(new char[0]);
                                                                                                                sZText = sZText.Replace("<NewLine>", "\r\n");
                                                                                                                sZText = sZText.Replace("<NewLineSoft>", ((char)11).ToString());

                                                                                                                wordApp.Selection.TypeText(StringQuote + sZText + StringQuote);
                                                                                                                wordApp.Selection.TypeParagraph();

                                                                                                                wordApp.Selection.Range.Style = "MQ_Source";
                                                                                                                string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                                                if (commenttxt.Length > 0)
                                                                                                                {
                                                                                                                    wordApp.Selection.TypeText(commenttxt);
                                                                                                                    wordApp.Selection.TypeParagraph();
                                                                                                                }

                                                                                                                // Source line for a text coding at the deepest
                                                                                                                // level.
                                                                                                                wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                                wordApp.Selection.TypeParagraph();

                                                                                                                Progressbar.Value += 1;
                                                                                                            }

                                                                                                            if (a.Attributes["type"].Value == "0") // Image
                                                                                                            {
                                                                                                                // Image path built as at the other levels.
                                                                                                                string pointer = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + a.InnerText.Substring(2);

                                                                                                                if (File.Exists(pointer))
                                                                                                                {
                                                                                                                    wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                                                    wordApp.Selection.TypeText(number9 + ".   ");
                                                                                                                    wordApp.Selection.TypeParagraph();

                                                                                                                    wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                                                    //ImageForArea
                                                                                                                    wordApp.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                                                                    // Picture embedded at the selection, as elsewhere.
                                                                                                                    wordApp.Selection.InlineShapes.AddPicture(pointer, false, true);
                                                                                                                    wordApp.Selection.TypeParagraph();

                                                                                                                    wordApp.Selection.Range.Style = "MQ_Source";
                                                                                                                    string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                                                    if (commenttxt.Length > 0)
                                                                                                                    {
                                                                                                                        wordApp.Selection.TypeText(commenttxt);
                                                                                                                        wordApp.Selection.TypeParagraph();
                                                                                                                    }

                                                                                                                    wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos1"].Value, a.Attributes["pos2"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                                    wordApp.Selection.TypeParagraph();

                                                                                                                    Progressbar.Value += 1;
                                                                                                                }
                                                                                                            }

                                                                                                            // Media coding at the deepest level.
                                                                                                            if (a.Attributes["type"].Value == "3") // Art
                                                                                                            {
                                                                                                                wordApp.Selection.Range.Style = "MQ_Numbering";
                                                                                                                wordApp.Selection.TypeText(number9 + ".   ");
                                                                                                                wordApp.Selection.TypeParagraph();

                                                                                                                wordApp.Selection.Range.Style = "MQ_Standard";

                                                                                                                string text2 = "<MEDIA>";

                                                                                                                wordApp.Selection.TypeText(StringQuote + text2 + StringQuote);
                                                                                                                wordApp.Selection.TypeParagraph();

                                                                                                                wordApp.Selection.Range.Style = "MQ_Source";

                                                                                                                string commenttxt = a.Attributes["comment"].Value.Trim();

                                                                                                                if (commenttxt.Length > 0)
                                                                                                                {
                                                                                                                    wordApp.Selection.TypeText(commenttxt);
                                                                                                                    wordApp.Selection.TypeParagraph();
                                                                                                                }

                                                                                                                // pos11 and pos21 again for media codings.
                                                                                                                wordApp.Selection.TypeText(optionalParameter(xmlDoc, tmpDate, a.Attributes["doc_id"].Value, a.Attributes["pos11"].Value, a.Attributes["pos21"].Value, a.Attributes["author"].Value, a.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                                wordApp.Selection.TypeParagraph();

                                                                                                                Progressbar.Value += 1;
                                                                                                            }

                                                                                                            // Counts this coding in the deepest list.
                                                                                                            number9++;
                                                                                                        }
                                                                                                    }
                                                                                                }

                                                                                                // Per-entry collection, as at the level above.
                                                                                                GC.Collect();
                                                                                            }
                                                                                            number9 = 1;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // Forces a garbage collection after all children of
                                                    // a code four levels below the top code have been
                                                    // written, so a page can trigger many collections.
                                                    GC.Collect();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // File name from the page counter: with pfadXML C:\out\ and count 2 the page
                    // is saved as C:\out\doc2.doc. The order of files follows the order of the
                    // top-level codes in CODESYSTEM.
                    object objCodefile = pfadXML + "doc" + count + ".doc";
                    oStreamFile.WriteLine("saving CodePage: " + objCodefile);
                    // wdFormatDocument97 saves the page in Word's binary .doc format, matching the
                    // .doc extension used in the file name.
                    object format = WdSaveFormat.wdFormatDocument97; // Format Document
                    // Saving happens only after the whole code tree of this top-level code has
                    // been written. An exception earlier in the page leaves this page unsaved, but
                    // the pages saved before it stay on disk.
                    Doc.SaveAs(objCodefile, format, oMissing, oMissing, falseObject, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing);

                    // count goes up only after a successful save, so its final value is one more
                    // than the number of saved pages.
                    count++;
                    // The page has just been saved, so closing it discards nothing; setting Doc to
                    // null drops the last reference held here.
                    Doc.Close();
                    Doc = null;
                    // A collection after each page as well.
                    GC.Collect();
                    oStreamFile.WriteLine("saving CodePage ok");
                }
                // Reached only when every child of CODESYSTEM has been turned into a saved page.
                oStreamFile.WriteLine("finished create pages");
            }
            catch
            {
                // The log line marks the failure, then Word is shut down without saving the open
                // page.
                oStreamFile.WriteLine("create pages error");
                wordApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                wordApp.Dispose();
                // The caller receives the original exception; unlike the template and style
                // failures, no return code is produced on this path.
                throw;
            }

            // Every finished page has already been saved, so Word is quit without saving.
            wordApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
            // Dispose releases the NetOffice proxy for the Word application after Quit has ended
            // the Word session.
            wordApp.Dispose();

            oStreamFile.WriteLine("Rep finish");
            oStreamFile.WriteLine("");
            // A successful run returns count, which is at least 1, so any value of 1 or more means
            // success and the negative values mark the failures handled above.
            return count;
        }
    }
}
