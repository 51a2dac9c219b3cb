/*
 * Builds one Word document for each top-level child of the /MAXQDA/CODESYSTEM element in an XML
 * export. Each document lists that code's codings under headings nested up to nine levels deep,
 * and the codings in each group run from highest to lowest weight. Rep_weight_dec starts Word
 * through NetOffice and opens the template at pathTemplate. It removes the template's placeholder
 * bookmarks and pages, saves the result as doc.dot under pfadXML and checks that the twelve MQ_
 * styles exist. Each page document is then created from that saved file, filled through the shared
 * Selection and saved as doc1.doc, doc2.doc and so on under pfadXML. Errors while saving the
 * template or building pages quit Word and are rethrown.
 */
using System;
using System.Collections.Generic;
using NetOffice.WordApi;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using WordApi = NetOffice.WordApi;
using NetOffice.WordApi.Enums;
using System.Reflection;

using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Globalization;




namespace SmartPublisher
{
    //////////////////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////
    ///       Creation of TextReports
    //////////////////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////
    partial class CReportCreator
    {
        /// <summary>
        /// Reads the CODESYSTEM tree from xmlDoc and writes one .doc under pfadXML for each
        /// top-level code. Only codings whose weight lies in the inclusive range ScoreMin to
        /// ScoreMax are kept. The flags documentBool, source, timestamp, author, weight and
        /// variables, and the list, are only handed on to optionalParameter, whose text is typed
        /// under each coding. The quote flag wraps coding text in double quotes. The directory part
        /// of xml is the base for image paths. oStreamFile must be open for writing, since every
        /// stage logs to it.
        /// </summary>
        public int Rep_weight_dec(ProgressBar Progressbar, XmlDocument xmlDoc, string Paragraph, 
            string xml, bool documentBool, bool quote, bool source, bool timestamp, bool author,
            bool weight, bool variables, int ScoreMin, int ScoreMax,  string MessageBoxStringPleaseWait,
            List<string> list, string Reportname, string pfadXML, string pathTemplate, StreamWriter oStreamFile)
        {
            // A blank line and a start marker set this run apart from earlier entries in the same
            // log stream. The matching finish marker is written only on the successful path at the
            // end.
            oStreamFile.WriteLine("");
            oStreamFile.WriteLine("Rep start");
            //////////////////////////////////////

            // Variables  
            string quote_str = "";
            // Missing.Value is passed for every COM optional argument that should keep Word's
            // default, as in the GoTo and SaveAs calls below.
            Object oMissing = System.Reflection.Missing.Value;
            // As GoTo's first argument oBookmark selects bookmarks as the target kind. Each GoTo
            // below therefore jumps to the bookmark named in its fourth argument.
            Object oBookmark = WdGoToItem.wdGoToBookmark;
            // pfadXML is joined without a separator, so it has to end in a backslash. With pfadXML
            // set to out\ the template goes to out\dot\doc.dot, while out alone would give
            // outdot\doc.dot. The same joining is used for the page files saved later.
            string odot = pfadXML + @"dot\doc.dot";
            // Numbers the saved page files: the first top-level code is written to doc1.doc, the
            // next to doc2.doc, and so on.
            int emptydotCounter = 1;
            // Boxed false passed as the fifth SaveAs argument, AddToRecentFiles, so the saved
            // files stay out of Word's recent-files list.
            Object oFalse = false;

            
            // Every stage logs a start line and an ok or error line, so the last line in the log
            // shows how far a failing run got.
            oStreamFile.WriteLine("Create Word Application");
            // Start Word
            NetOffice.WordApi.Application winword = new NetOffice.WordApi.Application();
            // With alerts off, Word does not open dialogs that would stop unattended automation
            // waiting for a user. Where a message box would appear, Word takes its default
            // response.
            winword.DisplayAlerts = WdAlertLevel.wdAlertsNone;
            // Turns off Word's automatic language detection while text is typed into the
            // documents.
            winword.CheckLanguage = false;
            oStreamFile.WriteLine("Create Word Application ok");

            // pfadXML is created if missing, because both the saved template and every page file
            // are written under it.
            if (Directory.Exists(pfadXML))
            { oStreamFile.WriteLine("pfadXML exists"); }
            else
            { 
                oStreamFile.WriteLine("pfadXML create");
                Directory.CreateDirectory(pfadXML); 
            }

            // The dot subfolder has to exist before SaveAs writes doc.dot into it.
            if (Directory.Exists(pfadXML + "dot"))
            { oStreamFile.WriteLine("pfadXML+dot exists"); }
            else 
            { 
                oStreamFile.WriteLine("pfadXML+dot create");
                Directory.CreateDirectory(pfadXML + "dot"); 
            }

            oStreamFile.WriteLine("get Codesytsem-tag");
            // Get CODESYSTEM-tag
            XmlNode codesystem_node = xmlDoc.SelectSingleNode("/MAXQDA/CODESYSTEM");
            

            // quote_str stays empty unless quote is set. It is placed on both sides of every
            // coding text and of the MEDIA placeholder, so with quote on a text abc is typed as
            // "abc".
            if (quote)
            {
                quote_str = "\"";
            }

            // New Document
            oStreamFile.WriteLine("Create Word document");
            // doc holds the document opened from the template. It is closed and cleared before any
            // page is built, and the pages use their own doc2.
            NetOffice.WordApi.Document doc = null;

            // Builds a permission set that holds only write access to pathTemplate. IsSubsetOf
            // then checks whether the current application domain has been granted that access.
            // Failing the check leads to the same message box and return value -2 as a failing
            // Documents.Add.
            PermissionSet permSet = new PermissionSet(PermissionState.None);
            FileIOPermission fPer1 = new FileIOPermission(FileIOPermissionAccess.Write, pathTemplate);
            permSet.AddPermission(fPer1);
            if (permSet.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet))
            {
                try
                {
                    // Documents.Add creates a new, unsaved document based on the file at
                    // pathTemplate, and all the edits below go to that new document.
                    doc = winword.Documents.Add(pathTemplate);
                }
                catch
                {
                    // Any exception from Add, such as a missing or unreadable file, ends the run.
                    // The user sees the path, Word is shut down without saving and -2 is returned.
                    string MessageBoxString = "Can't open Word template. Please choose another one. \n\n" + pathTemplate;
                    MessageBox.Show(MessageBoxString);
                    oStreamFile.WriteLine("no Permission for Template Path_");
                    winword.Quit(WdSaveOptions.wdDoNotSaveChanges);
                    winword.Dispose();
                    return -2;
                }
            }
            else
            {
                // Reached when the domain lacks write permission for the template path. Word is
                // closed just as when opening fails.
                string MessageBoxString = "Can't open Word template. Please choose another one. \n\n" + pathTemplate;
                MessageBox.Show(MessageBoxString);
                oStreamFile.WriteLine("no Permission for Template Path");
                winword.Quit(WdSaveOptions.wdDoNotSaveChanges);
                winword.Dispose();
                return -2;
            }

            // A null document from Add also returns -2.
            if (doc == null)
            {
                return -2;
            }

            // DELETE PLACEHOLDER
            try { winword.Selection.Range.GoTo(oBookmark, oMissing, oMissing, "Date").Delete(); }
            catch { }
            // Each bookmark is removed in its own try block, so a template that lacks some of
            // these ten bookmarks still loses the ones it has. A failing GoTo or Delete for any of
            // them is ignored.
            try { winword.Selection.Range.GoTo(oBookmark, oMissing, oMissing, "Title").Delete(); }
            catch { }
            try { winword.Selection.Range.GoTo(oBookmark, oMissing, oMissing, "Subtitle").Delete(); }
            catch { }
            try { winword.Selection.Range.GoTo(oBookmark, oMissing, oMissing, "Image1").Delete(); }
            catch { }
            try { winword.Selection.Range.GoTo(oBookmark, oMissing, oMissing, "Image2").Delete(); }
            catch { }
            try { winword.Selection.Range.GoTo(oBookmark, oMissing, oMissing, "ContentTable").Delete(); }
            catch { }
            try { winword.Selection.Range.GoTo(oBookmark, oMissing, oMissing, "DocumentList").Delete(); }
            catch { }
            try { winword.Selection.Range.GoTo(oBookmark, oMissing, oMissing, "Documents").Delete(); }
            catch { }
            try { winword.Selection.Range.GoTo(oBookmark, oMissing, oMissing, "Table").Delete(); }
            catch { }
            try { winword.Selection.Range.GoTo(oBookmark, oMissing, oMissing, "Codings").Delete(); }
            catch { }

            // This line is reached whatever the bookmark calls did, since their errors are
            // swallowed.
            oStreamFile.WriteLine("deleting template ranges ok");

            // DELETE PAGEBREAK
            int totalpage = doc.ComputeStatistics(WdStatistic.wdStatisticPages, oMissing);

            // The page count is read once before the loop, so it stays fixed while deletions
            // shrink the document. With three pages counted, the delete runs three times.
            for (int i = 0; i < totalpage; i++)
            {
                // \Page is Word's predefined bookmark for the page holding the current position,
                // and each pass deletes that page's range. These deletes are not wrapped in a try
                // block like the bookmark deletes, so an error here propagates to the caller.
                winword.Selection.Range.GoTo(oBookmark, oMissing, oMissing, "\\Page").Delete();
            }

            // SAVE further on as ODOT
            object oTemplate = odot;
            // From here on the cleaned template copy lives at odot, and every page document is
            // created from that file rather than from pathTemplate.
            oStreamFile.WriteLine("saving new template path");
            try
            {
                // Saves under the name in oTemplate with Missing as the FileFormat, so Word
                // chooses the format, and with AddToRecentFiles false. The document stays open
                // afterwards, now under the new name.
                doc.SaveAs(oTemplate, oMissing, oMissing, oMissing, oFalse, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing);
            }
            catch
            {
                // A failed save, for instance when the dot folder is not writable, quits Word
                // without saving and rethrows the original exception to the caller.
                winword.Quit(WdSaveOptions.wdDoNotSaveChanges);
                winword.Dispose();
                throw;
            }
            oStreamFile.WriteLine("saving new template path ok");

            try
            {
                oStreamFile.WriteLine("get all fonts");
                // Assigning each of the twelve MQ_ styles in turn makes Word throw at the first
                // one the template lacks, and the catch turns that into -2. Later code applies
                // these same names, so this check stops a missing style from failing partway
                // through page output. These assignments happen after doc.dot was saved, so they
                // do not reach that file.
                winword.Selection.Range.Style = "MQ_Header1";
                winword.Selection.Range.Style = "MQ_Header2";
                winword.Selection.Range.Style = "MQ_Header3";
                winword.Selection.Range.Style = "MQ_Header4";
                winword.Selection.Range.Style = "MQ_Header5";
                winword.Selection.Range.Style = "MQ_Header6";
                winword.Selection.Range.Style = "MQ_Header7";
                winword.Selection.Range.Style = "MQ_Header8";
                winword.Selection.Range.Style = "MQ_Header9";
                winword.Selection.Range.Style = "MQ_Numbering";
                winword.Selection.Range.Style = "MQ_Standard";
                winword.Selection.Range.Style = "MQ_Source";
            }
            catch 
            { 
                // A missing style ends the run like a failed template open, but with no message
                // box. Only this log line records the reason.
                oStreamFile.WriteLine("get all fonts error");
                winword.Quit(WdSaveOptions.wdDoNotSaveChanges);
                winword.Dispose();
                return -2;
            }
            oStreamFile.WriteLine("get all fonts ok");

