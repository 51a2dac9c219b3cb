/*
 * Turns an exported XML file into a Word report. ExecuteSmartPublisher opens a log and writes
 * system details. ReadXml then strips control characters from the XML file in place, loads it, and
 * copies its option and string entries into private fields. CreateDoc picks a template and asks
 * CReportCreator to write numbered .doc files into a doc folder beside the XML. It then fills
 * bookmarks in a new Word document based on the template, adds a document table through
 * DocumentList, inserts the generated files, saves, and deletes the XML's folder. Every method
 * writes to the one log writer, which is open only while ExecuteSmartPublisher runs, so ReadXml
 * and CreateDoc must be called from there and in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;

using LateBindingApi.Core;

using System.Drawing;

using NetOffice.WordApi;
using NetOffice.WordApi.Enums;
using NetOffice;


namespace SmartPublisher
{
    class CSmartPublisher
    {
        /// <summary>
        /// Log writer shared by every method; it is created and closed by ExecuteSmartPublisher,
        /// and AutoFlush is set there so each line reaches disk even if a later step crashes.
        /// </summary>
        private StreamWriter oStreamFile;

        /// <summary>
        /// Path of the XML file. ReadXml rewrites this file in place, and CreateDoc derives both
        /// the doc folder for generated files and the directory it deletes at the end from it.
        /// </summary>
        public string m_sXmlPath;
        /// <summary>
        /// Loaded by ReadXml; CreateDoc counts CODING and CODE elements in it for the progress bar
        /// and hands it to the report creator, and DocumentList reads its DOCUMENTS element.
        /// </summary>
        public XmlDocument xmlDoc;


        /// <summary>
        /// Title texts default to empty; CreateDoc types a single space instead of an empty title
        /// or subtitle.
        /// </summary>
        private string sTitle = "";
        private string sSubTitle ="";
        private string sImage1 = "";
        private string sImage2 = "";

        /// <summary>
        /// Picks which CReportCreator method runs; a value other than 1 to 3 runs none of them, so
        /// nDocs stays at 1 and no files are inserted.
        /// </summary>
        private int nSortMode = 1;                  // 1 = System, 2 = Weight incl., 3 = Weight decl.
        /// <summary>
        /// Weight range passed to the report creator; the lower bound nMinWeight has no initializer
        /// and so starts at 0.
        /// </summary>
        private int nMaxWeight = 100;

        /// <summary>
        /// Display flags default to on; ReadXml turns one off only when its option text is exactly
        /// "0".
        /// </summary>
        private bool bComment = true;
        private bool bPosition = true;
        private bool bAuthor = true;
        private bool bQuotationMarks = true;
        private bool bDocument = true;
        private bool bDate = true;
        private bool bWeight = true;

        /// <summary>
        /// Set only after xmlDoc.Load succeeds, and checked at the end of CreateDoc before the
        /// XML's directory is deleted, so a failed load never removes the input folder.
        /// </summary>
        private bool bFileFromMaxqda;
        private string sHeader = "";
        private string sFooter = "";
        /// <summary>
        /// Used as the template only when this file exists; otherwise CreateDoc falls back to a
        /// fixed file name under sDefaultTempaltePath.
        /// </summary>
        private string sTemplate = "";
        /// <summary>
        /// Destination of the saved report; when empty CreateDoc skips saving and only shows the
        /// document in Word.
        /// </summary>
        private string sOutPutPath = "";

        /// <summary>
        /// Column headings for the document list table that DocumentList builds.
        /// </summary>
        private string sDocumentString = "";
        private string sDocumentNoString = "";
        private string sAuthorString = "";

        /// <summary>
        /// Heading texts typed at the ContentTable and DocumentList bookmarks.
        /// </summary>
        private string sTableOfContentsString = "";
        private string sDocumentListString = "";

        /// <summary>
        /// Folder for the fallback template; CreateDoc appends a backslash and the default template
        /// file name to it.
        /// </summary>
        private string sDefaultTempaltePath = "";

        private List<string> IdVarList = new List<string>();

        private string sProgramName = "";

        private int nMinWeight;
        private bool bCodeAlias;
        /// <summary>
        /// Paragraph label text handed on to the report creator.
        /// </summary>
        private string sParagraphString = "";
        private string sImpressumString = "";
        /// <summary>
        /// Shown as the progress window's label and also passed to the report creator.
        /// </summary>
        private string sMessageBoxString = "";
        /// <summary>
        /// Shown when the creator returns -2 or Word cannot open the template.
        /// </summary>
        private string sMessageBoxWrongTemplateString = "";
        /// <summary>
        /// Shown when the creator returns -3.
        /// </summary>
        private string sMessageBoxWrongXMLString = "";

        /// <summary>
        /// Native call used at the end of CreateDoc to bring a Word window to the front.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Entry point; sLogPath is a folder, and the log file inside it is overwritten on each
        /// run. An empty XML path ends the run after the system info is logged, before anything is
        /// read. ReadXml must run before CreateDoc because CreateDoc works only from the fields and
        /// document that ReadXml fills.
        /// </summary>
        public void ExecuteSmartPublisher(string sXMLPath, string sLogPath)
        {
            oStreamFile = new StreamWriter(sLogPath + @"\SmartPublisherLog.txt");

            m_sXmlPath = sXMLPath;
            oStreamFile.AutoFlush = true;

            oStreamFile.WriteLine("");
            SytemInfo(oStreamFile);
            oStreamFile.WriteLine("");

            oStreamFile.WriteLine("");
            if (sXMLPath == "")
            {
                oStreamFile.WriteLine("found no xml-path");
                oStreamFile.Close();
                return;
            }
            oStreamFile.WriteLine("found xml-path");
            oStreamFile.WriteLine(sXMLPath);

            xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the XML are not fetched
            // while it loads.
            xmlDoc.XmlResolver = null;

            ReadXml();
            CreateDoc();
            // Reached after CreateDoc returns; CreateDoc catches its own exceptions, including the
            // one rethrown from the report creator.
            oStreamFile.Close();
        }




        /// <summary>
        /// Does nothing when the XML file is missing, leaving every field at its default. Otherwise
        /// it cleans the file, loads it, and reads the OPTIONS and then the STRINGS element; a load
        /// failure or a missing element shows a message and returns with whatever fields were
        /// already set.
        /// </summary>
        private void ReadXml()
        {
            oStreamFile.WriteLine("");
            oStreamFile.WriteLine("start reading xml");
            // Zeichen ersetzen
            if (File.Exists(m_sXmlPath))
            {
                // Control characters built from their codes; used below as regex patterns, where a
                // lone control character matches only itself.
                String ff = ((char)12).ToString();      // 0C = FF
                String lf = ((char)10).ToString();      // 0A = LF
                String cr = ((char)13).ToString();      // 0D = CR
                String can = ((char)24).ToString();     // 18 = CAN
                String stx = ((char)02).ToString();     // 02 = STX -> rauswerfen
                String us = ((char)31).ToString();      // 1F = US

                oStreamFile.WriteLine("replace character for loading");
                // Each pass reads the whole file, removes or replaces one control character and
                // writes the result back, so the file on disk is changed permanently; there are
                // eleven full read-write passes in all.
                File.WriteAllText(m_sXmlPath, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(m_sXmlPath), @"\u0003", @""));
                File.WriteAllText(m_sXmlPath, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(m_sXmlPath), @"\u0001", @""));
                File.WriteAllText(m_sXmlPath, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(m_sXmlPath), @"\u001D", @""));

                File.WriteAllText(m_sXmlPath, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(m_sXmlPath), ff, @""));
                File.WriteAllText(m_sXmlPath, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(m_sXmlPath), lf, @""));
                File.WriteAllText(m_sXmlPath, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(m_sXmlPath), cr, @""));
                // VT and DLE mark line breaks; they become CR and LF only after those are stripped.
                File.WriteAllText(m_sXmlPath, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(m_sXmlPath), @"\u000B", "\r"));
                File.WriteAllText(m_sXmlPath, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(m_sXmlPath), @"\u0010", "\n"));
                File.WriteAllText(m_sXmlPath, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(m_sXmlPath), can, @""));
                File.WriteAllText(m_sXmlPath, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(m_sXmlPath), stx, @""));
                File.WriteAllText(m_sXmlPath, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(m_sXmlPath), us, @""));


                try
                {
                    // On a load failure the method returns before bFileFromMaxqda is set, so
                    // CreateDoc will not delete the XML's directory.
                    xmlDoc.Load(m_sXmlPath);
                }
                catch
                {
                    oStreamFile.WriteLine("Can't read xml data");
                    MessageBox.Show("Can't read data. Please contact MAXQDA-Support");
                    return;

                }

                bFileFromMaxqda = true;

                oStreamFile.WriteLine("load xml ok");

                // Every child of this element must carry an id attribute; a child without one, or
                // a text or comment node, makes the attribute lookup below throw, and ReadXml does
                // not catch that.
                XmlNode oXmlNodeOptions = xmlDoc.SelectSingleNode("/MAXQDA/OPTIONS");

                if (oXmlNodeOptions == null)
                {
                    oStreamFile.WriteLine("Error read xml data");
                    MessageBox.Show("Can't read data. Please contact MAXQDA-Support");
                    return;
                }

                oStreamFile.WriteLine("found Options-tag");
                foreach (XmlNode node in oXmlNodeOptions.ChildNodes)
                {
                    string s = node.Attributes["id"].Value;
                    // Ids not listed here are ignored, and a repeated id overwrites the value set
                    // by an earlier one.
                    switch (s)
                    {
                        case "0":
                            sOutPutPath = node.InnerText;
                            break;
                        case "1":
                            sTitle = node.InnerText;
                            break;
                        case "2":
                            sSubTitle = node.InnerText;
                            break;
                        case "3":
                            sImage1 = node.InnerText;
                            break;
                        case "4":
                            sImage2 = node.InnerText;
                            break;
                        case "5":
                            // int.Parse throws on empty or non-numeric text, and the exception
                            // leaves ReadXml uncaught.
                            nSortMode = int.Parse(node.InnerText);
                            break;
                        case "6":
                            nMinWeight = int.Parse(node.InnerText);
                            break;
                        case "7":
                            nMaxWeight = int.Parse(node.InnerText);
                            break;
                        case "8":
                            // Any text other than exactly "0", including an empty string, turns
                            // the flag on; for example "false" gives true.
                            bComment = node.InnerText == "0" ? false : true;
                            break;
                        case "9":
                            bCodeAlias = node.InnerText == "0" ? false : true;
                            break;
                        case "10":
                            bPosition = node.InnerText == "0" ? false : true;
                            break;
                        case "11":
                            bAuthor = node.InnerText == "0" ? false : true;
                            break;
                        case "12":
                            bQuotationMarks = node.InnerText == "0" ? false : true;
                            break;
                        case "13":
                            bDocument = node.InnerText == "0" ? false : true;
                            break;
                        case "14":
                            bDate = node.InnerText == "0" ? false : true;
                            break;
                        case "15":
                            bWeight = node.InnerText == "0" ? false : true;
                            break;
                        case "16":
                            sTemplate = node.InnerText;
                            break;
                        case "17":
                            sHeader = node.InnerText;
                            break;
                        case "18":
                            sFooter = node.InnerText;
                            break;

                        case "20":
                            sDefaultTempaltePath = node.InnerText;
                            break;
                    }
                }

                // Same id rule as for the options; a missing STRINGS element returns with the
                // options already applied.
                oXmlNodeOptions = xmlDoc.SelectSingleNode("/MAXQDA/STRINGS");
                if (oXmlNodeOptions == null)
                {
                    oStreamFile.WriteLine("Error read xml data");
                    MessageBox.Show("Can't read data. Please contact MAXQDA-Support");
                    return;
                }
                oStreamFile.WriteLine("found String-tag");
                foreach (XmlNode node in oXmlNodeOptions.ChildNodes)
                {
                    string s = node.Attributes["id"].Value;
                    // The ids map only to the fields below; other ids are skipped.
                    switch (s)
                    {
                        case "102427":
                            sParagraphString = node.InnerText;
                            break;
                        case "102422":
                            sImpressumString = node.InnerText;
                            break;
                        case "102435":
                            sDocumentNoString = node.InnerText;
                            break;
                        case "102436":
                            sDocumentString = node.InnerText;
                            break;
                        case "102430":
                            sAuthorString = node.InnerText;
                            break;
                        case "102411":
                            sTableOfContentsString = node.InnerText;
                            break;
                        case "102412":
                            sDocumentListString = node.InnerText;
                            break;


                        case "102414":
                            sMessageBoxString = node.InnerText;
                            break;
                        case "102415":
                            sMessageBoxWrongTemplateString = node.InnerText;
                            break;
                        case "102424":
                            sMessageBoxWrongXMLString = node.InnerText;
                            break;
                    }
                }

            }
        }




        /// <summary>
        /// Builds the final report. Steps run in this order: pick template, check access, show
        /// progress, run the creator, open Word on the template, fill the title and list bookmarks,
        /// write the header and footer, insert the generated files, tidy the end, update the
        /// contents table, save, delete the temp folder and show Word. Returns before Word starts
        /// leave no Word instance; any uncaught exception ends in the outer catch with a general
        /// message.
        /// </summary>
        private void CreateDoc()
        {
            oStreamFile.WriteLine("");
            oStreamFile.WriteLine("CreateDoc start");

            try
            {

                // Run before any Word object below is created.
                Factory.Initialize();
                oStreamFile.WriteLine("LateBindingApi.Core.Factory.Initialize ok");


                string sNewTemplateString = "";
                // Example: with no usable sTemplate and sDefaultTempaltePath "D:\Tpl", the
                // template becomes "D:\Tpl\_Smart_Publisher_Template_A4.dot"; if that file is
                // missing too, the run ends here.
                if (File.Exists(sTemplate))
                {
                    sNewTemplateString = sTemplate;
                }
                else
                {
                    sNewTemplateString = sDefaultTempaltePath + (@"\_Smart_Publisher_Template_A4.dot");
                    if (!File.Exists(sNewTemplateString))
                    {
                        MessageBox.Show("No TemplatePath found");
                        oStreamFile.WriteLine("No TemplatePath found");
                        return;
                    }
                }


                // Builds a permission set that needs write access to the template path and checks
                // it against the current AppDomain's permissions; if it is not contained, the run
                // stops with a message naming the path.
                System.Security.PermissionSet ps = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.None);
                System.Security.Permissions.FileIOPermission fp = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, sNewTemplateString);
                ps.AddPermission(fp);
                if (!(ps.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet)))
                {
                    string sMessage = "Can't open Word template. Please choose another one. \n\n" + sNewTemplateString;
                    MessageBox.Show(sMessage);
                    oStreamFile.WriteLine("Can't open Word template. Please choose another one.");
                    return;
                }




                
                
                // Length - (Length - LastIndexOf) is just LastIndexOf, so this is the XML's folder
                // without its trailing backslash plus "\doc\". Example: "C:\x\data.xml" gives
                // "C:\x\doc\". A path with no backslash makes Substring throw, which the outer
                // catch handles.
                string sTempDocFilePath = m_sXmlPath.Substring(0, m_sXmlPath.Length - (m_sXmlPath.Length - m_sXmlPath.LastIndexOf(@"\"))) + @"\doc\";

                Form PB = new Form();
                Label PBLabel = new Label();

                Label PBStatus = new Label();

                ProgressBar PBBar = new ProgressBar();

                PB.Text = sProgramName;
                // The maximum is the count of CODING plus CODE elements anywhere in the XML; the
                // creator and the insert loop below move the bar toward it.
                PBBar.Maximum = xmlDoc.GetElementsByTagName("CODING").Count + xmlDoc.GetElementsByTagName("CODE").Count; ;
                PBBar.Minimum = 0;
                PBBar.Value = 0;
                PBLabel.Text = sMessageBoxString;

                PB.BackColor = Color.FromArgb(239, 239, 239);
                System.Drawing.Font font = new System.Drawing.Font("Segoe UI", 20);

                PBLabel.TextAlign = ContentAlignment.MiddleCenter;
                PBStatus.TextAlign = ContentAlignment.MiddleCenter;
                PBLabel.SetBounds(10, 10, 280, 50);
                PBBar.SetBounds(10, 65, 280, 20);
                PBStatus.SetBounds(10, 80, 280, 60);
                PB.ClientSize = new Size(300, 95);
                PB.Controls.AddRange(new Control[2] { PBLabel, PBBar });
                PB.StartPosition = FormStartPosition.CenterScreen;


                PB.MinimizeBox = false;
                PB.MaximizeBox = false;
                PB.FormBorderStyle = FormBorderStyle.FixedSingle;
                PB.ControlBox = false;
                // The form is shown modeless and painted at once with Update, because no message
                // loop runs while the long work below blocks this thread; DoEvents after the
                // creator lets pending paints through.
                PB.Show();
                PB.Update();
                PB.ShowInTaskbar = false;
                oStreamFile.WriteLine("create progressbar ok");



                // Stays 1 unless a creator method runs; after it runs it holds the creator's
                // result, and the insert loop below reads doc1.doc up to doc(nDocs-1).doc.
                int nDocs = 1;
                CReportCreator Creator = new CReportCreator();
                // A failure inside the creator is logged and passed on, so the outer catch ends
                // the run with its message and no report.
                try
                {
                    // All three methods take the same arguments and differ only in ordering; the
                    // literal false is passed in the same place for each.
                    switch (nSortMode)          // 1 = System, 2 = Weight incl., 3 = Weight decl.
                    {
                        case 1:
                            oStreamFile.WriteLine("Report DocSystem");
                            nDocs = Creator.Rep(PBBar, xmlDoc, sParagraphString, m_sXmlPath, bDocument, bQuotationMarks, bPosition, bDate, bAuthor, bWeight, false, nMinWeight, nMaxWeight, sMessageBoxString, IdVarList, sProgramName, sTempDocFilePath, sNewTemplateString, oStreamFile);
                            break;
                        case 2:
                            oStreamFile.WriteLine("Report weight inc");
                            nDocs = Creator.Rep_weight_inc(PBBar, xmlDoc, sParagraphString, m_sXmlPath, bDocument, bQuotationMarks, bPosition, bDate, bAuthor, bWeight, false, nMinWeight, nMaxWeight, sMessageBoxString, IdVarList, sProgramName, sTempDocFilePath, sNewTemplateString, oStreamFile);
                            break;
                        case 3:
                            oStreamFile.WriteLine("Report weight dec");
                            nDocs = Creator.Rep_weight_dec(PBBar, xmlDoc, sParagraphString, m_sXmlPath, bDocument, bQuotationMarks, bPosition, bDate, bAuthor, bWeight, false, nMinWeight, nMaxWeight, sMessageBoxString, IdVarList, sProgramName, sTempDocFilePath, sNewTemplateString, oStreamFile);
                            break;
                    }
                }
                catch
                {
                    oStreamFile.WriteLine("Crash in Creator.Rep()");
                    throw;
                }

                PBBar.Update();
                PB.Update();
                System.Windows.Forms.Application.DoEvents();




                // -2 and -3 are the creator's error codes for a bad template and a bad XML. Any
                // other value carries on with the Word part.
                if (nDocs == -2)
                {
                    oStreamFile.WriteLine("Report return wrong template");
                    MessageBox.Show(sMessageBoxWrongTemplateString);
                    return;
                }
                if (nDocs == -3)
                {
                    oStreamFile.WriteLine("Report return wrong XML");
                    MessageBox.Show(sMessageBoxWrongXMLString);
                    return;
                }




                oStreamFile.WriteLine("Start create Word application");
                // Starts a new Word instance through NetOffice; everything after this works
                // through its Selection.
                NetOffice.WordApi.Application newWordApplication = new NetOffice.WordApi.Application();
                oStreamFile.WriteLine("Start create Word applicatio ok");

                // With alerts off, Word shows no dialog that would block the automation;
                // CheckLanguage is switched off as well.
                newWordApplication.DisplayAlerts = WdAlertLevel.wdAlertsNone;
                newWordApplication.CheckLanguage = false;

                oStreamFile.WriteLine("Set Word application flags");


                Document newDocument;
                oStreamFile.WriteLine("Create Word document ok");

                try
                {
                    // Creates a new document based on the template. If that fails, Word is quit
                    // without saving and the wrapper released, so no hidden instance is left
                    // running.
                    newDocument = newWordApplication.Documents.Add(sNewTemplateString);
                    oStreamFile.WriteLine("Word document set template ok");
                }
                catch
                {
                    oStreamFile.WriteLine("Word document set template error");
                    MessageBox.Show(sMessageBoxWrongTemplateString);
                    newWordApplication.Quit(WdSaveOptions.wdDoNotSaveChanges);
                    newWordApplication.Dispose();
                    return;
                }




                // Missing.Value fills the optional COM parameters that are not supplied.
                object oMissing = System.Reflection.Missing.Value;
                // wdGoToBookmark passed as the GoTo "what" argument, together with a name, jumps to
                // the bookmark of that name in the template. Each bookmark jump is in its own try, so
                // a template without that bookmark skips only that part.
                object oDocPart = WdGoToItem.wdGoToBookmark;
                // Short date in the current culture's format, typed at the Date bookmark.
                string sDate = DateTime.Now.ToShortDateString();
                
                oStreamFile.WriteLine("Create title page");
                #region Write title page
                try
                {
                    newWordApplication.Selection.GoTo(oDocPart, oMissing, oMissing, "Date");
                    newWordApplication.Selection.TypeText(sDate);
                }
                catch
                {
                    oStreamFile.WriteLine("error title page Date");
                }
                try
                {
                    newWordApplication.Selection.GoTo(oDocPart, oMissing, oMissing, "Title");
                    // An empty title is typed as a single space rather than as no text.
                    if (sTitle == "")
                        newWordApplication.Selection.TypeText(" ");
                    else
                        newWordApplication.Selection.TypeText(sTitle);
                }
                catch
                {
                    oStreamFile.WriteLine("error title page title");
                }
                try
                {
                    newWordApplication.Selection.GoTo(oDocPart, oMissing, oMissing, "Subtitle");
                    if (sSubTitle == "")
                        newWordApplication.Selection.TypeText(" ");
                    else
                        newWordApplication.Selection.TypeText(sSubTitle);
                }
                catch
                {
                    oStreamFile.WriteLine("error title page subtitle");
                }
                try
                {
                    newWordApplication.Selection.GoTo(oDocPart, oMissing, oMissing, "Image1");
                    // The picture is inserted only if the path is non-empty and the file exists;
                    // AddPicture with LinkToFile false and SaveWithDocument true embeds it.
                    // Otherwise a space is typed.
                    if (sImage1 != "" )
                    {
                        if (File.Exists(sImage1))
                            newWordApplication.Selection.InlineShapes.AddPicture(sImage1, false, true);
                        else
                            newWordApplication.Selection.TypeText(" ");
                    }
                    else
                        newWordApplication.Selection.TypeText(" ");
                }
                catch
                {
                    oStreamFile.WriteLine("error title page Image");
                }
                try
                {
                    newWordApplication.Selection.GoTo(oDocPart, oMissing, oMissing, "Image2");
                    if (sImage2 != "" )
                    {
                        if (File.Exists(sImage2))
                            newWordApplication.Selection.InlineShapes.AddPicture(sImage2, false, true);
                        else
                            newWordApplication.Selection.TypeText(" ");
                    }
                    else
                        newWordApplication.Selection.TypeText(" ");
                }
                catch
                {
                    oStreamFile.WriteLine("error title page Image2");
                }
                #endregion Write title page

                oStreamFile.WriteLine("Create table of contents");
                try
                {
                    newWordApplication.Selection.GoTo(oDocPart, oMissing, oMissing, "ContentTable");
                    newWordApplication.Selection.TypeText(sTableOfContentsString);
                }
                catch
                {
                    oStreamFile.WriteLine("error table of contents");
                }

                oStreamFile.WriteLine("Create table of contents");
                try
                {
                    newWordApplication.Selection.GoTo(oDocPart, oMissing, oMissing, "DocumentList");
                    newWordApplication.Selection.TypeText(sDocumentListString);
                    // DocumentList moves the Selection to its own Documents bookmark; any
                    // exception inside it, such as a missing bookmark, style or attribute, lands
                    // in this catch and leaves the table as far as it got.
                    DocumentList(newWordApplication, newDocument);
                }
                catch
                {
                    oStreamFile.WriteLine("error List of Documents");
                }

                // Not wrapped in its own try, so a failure here goes to the outer catch; the break
                // goes wherever the previous steps left the Selection.
                newWordApplication.Selection.InsertBreak(WdBreakType.wdPageBreak);

                oStreamFile.WriteLine("Create Header");

                // The header gets a tab and sHeader, the footer a new paragraph and sFooter. The
                // view must return to the main document, or the later inserts would go into the
                // footer.
                newWordApplication.ActiveWindow.ActivePane.View.SeekView = WdSeekView.wdSeekCurrentPageHeader;
                newWordApplication.ActiveWindow.Selection.TypeText("\t" + sHeader);
                newWordApplication.ActiveWindow.ActivePane.View.SeekView = WdSeekView.wdSeekCurrentPageFooter;
                newWordApplication.Selection.TypeParagraph();
                newWordApplication.ActiveWindow.Selection.TypeText(sFooter);
                newWordApplication.ActiveWindow.ActivePane.View.SeekView = WdSeekView.wdSeekMainDocument;



                #region Insert all the pages into the document

                try
                {
                    // Example: nDocs 4 inserts doc1.doc, doc2.doc and doc3.doc, with a next-page
                    // section break after the first two only, so no empty section follows the last
                    // file.
                    if (nDocs > 0)
                    {
                        oStreamFile.WriteLine("Start import individual pages");

                        Selection objSelection = newWordApplication.Selection;
                        string sFilePath;

                        for (int i = 1; i < nDocs; i++)
                        {
                            sFilePath = sTempDocFilePath + "doc" + i + ".doc";

                            // Arguments are the file name, the range, ConfirmConversions false,
                            // and the link and attachment flags left to Word's defaults.
                            objSelection.InsertFile(sFilePath, oMissing, false, oMissing, oMissing);

                            object oIndexSeiteneinfuegen = WdBreakType.wdSectionBreakNextPage;
                            if (i < nDocs - 1)
                                objSelection.InsertBreak(oIndexSeiteneinfuegen);

                            // The bar is capped below its maximum; with a maximum of 10 it stops
                            // at 8, since 8 < 8 fails.
                            if (PBBar.Value < PBBar.Maximum - 2 )
                                PBBar.Value = PBBar.Value + 1;
                        }
                        oStreamFile.WriteLine("import individual pages finished");
                    }
                }
                catch
                {
                    // A failing insert skips every remaining file, but the report is still
                    // finished and shown.
                    oStreamFile.WriteLine("Error import individual pages");
                }
                #endregion Insert all the pages into the document

                #region Update MS Word


                try
                {
                    oStreamFile.WriteLine("delete last line");
                    // Deletes the range of the Codings bookmark, then selects the document's last
                    // paragraph and cuts it, which places it on the clipboard.
                    newWordApplication.Selection.Range.GoTo(oDocPart, oMissing, oMissing, "Codings").Delete();
                    newWordApplication.Selection.Paragraphs.Last.Range.Select();
                    newWordApplication.ActiveWindow.Selection.Cut();

                }
                catch
                {
                    oStreamFile.WriteLine("Error delete last line");
                }



                try
                {
                    oStreamFile.WriteLine("Update Table of Contents");
                    // TablesOfContents is 1-based; if the template has no contents table this
                    // throws, and the fallback types a space at the Table bookmark instead.
                    newDocument.TablesOfContents[1].Update();
                    newDocument.TablesOfContents[1].UpdatePageNumbers();
                }
                catch
                {
                    oStreamFile.WriteLine("Error Update Table of Contents");
                    try
                    {
                        newWordApplication.Selection.GoTo(oDocPart, oMissing, oMissing, "Table");
                        newWordApplication.Selection.TypeText(" ");
                    }
                    catch
                    {
                        oStreamFile.WriteLine("Error 2 Update Table of Contents");
                    }
                }


                #endregion



                #region Save document to the destination path
                oStreamFile.WriteLine("save function start");
                // Saved in Word's default format to sOutPutPath; a failed save only shows a
                // message, and the document is still shown afterwards.
                object msoFormat = WdSaveFormat.wdFormatDocumentDefault;
                string s = sOutPutPath;
                if (s != "")
                {
                    oStreamFile.WriteLine("has path for saving file");
                    object path = s;

                    try
                    {
                        oStreamFile.WriteLine("try saving");
                        newDocument.SaveAs(path, msoFormat, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing);
                    }
                    catch
                    {
                        oStreamFile.WriteLine("Can't save File");
                        MessageBox.Show("Can't save File \n\n" + s);
                    }
                }
                oStreamFile.WriteLine("save function finished");
                #endregion Save document to the destination path

                try
                {
                    if (bFileFromMaxqda)
                    {
                        // LastIndexOf + 1 keeps the trailing backslash, so "C:\x\data.xml" gives
                        // "C:\x\". The whole directory is removed, including the XML and its doc
                        // subfolder; this runs only after the generated files were inserted and
                        // only if the XML loaded.
                        Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(m_sXmlPath.Substring(0, m_sXmlPath.Length - (m_sXmlPath.Length - (m_sXmlPath.LastIndexOf(@"\") + 1))), Microsoft.VisualBasic.FileIO.DeleteDirectoryOption.DeleteAllContents);
                        oStreamFile.WriteLine("delete temp directory ok");
                    }
                }
                catch
                {
                    oStreamFile.WriteLine("delete temp directory error");
                }

                #region Word funcions and finishing


                oStreamFile.WriteLine("Last Word funcions");
                // Moves to page 1 and shows Word; Quit is not called, so Word stays open with the
                // report after the wrapper is disposed.
                newWordApplication.Selection.GoTo(WdGoToItem.wdGoToPage, oMissing, oMissing, 1);
                newWordApplication.Visible = true;
                newWordApplication.Dispose();
                oStreamFile.WriteLine("Close Word ok");

                // Only the first Word process found is brought to the front.
                Process[] p = Process.GetProcessesByName("WINWORD");     //ermittle die geoeffneten Wordprozesse
                if (p.Count() != 0)
                        SetForegroundWindow(p[0].MainWindowHandle);

                #endregion Word funcions and finishing
            }
            catch
            {
                oStreamFile.WriteLine("CreateDoc error");
                MessageBox.Show("Error creating report. Please contact support!");
            }
        }
        #region making a document Listing for all the pages in the document and adding Filenames and creators
        /// <summary>
        /// Builds the document list table at the Documents bookmark: a bold heading row, then one
        /// row per DOCUMENT child with a running number, its name attribute and its author
        /// attribute. Returns before any table is made when the XML has no DOCUMENTS element.
        /// </summary>
        private void DocumentList(NetOffice.WordApi.Application wordApplication, NetOffice.WordApi.Document newDocument)
        {
            int counter = 1;
            int NewRows = 2;

            object oMissing = System.Reflection.Missing.Value;
            object oDocPart = WdGoToItem.wdGoToBookmark;

            XmlNode nNode = xmlDoc.SelectSingleNode("/MAXQDA/DOCUMENTS");
            if (nNode == null)
                return;

            // Add a new Word table to document.
            wordApplication.Selection.GoTo(oDocPart, oMissing, oMissing, "Documents");
            // Starts as a single row of three columns; more rows are appended as documents are
            // read.
            NetOffice.WordApi.Table newTable = newDocument.Tables.Add(wordApplication.Selection.Range, 1, 3);

            newTable.Range.Style = "MQ_Table";
            newTable.Borders.Enable = 1;

            float newWidth = 0;
            // Example: three columns of 150 points give a total of 450; the first column becomes
            // 30, the third 100, which is two thirds of the second, and the preferred width is set
            // back to 450.
            newWidth = newTable.Columns[1].Width + newTable.Columns[2].Width + newTable.Columns[3].Width;
            newTable.Columns[1].Width = 30;

            newTable.Columns[3].Width = newTable.Columns[2].Width / 3 * 2;
            newTable.PreferredWidth = newWidth;

            // Tabelle erstellen
            newTable.Cell(1, 1).Select();
            wordApplication.Selection.Paragraphs.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
            wordApplication.Selection.TypeText(sDocumentNoString);

            newTable.Cell(1, 2).Select();
            wordApplication.Selection.Paragraphs.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
            wordApplication.Selection.TypeText(sDocumentString);

            newTable.Cell(1, 3).Select();
            wordApplication.Selection.Paragraphs.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
            wordApplication.Selection.TypeText(sAuthorString);

            // Children with other names are skipped without advancing the counter; a DOCUMENT
            // without a name or author attribute throws, which the caller catches.
            foreach (XmlNode node in nNode.ChildNodes)
            {
                if (node.Name == "DOCUMENT")
                {
                    // NewRows is always counter + 1, because row 1 holds the headings; for the
                    // third document, counter is 3 and row 4 is filled.
                    newTable.Rows.Add();
                    newTable.Cell(NewRows, 1).Select();
                    wordApplication.Selection.Paragraphs.Alignment = WdParagraphAlignment.wdAlignParagraphRight;
                    wordApplication.Selection.TypeText(Convert.ToString(counter));

                    newTable.Cell(NewRows, 2).Select();
                    wordApplication.Selection.Paragraphs.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                    wordApplication.Selection.TypeText(node.Attributes["name"].InnerText);

                    newTable.Cell(NewRows, 3).Select();
                    wordApplication.Selection.Paragraphs.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                    wordApplication.Selection.TypeText(node.Attributes["author"].InnerText);

                    NewRows++;
                    counter++;
                }


            } //foreach (XmlNode node in nNode.ChildNodes)
            // Headerzeile
            newTable.Rows[1].Range.Font.Bold = 1;
            // Adds one more row after the last document and fills it with the next number and
            // empty cells.
            newTable.Rows.Add();
            newTable.Cell(NewRows, 1).Select();
            wordApplication.Selection.Paragraphs.Alignment = WdParagraphAlignment.wdAlignParagraphRight;
            wordApplication.Selection.TypeText(Convert.ToString(counter));

            newTable.Cell(NewRows, 2).Select();
            wordApplication.Selection.Paragraphs.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
            wordApplication.Selection.TypeText("");

            newTable.Cell(NewRows, 3).Select();
            wordApplication.Selection.Paragraphs.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
            wordApplication.Selection.TypeText("");

            // That extra row is removed again, so the table ends with the heading row plus exactly
            // one row per document.
            newTable.Rows[NewRows].Delete();

        }

        #endregion making a document Listing for all the pages in the document and adding Filenames and creators


        /// <summary>
        /// Writes the current time, the installed .NET Framework entries from the registry and the
        /// detected Word version to the log.
        /// </summary>
        private void SytemInfo(StreamWriter oStreamFile)
        {
            // "HH" is the 24-hour clock, so morning and evening times differ in the log.
            string sStrDateTime = "Date/Time: " + DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
            oStreamFile.WriteLine(sStrDateTime);

            #region .NetFramwork versions
            // Loop thru all the sub keys of the NDP registry key and print out each .NET Framework version/service pack level, 
            // by opening the 'Version' and 'SP' (service pack) value names.
            string keyNdp = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";
            // Each subkey name is logged with its SP value; a missing SP value adds nothing after
            // "SP", because null concatenates as empty text.
            RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(keyNdp);

            String[] ndpSubKeyNames = ndpKey.GetSubKeyNames();


            for (int i = 1; i <= ndpSubKeyNames.Length - 1; i++)
            {
                oStreamFile.WriteLine("Microsoft .NET Framework " + ndpSubKeyNames[i].ToString() + "  SP" + ndpKey.OpenSubKey(ndpSubKeyNames[i]).GetValue("SP"));
            }
            #endregion .NetFramwork versions

            // Registry
            #region List MS-Office-Versions based on winword.exe file
            var WordPath = String.Empty;

            // exeName = “winword.exe”
            var exeName = "winword.exe";

            // Looks up Word's App Paths entry, whose default value holds the full path of the
            // program; the current user is tried first, then the local machine only if nothing was
            // found.
            RegistryKey key = Registry.CurrentUser;
            try
            {
                // Documentation to app path in registry        http://msdn.microsoft.com/en-us/library/windows/desktop/ee872121(v=vs.85).aspx
                key = key.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\" + exeName, false);

                if (key != null)
                    WordPath = key.GetValue(string.Empty).ToString();
            }
            catch { }
            if (key != null) key.Close();

            key = Registry.LocalMachine;
            if (String.IsNullOrEmpty(WordPath))
            {
                try
                {
                    // Documentation to app path in registry        http://msdn.microsoft.com/en-us/library/windows/desktop/ee872121(v=vs.85).aspx
                    key = key.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\" + exeName, false);

                    if (key != null)
                        WordPath = key.GetValue(string.Empty).ToString();
                }
                catch { }
            }
            if (key != null) key.Close();

            // get the major version number of Winword.exe
            int MajorVersion = 0;
            // The file's major version decides the label. A missing file leaves 0, and an unlisted
            // major, such as 16, also gives "different".
            if (System.IO.File.Exists(WordPath))
            {
                try
                {
                    FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(WordPath);
                    MajorVersion = info.FileMajorPart;
                }
                catch { }
            }
            // An empty path means neither registry lookup found Word, and the log says so.
            if (!String.IsNullOrEmpty(WordPath))
            {
                switch (MajorVersion.ToString())
                {
                    case "7":
                        WordPath = "95";
                        break;
                    case "8":
                        WordPath = "97";
                        break;
                    case "9":
                        WordPath = "2000";
                        break;
                    case "10":
                        WordPath = "2002";
                        break;
                    case "11":
                        WordPath = "2003";
                        break;
                    case "12":
                        WordPath = "2007";
                        break;
                    case "14":
                        WordPath = "2010";
                        break;
                    case "15":
                        WordPath = "2013";
                        break;
                    default:
                        WordPath = "different";
                        break;
                }
                oStreamFile.WriteLine("Word " + WordPath);
            }
            else
            {
                oStreamFile.WriteLine("No Word installed");
            }
            #endregion List MS-Office-Versions based on winword.exe file

        }
    }
}
