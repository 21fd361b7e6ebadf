/*
 * Holds one feed entry's fields as a plain data-contract object, with all ten properties opted
 * into serialization.
 */
using System;
using System.Web;

/// <summary>
/// With DataContract, only members marked DataMember are serialized, so a new property stays out of
/// serialized output unless it also gets that attribute.
/// </summary>
[System.Runtime.Serialization.DataContractAttribute()]
public class RSSItem
{
    [System.Runtime.Serialization.DataMemberAttribute()]
    public string Title { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public string Summary { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public Uri Permalink { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public DateTimeOffset PublishDate { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public string Author { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public string AuthorEmail { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public string CategoryName { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public string Id { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public DateTimeOffset LastUpdatedTime { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public Uri SourceImageLink { get; set; }
    /// <summary>
    /// Leaves the string and Uri properties null and both dates at DateTimeOffset.MinValue until a
    /// caller sets them.
    /// </summary>
    public RSSItem()
    {
    }
}
