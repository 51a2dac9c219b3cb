/*
 * Turns the CODESYSTEM tree of an XML export into Word files through NetOffice, one .doc file per
 * child of CODESYSTEM. Rep first opens the chosen template, strips its bookmarked placeholder
 * ranges and its pages, checks that its MQ_ styles exist, and saves the result as dot\doc.dot
 * under pfadXML. Every chapter document is then created from that saved copy. For each top-level
 * code Rep writes a level-1 heading and its codings inline, and hands sub-codes to WriteCodeLevel,
 * which recurses and passes each CODINGS block to WriteCodings. All three methods type through the
 * one shared Word Selection, so output lands at the insertion point in the order the XML nodes are
 * visited, and the progress bar advances once per coding written.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Security;
using System.Net.NetworkInformation;
using NetOffice.WordApi.Enums;

namespace SmartPublisher
{
    partial class CReportCreator
    {
        /// <summary>
        /// Returns -2 when the template cannot be opened or lacks a required style, and -3 when the
        /// XML has no CODESYSTEM. Otherwise it returns ChapterCount, which is one more than the
        /// number of files written: three top-level codes give doc1.doc to doc3.doc and a return of
        /// 4. Save failures and errors while writing chapters are rethrown after Word is quit.
        /// Every coding needs weight, date, type, comment, doc_id and author attributes, plus
        /// pos1/pos2 (pos11/pos21 for audio). If one is missing, the attribute indexer returns null
        /// and .Value throws.
        /// </summary>
        public int Rep(ProgressBar Progressbar, XmlDocument xmlDoc, string Paragraph, string xml, bool documentBool, bool quote, bool source, bool timestamp, bool author, bool weight, bool variables, int ScoreMin, int ScoreMax, string MessageBoxStringPleaseWait, List<String> list, string Reportname, string pfadXML, string pathTemplate, StreamWriter oStreamFile)
        {

            oStreamFile.WriteLine("");
            oStreamFile.WriteLine("Rep start");

            // Stays empty unless quote is set; then each text or media body is wrapped in double
            // quotation marks.
            string Quote = "";
            //--- Parameters for Copy To
            object Missing = System.Reflection.Missing.Value;
            // wdGoToBookmark makes every GoTo below jump to the bookmark named in its fourth
            // argument.
            object What = WdGoToItem.wdGoToBookmark;
            // Every chapter is created from this cleaned copy, so it must be saved before the
            // chapter loop. Paths are joined by plain concatenation, so pfadXML must end with a
            // path separator.
            string defaultTemplate = pfadXML + "dot\\doc.dot";
            object addToRecentFiles = false;

            //--- Create Application
            oStreamFile.WriteLine("Create Word Application");
            NetOffice.WordApi.Application MyApp = new NetOffice.WordApi.Application();
            // Suppressing alerts and language checking keeps Word from raising dialogs that would
            // block the automated run.
            MyApp.DisplayAlerts = NetOffice.WordApi.Enums.WdAlertLevel.wdAlertsNone;
            MyApp.CheckLanguage = false;

            oStreamFile.WriteLine("Create Word Application ok");
            //---   Create path for doc.dot
            if (System.IO.Directory.Exists(pfadXML))
            {
                oStreamFile.WriteLine("pfadXML exists");
            }
            else
            {
                oStreamFile.WriteLine("pfadXML create");
                // Created when absent because the chapter files are saved directly into pfadXML.
                System.IO.Directory.CreateDirectory(pfadXML);
            }

            if (System.IO.Directory.Exists(pfadXML + "dot"))
            {
                oStreamFile.WriteLine("pfadXML+dot exists");
            }
            else
            {
                oStreamFile.WriteLine("pfadXML+dot create");
                // The dot subfolder receives the cleaned template doc.dot.
                System.IO.Directory.CreateDirectory(pfadXML + "dot");
            }
            // Count numbers the codings inside one CODINGS block; ChapterCount names the output
            // files and becomes the return value.
            int Count = 1;
            int ChapterCount = 1;

            oStreamFile.WriteLine("get Codesytsem-tag");
            // Read before the template work, but a null result is only acted on after doc.dot has
            // been saved.
            XmlNode CODESYSTEM = xmlDoc.SelectSingleNode("/MAXQDA/CODESYSTEM");

            //---creating doc.dot
            oStreamFile.WriteLine("Create Word document");
            NetOffice.WordApi.Document Document = null;

            // Code-access check: the template is opened only if the current app domain's granted
            // permission set includes write access to pathTemplate. Otherwise the user is told,
            // Word is quit and -2 is returned.
            PermissionSet writePermissions = new PermissionSet(PermissionState.None);
            FileIOPermission writePermission = new FileIOPermission(FileIOPermissionAccess.Write, pathTemplate);
            writePermissions.AddPermission(writePermission);

            if (writePermissions.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet))
            {
                try
                {
                    Document = MyApp.Documents.Add(pathTemplate);
                }
                catch
                {
                    string message = "Can't open Word template. Please choose another one. \n\n" + pathTemplate;
                    System.Windows.Forms.MessageBox.Show(message);
                    oStreamFile.WriteLine("no Permission for Template Path_");

                    // Quits Word without saving and disposes the wrapper for the instance started
                    // above before returning -2.
                    MyApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                    MyApp.Dispose();
                    return -2;
                }
            }
            else
            {
                string message = "Can't open Word template. Please choose another one. \n\n" + pathTemplate;
                System.Windows.Forms.MessageBox.Show(message);
                oStreamFile.WriteLine("no Permission for Template Path");

                MyApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                MyApp.Dispose();
                return -2;
            }

            // Reached only after Documents.Add returned; a null document is treated like an
            // unopenable template.
            if (Document == null)
            {
                return -2;
            }


            //--- delete ranges
            try
            {
                // Each placeholder bookmark is cleared in its own try, so a template lacking any
                // of them still proceeds. GoTo on an absent bookmark throws, and the empty catch
                // skips it.
                MyApp.Selection.Range.GoTo(What, Missing, Missing, "Date").Delete();
            }
            catch
            {
            }
            try
            {
                MyApp.Selection.Range.GoTo(What, Missing, Missing, "Title").Delete();
            }
            catch
            {
            }
            try
            {
                MyApp.Selection.Range.GoTo(What, Missing, Missing, "Subtitle").Delete();
            }
            catch
            {
            }
            try
            {
                MyApp.Selection.Range.GoTo(What, Missing, Missing, "Image1").Delete();
            }
            catch
            {
            }
            try
            {
                MyApp.Selection.Range.GoTo(What, Missing, Missing, "Image2").Delete();
            }
            catch
            {
            }
            try
            {
                MyApp.Selection.Range.GoTo(What, Missing, Missing, "ContentTable").Delete();
            }
            catch
            {
            }
            try
            {
                MyApp.Selection.Range.GoTo(What, Missing, Missing, "DocumentList").Delete();
            }
            catch
            {
            }
            try
            {
                MyApp.Selection.Range.GoTo(What, Missing, Missing, "Documents").Delete();
            }
            catch
            {
            }
            try
            {
                MyApp.Selection.Range.GoTo(What, Missing, Missing, "Table").Delete();
            }
            catch
            {
            }
            try
            {
                MyApp.Selection.Range.GoTo(What, Missing, Missing, "Codings").Delete();
            }
            catch
            {
            }
            oStreamFile.WriteLine("deleting template ranges ok");

            //delete pages
            int TotalPages = Document.ComputeStatistics(WdStatistic.wdStatisticPages, Missing);
            // The page count is taken once before the loop. Each pass removes the page at the
            // selection through Word's predefined \Page bookmark, so a three-page template gets
            // three deletions.
            for (int i = 0; i < TotalPages; i++)
            {
                MyApp.Selection.Range.GoTo(What, Missing, Missing, "\\Page").Delete();
            }

            object pathLocation = defaultTemplate;
            oStreamFile.WriteLine("saving new template path");
            try
            {
                // addToRecentFiles false keeps doc.dot out of Word's recent-file list. A failed
                // save quits Word and rethrows, since no chapter can be created without this file.
                Document.SaveAs(pathLocation, Missing, Missing, Missing, addToRecentFiles, Missing, Missing, Missing, Missing, Missing, Missing, Missing, Missing, Missing, Missing, Missing);
            }
            catch
            {
                MyApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                MyApp.Dispose();
                throw;
            }
            oStreamFile.WriteLine("saving new template path ok");

            //====     Set Fonts 
            if (quote)
            {
                Quote = "\"";
            }

            try
            {

                oStreamFile.WriteLine("get all fonts");
                // Assigning a style name the document does not define throws, so this sequence
                // verifies that all twelve MQ_ styles exist before any chapter is written. The
                // first missing one closes the document, quits Word and returns -2.
                MyApp.Selection.Range.Style = "MQ_Header1";
                MyApp.Selection.Range.Style = "MQ_Header2";
                MyApp.Selection.Range.Style = "MQ_Header3";
                MyApp.Selection.Range.Style = "MQ_Header4";
                MyApp.Selection.Range.Style = "MQ_Header5";
                MyApp.Selection.Range.Style = "MQ_Header6";
                MyApp.Selection.Range.Style = "MQ_Header7";
                MyApp.Selection.Range.Style = "MQ_Header8";
                MyApp.Selection.Range.Style = "MQ_Header9";
                MyApp.Selection.Range.Style = "MQ_Numbering";
                MyApp.Selection.Range.Style = "MQ_Standard";
                MyApp.Selection.Range.Style = "MQ_Source";
            }
            catch
            {
                oStreamFile.WriteLine("get all fonts error");
                Document.Close();
                MyApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                MyApp.Dispose();
                return -2;
            }
            oStreamFile.WriteLine("get all fonts ok");

            // Any exception while writing chapters is logged, Word is quit, and the exception is
            // passed on to the caller.
            try
            {
                // The template document is closed here because each chapter is opened as a new
                // document from doc.dot.
                Document.Close();
                Document = null;


                // Checked only after the template has been saved, so doc.dot is still written when
                // the export has no code system.
                if (CODESYSTEM == null)
                {
                    // No CODESYSTEM -> close the wordApp
                    MyApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                    MyApp.Dispose();
                    return -3;
                }
                // there is a CODESYSTEM -> create the pages

                oStreamFile.WriteLine("get CODESYSTEM -tag");
                // Each child node of CODESYSTEM becomes its own chapter document, numbered in
                // document order.
                CODESYSTEM = xmlDoc.SelectSingleNode("/MAXQDA/CODESYSTEM");
                foreach (XmlNode CODE in CODESYSTEM.ChildNodes)
                {
                    // Lets the form process pending messages so the progress bar repaints during
                    // the long loop.
                    Application.DoEvents();

                    Document = MyApp.Documents.Add(defaultTemplate);

                    // Convert.ToInt32 throws on a non-numeric id or one above Int32.MaxValue.
                    // Codes whose id exceeds this threshold get an icon in the heading paragraph
                    // before the name, only when the file exists, followed by a space.
                    if (Convert.ToInt32(CODE.Attributes["id"].Value) > 900000000)
                    {
                        MyApp.Selection.Range.Style = "MQ_Header1";
                        // The length arithmetic reduces to LastIndexOf('\') + 1, so the prefix is
                        // the XML file's folder with its trailing backslash. For C:\data\proj.xml
                        // it gives C:\data\. With no backslash at all the prefix is empty.
                        string str = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf(@"\") + 1))) + "Img" + "\\" + "emocodes" + "\\" + CODE.Attributes["id"].Value + ".png";
                        if (File.Exists(str))
                        {
                            MyApp.Selection.InlineShapes.AddPicture(str, false, true);
                        }
                        MyApp.Selection.TypeText(" ");
                    }

                    MyApp.Selection.Range.Style = "MQ_Header1";

                    // The name goes into the same level-1 heading paragraph, after the icon if one
                    // was inserted.
                    MyApp.Selection.TypeText(CODE.Attributes["name"].Value);
                    MyApp.Selection.TypeParagraph();

                    foreach (XmlNode child in CODE.ChildNodes)
                    {
                        //====     CODINGS - Tag in der Kategorie
                        if (child.Name == "CODINGS")
                        {
                            // Each coding becomes a numbered entry: a number line, the body, an
                            // optional memo, then the source line.
                            foreach (XmlNode CODING in child.ChildNodes)
                            {
                                int CodingScore;
                                // An empty weight counts as 0; a non-numeric one makes int.Parse
                                // throw. The filter below is inclusive: with ScoreMin 0 and
                                // ScoreMax 100, a blank weight is kept and 101 is dropped.
                                if (CODING.Attributes["weight"].Value == "")
                                {
                                    CodingScore = 0;
                                }
                                else
                                {
                                    CodingScore = int.Parse(CODING.Attributes["weight"].Value);
                                }
                                //Codings score
                                if ((ScoreMin <= CodingScore) && (CodingScore <= ScoreMax))
                                {
                                    //timpestamp
                                    string timestampString = CODING.Attributes["date"].Value;
                                    if (timestampString != "")
                                    {
                                        // Dates are stored as a 14-digit yyyyMMddHHmmss string,
                                        // and ParseExact throws on any other shape. An empty date
                                        // is passed on as empty. The parsed value is shown in the
                                        // current culture's short date and time form.
                                        DateTime timestampDate = DateTime.ParseExact(timestampString, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                                        timestampString = timestampDate.ToShortDateString() + "  " + timestampDate.ToShortTimeString();
                                    }
                                    string typ = CODING.Attributes["type"].Value;

                                    //text-paragraph
                                    if (typ == "1")
                                    {
                                        // Types are compared as strings: "1" text, "0" picture,
                                        // "3" audio; any other type writes nothing.
                                        MyApp.Selection.Range.Style = "MQ_Numbering";
                                        MyApp.Selection.TypeText(Count + ".   ");
                                        MyApp.Selection.TypeParagraph();

                                        MyApp.Selection.Range.Style = "MQ_Standard";
                                        string txt = CODING.InnerText.TrimEnd();
                                        txt = txt.TrimStart();
                                        // <NewLine> markers become paragraph breaks. <NewLineSoft>
                                        // becomes character 11, which Word treats as a manual line
                                        // break inside the same paragraph.
                                        txt = txt.Replace("<NewLine>", "\r\n");
                                        txt = txt.Replace("<NewLineSoft>", char.ToString((char)11));
                                        MyApp.Selection.TypeText(Quote + txt + Quote);
                                        MyApp.Selection.TypeParagraph();

                                        MyApp.Selection.Range.Style = "MQ_Source";
                                        // The memo is trimmed and written as its own MQ_Source
                                        // paragraph only when non-empty.
                                        string memoString = CODING.Attributes["comment"].Value.Trim();
                                        if (memoString.Length != 0)
                                        {
                                            MyApp.Selection.TypeText(memoString);
                                            MyApp.Selection.TypeParagraph();
                                        }
                                        // The option flags and list are passed through unchanged,
                                        // and the string optionalParameter returns is typed as the
                                        // source line.
                                        MyApp.Selection.TypeText(optionalParameter(xmlDoc, timestampString, CODING.Attributes["doc_id"].Value, CODING.Attributes["pos1"].Value, CODING.Attributes["pos2"].Value, CODING.Attributes["author"].Value, CODING.Attributes["weight"].Value, documentBool,
                                            source, timestamp, weight, author, variables, list));
                                        MyApp.Selection.TypeParagraph();
                                        //Progress
                                        Progressbar.Value = Progressbar.Value + 1;
                                    }

                                    //picture
                                    if (typ == "0")
                                    {
                                        // The first two characters of the stored picture reference
                                        // are dropped and the rest is appended to the XML file's
                                        // folder. When that file is absent, the coding produces no
                                        // entry.
                                        string path = xml.Substring(0, xml.Length - (xml.Length - (xml.LastIndexOf(@"\") + 1))) + CODING.InnerText.Substring(2);

                                        if (File.Exists(path))
                                        {
                                            MyApp.Selection.Range.Style = "MQ_Numbering";
                                            MyApp.Selection.TypeText(Count + ".   ");
                                            MyApp.Selection.TypeParagraph();
                                            MyApp.Selection.Range.Style = "MQ_Standard";
                                            // Left alignment is set on the body paragraph before
                                            // the picture is inserted inline at the selection.
                                            MyApp.Selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                                            MyApp.Selection.InlineShapes.AddPicture(path, false, true);
                                            MyApp.Selection.TypeParagraph();
                                            MyApp.Selection.Range.Style = "MQ_Source";
                                            string memoString = CODING.Attributes["comment"].Value.Trim();
                                            if (memoString.Length != 0)
                                            {
                                                MyApp.Selection.TypeText(memoString);
                                                MyApp.Selection.TypeParagraph();
                                            }
                                            MyApp.Selection.TypeText(optionalParameter(xmlDoc, timestampString, CODING.Attributes["doc_id"].Value, CODING.Attributes["pos1"].Value, CODING.Attributes["pos2"].Value, CODING.Attributes["author"].Value, CODING.Attributes["weight"].Value, documentBool,
                                            source, timestamp, weight, author, variables, list));
                                            MyApp.Selection.TypeParagraph();
                                            //Progress
                                            Progressbar.Value = Progressbar.Value + 1;
                                        }
                                    }

                                    //audio
                                    if (typ == "3")
                                    {
                                        MyApp.Selection.Range.Style = "MQ_Numbering";
                                        MyApp.Selection.TypeText(Count + ".   ");
                                        MyApp.Selection.TypeParagraph();
                                        MyApp.Selection.Range.Style = "MQ_Standard";

                                        // Audio codings get a fixed <MEDIA> placeholder as body,
                                        // and their positions come from pos11 and pos21 instead of
                                        // pos1 and pos2.
                                        string txt = "<MEDIA>";
                                        txt = txt.TrimStart();
                                        MyApp.Selection.TypeText(Quote + txt + Quote);
                                        MyApp.Selection.TypeParagraph();


                                        MyApp.Selection.Range.Style = "MQ_Source";
                                        string memoString = CODING.Attributes["comment"].Value.Trim();
                                        if (memoString.Length != 0)
                                        {
                                            MyApp.Selection.TypeText(memoString);
                                            MyApp.Selection.TypeParagraph();
                                        }
                                        MyApp.Selection.TypeText(optionalParameter(xmlDoc, timestampString, CODING.Attributes["doc_id"].Value, CODING.Attributes["pos11"].Value, CODING.Attributes["pos21"].Value, CODING.Attributes["author"].Value, CODING.Attributes["weight"].Value, documentBool,
                                            source, timestamp, weight, author, variables, list));

                                        MyApp.Selection.TypeParagraph();
                                        //Progress
                                        Progressbar.Value = Progressbar.Value + 1;
                                    }

                                    // Incremented for every coding inside the score range, whether
                                    // or not an entry was written. Numbers therefore follow each
                                    // coding's position among the in-range codings of its block.
                                    Count++;
                                }
                            }
                            System.GC.Collect();
                            // Numbering restarts at 1 for every CODINGS block, matching
                            // WriteCodings, which keeps its own local counter.
                            Count = 1;
                        }

                        //====     sub codes, down to header level 9
                        if (child.Name == "CODE")
                        {
                            // Sub-codes start at heading level 2; WriteCodeLevel handles their
                            // codings and any deeper levels.
                            WriteCodeLevel(MyApp, child, 2, xmlDoc, xml, Quote, Progressbar, documentBool, source, timestamp, author, weight, variables, ScoreMin, ScoreMax, list);
                        }
                    }
                    // Forces a garbage collection after each chapter's content is typed and before
                    // it is saved.
                    System.GC.Collect();

                    //Saveas to Document Page
                    object filename = pfadXML + "doc" + ChapterCount + ".doc";
                    // Chapters are saved in the binary .doc format as doc1.doc, doc2.doc and so
                    // on, directly in pfadXML.
                    object Format = WdSaveFormat.wdFormatDocument;
                    oStreamFile.WriteLine("saving CodePage: " + filename);
                    Document.SaveAs(filename, Format, Missing, Missing,
                        addToRecentFiles, Missing, Missing, Missing, Missing, Missing,
                        Missing, Missing, Missing, Missing, Missing, Missing);

                    ChapterCount++;

                    // Each chapter is closed right after saving, so only one chapter document is
                    // open at a time.
                    Document.Close();
                    Document = null;
                    System.GC.Collect();
                    oStreamFile.WriteLine("saving CodePage ok");
                }

                oStreamFile.WriteLine("finished create pages");
            }
            catch
            {
                oStreamFile.WriteLine("create pages error");
                MyApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
                MyApp.Dispose();
                throw;
            }

            // On the normal path Word is quit without saving anything further, since every chapter
            // was saved inside the loop.
            MyApp.Quit(WdSaveOptions.wdDoNotSaveChanges);
            MyApp.Dispose();
            oStreamFile.WriteLine("Rep finish");
            oStreamFile.WriteLine("");
            return ChapterCount;
        }

        /// <summary>
        /// Writes one sub-code at the given heading level, using MQ_Header2 to MQ_Header9, and
        /// recurses into its children. Code children of a level-9 code are not visited, so anything
        /// nested deeper, codings included, is left out of the report. Output goes to the shared
        /// selection, so the heading, its codings and its sub-codes appear in XML order.
        /// </summary>
        private void WriteCodeLevel(NetOffice.WordApi.Application MyApp, XmlNode CODE, int level, XmlDocument xmlDoc, string xml, string Quote, ProgressBar Progressbar, bool documentBool, bool source, bool timestamp, bool author, bool weight, bool variables, int ScoreMin, int ScoreMax, List<String> list)
        {
            NetOffice.WordApi.Selection selection = MyApp.Selection;
            string headerStyle = "MQ_Header" + level;

            if (Convert.ToInt32(CODE.Attributes["id"].Value) > 900000000)
            {
                selection.Range.Style = headerStyle;
                // Uses the same icon rule as top-level codes: Img\emocodes\<id>.png in the XML
                // file's folder, inserted only if present, then a space before the name.
                string str = xml.Substring(0, xml.LastIndexOf(@"\") + 1) + "Img" + "\\" + "emocodes" + "\\" + CODE.Attributes["id"].Value + ".png";
                if (File.Exists(str))
                {
                    selection.InlineShapes.AddPicture(str, false, true);
                }
                selection.TypeText(" ");
            }

            selection.Range.Style = headerStyle;
            selection.TypeText(CODE.Attributes["name"].Value);
            selection.TypeParagraph();

            foreach (XmlNode child in CODE.ChildNodes)
            {
                // Processing messages for every child keeps the form responsive while deep trees
                // are written.
                Application.DoEvents();
                if (child.Name == "CODINGS")
                {
                    WriteCodings(MyApp, child, xmlDoc, xml, Quote, Progressbar, documentBool, source, timestamp, author, weight, variables, ScoreMin, ScoreMax, list);
                    // Collections run only at level 2, after each of its CODINGS blocks and once
                    // its whole subtree is done, never on deeper levels.
                    if (level == 2)
                    {
                        System.GC.Collect();
                    }
                }
                if (child.Name == "CODE" && level < 9)
                {
                    WriteCodeLevel(MyApp, child, level + 1, xmlDoc, xml, Quote, Progressbar, documentBool, source, timestamp, author, weight, variables, ScoreMin, ScoreMax, list);
                }
            }

            if (level == 2)
            {
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Writes each coding of one CODINGS block whose weight lies within ScoreMin to ScoreMax
        /// inclusive. It uses the same entry layout as the inline loop in Rep: number, body,
        /// optional memo, source line. Count is local, so numbering starts at 1 for each block.
        /// </summary>
        private void WriteCodings(NetOffice.WordApi.Application MyApp, XmlNode CODINGS, XmlDocument xmlDoc, string xml, string Quote, ProgressBar Progressbar, bool documentBool, bool source, bool timestamp, bool author, bool weight, bool variables, int ScoreMin, int ScoreMax, List<String> list)
        {
            NetOffice.WordApi.Selection selection = MyApp.Selection;
            // This is the XML file's folder including its trailing backslash; picture paths are
            // built relative to it.
            string xmlFolder = xml.Substring(0, xml.LastIndexOf(@"\") + 1);
            int Count = 1;

            foreach (XmlNode CODING in CODINGS.ChildNodes)
            {
                // A blank weight is read as 0; a non-numeric weight throws from int.Parse.
                int CodingScore = CODING.Attributes["weight"].Value == "" ? 0 : int.Parse(CODING.Attributes["weight"].Value);
                if ((ScoreMin <= CodingScore) && (CodingScore <= ScoreMax))
                {
                    // Empty dates stay empty. Otherwise the 14-digit yyyyMMddHHmmss value is
                    // parsed and shown in the current culture's short form.
                    string timestampString = CODING.Attributes["date"].Value;
                    if (timestampString != "")
                    {
                        DateTime timestampDate = DateTime.ParseExact(timestampString, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                        timestampString = timestampDate.ToShortDateString() + "  " + timestampDate.ToShortTimeString();
                    }
                    string typ = CODING.Attributes["type"].Value;
                    // Only pictures need a path; for other types it stays null, and the condition
                    // below never tests it because the type check short-circuits first.
                    string picturePath = typ == "0" ? xmlFolder + CODING.InnerText.Substring(2) : null;

                    // text (1), picture (0) if the file exists, audio (3)
                    if (typ == "1" || typ == "3" || (typ == "0" && File.Exists(picturePath)))
                    {
                        // An entry is written for text, for audio, and for pictures whose file
                        // exists. Other types and missing pictures produce nothing.
                        selection.Range.Style = "MQ_Numbering";
                        selection.TypeText(Count + ".   ");
                        selection.TypeParagraph();
                        selection.Range.Style = "MQ_Standard";

                        if (typ == "0")
                        {
                            selection.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                            selection.InlineShapes.AddPicture(picturePath, false, true);
                        }
                        else
                        {
                            // Audio keeps the <MEDIA> placeholder. Text replaces it with the
                            // trimmed body, with <NewLine> turned into a paragraph break and
                            // <NewLineSoft> into Word's manual line break.
                            string txt = "<MEDIA>";
                            if (typ == "1")
                            {
                                txt = CODING.InnerText.Trim();
                                txt = txt.Replace("<NewLine>", "\r\n");
                                txt = txt.Replace("<NewLineSoft>", char.ToString((char)11));
                            }
                            selection.TypeText(Quote + txt + Quote);
                        }
                        selection.TypeParagraph();

                        selection.Range.Style = "MQ_Source";
                        string memoString = CODING.Attributes["comment"].Value.Trim();
                        if (memoString.Length != 0)
                        {
                            selection.TypeText(memoString);
                            selection.TypeParagraph();
                        }
                        // Audio codings carry their positions in pos11 and pos21, the other types
                        // in pos1 and pos2.
                        string posStart = typ == "3" ? "pos11" : "pos1";
                        string posEnd = typ == "3" ? "pos21" : "pos2";
                        selection.TypeText(optionalParameter(xmlDoc, timestampString, CODING.Attributes["doc_id"].Value, CODING.Attributes[posStart].Value, CODING.Attributes[posEnd].Value, CODING.Attributes["author"].Value, CODING.Attributes["weight"].Value, documentBool,
                            source, timestamp, weight, author, variables, list));
                        selection.TypeParagraph();
                        //Progress
                        Progressbar.Value = Progressbar.Value + 1;
                    }

                    // Advanced for every in-range coding, written or not, which keeps numbering in
                    // step with Rep's inline loop.
                    Count++;
                }
            }
        }
    }
}
