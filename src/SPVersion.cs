/*
 * Carries version details as plain strings: SPVersion holds either one document version (file
 * name, number, comment, author, check-in time, URL, draft flag) or one column content value, and
 * VersionHistoryCollection keeps SPVersion objects in an ArrayList, in the order they were added
 * or inserted, and returns them by position as ISPVersion.
 */
using System.Collections;

namespace WSSConnector
{
    /// <summary>
    /// One version of a document, or one content version of a column (ContentFlag true).
    /// </summary>
    public class SPVersion : ISPVersion
    {
        /// <summary>
        /// Chains to the document constructor with empty strings and a false draft flag, then
        /// replaces Content and sets ContentFlag, so a content version has empty document fields.
        /// </summary>
        public SPVersion(string content, bool contentFlag)
            : this("", "", "", "", "", "", false)
        {
            _Content = content;
            _ContentFlag = contentFlag;
        }

        public SPVersion(string fileName, string versionNumber, string comment, string author,
                         string checkInTime, string fileURL, bool draftFlag)
        {
            _FileName = fileName;
            _VersionNumber = versionNumber;
            _Comment = comment;
            _Author = author;
            _CheckInTime = checkInTime;
            _FileURL = fileURL;
            _DraftFlag = draftFlag;
            // ContentFlag stays false here, so a document version carries no content text.
            _Content = "";
        }

        public string FileName { get { return _FileName; } }
        public string VersionNumber { get { return _VersionNumber; } }
        public string Author { get { return _Author; } }
        public string CheckInTime { get { return _CheckInTime; } }
        public string Comment { get { return _Comment; } }
        public string Content { get { return _Content; } }
        public string FileURL { get { return _FileURL; } }
        public bool DraftFlag { get { return _DraftFlag; } }
        public bool ContentFlag { get { return _ContentFlag; } }

        private string _FileName;
        private string _VersionNumber;
        private string _Author;
        private string _CheckInTime;
        private string _Comment;
        private string _Content;
        private string _FileURL;
        private bool _DraftFlag;
        private bool _ContentFlag;
    }

    public class VersionHistoryCollection : IVersionHistoryCollection
    {
        public int GetVersionCount()
        {
            return _versions.Count;
        }

        public ISPVersion GetItemByIndex(int nIndex)
        {
            // Zero-based, from 0 to GetVersionCount() - 1; ArrayList throws
            // ArgumentOutOfRangeException outside that range.
            return (ISPVersion)_versions[nIndex];
        }

        public void AddVersion(SPVersion ob)
        {
            _versions.Add(ob);
        }

        public void InsertVersion(int nPos, SPVersion ob)
        {
            // nPos may run from 0 up to the count; with [A, B] held, InsertVersion(0, C) gives [C,
            // A, B].
            _versions.Insert(nPos, ob);
        }

        private ArrayList _versions = new ArrayList();
    }
}
