/*
 * Keeps a process-wide list of SharePoint object names and holds per-record field values.
 * FillListCollection copies each name the service reports, by index, into a static list, and
 * ListExists searches that list through the singleton instance. ListField carries one column's
 * names, type, flags and value. ListRecord stores ListField objects in a hash table keyed by
 * InternalName, and a later field with the same key replaces the earlier one.
 */
using System;
using System.Web;
using System.Collections;
using System.Security.Principal;
using System.Collections.Generic;
using System.Web.Services.Protocols;

using WSSConnector.Properties;
using WSSConnector.V3Lists;
using WSSConnector.ecKWSSPlugin;


namespace WSSConnector.ADONET{
    /// <summary>
    /// Its only instance comes from GetSingletonInstance. The name list is static, so
    /// FillListCollection and every ListExists call share it.
    /// </summary>
    public sealed class ListCollection
    {
        // singleton pattern
        private ListCollection() { }

        /// <summary>
        /// ListExists can only find names after this has run. Each call appends every name again
        /// without clearing, so two calls leave each name in the list twice; Contains still gives
        /// the same answers.
        /// </summary>
        public static void FillListCollection(WSSConnector.ISharePointService service)
        {
            long lCount = service.GetWSSObjectCount();
            // The count is a long but the index is an int; names are requested for indexes 0
            // through count minus one.
            for (int ii = 0; ii < lCount; ++ii )
            {
                _listCollection.Add(service.GetWSSObjectName(ii));
            }
        }

        public static ListCollection GetSingletonInstance()
        { 
            return singleton; 
        }

        public bool ListExists(string listName)
        {
            // ArrayList.Contains compares with string equality, so a name matches only exactly,
            // including case.
            return _listCollection.Contains(listName);
        }

        private static readonly ListCollection singleton = new ListCollection();
        private static ArrayList _listCollection = new ArrayList();
    }

    public class ListField
    {
        public ListField()
        {
            this.InternalName = "";
            this.ColumnName = "";
            this.DisplayName = "";
            this.DataType = "";
            this.PrimaryKey = false;
            this.ValueSet = false;
            this.Value = null;
        }

        /// <summary>
        /// ReadOnly, RichText and Classification keep their defaults (false, false and
        /// DontCareType). ValueSet starts false even when a value o is passed in.
        /// </summary>
        public ListField(string intName, string colName, string disName, string dataType, bool primKey, object o)
        {
            this.InternalName = intName;
            this.ColumnName = colName;
            this.DisplayName = disName;
            this.DataType = dataType;
            this.PrimaryKey = primKey;
            this.ValueSet = false;
            this.Value = o;
        }

        public ListField(string intName, string colName, string disName, string dataType, bool primKey, bool readOnly, bool richText, WSSConnector.FieldClassification fieldFlags, object o)
        {
            this.InternalName = intName;
            this.ColumnName = colName;
            this.DisplayName = disName;
            this.DataType = dataType;
            this.PrimaryKey = primKey;
            this.ReadOnly = readOnly;
            this.RichText = richText;
            this.Classification = fieldFlags;
            this.ValueSet = false;
            this.Value = o;
        }

        public string InternalName { get; set; }
        public string ColumnName { get; set; }
        public string DisplayName { get; set; }
        public string DataType { get; set; }
        public bool FromBaseType { get; set;  }
        public bool PrimaryKey { get; set;  }
        public bool ReadOnly { get; set; }
        public bool RichText { get; set;  }
        /// <summary>
        /// This is a plain auto-property, so assigning Value does not change it; callers set it
        /// themselves.
        /// </summary>
        public bool ValueSet { get; set; }
        public object Value { get; set; }
        public bool ReplicaKey { get; set; }
        public bool IsCalculated { get; set; }
        public bool IsMapped { get; set; }
        public WSSConnector.FieldClassification Classification { get; set; }
    }

    public class ListRecord{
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
        /// Enumerates the stored ListField values in hash table order, not in the order they were
        /// added.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return _vdRecord.Values.GetEnumerator();
        }

        /// <summary>
        /// The key is InternalName. A null InternalName makes the Hashtable throw
        /// ArgumentNullException.
        /// </summary>
        public void SetItem(ListField ob)
        {
            if (_vdRecord.Contains(ob.InternalName))
            {
                _vdRecord[ob.InternalName] = ob;
            }
            else
            {
                _vdRecord.Add(ob.InternalName, ob);
            }
        }

        public void SetItem(string colName, object ob)
        {
            if (_vdRecord.Contains(colName))
            {
                _vdRecord[colName] = ob;
            }
            else
            {
                _vdRecord.Add(colName, ob);
            }
        }

        public ListField GetItem(string colName)
        {

            // Returns null when colName is not a key.
            return (_vdRecord.ContainsKey(colName)) ? (ListField)_vdRecord[colName] : null;
        }

        private int GetItemCount()
        {
            return _vdRecord.Count;
        }

        private Hashtable _vdRecord;
    }

}
