/*
 * Enumerations shared across the connector for list base types, query kinds, site versions, field
 * classifications, discussion hierarchy levels and item security methods.
 */
namespace WSSConnector {
    public enum WSSBaseType {
        Unknown = -1,
        CustomList = 0,
        DocumentLibrary = 1,
        NotUsed = 2,
        DiscussionForum = 3,
        Surveys = 4,
        IssuesList = 5,
        ContentType = 6,
        WikiPageLibrary = 7,
        Tasks = 8
    };

    public enum WSSQueryType {
        BatchQuery,
        LookupQuery
    };

    public enum SPSiteVersion {
        V2,
        V3
    };

    /// <summary>
    /// AdoNetCommon.QUERYOPTION_MATCH_METHOD has an entry for every value except DontCareType, so
    /// DontCareType fields are left out of generated field lists.
    /// </summary>
    public enum FieldClassification {
        DontCareType = 0,
        BasicType = 1,
        RichTextType = 2,
        AttachmentType = 3,
        SystemAttributeType = 4,
        SecurityType = 5
    };

    /// <summary>
    /// These are bit values: wssAllResponses is 12, which is wssResponses (4) combined with
    /// wssResp2Resp (8).
    /// </summary>
    public enum HierarchyLevel {
        wssDontCare = 0,
        wssNoHierarchy = 1,
        wssMainTopix = 2,
        wssResponses = 4,
        wssResp2Resp = 8,
        wssAllResponses = 12
    };

    /// <summary>
    /// How SetListItemPermissions treats an item's permissions; the ItemSecurityMethod setting is
    /// clamped to this range.
    /// </summary>
    public enum eckSecMethodType {
        m_NoUnique = 0,
        m_UseGiven = 2
    };
}