            try
            {
                // The template document is closed before any page is created. If the CODESYSTEM
                // element was missing, the check just below then quits Word and returns -3.
                doc.Close();
                doc = null;
                // codesystem_node came from the query made before the template work, so an export
                // without /MAXQDA/CODESYSTEM still goes through template preparation before it is
                // rejected here.
                if (codesystem_node == null)
                {
                    winword.Quit(WdSaveOptions.wdDoNotSaveChanges);
                    winword.Dispose();
                    return -3;
                }

                // The same XPath query is repeated. xmlDoc has not changed since the first query,
                // so it yields the same element.
                oStreamFile.WriteLine("get CODESYSTEM -tag");
                // Get CODESYSTEM-tag
                codesystem_node = xmlDoc.SelectSingleNode("/MAXQDA/CODESYSTEM");


                // CODINGS
                foreach (XmlNode subnode in codesystem_node.ChildNodes)
                {
                    // Each direct child of CODESYSTEM gets its own document based on doc.dot, and
                    // all text below goes into it through winword.Selection. The newly added
                    // document is now the active one, so the Selection refers to it. The child's
                    // element name is never checked, so every child node needs id and name
                    // attributes. Without them a NullReferenceException reaches the catch at the
                    // end of the page loop.
                    WordApi.Document doc2 = winword.Documents.Add(odot);

                    // Ids above 900000000 get a picture in front of the heading. Convert.ToInt32
                    // throws on a non-numeric id or one beyond the int range, which ends the run
                    // through the catch after the page loop.
                    if (Convert.ToInt32(subnode.Attributes["id"].Value) > 900000000)
                    {
                        winword.Selection.Range.Style = "MQ_Header1";
                        // The Substring length simplifies to the index of the last backslash in
                        // xml plus 1, so the prefix is the directory of xml with its trailing
                        // backslash. For dir\sub\a.xml the last backslash is at index 7 and the
                        // prefix is dir\sub\. With no backslash the prefix is empty and the path
                        // becomes relative. The file name is the id followed by .png.
                        string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + @"Img\emocodes\" + subnode.Attributes["id"].Value + ".png";
                        // A missing picture is skipped silently; the space and the heading text
                        // are still typed.
                        if (File.Exists(pathImage))
                        {
                            // AddPicture with LinkToFile false and SaveWithDocument true embeds
                            // the image, so the saved .doc does not depend on the png staying in
                            // place.
                            winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                        }
                        // The space keeps the picture apart from the code name, which is typed
                        // next in the same MQ_Header1 paragraph, since no paragraph break comes
                        // between them.
                        winword.Selection.TypeText(" ");
                    }

                    // MQ_Header1 is used only for the top-level code of this page. Each deeper
                    // CODE element takes the next heading style, down to MQ_Header9.
                    winword.Selection.Range.Style = "MQ_Header1";
                    winword.Selection.TypeText(subnode.Attributes["name"].Value);
                    // TypeParagraph ends the heading, so the first coding or subcode starts in a
                    // new paragraph.
                    winword.Selection.TypeParagraph();

                    // Children of a code are handled in XML order. A CODINGS child lists that
                    // code's codings, a CODE child is a subcode with its own heading, and a node
                    // with any other name produces no output.
                    foreach (XmlNode subode2 in subnode.ChildNodes)
                    {
                        // DoEvents runs pending window messages once per child, so the progress
                        // bar repaints and the form stays responsive. It also lets user input be
                        // processed while this method is still running.
                        System.Windows.Forms.Application.DoEvents();
                        // A fresh list for each child; it is filled only when the child is a
                        // CODINGS element.
                        List<CodingSort> s = new List<CodingSort>();

                        // Parse Codings
                        if (subode2.Name == "CODINGS")
                        {
                            // i numbers the listed codings of this CODINGS element from 1. The
                            // printed number is the position among codings that pass the weight
                            // range, so numbering restarts for each list.
                            int i = 1;

                            // Get Coding's scores
                            foreach (XmlNode subsubnode in subode2.ChildNodes)
                            {
                                // Only id and weight are kept, an empty weight as "0". The sort
                                // works on these pairs and leaves the XML order untouched.
                                CodingSort subitem = new CodingSort();
                                subitem.id = subsubnode.Attributes["id"].Value;
                                // A coding element without a weight attribute gives a null
                                // attribute here, and reading Value throws. An empty weight and a
                                // missing attribute are therefore handled differently.
                                subitem.score = subsubnode.Attributes["weight"].Value == "" ? "0" : subsubnode.Attributes["weight"].Value;
                                s.Add(subitem);
                            }
                            
                            // Sort codings ////////////////////////////////////////////////////////////////////////
                            bool flag;
                            // A bubble sort that swaps only when the left score is strictly
                            // smaller, so codings with equal weight keep their XML order. For
                            // scores 5, 0, 10 the first pass swaps 0 and 10, giving 5, 10, 0. The
                            // second pass swaps 5 and 10, giving 10, 5, 0. The third pass makes no
                            // swap, so flag stays true and the loop ends. An empty or one-element
                            // list finishes after one pass with no comparisons.
                            do
                            {
                                flag = true;
                                for (int m = 0; m < s.Count - 1; m++)
                                {
                                    // Scores are kept as strings and converted on every
                                    // comparison. A weight such as 2.5 or a word throws
                                    // FormatException here, which ends the whole run through the
                                    // outer catch.
                                    if (Convert.ToInt32(s[m].score) < Convert.ToInt32(s[m + 1].score))
                                    {
                                        CodingSort item;
                                        item = s[m];
                                        s[m] = s[m + 1];
                                        s[m + 1] = item;
                                        flag = false;
                                    }
                                }
                            } while (flag == false);
                            ////////////////////////////////////////////////////////////////////////////////


                            // Iterating through SORTED Codings and write to document 
                            for (int k = 0; k < s.Count; k++)
                            {
                                // For each sorted entry the whole CODINGS element is scanned again
                                // to find the node with the same id, which costs n times n lookups
                                // for n codings. If two codings share an id, each of the two
                                // sorted entries matches both nodes, so each node is written
                                // twice.
                                foreach (XmlNode subsubnode in subode2.ChildNodes)
                                {
                                    if (s[k].id == subsubnode.Attributes["id"].Value)
                                    {
                                        int scoreCoding;
                                        // The weight is read again from the node itself, not from
                                        // the sorted entry, and an empty value is again counted as
                                        // 0. int.Parse accepts the same numeric strings the sort
                                        // did, including a leading sign such as -3.
                                        if (subsubnode.Attributes["weight"].Value == "")
                                        {
                                            scoreCoding = 0;
                                        }
                                        else
                                        {
                                            scoreCoding = int.Parse(subsubnode.Attributes["weight"].Value);
                                        }

                                        // Both bounds are inclusive. With ScoreMin 0 and ScoreMax
                                        // 50, weights 0 and 50 and an empty weight are listed,
                                        // while 51 and -1 are skipped without using up a number.
                                        // Because the list is already in descending order, the
                                        // skipped codings can sit before or after the listed ones.
                                        if (ScoreMin <= scoreCoding && scoreCoding <= ScoreMax)
                                        {
                                            // Convert timestamp
                                            string tempTimeStampPlain = subsubnode.Attributes["date"].Value;
                                            // An empty date stays empty and is passed on
                                            // unchanged. Any other value must be exactly fourteen
                                            // digits in yyyyMMddHHmmss order, or ParseExact throws
                                            // FormatException and the run ends.
                                            if (tempTimeStampPlain != "")
                                            {
                                                DateTime dt = System.DateTime.ParseExact(tempTimeStampPlain, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                // The parsed value is written back as the current
                                                // culture's short date and short time, separated by
                                                // two spaces. This string, not the raw attribute, is
                                                // what optionalParameter receives.
                                                tempTimeStampPlain = dt.ToShortDateString() + "  " + dt.ToShortTimeString();
                                            }

                                            // Write Text
                                            if (subsubnode.Attributes["type"].Value == "1")
                                            {
                                                // Type 1 codings are written as a running number in
                                                // MQ_Numbering, then the coding text in MQ_Standard,
                                                // then an optional comment and the optionalParameter
                                                // line in MQ_Source. The number is followed by a
                                                // period and three spaces, so the fourth listed
                                                // coding starts with 4 and a period.
                                                winword.Selection.Range.Style = "MQ_Numbering";
                                                winword.Selection.TypeText(i + ".   ");
                                                winword.Selection.TypeParagraph();

                                                winword.Selection.Range.Style = "MQ_Standard";
                                                // Outer whitespace is removed before the markers are
                                                // replaced. A leading or trailing marker is not
                                                // whitespace, so the line break it produces survives
                                                // the trimming.
                                                string tempSpacesNew = subsubnode.InnerText.TrimEnd();
                                                tempSpacesNew = tempSpacesNew.TrimStart();
                                                // The literal marker <NewLine> becomes a carriage
                                                // return and line feed pair. <NewLineSoft> becomes
                                                // character 0x0B, which Word shows as a manual line
                                                // break inside the same paragraph. Neither marker is
                                                // contained in the other, so the order of the two
                                                // replacements does not change the result.
                                                tempSpacesNew = tempSpacesNew.Replace("<NewLine>", "\r\n");
                                                tempSpacesNew = tempSpacesNew.Replace("<NewLineSoft>", Convert.ToChar(0x0B).ToString());
                                                // The quote marks go around the whole cleaned text,
                                                // so a multi-line coding gets one opening mark
                                                // before its first line and one closing mark after
                                                // its last.
                                                winword.Selection.TypeText(quote_str + tempSpacesNew + quote_str);

                                                winword.Selection.TypeParagraph();
                                                winword.Selection.Range.Style = "MQ_Source";
                                                // The comment attribute is trimmed. When it is empty
                                                // or only whitespace, no comment paragraph is
                                                // written and the source line follows the coding
                                                // text directly.
                                                string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                
                                                if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                // optionalParameter receives the formatted date,
                                                // doc_id, pos1 and pos2, author and the raw weight
                                                // string, together with the display flags and the
                                                // list. Whatever text it returns is typed as the
                                                // last MQ_Source paragraph of this coding. A missing
                                                // doc_id, pos1, pos2 or author attribute throws
                                                // here.
                                                winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                winword.Selection.TypeParagraph();
                                                // The bar advances once per written coding.
                                                // ProgressBar rejects a Value above its Maximum with
                                                // an exception, so the caller's maximum has to be at
                                                // least the number of codings written.
                                                Progressbar.Value += 1;
                                            }

                                            // Write Image
                                            if (subsubnode.Attributes["type"].Value == "0")
                                            {
                                                // Get image-path
                                                string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + subsubnode.InnerText.Substring(2);
                                                // Type 0 codings carry a file reference in their
                                                // text. The first two characters are dropped and the
                                                // rest is appended to the directory of xml, so inner
                                                // text of length n contributes its last n minus 2
                                                // characters. Text shorter than two characters makes
                                                // Substring throw.
                                                if (File.Exists(pathImage))
                                                {
                                                    // When the file is missing, nothing is written for
                                                    // this coding, not even its number. i still advances
                                                    // below, so the printed numbering skips one.
                                                    winword.Selection.Range.Style = "MQ_Numbering";
                                                    winword.Selection.TypeText(i + ".   ");
                                                    winword.Selection.TypeParagraph();

                                                    winword.Selection.Range.Style = "MQ_Standard";
                                                    // The picture paragraph is set to left alignment on
                                                    // top of MQ_Standard before the picture is inserted
                                                    // into it.
                                                    winword.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                    winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                    winword.Selection.TypeParagraph();
                                                    winword.Selection.Range.Style = "MQ_Source";

                                                    string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                    if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                    // Unlike the text branch, this one reaches
                                                    // optionalParameter only when the picture file
                                                    // exists.
                                                    winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                    winword.Selection.TypeParagraph();

                                                    Progressbar.Value += 1;
                                                }
                                            }

                                            // Write SingleCoding
                                            if (subsubnode.Attributes["type"].Value == "3")
                                            {
                                                // Type 3 codings print the fixed placeholder <MEDIA>
                                                // instead of content, quoted like text when quote is
                                                // set. Their source line uses the pos11 and pos21
                                                // attributes in place of pos1 and pos2.
                                                winword.Selection.Range.Style = "MQ_Numbering";
                                                winword.Selection.TypeText(i + ".   ");
                                                winword.Selection.TypeParagraph();

                                                winword.Selection.Range.Style = "MQ_Standard";
                                                string tempString = "<MEDIA>";
                                                winword.Selection.TypeText(quote_str + tempString + quote_str);

                                                winword.Selection.TypeParagraph();
                                                winword.Selection.Range.Style = "MQ_Source";
                                                string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                
                                                if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos11"].Value, subsubnode.Attributes["pos21"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                 winword.Selection.TypeParagraph();

                                                Progressbar.Value += 1;
                                            }

                                            // i counts every coding that passed the weight range,
                                            // whatever its type, so an unrecognised type or a
                                            // missing picture still uses up a number.
                                            i++;
                                        }
                                    }
                                }
                            }

                            // The counter goes back to 1 when the list is done. The next CODINGS
                            // element also declares its own i starting from 1.
                            i = 1;
                        }




                        // A CODE child of a top-level code becomes a second-level section headed
                        // in MQ_Header2. Its own children are handled like the top-level ones,
                        // with CODE children going one heading level deeper.
                        if (subode2.Name == "CODE")
                        {
                            // The same picture rule as for the top-level heading, now tested on
                            // this subcode's id: only an id above 900000000 looks for a png.
                            if (Convert.ToInt32(subode2.Attributes["id"].Value) > 900000000)
                            {
                                winword.Selection.Range.Style = "MQ_Header2";
                                // Picture path for a subcode heading: the directory of xml, then
                                // Img\emocodes\, then the id and .png. With xml at dir\sub\a.xml
                                // and id 900000005 the path is dir\sub\Img\emocodes\900000005.png.
                                string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + @"Img\emocodes\" + subode2.Attributes["id"].Value + ".png";
                                if (File.Exists(pathImage))
                                {
                                    winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                }
                                // The separating space is typed even when no picture was found, so
                                // such headings start with a space.
                                winword.Selection.TypeText(" ");
                            }


                            // The style is applied again before the name, which keeps the name in
                            // MQ_Header2 even when the picture branch did not run.
                            winword.Selection.Range.Style = "MQ_Header2";
                            winword.Selection.TypeText(subode2.Attributes["name"].Value);
                            winword.Selection.TypeParagraph();
                            // Mirrors the loop over top-level children, one level down. Each
                            // subode3 child is checked first for CODINGS and then for CODE, and a
                            // node matching neither produces no output.
                            foreach (XmlNode subode3 in subode2.ChildNodes)
                            {
                                // Pumping messages here as well keeps the interface live while
                                // deep trees with many codings are written.
                                System.Windows.Forms.Application.DoEvents();
                                // s3 is local to each pass, so sorted lists from different codes
                                // never mix.
                                List<CodingSort> s3 = new List<CodingSort>();

                                // Parse Codings
                                if (subode3.Name == "CODINGS")
                                {
                                    // Numbering for this subcode's codings restarts at 1,
                                    // independent of the numbers printed under its parent.
                                    int i = 1;

                                    // Get Coding's scores
                                    foreach (XmlNode subsubnode in subode3.ChildNodes)
                                    {
                                        CodingSort subitem = new CodingSort();
                                        // A missing id attribute throws here. An empty id is kept
                                        // and later matches any other coding whose id is also
                                        // empty.
                                        subitem.id = subsubnode.Attributes["id"].Value;
                                        subitem.score = subsubnode.Attributes["weight"].Value == "" ? "0" : subsubnode.Attributes["weight"].Value;
                                        s3.Add(subitem);
                                    }

                                    // Sort codings ////////////////////////////////////////////////////////////////////////
                                    bool flag;
                                    // Sorts s3 in descending order of numeric weight. Scores 3, 7,
                                    // 7, 1 become 7, 7, 3, 1 after one pass with swaps and one
                                    // clean pass, and the two 7s keep their XML order.
                                    do
                                    {
                                        flag = true;
                                        for (int m = 0; m < s3.Count - 1; m++)
                                        {
                                            // Negative weights sort below zero. With weights -2,
                                            // empty and 4, the order is 4, then the empty one
                                            // counted as 0, then -2.
                                            if (Convert.ToInt32(s3[m].score) < Convert.ToInt32(s3[m + 1].score))
                                            {
                                                CodingSort item;
                                                item = s3[m];
                                                s3[m] = s3[m + 1];
                                                s3[m + 1] = item;
                                                flag = false;
                                            }
                                        }
                                    } while (flag == false);
                                    ////////////////////////////////////////////////////////////////////////////////


                                    // Iterating through SORTED Codings and write to document 
                                    for (int k = 0; k < s3.Count; k++)
                                    {
                                        // A linear search over subode3's children maps each sorted
                                        // id back to its XML node. Output therefore follows the
                                        // order of s3, while the node content is still read from
                                        // the tree.
                                        foreach (XmlNode subsubnode in subode3.ChildNodes)
                                        {
                                            if (s3[k].id == subsubnode.Attributes["id"].Value)
                                            {
                                                int scoreCoding;
                                                // The range test uses the same empty-as-0 rule as
                                                // the sort, so a coding without a weight compares as
                                                // 0 in both places.
                                                if (subsubnode.Attributes["weight"].Value == "")
                                                {
                                                    scoreCoding = 0;
                                                }
                                                else
                                                {
                                                    scoreCoding = int.Parse(subsubnode.Attributes["weight"].Value);
                                                }

                                                // For second-level codings as everywhere else: with
                                                // ScoreMin and ScoreMax both 0, only codings
                                                // weighted 0 or left empty appear.
                                                if (ScoreMin <= scoreCoding && scoreCoding <= ScoreMax)
                                                {
                                                    // Convert timestamp
                                                    string tempTimeStampPlain = subsubnode.Attributes["date"].Value;
                                                    // The date attribute has to be present, even if
                                                    // empty. An absent attribute throws on the read just
                                                    // above, before anything of this coding is typed.
                                                    if (tempTimeStampPlain != "")
                                                    {
                                                        DateTime dt = System.DateTime.ParseExact(tempTimeStampPlain, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                        // The formatted date follows the culture of the
                                                        // running thread, so the same export can produce
                                                        // different date text on differently configured
                                                        // machines.
                                                        tempTimeStampPlain = dt.ToShortDateString() + "  " + dt.ToShortTimeString();
                                                    }

                                                    // Write Text
                                                    if (subsubnode.Attributes["type"].Value == "1")
                                                    {
                                                        // The number stands in its own MQ_Numbering
                                                        // paragraph, separate from the coding text that
                                                        // follows.
                                                        winword.Selection.Range.Style = "MQ_Numbering";
                                                        winword.Selection.TypeText(i + ".   ");
                                                        winword.Selection.TypeParagraph();

                                                        winword.Selection.Range.Style = "MQ_Standard";
                                                        // TrimEnd followed by TrimStart has the same effect
                                                        // as Trim: a text with spaces on both sides of abc
                                                        // is typed as abc.
                                                        string tempSpacesNew = subsubnode.InnerText.TrimEnd();
                                                        tempSpacesNew = tempSpacesNew.TrimStart();
                                                        tempSpacesNew = tempSpacesNew.Replace("<NewLine>", "\r\n");
                                                        tempSpacesNew = tempSpacesNew.Replace("<NewLineSoft>", Convert.ToChar(0x0B).ToString());
                                                        // TypeText inserts at the selection and leaves the
                                                        // selection after the inserted text, so each
                                                        // following call continues at the end of the page.
                                                        winword.Selection.TypeText(quote_str + tempSpacesNew + quote_str);

                                                        winword.Selection.TypeParagraph();
                                                        winword.Selection.Range.Style = "MQ_Source";
                                                        // Comments belong to a single coding, and a comment
                                                        // of spaces only counts as empty after Trim.
                                                        string tempcomment = subsubnode.Attributes["comment"].Value.Trim();

                                                        if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                        // The flags are the same for every call; only the
                                                        // coding's own attributes differ from one call to
                                                        // the next.
                                                        winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                        winword.Selection.TypeParagraph();
                                                        // Only the three recognised types move the bar. An
                                                        // in-range coding of any other type leaves it
                                                        // unchanged.
                                                        Progressbar.Value += 1;
                                                    }

                                                    // Write Image
                                                    if (subsubnode.Attributes["type"].Value == "0")
                                                    {
                                                        // Get image-path
                                                        string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + subsubnode.InnerText.Substring(2);
                                                        // File.Exists returns false for an empty or invalid
                                                        // path instead of throwing, so a bad reference
                                                        // simply drops the picture coding.
                                                        if (File.Exists(pathImage))
                                                        {
                                                            winword.Selection.Range.Style = "MQ_Numbering";
                                                            winword.Selection.TypeText(i + ".   ");
                                                            winword.Selection.TypeParagraph();

                                                            winword.Selection.Range.Style = "MQ_Standard";
                                                            winword.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                            // The picture is inserted as an inline shape at the
                                                            // selection, so it sits in the text flow of its
                                                            // MQ_Standard paragraph.
                                                            winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                            winword.Selection.TypeParagraph();
                                                            winword.Selection.Range.Style = "MQ_Source";

                                                            // The comment is handled as for text codings, after
                                                            // the picture paragraph has been closed.
                                                            string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                            if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                            // Picture codings pass pos1 and pos2, like text
                                                            // codings.
                                                            winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                            winword.Selection.TypeParagraph();

                                                            Progressbar.Value += 1;
                                                        }
                                                    }

                                                    // Write SingleCoding
                                                    if (subsubnode.Attributes["type"].Value == "3")
                                                    {
                                                        // The <MEDIA> placeholder is numbered like any other
                                                        // coding in this second-level list.
                                                        winword.Selection.Range.Style = "MQ_Numbering";
                                                        winword.Selection.TypeText(i + ".   ");
                                                        winword.Selection.TypeParagraph();

                                                        winword.Selection.Range.Style = "MQ_Standard";
                                                        string tempString = "<MEDIA>";
                                                        winword.Selection.TypeText(quote_str + tempString + quote_str);

                                                        winword.Selection.TypeParagraph();
                                                        winword.Selection.Range.Style = "MQ_Source";
                                                        string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                        if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                        // The positions come from pos11 and pos21 here, and
                                                        // a type 3 node lacking either attribute throws at
                                                        // this call.
                                                        winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos11"].Value, subsubnode.Attributes["pos21"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                        winword.Selection.TypeParagraph();

                                                        Progressbar.Value += 1;
                                                    }

                                                    // Incremented after the type checks, so at the end
                                                    // of the list i is one more than the number of
                                                    // in-range codings.
                                                    i++;
                                                }
                                            }
                                        }
                                    }

                                    i = 1;
                                }






                                // Third-level subcode: handled as at the level above, with
                                // MQ_Header3 and its children in subode4.
                                if (subode3.Name == "CODE")
                                {
                                    // A non-numeric id at this depth throws just as at the top,
                                    // ending the whole report rather than only this branch.
                                    if (Convert.ToInt32(subode3.Attributes["id"].Value) > 900000000)
                                    {
                                        winword.Selection.Range.Style = "MQ_Header3";
                                        // The base directory is recomputed from xml for every
                                        // heading picture, although it does not change during a
                                        // run.
                                        string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + @"Img\emocodes\" + subode3.Attributes["id"].Value + ".png";
                                        if (File.Exists(pathImage))
                                        {
                                            // The heading paragraph already carries MQ_Header3, so
                                            // the picture sits inside the heading line, ahead of
                                            // the name.
                                            winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                        }
                                        winword.Selection.TypeText(" ");
                                    }

                                    winword.Selection.Range.Style = "MQ_Header3";
                                    winword.Selection.TypeText(subode3.Attributes["name"].Value);
                                    winword.Selection.TypeParagraph();
                                    // Children are written as they are met. A CODINGS element that
                                    // comes after a CODE sibling in the XML is therefore printed
                                    // after that subcode's whole subtree.
                                    foreach (XmlNode subode4 in subode3.ChildNodes)
                                    {
                                        // Every child visited at any depth yields to the message
                                        // loop once before it is examined, including children that
                                        // produce no output.
                                        System.Windows.Forms.Application.DoEvents();
                                        List<CodingSort> s4 = new List<CodingSort>();

                                        // Parse Codings
                                        if (subode4.Name == "CODINGS")
                                        {
                                            // A code with two CODINGS children gets two separately
                                            // numbered lists, each starting at 1.
                                            int i = 1;

                                            // Get Coding's scores
                                            foreach (XmlNode subsubnode in subode4.ChildNodes)
                                            {
                                                CodingSort subitem = new CodingSort();
                                                // Each entry copies only strings and is linked to
                                                // its node by nothing but the id, which the writing
                                                // loop below relies on.
                                                subitem.id = subsubnode.Attributes["id"].Value;
                                                subitem.score = subsubnode.Attributes["weight"].Value == "" ? "0" : subsubnode.Attributes["weight"].Value;
                                                s4.Add(subitem);
                                            }

                                            // Sort codings ////////////////////////////////////////////////////////////////////////
                                            bool flag;
                                            // In the worst case, four codings in ascending order
                                            // 1, 2, 3, 4 need three passes with swaps and a fourth
                                            // pass without any before flag stays true.
                                            do
                                            {
                                                flag = true;
                                                for (int m = 0; m < s4.Count - 1; m++)
                                                {
                                                    // Both strings are converted again on each
                                                    // comparison, so the number of conversions grows
                                                    // with the square of the list length.
                                                    if (Convert.ToInt32(s4[m].score) < Convert.ToInt32(s4[m + 1].score))
                                                    {
                                                        CodingSort item;
                                                        item = s4[m];
                                                        s4[m] = s4[m + 1];
                                                        s4[m + 1] = item;
                                                        flag = false;
                                                    }
                                                }
                                            } while (flag == false);
                                            ////////////////////////////////////////////////////////////////////////////////


                                            // Iterating through SORTED Codings and write to document 
                                            for (int k = 0; k < s4.Count; k++)
                                            {
                                                // Nodes are found by id, not by position, because s4
                                                // has been reordered while subode4.ChildNodes keeps
                                                // XML order.
                                                foreach (XmlNode subsubnode in subode4.ChildNodes)
                                                {
                                                    if (s4[k].id == subsubnode.Attributes["id"].Value)
                                                    {
                                                        int scoreCoding;
                                                        if (subsubnode.Attributes["weight"].Value == "")
                                                        {
                                                            scoreCoding = 0;
                                                        }
                                                        else
                                                        {
                                                            // int.Parse here and Convert.ToInt32 in the sort
                                                            // both read the number with the current culture's
                                                            // format.
                                                            scoreCoding = int.Parse(subsubnode.Attributes["weight"].Value);
                                                        }

                                                        // Out-of-range codings are skipped silently, with no
                                                        // log line and no progress step.
                                                        if (ScoreMin <= scoreCoding && scoreCoding <= ScoreMax)
                                                        {
                                                            // Convert timestamp
                                                            string tempTimeStampPlain = subsubnode.Attributes["date"].Value;
                                                            // Empty dates skip both parsing and formatting and
                                                            // reach optionalParameter as an empty string.
                                                            if (tempTimeStampPlain != "")
                                                            {
                                                                DateTime dt = System.DateTime.ParseExact(tempTimeStampPlain, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                tempTimeStampPlain = dt.ToShortDateString() + "  " + dt.ToShortTimeString();
                                                            }

                                                            // Write Text
                                                            if (subsubnode.Attributes["type"].Value == "1")
                                                            {
                                                                // Each style is applied to the paragraph at the
                                                                // selection before text is typed into it. Number,
                                                                // text and source paragraphs therefore have to be
                                                                // typed in exactly this order, each style set before
                                                                // its text.
                                                                winword.Selection.Range.Style = "MQ_Numbering";
                                                                winword.Selection.TypeText(i + ".   ");
                                                                winword.Selection.TypeParagraph();

                                                                winword.Selection.Range.Style = "MQ_Standard";
                                                                // InnerText joins the text of every descendant of
                                                                // the coding element, so any child markup inside it
                                                                // contributes only its text.
                                                                string tempSpacesNew = subsubnode.InnerText.TrimEnd();
                                                                tempSpacesNew = tempSpacesNew.TrimStart();
                                                                tempSpacesNew = tempSpacesNew.Replace("<NewLine>", "\r\n");
                                                                tempSpacesNew = tempSpacesNew.Replace("<NewLineSoft>", Convert.ToChar(0x0B).ToString());
                                                                winword.Selection.TypeText(quote_str + tempSpacesNew + quote_str);

                                                                winword.Selection.TypeParagraph();
                                                                winword.Selection.Range.Style = "MQ_Source";
                                                                // The comment is taken from the node being written,
                                                                // not from the sorted entry, which holds only id and
                                                                // score.
                                                                string tempcomment = subsubnode.Attributes["comment"].Value.Trim();

                                                                if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                // The returned string is typed as it is. Even an
                                                                // empty return is followed by TypeParagraph, which
                                                                // starts a new paragraph.
                                                                winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                winword.Selection.TypeParagraph();
                                                                Progressbar.Value += 1;
                                                            }

                                                            // Write Image
                                                            if (subsubnode.Attributes["type"].Value == "0")
                                                            {
                                                                // Get image-path
                                                                string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + subsubnode.InnerText.Substring(2);
                                                                // Nothing here caches images, so two picture codings
                                                                // that name the same file each insert their own
                                                                // embedded copy.
                                                                if (File.Exists(pathImage))
                                                                {
                                                                    winword.Selection.Range.Style = "MQ_Numbering";
                                                                    winword.Selection.TypeText(i + ".   ");
                                                                    winword.Selection.TypeParagraph();

                                                                    winword.Selection.Range.Style = "MQ_Standard";
                                                                    winword.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                    winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                                    winword.Selection.TypeParagraph();
                                                                    winword.Selection.Range.Style = "MQ_Source";

                                                                    string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                    if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                    // The same call as in the text branch, reached only
                                                                    // after the picture has been inserted.
                                                                    winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                    winword.Selection.TypeParagraph();

                                                                    Progressbar.Value += 1;
                                                                }
                                                            }

                                                            // Write SingleCoding
                                                            if (subsubnode.Attributes["type"].Value == "3")
                                                            {
                                                                // Type 3 entries at this depth follow the same
                                                                // layout, with the <MEDIA> placeholder standing in
                                                                // for content.
                                                                winword.Selection.Range.Style = "MQ_Numbering";
                                                                winword.Selection.TypeText(i + ".   ");
                                                                winword.Selection.TypeParagraph();

                                                                winword.Selection.Range.Style = "MQ_Standard";
                                                                string tempString = "<MEDIA>";
                                                                winword.Selection.TypeText(quote_str + tempString + quote_str);

                                                                winword.Selection.TypeParagraph();
                                                                winword.Selection.Range.Style = "MQ_Source";
                                                                string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                // The same pos11 and pos21 pair as the other type 3
                                                                // branches.
                                                                winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos11"].Value, subsubnode.Attributes["pos21"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                winword.Selection.TypeParagraph();

                                                                Progressbar.Value += 1;
                                                            }

                                                            // Only codings inside the weight range reach this
                                                            // increment.
                                                            i++;
                                                        }
                                                    }
                                                }
                                            }

                                            i = 1;
                                        }






                                        // A CODE child at the fourth level, counting the page's
                                        // top code as the first, gets MQ_Header4. Its codings and
                                        // subcodes are handled as one level higher.
                                        if (subode4.Name == "CODE")
                                        {
                                            // The id test comes before the heading text, so a
                                            // picture always stands before the code name, never
                                            // after it.
                                            if (Convert.ToInt32(subode4.Attributes["id"].Value) > 900000000)
                                            {
                                                winword.Selection.Range.Style = "MQ_Header4";
                                                // The png name is the id exactly as written in the
                                                // attribute. An id written with a leading zero looks
                                                // for a file name with that zero, even though the
                                                // numeric test ignores it.
                                                string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + @"Img\emocodes\" + subode4.Attributes["id"].Value + ".png";
                                                if (File.Exists(pathImage))
                                                {
                                                    winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                }
                                                winword.Selection.TypeText(" ");
                                            }

                                            // Setting MQ_Header4 restyles the current paragraph,
                                            // which the name then fills.
                                            winword.Selection.Range.Style = "MQ_Header4";
                                            winword.Selection.TypeText(subode4.Attributes["name"].Value);
                                            winword.Selection.TypeParagraph();
                                            foreach (XmlNode subode5 in subode4.ChildNodes)
                                            {
                                                // Messages are pumped before the node's name is
                                                // checked, so children that produce no output still
                                                // cost one DoEvents call.
                                                System.Windows.Forms.Application.DoEvents();
                                                List<CodingSort> s5 = new List<CodingSort>();

                                                // Parse Codings
                                                if (subode5.Name == "CODINGS")
                                                {
                                                    // Every CODINGS element under a fourth-level code
                                                    // opens its own list starting at 1.
                                                    int i = 1;

                                                    // Get Coding's scores
                                                    foreach (XmlNode subsubnode in subode5.ChildNodes)
                                                    {
                                                        CodingSort subitem = new CodingSort();
                                                        subitem.id = subsubnode.Attributes["id"].Value;
                                                        // Scores keep the raw attribute text, so 05 and 5
                                                        // both convert to 5 and compare as equal in the
                                                        // sort.
                                                        subitem.score = subsubnode.Attributes["weight"].Value == "" ? "0" : subsubnode.Attributes["weight"].Value;
                                                        s5.Add(subitem);
                                                    }

                                                    // Sort codings ////////////////////////////////////////////////////////////////////////
                                                    bool flag;
                                                    // The do-while runs at least once. For an empty s5
                                                    // the inner loop bound, s5.Count minus 1, is -1, so
                                                    // that single pass does nothing.
                                                    do
                                                    {
                                                        flag = true;
                                                        for (int m = 0; m < s5.Count - 1; m++)
                                                        {
                                                            if (Convert.ToInt32(s5[m].score) < Convert.ToInt32(s5[m + 1].score))
                                                            {
                                                                CodingSort item;
                                                                item = s5[m];
                                                                s5[m] = s5[m + 1];
                                                                s5[m + 1] = item;
                                                                flag = false;
                                                            }
                                                        }
                                                    } while (flag == false);
                                                    ////////////////////////////////////////////////////////////////////////////////


                                                    // Iterating through SORTED Codings and write to document 
                                                    for (int k = 0; k < s5.Count; k++)
                                                    {
                                                        foreach (XmlNode subsubnode in subode5.ChildNodes)
                                                        {
                                                            // The == comparison on ids is ordinal and
                                                            // case-sensitive, so ids that differ only in letter
                                                            // case are treated as different.
                                                            if (s5[k].id == subsubnode.Attributes["id"].Value)
                                                            {
                                                                int scoreCoding;
                                                                if (subsubnode.Attributes["weight"].Value == "")
                                                                {
                                                                    scoreCoding = 0;
                                                                }
                                                                else
                                                                {
                                                                    scoreCoding = int.Parse(subsubnode.Attributes["weight"].Value);
                                                                }

                                                                // Filtering happens after sorting, so the weight
                                                                // range never changes the relative order of the
                                                                // codings that remain.
                                                                if (ScoreMin <= scoreCoding && scoreCoding <= ScoreMax)
                                                                {
                                                                    // Convert timestamp
                                                                    string tempTimeStampPlain = subsubnode.Attributes["date"].Value;
                                                                    if (tempTimeStampPlain != "")
                                                                    {
                                                                        // Exactly fourteen characters are required. A value
                                                                        // without its seconds, twelve digits long, fails
                                                                        // ParseExact.
                                                                        DateTime dt = System.DateTime.ParseExact(tempTimeStampPlain, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                        tempTimeStampPlain = dt.ToShortDateString() + "  " + dt.ToShortTimeString();
                                                                    }

                                                                    // Write Text
                                                                    if (subsubnode.Attributes["type"].Value == "1")
                                                                    {
                                                                        winword.Selection.Range.Style = "MQ_Numbering";
                                                                        winword.Selection.TypeText(i + ".   ");
                                                                        winword.Selection.TypeParagraph();

                                                                        winword.Selection.Range.Style = "MQ_Standard";
                                                                        // Only whitespace at the two ends of the whole text
                                                                        // is removed; spaces inside the text and around
                                                                        // markers stay.
                                                                        string tempSpacesNew = subsubnode.InnerText.TrimEnd();
                                                                        tempSpacesNew = tempSpacesNew.TrimStart();
                                                                        tempSpacesNew = tempSpacesNew.Replace("<NewLine>", "\r\n");
                                                                        tempSpacesNew = tempSpacesNew.Replace("<NewLineSoft>", Convert.ToChar(0x0B).ToString());
                                                                        winword.Selection.TypeText(quote_str + tempSpacesNew + quote_str);

                                                                        winword.Selection.TypeParagraph();
                                                                        winword.Selection.Range.Style = "MQ_Source";
                                                                        string tempcomment = subsubnode.Attributes["comment"].Value.Trim();

                                                                        // When present, the comment paragraph sits between
                                                                        // the coding text and the optionalParameter line,
                                                                        // both in MQ_Source.
                                                                        if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                        // The weight argument is the raw attribute text,
                                                                        // possibly empty, not the 0 used for filtering.
                                                                        winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                        winword.Selection.TypeParagraph();
                                                                        Progressbar.Value += 1;
                                                                    }

                                                                    // Write Image
                                                                    if (subsubnode.Attributes["type"].Value == "0")
                                                                    {
                                                                        // Get image-path
                                                                        string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + subsubnode.InnerText.Substring(2);
                                                                        // A picture coding whose file exists produces its
                                                                        // number, the picture, an optional comment and the
                                                                        // source line, each in its own paragraph.
                                                                        if (File.Exists(pathImage))
                                                                        {
                                                                            winword.Selection.Range.Style = "MQ_Numbering";
                                                                            winword.Selection.TypeText(i + ".   ");
                                                                            winword.Selection.TypeParagraph();

                                                                            winword.Selection.Range.Style = "MQ_Standard";
                                                                            winword.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                            winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                                            winword.Selection.TypeParagraph();
                                                                            winword.Selection.Range.Style = "MQ_Source";

                                                                            string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                            if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                            winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                            winword.Selection.TypeParagraph();

                                                                            Progressbar.Value += 1;
                                                                        }
                                                                    }

                                                                    // Write SingleCoding
                                                                    if (subsubnode.Attributes["type"].Value == "3")
                                                                    {
                                                                        // Media placeholders advance the progress bar like
                                                                        // text and pictures.
                                                                        winword.Selection.Range.Style = "MQ_Numbering";
                                                                        winword.Selection.TypeText(i + ".   ");
                                                                        winword.Selection.TypeParagraph();

                                                                        winword.Selection.Range.Style = "MQ_Standard";
                                                                        string tempString = "<MEDIA>";
                                                                        winword.Selection.TypeText(quote_str + tempString + quote_str);

                                                                        winword.Selection.TypeParagraph();
                                                                        winword.Selection.Range.Style = "MQ_Source";
                                                                        string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                        if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                        winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos11"].Value, subsubnode.Attributes["pos21"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                        winword.Selection.TypeParagraph();

                                                                        Progressbar.Value += 1;
                                                                    }

                                                                    i++;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    i = 1;
                                                }






                                                // Fifth heading level, with the same logic as the
                                                // fourth-level branch but using MQ_Header5 and the
                                                // child loop variable subode6.
                                                if (subode5.Name == "CODE")
                                                {
                                                    // Convert.ToInt32 also limits the id to the int
                                                    // range: an id of 3000000000 throws
                                                    // OverflowException and ends the report.
                                                    if (Convert.ToInt32(subode5.Attributes["id"].Value) > 900000000)
                                                    {
                                                        winword.Selection.Range.Style = "MQ_Header5";
                                                        // Heading pictures are looked up only under
                                                        // Img\emocodes beside the XML file. The coding
                                                        // pictures further down use paths taken from the
                                                        // coding text instead.
                                                        string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + @"Img\emocodes\" + subode5.Attributes["id"].Value + ".png";
                                                        if (File.Exists(pathImage))
                                                        {
                                                            winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                        }
                                                        // The space is typed while MQ_Header5 is still
                                                        // applied, so it belongs to the heading paragraph.
                                                        winword.Selection.TypeText(" ");
                                                    }

                                                    winword.Selection.Range.Style = "MQ_Header5";
                                                    winword.Selection.TypeText(subode5.Attributes["name"].Value);
                                                    winword.Selection.TypeParagraph();
                                                    // Children of a fifth-level code, visited in
                                                    // document order.
                                                    foreach (XmlNode subode6 in subode5.ChildNodes)
                                                    {
                                                        System.Windows.Forms.Application.DoEvents();
                                                        List<CodingSort> s6 = new List<CodingSort>();

                                                        // Parse Codings
                                                        if (subode6.Name == "CODINGS")
                                                        {
                                                            int i = 1;

                                                            // Get Coding's scores
                                                            foreach (XmlNode subsubnode in subode6.ChildNodes)
                                                            {
                                                                CodingSort subitem = new CodingSort();
                                                                subitem.id = subsubnode.Attributes["id"].Value;
                                                                // A child node under CODINGS that is not an element,
                                                                // such as an XML comment, has no attribute
                                                                // collection, so this lookup throws. Only element
                                                                // children are expected here.
                                                                subitem.score = subsubnode.Attributes["weight"].Value == "" ? "0" : subsubnode.Attributes["weight"].Value;
                                                                s6.Add(subitem);
                                                            }

                                                            // Sort codings ////////////////////////////////////////////////////////////////////////
                                                            bool flag;
                                                            // Each outer pass carries the smallest score not yet
                                                            // in place to the end of the unsorted part, so a
                                                            // pass without swaps always comes after at most as
                                                            // many passes as there are codings.
                                                            do
                                                            {
                                                                flag = true;
                                                                for (int m = 0; m < s6.Count - 1; m++)
                                                                {
                                                                    if (Convert.ToInt32(s6[m].score) < Convert.ToInt32(s6[m + 1].score))
                                                                    {
                                                                        CodingSort item;
                                                                        item = s6[m];
                                                                        s6[m] = s6[m + 1];
                                                                        s6[m + 1] = item;
                                                                        flag = false;
                                                                    }
                                                                }
                                                            } while (flag == false);
                                                            ////////////////////////////////////////////////////////////////////////////////


                                                            // Iterating through SORTED Codings and write to document 
                                                            for (int k = 0; k < s6.Count; k++)
                                                            {
                                                                foreach (XmlNode subsubnode in subode6.ChildNodes)
                                                                {
                                                                    if (s6[k].id == subsubnode.Attributes["id"].Value)
                                                                    {
                                                                        int scoreCoding;
                                                                        if (subsubnode.Attributes["weight"].Value == "")
                                                                        {
                                                                            scoreCoding = 0;
                                                                        }
                                                                        else
                                                                        {
                                                                            scoreCoding = int.Parse(subsubnode.Attributes["weight"].Value);
                                                                        }

                                                                        // If ScoreMin is greater than ScoreMax, this test is
                                                                        // false for every coding and the section shows
                                                                        // headings only.
                                                                        if (ScoreMin <= scoreCoding && scoreCoding <= ScoreMax)
                                                                        {
                                                                            // Convert timestamp
                                                                            string tempTimeStampPlain = subsubnode.Attributes["date"].Value;
                                                                            if (tempTimeStampPlain != "")
                                                                            {
                                                                                DateTime dt = System.DateTime.ParseExact(tempTimeStampPlain, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                                tempTimeStampPlain = dt.ToShortDateString() + "  " + dt.ToShortTimeString();
                                                                            }

                                                                            // Write Text
                                                                            if (subsubnode.Attributes["type"].Value == "1")
                                                                            {
                                                                                // The number is typed as literal characters built
                                                                                // from i.
                                                                                winword.Selection.Range.Style = "MQ_Numbering";
                                                                                winword.Selection.TypeText(i + ".   ");
                                                                                winword.Selection.TypeParagraph();

                                                                                winword.Selection.Range.Style = "MQ_Standard";
                                                                                string tempSpacesNew = subsubnode.InnerText.TrimEnd();
                                                                                tempSpacesNew = tempSpacesNew.TrimStart();
                                                                                tempSpacesNew = tempSpacesNew.Replace("<NewLine>", "\r\n");
                                                                                // Markers are replaced only in type 1 text. Picture
                                                                                // and MEDIA codings have no text of their own to
                                                                                // convert.
                                                                                tempSpacesNew = tempSpacesNew.Replace("<NewLineSoft>", Convert.ToChar(0x0B).ToString());
                                                                                winword.Selection.TypeText(quote_str + tempSpacesNew + quote_str);

                                                                                winword.Selection.TypeParagraph();
                                                                                winword.Selection.Range.Style = "MQ_Source";
                                                                                string tempcomment = subsubnode.Attributes["comment"].Value.Trim();

                                                                                if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                winword.Selection.TypeParagraph();
                                                                                Progressbar.Value += 1;
                                                                            }

                                                                            // Write Image
                                                                            if (subsubnode.Attributes["type"].Value == "0")
                                                                            {
                                                                                // Get image-path
                                                                                string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + subsubnode.InnerText.Substring(2);
                                                                                // A missing file at this depth drops the coding from
                                                                                // the page without a log entry.
                                                                                if (File.Exists(pathImage))
                                                                                {
                                                                                    winword.Selection.Range.Style = "MQ_Numbering";
                                                                                    winword.Selection.TypeText(i + ".   ");
                                                                                    winword.Selection.TypeParagraph();

                                                                                    winword.Selection.Range.Style = "MQ_Standard";
                                                                                    winword.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                                    winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                                                    winword.Selection.TypeParagraph();
                                                                                    winword.Selection.Range.Style = "MQ_Source";

                                                                                    string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                                    if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                    winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                    winword.Selection.TypeParagraph();

                                                                                    Progressbar.Value += 1;
                                                                                }
                                                                            }

                                                                            // Write SingleCoding
                                                                            if (subsubnode.Attributes["type"].Value == "3")
                                                                            {
                                                                                // The placeholder coding also gets its own numbered
                                                                                // paragraph.
                                                                                winword.Selection.Range.Style = "MQ_Numbering";
                                                                                winword.Selection.TypeText(i + ".   ");
                                                                                winword.Selection.TypeParagraph();

                                                                                winword.Selection.Range.Style = "MQ_Standard";
                                                                                string tempString = "<MEDIA>";
                                                                                winword.Selection.TypeText(quote_str + tempString + quote_str);

                                                                                winword.Selection.TypeParagraph();
                                                                                winword.Selection.Range.Style = "MQ_Source";
                                                                                string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                                if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos11"].Value, subsubnode.Attributes["pos21"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                winword.Selection.TypeParagraph();

                                                                                Progressbar.Value += 1;
                                                                            }

                                                                            i++;
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            i = 1;
                                                        }





                                                        // Sixth-level subcode, headed with MQ_Header6.
                                                        if (subode6.Name == "CODE")
                                                        {
                                                            // The picture lookup for ids above 900000000 is the
                                                            // same at every heading level; only the heading
                                                            // style differs.
                                                            if (Convert.ToInt32(subode6.Attributes["id"].Value) > 900000000)
                                                            {
                                                                winword.Selection.Range.Style = "MQ_Header6";
                                                                string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + @"Img\emocodes\" + subode6.Attributes["id"].Value + ".png";
                                                                if (File.Exists(pathImage))
                                                                {
                                                                    winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                                }
                                                                winword.Selection.TypeText(" ");
                                                            }

                                                            // As in every heading, the name comes verbatim from
                                                            // the name attribute. A code without a name
                                                            // attribute throws and stops the report.
                                                            winword.Selection.Range.Style = "MQ_Header6";
                                                            winword.Selection.TypeText(subode6.Attributes["name"].Value);
                                                            winword.Selection.TypeParagraph();
                                                            foreach (XmlNode subode7 in subode6.ChildNodes)
                                                            {
                                                                // Yields to the message loop for each child of a
                                                                // sixth-level code.
                                                                System.Windows.Forms.Application.DoEvents();
                                                                List<CodingSort> s7 = new List<CodingSort>();

                                                                // Parse Codings
                                                                if (subode7.Name == "CODINGS")
                                                                {
                                                                    // Numbering of this list is independent of every
                                                                    // other list on the page.
                                                                    int i = 1;

                                                                    // Get Coding's scores
                                                                    foreach (XmlNode subsubnode in subode7.ChildNodes)
                                                                    {
                                                                        CodingSort subitem = new CodingSort();
                                                                        subitem.id = subsubnode.Attributes["id"].Value;
                                                                        subitem.score = subsubnode.Attributes["weight"].Value == "" ? "0" : subsubnode.Attributes["weight"].Value;
                                                                        s7.Add(subitem);
                                                                    }

                                                                    // Sort codings ////////////////////////////////////////////////////////////////////////
                                                                    bool flag;
                                                                    // Descending sort of s7, using the same swap rule as
                                                                    // at every level; only the list differs.
                                                                    do
                                                                    {
                                                                        flag = true;
                                                                        for (int m = 0; m < s7.Count - 1; m++)
                                                                        {
                                                                            // A weight too large for int, such as 99999999999,
                                                                            // throws OverflowException during this comparison.
                                                                            if (Convert.ToInt32(s7[m].score) < Convert.ToInt32(s7[m + 1].score))
                                                                            {
                                                                                CodingSort item;
                                                                                item = s7[m];
                                                                                s7[m] = s7[m + 1];
                                                                                s7[m + 1] = item;
                                                                                flag = false;
                                                                            }
                                                                        }
                                                                    } while (flag == false);
                                                                    ////////////////////////////////////////////////////////////////////////////////


                                                                    // Iterating through SORTED Codings and write to document 
                                                                    for (int k = 0; k < s7.Count; k++)
                                                                    {
                                                                        // Each sorted entry triggers a full scan of
                                                                        // subode7's children.
                                                                        foreach (XmlNode subsubnode in subode7.ChildNodes)
                                                                        {
                                                                            if (s7[k].id == subsubnode.Attributes["id"].Value)
                                                                            {
                                                                                int scoreCoding;
                                                                                if (subsubnode.Attributes["weight"].Value == "")
                                                                                {
                                                                                    scoreCoding = 0;
                                                                                }
                                                                                else
                                                                                {
                                                                                    scoreCoding = int.Parse(subsubnode.Attributes["weight"].Value);
                                                                                }

                                                                                // Codings below ScoreMin or above ScoreMax use no
                                                                                // number, so they leave no gap in the numbering.
                                                                                if (ScoreMin <= scoreCoding && scoreCoding <= ScoreMax)
                                                                                {
                                                                                    // Convert timestamp
                                                                                    string tempTimeStampPlain = subsubnode.Attributes["date"].Value;
                                                                                    if (tempTimeStampPlain != "")
                                                                                    {
                                                                                        DateTime dt = System.DateTime.ParseExact(tempTimeStampPlain, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                                        tempTimeStampPlain = dt.ToShortDateString() + "  " + dt.ToShortTimeString();
                                                                                    }

                                                                                    // Write Text
                                                                                    if (subsubnode.Attributes["type"].Value == "1")
                                                                                    {
                                                                                        winword.Selection.Range.Style = "MQ_Numbering";
                                                                                        winword.Selection.TypeText(i + ".   ");
                                                                                        winword.Selection.TypeParagraph();

                                                                                        winword.Selection.Range.Style = "MQ_Standard";
                                                                                        // A text of whitespace only trims to empty and is
                                                                                        // typed as nothing, or as two quote marks when quote
                                                                                        // is set.
                                                                                        string tempSpacesNew = subsubnode.InnerText.TrimEnd();
                                                                                        tempSpacesNew = tempSpacesNew.TrimStart();
                                                                                        tempSpacesNew = tempSpacesNew.Replace("<NewLine>", "\r\n");
                                                                                        tempSpacesNew = tempSpacesNew.Replace("<NewLineSoft>", Convert.ToChar(0x0B).ToString());
                                                                                        winword.Selection.TypeText(quote_str + tempSpacesNew + quote_str);

                                                                                        winword.Selection.TypeParagraph();
                                                                                        winword.Selection.Range.Style = "MQ_Source";
                                                                                        string tempcomment = subsubnode.Attributes["comment"].Value.Trim();

                                                                                        if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                        // A missing author attribute throws here, as in
                                                                                        // every other call.
                                                                                        winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                        winword.Selection.TypeParagraph();
                                                                                        Progressbar.Value += 1;
                                                                                    }

                                                                                    // Write Image
                                                                                    if (subsubnode.Attributes["type"].Value == "0")
                                                                                    {
                                                                                        // Get image-path
                                                                                        string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + subsubnode.InnerText.Substring(2);
                                                                                        // The coding text of a picture coding is used only
                                                                                        // to build its path and is never typed into the
                                                                                        // document.
                                                                                        if (File.Exists(pathImage))
                                                                                        {
                                                                                            winword.Selection.Range.Style = "MQ_Numbering";
                                                                                            winword.Selection.TypeText(i + ".   ");
                                                                                            winword.Selection.TypeParagraph();

                                                                                            winword.Selection.Range.Style = "MQ_Standard";
                                                                                            winword.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                                            winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                                                            winword.Selection.TypeParagraph();
                                                                                            winword.Selection.Range.Style = "MQ_Source";

                                                                                            string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                                            if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                            winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                            winword.Selection.TypeParagraph();

                                                                                            Progressbar.Value += 1;
                                                                                        }
                                                                                    }

                                                                                    // Write SingleCoding
                                                                                    if (subsubnode.Attributes["type"].Value == "3")
                                                                                    {
                                                                                        // The same three-part layout as the other type 3
                                                                                        // branches.
                                                                                        winword.Selection.Range.Style = "MQ_Numbering";
                                                                                        winword.Selection.TypeText(i + ".   ");
                                                                                        winword.Selection.TypeParagraph();

                                                                                        winword.Selection.Range.Style = "MQ_Standard";
                                                                                        string tempString = "<MEDIA>";
                                                                                        winword.Selection.TypeText(quote_str + tempString + quote_str);

                                                                                        winword.Selection.TypeParagraph();
                                                                                        winword.Selection.Range.Style = "MQ_Source";
                                                                                        string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                                        if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                        winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos11"].Value, subsubnode.Attributes["pos21"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                        winword.Selection.TypeParagraph();

                                                                                        Progressbar.Value += 1;
                                                                                    }

                                                                                    // The counter reaches this point once for each
                                                                                    // coding in range.
                                                                                    i++;
                                                                                }
                                                                            }
                                                                        }
                                                                    }

                                                                    i = 1;
                                                                }






                                                                // Seventh-level subcode with MQ_Header7.
                                                                if (subode7.Name == "CODE")
                                                                {
                                                                    if (Convert.ToInt32(subode7.Attributes["id"].Value) > 900000000)
                                                                    {
                                                                        winword.Selection.Range.Style = "MQ_Header7";
                                                                        // The png name depends only on the id, so codes that
                                                                        // share an id share the same heading picture.
                                                                        string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + @"Img\emocodes\" + subode7.Attributes["id"].Value + ".png";
                                                                        if (File.Exists(pathImage))
                                                                        {
                                                                            winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                                        }
                                                                        winword.Selection.TypeText(" ");
                                                                    }

                                                                    // The heading style is set again after any picture,
                                                                    // so the name stays in MQ_Header7.
                                                                    winword.Selection.Range.Style = "MQ_Header7";
                                                                    winword.Selection.TypeText(subode7.Attributes["name"].Value);
                                                                    winword.Selection.TypeParagraph();
                                                                    foreach (XmlNode subode8 in subode7.ChildNodes)
                                                                    {
                                                                        // Still one DoEvents call per visited child, now
                                                                        // seven levels deep.
                                                                        System.Windows.Forms.Application.DoEvents();
                                                                        List<CodingSort> s8 = new List<CodingSort>();

                                                                        // Parse Codings
                                                                        if (subode8.Name == "CODINGS")
                                                                        {
                                                                            // A new list number sequence for this seventh-level
                                                                            // CODINGS element.
                                                                            int i = 1;

                                                                            // Get Coding's scores
                                                                            foreach (XmlNode subsubnode in subode8.ChildNodes)
                                                                            {
                                                                                CodingSort subitem = new CodingSort();
                                                                                subitem.id = subsubnode.Attributes["id"].Value;
                                                                                // Codings are copied into s8 in the order they
                                                                                // appear under this CODINGS element, and that order
                                                                                // decides the output among equal weights.
                                                                                subitem.score = subsubnode.Attributes["weight"].Value == "" ? "0" : subsubnode.Attributes["weight"].Value;
                                                                                s8.Add(subitem);
                                                                            }

                                                                            // Sort codings ////////////////////////////////////////////////////////////////////////
                                                                            bool flag;
                                                                            // Bubble sort on s8; flag turns false on any swap
                                                                            // and forces another pass.
                                                                            do
                                                                            {
                                                                                flag = true;
                                                                                for (int m = 0; m < s8.Count - 1; m++)
                                                                                {
                                                                                    // Strictly smaller only: equal scores are never
                                                                                    // swapped, which keeps the sort stable.
                                                                                    if (Convert.ToInt32(s8[m].score) < Convert.ToInt32(s8[m + 1].score))
                                                                                    {
                                                                                        CodingSort item;
                                                                                        item = s8[m];
                                                                                        s8[m] = s8[m + 1];
                                                                                        s8[m + 1] = item;
                                                                                        flag = false;
                                                                                    }
                                                                                }
                                                                            } while (flag == false);
                                                                            ////////////////////////////////////////////////////////////////////////////////


                                                                            // Iterating through SORTED Codings and write to document 
                                                                            for (int k = 0; k < s8.Count; k++)
                                                                            {
                                                                                // Maps each entry of s8 back to its coding node by
                                                                                // id.
                                                                                foreach (XmlNode subsubnode in subode8.ChildNodes)
                                                                                {
                                                                                    if (s8[k].id == subsubnode.Attributes["id"].Value)
                                                                                    {
                                                                                        int scoreCoding;
                                                                                        if (subsubnode.Attributes["weight"].Value == "")
                                                                                        {
                                                                                            scoreCoding = 0;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            scoreCoding = int.Parse(subsubnode.Attributes["weight"].Value);
                                                                                        }

                                                                                        // Inclusive range check against the caller's bounds.
                                                                                        if (ScoreMin <= scoreCoding && scoreCoding <= ScoreMax)
                                                                                        {
                                                                                            // Convert timestamp
                                                                                            string tempTimeStampPlain = subsubnode.Attributes["date"].Value;
                                                                                            // The date is converted only for codings that passed
                                                                                            // the range test.
                                                                                            if (tempTimeStampPlain != "")
                                                                                            {
                                                                                                DateTime dt = System.DateTime.ParseExact(tempTimeStampPlain, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                                                tempTimeStampPlain = dt.ToShortDateString() + "  " + dt.ToShortTimeString();
                                                                                            }

                                                                                            // Write Text
                                                                                            if (subsubnode.Attributes["type"].Value == "1")
                                                                                            {
                                                                                                // Numbering paragraph for a seventh-level coding.
                                                                                                winword.Selection.Range.Style = "MQ_Numbering";
                                                                                                winword.Selection.TypeText(i + ".   ");
                                                                                                winword.Selection.TypeParagraph();

                                                                                                winword.Selection.Range.Style = "MQ_Standard";
                                                                                                string tempSpacesNew = subsubnode.InnerText.TrimEnd();
                                                                                                tempSpacesNew = tempSpacesNew.TrimStart();
                                                                                                // Marker replacement as for all text codings at the
                                                                                                // other levels.
                                                                                                tempSpacesNew = tempSpacesNew.Replace("<NewLine>", "\r\n");
                                                                                                tempSpacesNew = tempSpacesNew.Replace("<NewLineSoft>", Convert.ToChar(0x0B).ToString());
                                                                                                winword.Selection.TypeText(quote_str + tempSpacesNew + quote_str);

                                                                                                winword.Selection.TypeParagraph();
                                                                                                winword.Selection.Range.Style = "MQ_Source";
                                                                                                string tempcomment = subsubnode.Attributes["comment"].Value.Trim();

                                                                                                if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                                // The source line comes last, after the text and any
                                                                                                // comment.
                                                                                                winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                winword.Selection.TypeParagraph();
                                                                                                Progressbar.Value += 1;
                                                                                            }

                                                                                            // Write Image
                                                                                            if (subsubnode.Attributes["type"].Value == "0")
                                                                                            {
                                                                                                // Get image-path
                                                                                                string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + subsubnode.InnerText.Substring(2);
                                                                                                // Without an existing file, this picture coding adds
                                                                                                // nothing to the page.
                                                                                                if (File.Exists(pathImage))
                                                                                                {
                                                                                                    winword.Selection.Range.Style = "MQ_Numbering";
                                                                                                    winword.Selection.TypeText(i + ".   ");
                                                                                                    winword.Selection.TypeParagraph();

                                                                                                    winword.Selection.Range.Style = "MQ_Standard";
                                                                                                    // The picture paragraph is set to left alignment
                                                                                                    // before the picture is inserted.
                                                                                                    winword.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                                                    winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                                                                    winword.Selection.TypeParagraph();
                                                                                                    winword.Selection.Range.Style = "MQ_Source";

                                                                                                    string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                                                    if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                                    winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                    winword.Selection.TypeParagraph();

                                                                                                    Progressbar.Value += 1;
                                                                                                }
                                                                                            }

                                                                                            // Write SingleCoding
                                                                                            if (subsubnode.Attributes["type"].Value == "3")
                                                                                            {
                                                                                                // A MEDIA placeholder coding at the seventh level.
                                                                                                winword.Selection.Range.Style = "MQ_Numbering";
                                                                                                winword.Selection.TypeText(i + ".   ");
                                                                                                winword.Selection.TypeParagraph();

                                                                                                winword.Selection.Range.Style = "MQ_Standard";
                                                                                                string tempString = "<MEDIA>";
                                                                                                winword.Selection.TypeText(quote_str + tempString + quote_str);

                                                                                                winword.Selection.TypeParagraph();
                                                                                                winword.Selection.Range.Style = "MQ_Source";
                                                                                                string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                                                if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                                // pos11 and pos21 again take the place of pos1 and
                                                                                                // pos2 for type 3.
                                                                                                winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos11"].Value, subsubnode.Attributes["pos21"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                winword.Selection.TypeParagraph();

                                                                                                Progressbar.Value += 1;
                                                                                            }

                                                                                            i++;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }

                                                                            i = 1;
                                                                        }






                                                                        // Eighth-level subcode with MQ_Header8. Its CODE
                                                                        // children reach the last heading style, MQ_Header9.
                                                                        if (subode8.Name == "CODE")
                                                                        {
                                                                            // The picture test for eighth-level ids.
                                                                            if (Convert.ToInt32(subode8.Attributes["id"].Value) > 900000000)
                                                                            {
                                                                                winword.Selection.Range.Style = "MQ_Header8";
                                                                                // The picture path is built as at every other
                                                                                // heading level.
                                                                                string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + @"Img\emocodes\" + subode8.Attributes["id"].Value + ".png";
                                                                                if (File.Exists(pathImage))
                                                                                {
                                                                                    winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                                                }
                                                                                winword.Selection.TypeText(" ");
                                                                            }

                                                                            // Restyles the paragraph for the eighth-level name.
                                                                            winword.Selection.Range.Style = "MQ_Header8";
                                                                            winword.Selection.TypeText(subode8.Attributes["name"].Value);
                                                                            winword.Selection.TypeParagraph();
                                                                            // Children of an eighth-level code.
                                                                            foreach (XmlNode subode9 in subode8.ChildNodes)
                                                                            {
                                                                                System.Windows.Forms.Application.DoEvents();
                                                                                List<CodingSort> s9 = new List<CodingSort>();

                                                                                // Parse Codings
                                                                                if (subode9.Name == "CODINGS")
                                                                                {
                                                                                    // Each list at this depth is again numbered from 1.
                                                                                    int i = 1;

                                                                                    // Get Coding's scores
                                                                                    foreach (XmlNode subsubnode in subode9.ChildNodes)
                                                                                    {
                                                                                        CodingSort subitem = new CodingSort();
                                                                                        subitem.id = subsubnode.Attributes["id"].Value;
                                                                                        // An empty weight enters s9 as the score 0.
                                                                                        subitem.score = subsubnode.Attributes["weight"].Value == "" ? "0" : subsubnode.Attributes["weight"].Value;
                                                                                        s9.Add(subitem);
                                                                                    }

                                                                                    // Sort codings ////////////////////////////////////////////////////////////////////////
                                                                                    bool flag;
                                                                                    // Descending sort of s9.
                                                                                    do
                                                                                    {
                                                                                        flag = true;
                                                                                        for (int m = 0; m < s9.Count - 1; m++)
                                                                                        {
                                                                                            // Any non-numeric score stops the whole report here
                                                                                            // through the outer catch.
                                                                                            if (Convert.ToInt32(s9[m].score) < Convert.ToInt32(s9[m + 1].score))
                                                                                            {
                                                                                                CodingSort item;
                                                                                                item = s9[m];
                                                                                                s9[m] = s9[m + 1];
                                                                                                s9[m + 1] = item;
                                                                                                flag = false;
                                                                                            }
                                                                                        }
                                                                                    } while (flag == false);
                                                                                    ////////////////////////////////////////////////////////////////////////////////


                                                                                    // Iterating through SORTED Codings and write to document 
                                                                                    for (int k = 0; k < s9.Count; k++)
                                                                                    {
                                                                                        // Id lookup for the sorted entries of s9.
                                                                                        foreach (XmlNode subsubnode in subode9.ChildNodes)
                                                                                        {
                                                                                            if (s9[k].id == subsubnode.Attributes["id"].Value)
                                                                                            {
                                                                                                int scoreCoding;
                                                                                                if (subsubnode.Attributes["weight"].Value == "")
                                                                                                {
                                                                                                    scoreCoding = 0;
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    scoreCoding = int.Parse(subsubnode.Attributes["weight"].Value);
                                                                                                }

                                                                                                // Range filter for eighth-level codings.
                                                                                                if (ScoreMin <= scoreCoding && scoreCoding <= ScoreMax)
                                                                                                {
                                                                                                    // Convert timestamp
                                                                                                    string tempTimeStampPlain = subsubnode.Attributes["date"].Value;
                                                                                                    if (tempTimeStampPlain != "")
                                                                                                    {
                                                                                                        // ParseExact needs the fixed fourteen-digit pattern
                                                                                                        // here as well.
                                                                                                        DateTime dt = System.DateTime.ParseExact(tempTimeStampPlain, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                                                        tempTimeStampPlain = dt.ToShortDateString() + "  " + dt.ToShortTimeString();
                                                                                                    }

                                                                                                    // Write Text
                                                                                                    if (subsubnode.Attributes["type"].Value == "1")
                                                                                                    {
                                                                                                        // Numbering for text codings at the eighth level.
                                                                                                        winword.Selection.Range.Style = "MQ_Numbering";
                                                                                                        winword.Selection.TypeText(i + ".   ");
                                                                                                        winword.Selection.TypeParagraph();

                                                                                                        winword.Selection.Range.Style = "MQ_Standard";
                                                                                                        string tempSpacesNew = subsubnode.InnerText.TrimEnd();
                                                                                                        tempSpacesNew = tempSpacesNew.TrimStart();
                                                                                                        tempSpacesNew = tempSpacesNew.Replace("<NewLine>", "\r\n");
                                                                                                        // Soft line breaks become character 0x0B here as at
                                                                                                        // the other levels.
                                                                                                        tempSpacesNew = tempSpacesNew.Replace("<NewLineSoft>", Convert.ToChar(0x0B).ToString());
                                                                                                        winword.Selection.TypeText(quote_str + tempSpacesNew + quote_str);

                                                                                                        winword.Selection.TypeParagraph();
                                                                                                        winword.Selection.Range.Style = "MQ_Source";
                                                                                                        string tempcomment = subsubnode.Attributes["comment"].Value.Trim();

                                                                                                        if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                                        // Source line for eighth-level text codings.
                                                                                                        winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                        winword.Selection.TypeParagraph();
                                                                                                        Progressbar.Value += 1;
                                                                                                    }

                                                                                                    // Write Image
                                                                                                    if (subsubnode.Attributes["type"].Value == "0")
                                                                                                    {
                                                                                                        // Get image-path
                                                                                                        string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + subsubnode.InnerText.Substring(2);
                                                                                                        // Picture codings at this depth are also skipped
                                                                                                        // when the file is absent.
                                                                                                        if (File.Exists(pathImage))
                                                                                                        {
                                                                                                            winword.Selection.Range.Style = "MQ_Numbering";
                                                                                                            winword.Selection.TypeText(i + ".   ");
                                                                                                            winword.Selection.TypeParagraph();

                                                                                                            winword.Selection.Range.Style = "MQ_Standard";
                                                                                                            winword.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                                                            // The picture is embedded, not linked, as in every
                                                                                                            // other AddPicture call.
                                                                                                            winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                                                                            winword.Selection.TypeParagraph();
                                                                                                            winword.Selection.Range.Style = "MQ_Source";

                                                                                                            string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                                                            if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                                            winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                            winword.Selection.TypeParagraph();

                                                                                                            Progressbar.Value += 1;
                                                                                                        }
                                                                                                    }

                                                                                                    // Write SingleCoding
                                                                                                    if (subsubnode.Attributes["type"].Value == "3")
                                                                                                    {
                                                                                                        // Numbering for a MEDIA placeholder at the eighth
                                                                                                        // level.
                                                                                                        winword.Selection.Range.Style = "MQ_Numbering";
                                                                                                        winword.Selection.TypeText(i + ".   ");
                                                                                                        winword.Selection.TypeParagraph();

                                                                                                        winword.Selection.Range.Style = "MQ_Standard";
                                                                                                        string tempString = "<MEDIA>";
                                                                                                        winword.Selection.TypeText(quote_str + tempString + quote_str);

                                                                                                        winword.Selection.TypeParagraph();
                                                                                                        winword.Selection.Range.Style = "MQ_Source";
                                                                                                        string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                                                        if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                                        winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos11"].Value, subsubnode.Attributes["pos21"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                        winword.Selection.TypeParagraph();

                                                                                                        Progressbar.Value += 1;
                                                                                                    }

                                                                                                    // The number advances for every coding in range at
                                                                                                    // the eighth level.
                                                                                                    i++;
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }

                                                                                    i = 1;
                                                                                }






                                                                                // The deepest level handled. A CODE here gets
                                                                                // MQ_Header9, and among its children only CODINGS
                                                                                // elements are processed. CODE elements below it,
                                                                                // with their whole subtrees, produce no output.
                                                                                if (subode9.Name == "CODE")
                                                                                {
                                                                                    // The picture test for ninth-level ids.
                                                                                    if (Convert.ToInt32(subode9.Attributes["id"].Value) > 900000000)
                                                                                    {
                                                                                        winword.Selection.Range.Style = "MQ_Header9";
                                                                                        // The picture path is built as at the higher levels.
                                                                                        string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + @"Img\emocodes\" + subode9.Attributes["id"].Value + ".png";
                                                                                        if (File.Exists(pathImage))
                                                                                        {
                                                                                            winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                                                        }
                                                                                        winword.Selection.TypeText(" ");
                                                                                    }

                                                                                    // MQ_Header9 is the last heading style the template
                                                                                    // check required.
                                                                                    winword.Selection.Range.Style = "MQ_Header9";
                                                                                    winword.Selection.TypeText(subode9.Attributes["name"].Value);
                                                                                    winword.Selection.TypeParagraph();
                                                                                    // Only CODINGS children are acted on in this loop,
                                                                                    // since no CODE branch follows the CODINGS block.
                                                                                    foreach (XmlNode subode10 in subode9.ChildNodes)
                                                                                    {
                                                                                        // Pumps messages for each child of a ninth-level
                                                                                        // code, including CODE children that are then passed
                                                                                        // over.
                                                                                        System.Windows.Forms.Application.DoEvents();
                                                                                        List<CodingSort> s10 = new List<CodingSort>();

                                                                                        // Parse Codings
                                                                                        if (subode10.Name == "CODINGS")
                                                                                        {
                                                                                            // List numbering for the deepest level, starting at
                                                                                            // 1.
                                                                                            int i = 1;

                                                                                            // Get Coding's scores
                                                                                            foreach (XmlNode subsubnode in subode10.ChildNodes)
                                                                                            {
                                                                                                CodingSort subitem = new CodingSort();
                                                                                                subitem.id = subsubnode.Attributes["id"].Value;
                                                                                                // Empty weight counts as score 0 at the deepest
                                                                                                // level as well.
                                                                                                subitem.score = subsubnode.Attributes["weight"].Value == "" ? "0" : subsubnode.Attributes["weight"].Value;
                                                                                                s10.Add(subitem);
                                                                                            }

                                                                                            // Sort codings ////////////////////////////////////////////////////////////////////////
                                                                                            bool flag;
                                                                                            // Descending sort of s10 with the stable swap rule.
                                                                                            do
                                                                                            {
                                                                                                flag = true;
                                                                                                for (int m = 0; m < s10.Count - 1; m++)
                                                                                                {
                                                                                                    // Weights are compared as integers, so 10 ranks
                                                                                                    // above 9 even though the text 10 would sort before
                                                                                                    // 9 as a string.
                                                                                                    if (Convert.ToInt32(s10[m].score) < Convert.ToInt32(s10[m + 1].score))
                                                                                                    {
                                                                                                        CodingSort item;
                                                                                                        item = s10[m];
                                                                                                        s10[m] = s10[m + 1];
                                                                                                        s10[m + 1] = item;
                                                                                                        flag = false;
                                                                                                    }
                                                                                                }
                                                                                            } while (flag == false);
                                                                                            ////////////////////////////////////////////////////////////////////////////////


                                                                                            // Iterating through SORTED Codings and write to document 
                                                                                            for (int k = 0; k < s10.Count; k++)
                                                                                            {
                                                                                                // Id lookup for the sorted entries of s10.
                                                                                                foreach (XmlNode subsubnode in subode10.ChildNodes)
                                                                                                {
                                                                                                    if (s10[k].id == subsubnode.Attributes["id"].Value)
                                                                                                    {
                                                                                                        int scoreCoding;
                                                                                                        if (subsubnode.Attributes["weight"].Value == "")
                                                                                                        {
                                                                                                            scoreCoding = 0;
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            scoreCoding = int.Parse(subsubnode.Attributes["weight"].Value);
                                                                                                        }

                                                                                                        // Range filter for ninth-level codings.
                                                                                                        if (ScoreMin <= scoreCoding && scoreCoding <= ScoreMax)
                                                                                                        {
                                                                                                            // Convert timestamp
                                                                                                            string tempTimeStampPlain = subsubnode.Attributes["date"].Value;
                                                                                                            if (tempTimeStampPlain != "")
                                                                                                            {
                                                                                                                // Date parsing at the deepest level; a malformed
                                                                                                                // value ends the run.
                                                                                                                DateTime dt = System.DateTime.ParseExact(tempTimeStampPlain, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                                                                                                tempTimeStampPlain = dt.ToShortDateString() + "  " + dt.ToShortTimeString();
                                                                                                            }

                                                                                                            // Write Text
                                                                                                            if (subsubnode.Attributes["type"].Value == "1")
                                                                                                            {
                                                                                                                // Numbering for deepest-level text codings.
                                                                                                                winword.Selection.Range.Style = "MQ_Numbering";
                                                                                                                winword.Selection.TypeText(i + ".   ");
                                                                                                                winword.Selection.TypeParagraph();

                                                                                                                winword.Selection.Range.Style = "MQ_Standard";
                                                                                                                // The text is trimmed and its markers replaced, as
                                                                                                                // at every level above.
                                                                                                                string tempSpacesNew = subsubnode.InnerText.TrimEnd();
                                                                                                                tempSpacesNew = tempSpacesNew.TrimStart();
                                                                                                                tempSpacesNew = tempSpacesNew.Replace("<NewLine>", "\r\n");
                                                                                                                tempSpacesNew = tempSpacesNew.Replace("<NewLineSoft>", Convert.ToChar(0x0B).ToString());
                                                                                                                winword.Selection.TypeText(quote_str + tempSpacesNew + quote_str);

                                                                                                                winword.Selection.TypeParagraph();
                                                                                                                winword.Selection.Range.Style = "MQ_Source";
                                                                                                                string tempcomment = subsubnode.Attributes["comment"].Value.Trim();

                                                                                                                if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                                                // Source line for deepest-level text codings.
                                                                                                                winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                                winword.Selection.TypeParagraph();
                                                                                                                Progressbar.Value += 1;
                                                                                                            }

                                                                                                            // Write Image
                                                                                                            if (subsubnode.Attributes["type"].Value == "0")
                                                                                                            {
                                                                                                                // Get image-path
                                                                                                                string pathImage = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf("\\") + 1))) + subsubnode.InnerText.Substring(2);
                                                                                                                // A missing picture file at the deepest level writes
                                                                                                                // nothing for the coding.
                                                                                                                if (File.Exists(pathImage))
                                                                                                                {
                                                                                                                    winword.Selection.Range.Style = "MQ_Numbering";
                                                                                                                    winword.Selection.TypeText(i + ".   ");
                                                                                                                    winword.Selection.TypeParagraph();

                                                                                                                    winword.Selection.Range.Style = "MQ_Standard";
                                                                                                                    winword.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                                                                                                    // The picture is inserted inline and embedded.
                                                                                                                    winword.Selection.InlineShapes.AddPicture(pathImage, false, true);
                                                                                                                    winword.Selection.TypeParagraph();
                                                                                                                    winword.Selection.Range.Style = "MQ_Source";

                                                                                                                    string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                                                                    if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                                                    winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos1"].Value, subsubnode.Attributes["pos2"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                                    winword.Selection.TypeParagraph();

                                                                                                                    Progressbar.Value += 1;
                                                                                                                }
                                                                                                            }

                                                                                                            // Write SingleCoding
                                                                                                            if (subsubnode.Attributes["type"].Value == "3")
                                                                                                            {
                                                                                                                // A MEDIA placeholder at the deepest level.
                                                                                                                winword.Selection.Range.Style = "MQ_Numbering";
                                                                                                                winword.Selection.TypeText(i + ".   ");
                                                                                                                winword.Selection.TypeParagraph();

                                                                                                                winword.Selection.Range.Style = "MQ_Standard";
                                                                                                                string tempString = "<MEDIA>";
                                                                                                                winword.Selection.TypeText(quote_str + tempString + quote_str);

                                                                                                                winword.Selection.TypeParagraph();
                                                                                                                winword.Selection.Range.Style = "MQ_Source";
                                                                                                                string tempcomment = subsubnode.Attributes["comment"].Value.Trim();
                                                                                                                if (tempcomment.Length != 0) { winword.Selection.TypeText(tempcomment); winword.Selection.TypeParagraph(); }

                                                                                                                // The type 3 source line with pos11 and pos21.
                                                                                                                winword.Selection.TypeText(optionalParameter(xmlDoc, tempTimeStampPlain, subsubnode.Attributes["doc_id"].Value, subsubnode.Attributes["pos11"].Value, subsubnode.Attributes["pos21"].Value, subsubnode.Attributes["author"].Value, subsubnode.Attributes["weight"].Value, documentBool, source, timestamp, weight, author, variables, list));
                                                                                                                winword.Selection.TypeParagraph();

                                                                                                                Progressbar.Value += 1;
                                                                                                            }

                                                                                                            // The last increment site for the list counter.
                                                                                                            i++;
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }

                                                                                            i = 1;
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
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    

                    // SAVE //////////////////////////
                    object fileName1 = pfadXML + @"doc" + emptydotCounter + @".doc";
                    // The page file is named doc followed by the counter and .doc under pfadXML,
                    // so the first page goes to doc1.doc. Unlike the template save, which passed
                    // Missing for the format, this save asks explicitly for Word's binary .doc
                    // format. An existing file of the same name is overwritten without a prompt,
                    // since alerts are off.
                    object fileFormat1 = WdSaveFormat.wdFormatDocument;
                    // Logs the full target path before saving, so a failing save can be traced to
                    // its file.
                    oStreamFile.WriteLine("saving CodePage: " + fileName1);
                    // Save the document
                    doc2.SaveAs(fileName1, fileFormat1, oMissing, oMissing, oFalse, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing);
                    // The counter advances only after SaveAs returns, so a failed save leaves it
                    // unchanged and the exception goes to the catch below.
                    emptydotCounter++;
                    // Closing each page after saving keeps only one page document open at a time
                    // in the single Word instance.
                    doc2.Close();
                    doc2 = null;
                    // Forces a garbage collection after each page, so that wrapper objects no
                    // longer referenced, such as the one doc2 held, are collected before the next
                    // page document is added.
                    System.GC.Collect();
                    oStreamFile.WriteLine("saving CodePage ok");
                    //////////////////////////////////
                }
                // Reached once every top-level code has its file. An empty CODESYSTEM element
                // produces no files and leaves the counter at 1.
                oStreamFile.WriteLine("finished create pages");
            }
            catch
            {
                // Any exception inside the page loop, whether from the XML, a parse or Word, is
                // logged with this single line. Word is then shut down without saving the page
                // being built, and the exception is rethrown; files already saved stay on disk.
                oStreamFile.WriteLine("create pages error");
                winword.Quit(WdSaveOptions.wdDoNotSaveChanges);
                winword.Dispose();
                throw;
            }
            // success - close application
            winword.Quit(WdSaveOptions.wdDoNotSaveChanges);
            // Dispose releases the NetOffice wrapper for this Word instance along with the COM
            // references it holds.
            winword.Dispose();
            // The finish marker is written only on this path, so a log without it shows that the
            // run ended early.
            oStreamFile.WriteLine("Rep finish");
            oStreamFile.WriteLine("");

            // This is the file counter, not a plain count of pages. It starts at 1 and grows after
            // each saved page, so three saved pages return 4. An exception inside the page loop
            // is logged and passed on to the caller instead.
            return emptydotCounter;
        }
    }
}
