// Stand-in for Microsoft Word and the NetOffice library that drives it: the application, its
// windows and the enums the program passes. Not NetOffice's own code; written from the program's calls.
using System.Collections.Generic;
using System.Linq;
using NetOffice.WordApi.Enums;

namespace LateBindingApi.Core
{
    public static class Factory
    {
        // The real factory loads the COM proxies; the stand-in has nothing to load.
        public static void Initialize() { }
    }
}

namespace NetOffice.WordApi.Enums
{
    public enum WdAlertLevel { wdAlertsNone }
    public enum WdSaveOptions { wdDoNotSaveChanges }
    public enum WdSaveFormat { wdFormatDocument, wdFormatDocument97, wdFormatDocumentDefault }
    public enum WdParagraphAlignment { wdAlignParagraphLeft, wdAlignParagraphCenter, wdAlignParagraphRight }
    public enum WdStatistic { wdStatisticPages }
    public enum WdGoToItem { wdGoToBookmark = -1, wdGoToPage = 1 }
    public enum WdBreakType { wdPageBreak, wdSectionBreakNextPage }
    public enum WdSeekView { wdSeekMainDocument, wdSeekCurrentPageHeader, wdSeekCurrentPageFooter }
}

namespace NetOffice.WordApi
{
    public class _Application
    {
        internal readonly List<Document> OpenDocuments = new List<Document>();

        public WdAlertLevel DisplayAlerts { get; set; }
        public bool CheckLanguage { get; set; }
        public bool Visible { get; set; }

        public Documents Documents { get { return new Documents(this); } }
        // The selection of the active document, the one opened last and not closed.
        public Selection Selection { get { return OpenDocuments.Last().Selection; } }
        public Window ActiveWindow { get { return new Window(this); } }

        public void Quit(WdSaveOptions saveChanges)
        {
            OpenDocuments.Clear();
        }

        public void Dispose() { }
    }

    public class Application : _Application { }

    public class Documents
    {
        private readonly _Application application;
        internal Documents(_Application application) { this.application = application; }

        // Opens a new document from a template or saved document; a missing or unreadable file throws.
        public Document Add(object Template)
        {
            Document document = _Document.Load(Template.ToString());
            document.Application = application;
            application.OpenDocuments.Add(document);
            return document;
        }
    }

    public class Window
    {
        private readonly _Application application;
        internal Window(_Application application) { this.application = application; }
        public Selection Selection { get { return application.Selection; } }
        public Pane ActivePane { get { return new Pane(application); } }
    }

    public class Pane
    {
        private readonly _Application application;
        internal Pane(_Application application) { this.application = application; }
        public View View { get { return new View(application); } }
    }

    public class View
    {
        private readonly _Application application;
        internal View(_Application application) { this.application = application; }
        // Header or footer sends what is typed there; the main document brings the body's cursor back.
        public WdSeekView SeekView { set { application.Selection.Seek(value); } }
    }
}
