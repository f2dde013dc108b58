/*
 * Supplies the field model behind the connector's list enumerators. AdoNetCommon holds lookup
 * tables from SharePoint field type names to numbers and from field classifications to
 * match-method strings. It also has helpers that read a list's attachment setting, turn server
 * dates into local text and build Field elements from a field collection. SPListField is the
 * concrete ISPListField, and its Value setter also marks ValueSet. ListRecord keeps fields in a
 * hash table, ListFieldCollection keeps them in insertion order with a forward cursor, and
 * ListRecordTable keeps them in a plain list searched by internal name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;
using System.Web;
using System.IO;
using System.Web.Services.Protocols;

namespace WSSConnector
{
    /// <summary>
    /// Static tables and helpers only; no instance state is kept.
    /// </summary>
    class AdoNetCommon
    {
        /// <summary>
        /// Maps a field's DataType text to a number from 0 to 25. Lookups use the default comparer
        /// and are case-sensitive, so a DataType of text in lower case is not found, and
        /// convertTS2WSSFields skips that field.
        /// </summary>
        public static Dictionary<string, int> fieldTypes = new Dictionary<string, int>
        {
            {"Invalid", 0},//     SPFieldType.Invalid,
	        {"Integer", 1},// SPFieldType.Integer,
	        {"Text", 2},// SPFieldType.Text,
	        {"Note", 3},// SPFieldType.Note,
	        {"DateTime", 4},// SPFieldType.DateTime,
	        {"Counter", 5},// SPFieldType.Counter,
	        {"Choice", 6},// SPFieldType.Choice,
	        {"Lookup", 7},// SPFieldType.Lookup,
	        {"Boolean", 8},// SPFieldType.Boolean,
	        {"Number", 9},// SPFieldType.Number,
	        {"Currency", 10},// SPFieldType.Currency,
	        {"URL", 11},// SPFieldType.URL,
	        {"Computed", 12},// SPFieldType.Computed,
	        {"Threading", 13},// SPFieldType.Threading,
	        {"Guid", 14},// SPFieldType.Guid,
	        {"MultiChoice", 15},// SPFieldType.MultiChoice,
	        {"GridChoice", 16},// SPFieldType.GridChoice,
	        {"Calculated", 17},// SPFieldType.Calculated,
	        {"File", 18},// SPFieldType.File,
	        {"Attachments", 19},// SPFieldType.Attachments,
	        {"User", 20},// SPFieldType.User,
	        {"Recurrence", 21},// SPFieldType.Recurrence,
	        {"CrossProjectLink", 22},// SPFieldType.CrossProjectLink,
	        {"ModStat", 23},// SPFieldType.ModStat,
	        {"Error", 24},// SPFieldType.Error,
	        {"Other", 25}//     SPFieldType.Other,
        };

        /// <summary>
        /// DontCareType has no entry, so TryGetValue fails for it and convertTS2WSSFields drops
        /// fields of that classification.
        /// </summary>
        public static Dictionary<WSSConnector.FieldClassification, string> QUERYOPTION_MATCH_METHOD = new Dictionary<WSSConnector.FieldClassification,string> { 
            {WSSConnector.FieldClassification.BasicType, "ALIAS"}, 
            {WSSConnector.FieldClassification.RichTextType, "LONGFORM"}, 
            {WSSConnector.FieldClassification.AttachmentType, "ATTACHMENTS"}, 
            {WSSConnector.FieldClassification.SystemAttributeType, "COLUMN_NAME"}, 
            {WSSConnector.FieldClassification.SecurityType, "PROPERTIES"}
        };

        /// <summary>
        /// Determines whether a list has Attachments enabled or not.
        /// </summary>
        /// <param name="xmlDoc">Document get from GetList</param>
        /// <returns>true if Attachments enabled</returns>
        public static bool IsAttachmentsEnabled( XmlDocument xmlDoc )
        {
		    bool ret_val = false;
		    // A null document, or one without a root element, counts as attachments disabled.
		    if ((xmlDoc != null) && (xmlDoc.DocumentElement != null))
            {
                // GetAttribute returns an empty string when the attribute is absent, and that
                // compares unequal to True.
                string val = xmlDoc.DocumentElement.GetAttribute("EnableAttachments");
                // The comparison is exact: True enables attachments, while true or TRUE leaves the
                // result false.
                if(val != null)
                    ret_val = (val == "True");
            }
		    return ret_val;
        }

        /// <summary>
        /// Utility function for parsing a SharePoint date.
        /// </summary>
        /// <param name="sSharePointDate">Remote server UTC date-time.</param>
        /// <param name="bAddTZ">track TZ info</param>
        /// <returns>dat-time string based on local TZ.</returns>
        public static string convertToLocalTime( string sSharePointDate, bool bAddTZ )
        {
            // Starts as the input, so a null input, or text that DateTime.Parse rejects, comes
            // back unchanged.
            string ret_val = sSharePointDate;
            if (sSharePointDate != null)
            {
                // Any exception here is caught and ignored; when Parse throws, the input text is
                // returned as it was.
                try
                {
                    // Text without a zone parses as unspecified, and ToLocalTime treats it as UTC.
                    // Text with a zone or offset is already converted to local time by Parse.
                    // Example: 2008-01-02 03:04:05 on a UTC+2 machine becomes 05:04:05 local.
                    DateTime sDate = DateTime.Parse(sSharePointDate).ToLocalTime();
                    // A fixed year-month-day layout with a 24-hour clock, for example 20080102
                    // 05:04:05.
                    ret_val = sDate.ToString("yyyyMMdd HH:mm:ss");
                    if (bAddTZ)
                    {
                        // The offset is taken for the converted date itself, so the daylight
                        // saving rule in force on that date applies.
                        TimeSpan localZoneOffset = TimeZoneInfo.Local.GetUtcOffset(sDate);
                        // The sign comes from the whole offset, and hours and minutes from their
                        // absolute values, two digits each. An offset of minus 5:30 appends
                        // -05:30, and plus 2:00 appends +02:00.
                        ret_val += string.Format(" {0}{1}:{2}", localZoneOffset < TimeSpan.Zero ? "-" : "+", Math.Abs(localZoneOffset.Hours).ToString("00"), Math.Abs(localZoneOffset.Minutes).ToString("00"));
                    }
                }
                catch (Exception exc)
                { }
            }

            return ret_val;

        }

        /// <summary>
        /// Utility function to convert '<see cref="ISPListField"/>'
        /// array to a string containing multiple &lt;Field ... /&gt;
        /// elements.
        /// </summary>
        /// <param name="tsFieldArray"><see cref="ISPListField"/> 
        /// array.</param>
        /// <returns>String containing multiple &lt;Field ... /&gt; 
        /// elements.</returns>
        public static string convertTS2WSSFields( WSSConnector.IListFieldCollection tsFieldArray, bool bFromBaseType )
        {
            string fieldArray = "";
            // A null collection counts as empty, so the method returns an empty string.
            int cnt = tsFieldArray != null ? tsFieldArray.GetItemCount() : 0;
            // Fields are fetched by the keys 1 through the item count, as strings. Only a
            // collection whose fields are stored under those numeric keys contributes, and a field
            // stored under any other key is never visited.
            for (int ii = 1; ii <= cnt; ++ii)
            {
                WSSConnector.ISPListField ci = tsFieldArray.GetItemByInternalName(""+ii);
                // A missing key gives null and is skipped, so a gap in the numbering drops that
                // field without error.
                if (ci != null)
                {
                       int nDataType;
                       string matchMethod;
                       // Both lookups must succeed, so an unknown DataType or a DontCareType
                       // classification excludes the field.
                       bool dfound = fieldTypes.TryGetValue(ci.DataType, out nDataType);
                       bool cfound = WSSConnector.AdoNetCommon.QUERYOPTION_MATCH_METHOD.TryGetValue(ci.Classification, out matchMethod);
                       // Only fields whose FromBaseType equals the flag are written, so base-type
                       // fields and other fields come out of separate calls. The range test and
                       // the null test hold for every value the two tables contain.
                       if (dfound
                        && cfound
                        && (ci.FromBaseType == bFromBaseType)
                        && (nDataType >= 0 && nDataType <= 26) 
                        && (matchMethod != null))
                    {
                        // For example, ColumnName "Title" with DataType "Text" produces <Field
                        // Name="Title" Type="2" />. Names are XML-escaped, and the result is
                        // built by repeated string concatenation.
                        fieldArray += "<Field ";

                        // column name is used and *not* the internal name
                        fieldArray += "Name=\"" + System.Security.SecurityElement.Escape(ci.ColumnName) + "\" ";
                          
                        // The number from fieldTypes is written, not the DataType name.
                        fieldArray += "Type=\"" + nDataType + "\"";

                        fieldArray += " />";
                    }
                }
            }
            return fieldArray;
        }

    }    

    /// <summary>
    /// Holds one list column's names, type text, flags, classification and current value.
    /// </summary>
    public class SPListField : WSSConnector.ISPListField
    {
        /// <summary>
        /// Chains to the full constructor with empty strings, all flags false and DontCareType.
        /// </summary>
        public SPListField() :
            this("", "", "", "", false, false, false, false, false
                    , false, false, false, WSSConnector.FieldClassification.DontCareType)
        {
        }

        /// <summary>
        /// Sets the names, the type and ValueSet only; every other flag stays false, Classification
        /// is DontCareType and Value stays null.
        /// </summary>
        public SPListField( string intname, string colName, string disName, string datatype, bool  value_set)
        {
            _InternalName = intname;
            _ColumnName = colName;
            _DisplayName = disName;
            _DataType = datatype;
            _fdFlags = WSSConnector.FieldClassification.DontCareType;
            _ValueSet = value_set;
        }
        /// <summary>
        /// The column name and the display name are both displayName.
        /// </summary>
        public SPListField( string internalName, string displayName, string dataType, bool bFromBaseType, bool primKey, bool readOnly, bool richText) :
            this(internalName, displayName, displayName, dataType, false, bFromBaseType, primKey, readOnly, richText
                    , false, false, false, WSSConnector.FieldClassification.DontCareType)
        {
        }

        /// <summary>
        /// ValueSet comes from value_set, but Value itself is never assigned, so it starts null
        /// even when value_set is true.
        /// </summary>
        public SPListField( string intname, string colName, string disName, string datatype, bool  value_set
                            , bool bFromBaseType, bool primKey, bool readOnly, bool richText, bool replicaKey, bool isCalc, bool isMapped, WSSConnector.FieldClassification fieldClassification)
        {
            _InternalName = intname;
            _ColumnName = colName;
            _DisplayName = disName;
            _DataType = datatype;
            _fFromBaseType = bFromBaseType;
            _PrimaryKey = primKey;
            _ReadOnly = readOnly;
            _fRichText = richText;
            _fdFlags = fieldClassification;
            _ValueSet = value_set;
            _fReplica = replicaKey;
            _fIsCalculated = isCalc;
            _fIsMapped = isMapped;
        }

        public string InternalName
        {
            get { return _InternalName; }
            set { _InternalName = value; }
        }

        public string ColumnName
        {
            get { return _ColumnName; }
            set { _ColumnName = value; }
        }

        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        /// <summary>
        /// This function may or may not be useful for
        /// integration tools
        /// </summary>
        public string DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }

        /// <summary>
        /// Flag to indicate if the field is a validfied field from the
        /// base list type
        /// </summary>
        public bool FromBaseType
        {
            get { return _fFromBaseType; }
            set { _fFromBaseType = value; }
        }

        /// <summary>
        /// Flag to indicate if the field is a validfied primary/identity
        /// key field from the base list type
        /// </summary>
        public bool PrimaryKey
        {
            get { return _PrimaryKey; }
            set { _PrimaryKey = value; }
        }

        /// <summary>
        /// Flag to indicate if the field is a validified readonly field
        /// </summary>
        public bool ReadOnly
        {
            get { return _ReadOnly; }
            set { _ReadOnly = value; }
        }

        /// <summary>
        /// Flag to indicate if the field is a validfied richtexttype field
        /// </summary>
        public bool RichText
        {
            get { return _fRichText; }
            set { _fRichText = value; }
        }

        /// <summary>
        /// Flag to indicate if the field value has been set
        /// </summary>
        public bool ValueSet
        {
            get { return _ValueSet; }
            set { _ValueSet = value; }
        }

        public object Value
        {
            get { return _value; }
            set 
            { 
                // Any assignment, null included, marks the field as set. To clear a field, set
                // Value first and ValueSet to false afterwards, as ListFieldCollection.ClearValues
                // does.
                _ValueSet = true;
                _value = value; 
            }
        }

        public bool ReplicaKey
        {
            get { return _fReplica; }
            set { _fReplica = value; }
        }

        public bool IsCalculated
        {
            get { return _fIsCalculated; }
            set { _fIsCalculated = value; }
        }

        public bool IsMapped
        {
            get { return _fIsMapped; }
            set { _fIsMapped = value; }
        }

        public WSSConnector.FieldClassification Classification
        {
            get { return _fdFlags; }
            set { _fdFlags = value; }
        }

        private string _InternalName;
        private string _ColumnName;
        private string _DisplayName;
        private string _DataType;
        private bool	_fFromBaseType;
        private bool	_PrimaryKey;
        private bool _ReadOnly;
        private bool _fRichText;
        private bool _fReplica;
        private bool _fIsCalculated;
        private bool _fIsMapped;
        /// <summary>
        /// Backs Classification. Its default, DontCareType, is left out of AdoNetCommon's generated
        /// field lists.
        /// </summary>
        private WSSConnector.FieldClassification _fdFlags;
        private bool _ValueSet;
        private object _value;
    }

    /// <summary>
    /// A record of fields in a hash table keyed by name; enumeration follows hash order, not
    /// insertion order.
    /// </summary>
    public class ListRecord
    {
        public ListRecord()
        {
            _vdRecord = new Hashtable();
        }

        public int Count
        {
            get { return _vdRecord.Count; }
        }

        public void ClearRecord()
        {
            _vdRecord.Clear();
        }

        /// <summary>
        /// Writes the entry count, then InternalName : Value for each entry. Every stored value
        /// must be an SPListField for the cast below.
        /// </summary>
        public void ShellDumpRecord()
        {
          Console.WriteLine("Record Count: {0}", GetItemCount());

          // Named in full because WSSConnector declares its own IEnumerator and System.Collections
          // is also imported.
          System.Collections.IEnumerator ienum = GetEnumerator();
          while( ienum.MoveNext() )
          {
              SPListField fld = (SPListField)ienum.Current;
              Console.WriteLine("{0} : {1}", fld.InternalName, fld.Value);
          }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return _vdRecord.Values.GetEnumerator();
        }

        /// <summary>
        /// The key is InternalName; an existing entry under that key is replaced.
        /// </summary>
        public void SetItem(WSSConnector.SPListField ob)
        {
            if (_vdRecord.Contains(ob.InternalName))
                _vdRecord[ob.InternalName] = ob;
            else
                _vdRecord.Add(ob.InternalName, ob);
        }

        /// <summary>
        /// Stores ob under Key whatever its type, while GetItem later casts the stored value to
        /// ISPListField.
        /// </summary>
        public void SetItem(string Key, object ob)
        {
            if (_vdRecord.Contains(Key))
                _vdRecord[Key] = ob;
            else
                _vdRecord.Add(Key, ob);
        }

        public WSSConnector.ISPListField GetItem(string key)
        {
            return (_vdRecord.ContainsKey(key)) ? (WSSConnector.ISPListField)_vdRecord[key] : null;       // return field object null if not exists
        }

        private int GetItemCount()
        {
            return _vdRecord.Count;
        }

        private Hashtable _vdRecord;
    }

    /// <summary>
    /// The fields of a list in the order they were added, each under a key: SetItem(SPListField)
    /// keys by InternalName, and SetItem(key, field) by the key it is given.
    /// </summary>
    public class ListFieldCollection : WSSConnector.IListFieldCollection
    {
        /// <summary>
        /// Delegates to the keyed overload, using InternalName as the key.
        /// </summary>
        public void SetItem(SPListField ob)
        {
            SetItem(ob.InternalName, ob);
        }

        /// <summary>
        /// A field object is stored under Key; any other value becomes the Value of the field
        /// whose display name is Key.
        /// </summary>
        public void SetItem(string Key, object ob)
        {
            // The key list and the field list grow together, so a key's index is also its field's
            // index. Replacing a field keeps it at its old position.
            if (ob is WSSConnector.ISPListField)
            {
                int index = _keys.IndexOf(Key);
                if (index >= 0)
                    _fields[index] = ob;
                else
                {
                    _keys.Add(Key);
                    _fields.Add(ob);
                }
                return;
            }
            // This lookup goes by display name, not by the stored key. When no field has that
            // display name, nothing is stored.
            WSSConnector.ISPListField fld = GetItem(Key);
            if (fld != null)
                fld.Value = ob;
        }

        /// <summary>
        /// Searches linearly by DisplayName and returns the first match, or null.
        /// </summary>
        public WSSConnector.ISPListField GetItem(string Key)
        {
            foreach (WSSConnector.ISPListField fld in _fields)
                if (fld.DisplayName == Key)
                    return fld;
            return null;
        }

        /// <summary>
        /// The index is a zero-based position in insertion order. An index outside 0 to count minus
        /// one makes ArrayList throw ArgumentOutOfRangeException.
        /// </summary>
        public WSSConnector.ISPListField GetItem(int index)
        {
            return (WSSConnector.ISPListField)_fields[index];
        }

        /// <summary>
        /// Matches the key given when the field was stored, by string equality, and returns null
        /// when it is absent.
        /// </summary>
        public WSSConnector.ISPListField GetItemByInternalName(string Key)
        {
            int index = _keys.IndexOf(Key);
            return (index >= 0) ? (WSSConnector.ISPListField)_fields[index] : null;
        }

        /// <summary>
        /// Returns an empty string rather than null when the key is unknown.
        /// </summary>
        public string GetDisplayName(string internalName)
        {
            WSSConnector.ISPListField fld = GetItemByInternalName(internalName);
            return (fld != null) ? fld.DisplayName : "";
        }

        public int GetItemCount()
        {
            return _fields.Count;
        }

        /// <summary>
        /// Empties every value; the fields and their mapping flags stay.
        /// </summary>
        public void ClearValues()
        {
            foreach (WSSConnector.ISPListField fld in _fields)
            {
                // Value is cleared first because its setter turns ValueSet on; the next line turns
                // it off again.
                fld.Value = null;
                fld.ValueSet = false;
            }
        }

        /// <summary>
        /// Also resets the cursor, so the next FetchNextItem starts at the first field added
        /// afterwards.
        /// </summary>
        public void RemoveAll()
        {
            _keys.Clear();
            _fields.Clear();
            _index = -1;
        }

        /// <summary>
        /// _index is the position of the last field handed out. With three fields, this returns
        /// true until _index reaches 2.
        /// </summary>
        public bool HasMoreItems()
        {
            return _index + 1 < _fields.Count;
        }

        /// <summary>
        /// Advances and returns the next field, or returns null at the end without moving. SetItem
        /// and ClearValues leave the cursor where it is.
        /// </summary>
        public object FetchNextItem()
        {
            return HasMoreItems() ? _fields[++_index] : null;
        }

        public int GetCurrentItemIndex()
        {
            return _index;
        }

        private ArrayList _keys = new ArrayList();
        private ArrayList _fields = new ArrayList();
        /// <summary>
        /// -1 means no field has been fetched yet.
        /// </summary>
        private int _index = -1;
    }

    /// <summary>
    /// Keeps fields in insertion order and allows duplicates; GetItem returns the first field with
    /// a matching InternalName.
    /// </summary>
    public class ListRecordTable
    {
        public ListRecordTable()
        {
            _vdRecord = new ArrayList();
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return _vdRecord.GetEnumerator();
        }

        /// <summary>
        /// Always appends, even when a field with the same InternalName is already present.
        /// </summary>
        public void SetItem(WSSConnector.ISPListField ob)
        {
            _vdRecord.Add(ob);
        }

        public WSSConnector.ISPListField GetItem(string key)
        {
            int index = getItemIndex(key);
            // getItemIndex returns Count when nothing matches, and this test turns that into null.
            return (index < _vdRecord.Count) ? (WSSConnector.ISPListField) _vdRecord[index] : null;
        }

        public int Count
        {
            get { return _vdRecord.Count; }
        }

        public void Clear()
        {
            _vdRecord.Clear();
        }

        // should be called in winshell only.
        public void ShellDumpRecord()
        {
          Console.WriteLine("Record Count: {0}", GetItemCount());

          System.Collections.IEnumerator ienum = GetEnumerator();
          while( ienum.MoveNext() )
          {
              // Every stored field must be an SPListField for this cast to succeed.
              SPListField fld = (SPListField)ienum.Current;
              Console.WriteLine("{0} : {1}", fld.InternalName, fld.Value);
          }
        }

        private int GetItemCount()
        {
            return _vdRecord.Count;
        }

        private int getItemIndex(string Key)
        {
            int ii = 0;
            // The loop has an empty body and only advances ii, stopping at the first match or at
            // Count. With fields A and B, key B gives 1, and key Z gives 2, which is Count.
            for (; ii < _vdRecord.Count && ((WSSConnector.ISPListField)_vdRecord[ii]).InternalName != Key; ++ii) ;
            return ii;
        }

        private ArrayList _vdRecord;
    }
}
