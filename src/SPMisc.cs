using System;
using System.Text.RegularExpressions;
using System.Text;
using System.Runtime.InteropServices;

namespace WSSConnector
{
    /// <summary>
    /// Helpers that build query fragments and clean names before items and files are sent to the
    /// document library.
    /// </summary>
    public class SPMisc
    {
        [DllImport("kernel32.dll", EntryPoint = "GetShortPathName")]
        static extern uint GetShortPathName(
            string lpszLongPath,
            [Out] StringBuilder lpszShortPath,
            uint cchBuffer);

        // invalid chars, make sure to keep this ordered the way it is
        public char[] arInvalidChars = new char[] { '~', '#', '%', '&', '*', '{', '}', '\\', '|', ':', '"', '<', '>', '/', '?' };
        // the template, which is to use at many places
        public string REF_FIELD_TEMPLATE = "<FieldRef Name='<<fieldname>>' />";

        /// <summary>
        /// This function replaces XML read-invalid characters with valid characters
        /// speeding up this function by shortning the strings to search
        /// </summary>
        /// <param name="strOriginal">Original String</param>
        /// <returns>XML Read-Safe String </returns>
        public string XMLInvalidCharReplace(string strOriginal)
        {
            // original string
            string strReplaced = strOriginal;
            // find character
            string[] arFind = { "&", "<", ">", "\"", "'" };
            // replace character, corresponding order in arFind
            string[] arReplace = { "&amp;", "&lt;", "&gt;", "&quot;", "&apos;" };

            //number of replacement items
            int itemNum = arFind.GetLength(0);
            // position of the find character
            int indx;

            // starting to swap the characters
            for (int i = 0; i < itemNum; i++)
            {
                // indx is to confirm if the find character exists
                indx = strReplaced.IndexOf(arFind[i]);
                if (indx >= 0)//see if find character found, anything other than -1
                {
                    // The ampersand must stay first in arFind, or the ampersands added by the
                    // later entities would be escaped again, turning "<" into "&amp;lt;".
                    strReplaced = strReplaced.Replace(arFind[i], arReplace[i]);
                }
            }

            return strReplaced;
        }

        // <<fieldname>> blank out it for looup value
        // like not equal to null
        public string LOOKUP_QRY_TEMPLATE = "<Where><Eq><FieldRef Name=\"<<fieldname>>\" /><Value Type=\"<<fieldtype>>\"><<fieldvalue>></Value></Eq></Where>";

        /// <summary>
        /// This function checks integer only
        /// </summary>
        /// <param name="strNumber"></param>
        /// <returns></returns>
        public bool IsNaturalNumber(string strNumber)
        {
            // Any character that is not a digit rejects the string, including signs, spaces and
            // decimal points.
            Regex objNotNaturalPattern = new Regex("[^0-9]");
            // Requires at least one non-zero digit, so "", "0" and "000" are rejected and "007" is
            // accepted. The length is not checked against any integer range.
            Regex objNaturalPattern = new Regex("0*[1-9][0-9]*");
            return !objNotNaturalPattern.IsMatch(strNumber) &&
            objNaturalPattern.IsMatch(strNumber);
        }

        /// <summary>
        /// this function is used to get ID value from the sharepoint XML raw data
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns>strID  of available, otherwise blank or empty string is returned</returns>
        public string GetIDValue(string strXML)
        {
            string strID = "";
            int dataPos;

            dataPos = strXML.IndexOf("<FieldRef Name=\"ID\"");
            // A FieldRef found at position 0 is treated the same as one not found, and the result
            // is the empty string.
            if (dataPos > 0)
            {
                dataPos = strXML.IndexOf(">", dataPos + 1);         
                // The count of 8 only finds a Value tag that starts within eight characters after
                // the FieldRef's closing '>'. A Value tag further away yields -1, which fails the
                // check below, so an empty string is returned.
                int valuePos = strXML.IndexOf("<Value ", dataPos + 1, 8);

                if (dataPos < valuePos)
                {//tag combination is together
                    dataPos = strXML.IndexOf(">", valuePos) + 1;
                    valuePos = strXML.IndexOf("</Value>", dataPos);
                    // For "<FieldRef Name=\"ID\" /><Value Type=\"Counter\"> 5 </Value>" this
                    // returns "5".
                    strID = strXML.Substring(dataPos, valuePos - dataPos).Trim();

                }
            }
            return strID;
        }

        // this is to process file name and path and removes the characters that are invalid to save
        // do not use this when only file name is specified, use it when complete path is specified
        public string GetSPValidFileName(string sOrigFileName)
        {
            // let's not modify the original, just in case
            string sFileName = sOrigFileName;


            int nLen;
            int nPos;
            string sStart;
            string sEnd;
            string sPath = "";

            // as this limitaion is from sharepoint, we only do this for sharepoint
            if (sFileName.Length > 128) // if file name is longer than 128, we should truncate to short file name
            {
                StringBuilder shortPath = new StringBuilder(256);
                UInt32 longPathLength = (UInt32)shortPath.Capacity;
                // GetShortPathName returns 0 on failure, for example when the file does not exist.
                // The long name is then kept as it is.
                UInt32 shortPathLength = GetShortPathName(sOrigFileName, shortPath, longPathLength);

                if (shortPathLength > 0)
                {
                    sFileName = shortPath.ToString();
                }
            }
            // we should split it into path and file name because file name needs to 
            // do string.replace twice, once for file name including file extension
            // the other one only for file name exclusing extension
            // we need to preserve the file path, so let's remove it and put it back later
            nPos = sFileName.LastIndexOf("\\");//current file name and path separator is "\"
            // Only the part after the last backslash is cleaned. The directory part, including the
            // drive colon and separators, is put back unchanged.
            if (nPos > 0)
            {
                // now we are only handling file name only, not including file extension
                sPath = sFileName.Substring(0, nPos + 1);
                // after the value, the inverted quote position is where the last "\" is adding 1
                // becaused we are locating the position of "\" starting 0, so one less place
                // we need it for return string
                sFileName = sFileName.Substring(nPos + 1);

            }
            // now let's remove the invalid characters
            for (int i = 0; i < arInvalidChars.Length; i++)
            {
                // Each invalid character becomes '_' and the length stays the same, so a name like
                // "a#b" becomes "a_b".
                sFileName = sFileName.Replace(arInvalidChars[i], '_');
            }

            // now let's deal with the "." as part of file name
            nLen = sFileName.LastIndexOf(".");
            // Only the last dot is kept as the extension separator, so "a.b.txt" becomes
            // "a_b.txt". A name with no dot is left as it is.
            if (nLen >= 0)
            {
                sStart = sFileName.Substring(0, nLen);
                sEnd = sFileName.Substring(nLen);
                sStart = sStart.Replace(".", "_");

                sFileName = sStart + sEnd;
            }


            // combine it back to file name and path and remove trailing spaces
            sFileName = sPath + sFileName.Trim();

            return sFileName;
        }
    }
}
