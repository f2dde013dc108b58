// Stand-in for DSOFile, a Windows COM library that edits the OLE summary properties of Office
// documents; no machine here has it and no served package writes those properties. It holds the
// members the connector calls (SPDocLibrarySet.GetDocumentRequestString, on V2 sites only) and keeps
// the Title it is given without writing it into the file: the title still reaches the site as vti_title.
namespace DSOFile
{
    public enum dsoFileOpenOptions
    {
        dsoOptionDefault = 0,
        dsoOptionOnlyOpenOLEFiles = 1,
        dsoOptionOpenReadOnlyIfNoWriteAccess = 2,
        dsoOptionDontAutoCreate = 4,
        dsoOptionUseMBCStringsForNewSets = 8
    }

    public interface SummaryProperties
    {
        string Title { get; set; }
    }

    public class OleDocumentPropertiesClass : SummaryProperties
    {
        private string fileName;

        public string Title { get; set; }

        public object SummaryProperties
        {
            get { return this; }
        }

        public void Open(string sFileName, bool ReadOnly, dsoFileOpenOptions Options)
        {
            if (!System.IO.File.Exists(sFileName))
                throw new System.IO.FileNotFoundException(sFileName);
            fileName = sFileName;
        }

        public void Close(bool SaveBeforeClose)
        {
            fileName = null;
        }
    }
}
