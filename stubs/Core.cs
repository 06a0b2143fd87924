/*
 * Stand-in for the CMS host (not the real CMS): the content model that the add-on's block and
 * helpers use, the loader and repository contracts, and the access and publish filters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Security.Claims;
using System.Security.Principal;
using EPiServer.Core;
using EPiServer.DataAccess;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using Microsoft.AspNetCore.Http;

namespace EPiServer.Core
{
    public interface IContentData
    {
        PropertyDataCollection Property { get; }
    }

    public interface IContent : IContentData
    {
        string Name { get; set; }
        ContentReference ContentLink { get; set; }
    }

    /// <summary>
    /// A shared block: in this stand-in the block itself is the content item.
    /// </summary>
    public abstract class BlockData : IContent
    {
        public string Name { get; set; }
        public ContentReference ContentLink { get; set; }
        public PropertyDataCollection Property => new PropertyDataCollection(this);

        public virtual BlockData CreateWritableClone() => (BlockData)MemberwiseClone();
    }

    /// <summary>
    /// The block's own properties, read and written by name.
    /// </summary>
    public class PropertyDataCollection
    {
        private readonly object owner;

        public PropertyDataCollection(object owner) => this.owner = owner;

        public PropertyData this[string name] =>
            owner.GetType().GetProperty(name) is PropertyInfo property ? new PropertyData(owner, property) : null;
    }

    public class PropertyData
    {
        private readonly object owner;
        private readonly PropertyInfo property;

        public PropertyData(object owner, PropertyInfo property)
        {
            this.owner = owner;
            this.property = property;
        }

        public object Value
        {
            get => property.GetValue(owner);
            set => property.SetValue(owner, value is string html && property.PropertyType == typeof(XhtmlString) ? new XhtmlString(html) : value);
        }
    }

    public class XhtmlString
    {
        private readonly string html;

        public XhtmlString(string html) => this.html = html;

        public string ToHtmlString() => html;

        public override string ToString() => html;
    }

    public class ContentReference : IEquatable<ContentReference>
    {
        public ContentReference(int id, int workId = 0)
        {
            ID = id;
            WorkID = workId;
        }

        public int ID { get; }
        public int WorkID { get; }

        public ContentReference ToReferenceWithoutVersion() => new ContentReference(ID);

        public bool Equals(ContentReference other) => other is not null && other.ID == ID && other.WorkID == WorkID;
        public override bool Equals(object obj) => Equals(obj as ContentReference);
        public override int GetHashCode() => HashCode.Combine(ID, WorkID);
        public override string ToString() => WorkID == 0 ? $"{ID}" : $"{ID}_{WorkID}";
    }

    public class PageReference : ContentReference
    {
        public PageReference(int id) : base(id)
        {
        }

        public static PageReference RootPage { get; } = new PageReference(1);
    }

    public class PageDataCollection : List<IContent>
    {
    }

    public enum PropertyDataType
    {
        PageType
    }

    public interface IPublishedStateAssessor
    {
        bool IsPublished(IContent content);
    }
}

namespace EPiServer
{
    public interface IContentLoader
    {
        /// <summary>The newest version in the preferred culture, else in the item's first language.</summary>
        T Get<T>(ContentReference contentLink) where T : IContentData;

        /// <summary>The newest version in the given language.</summary>
        T Get<T>(ContentReference contentLink, CultureInfo language) where T : IContentData;
    }

    public interface IContentRepository : IContentLoader
    {
        /// <summary>Stores the content as a new version of its item, published when the action is Publish.</summary>
        ContentReference Save(IContent content, SaveAction action, AccessLevel access);
    }

    public class PropertyCriteria
    {
        public string Name { get; set; }
        public PropertyDataType Type { get; set; }
        public Filters.CompareCondition Condition { get; set; }
        public string Value { get; set; }
    }

    public class PropertyCriteriaCollection : List<PropertyCriteria>
    {
    }

    /// <summary>
    /// Pages are not kept by this stand-in; the contract is here for the add-on's page search.
    /// </summary>
    public interface IPageCriteriaQueryService
    {
        PageDataCollection FindPagesWithCriteria(PageReference pageLink, PropertyCriteriaCollection criterias);
    }
}

namespace EPiServer.DataAccess
{
    public enum SaveAction
    {
        Default,
        Publish
    }
}

namespace EPiServer.Security
{
    public enum AccessLevel
    {
        Read,
        Publish
    }

    public interface IContentAccessEvaluator
    {
        bool HasAccess(IContent content, IPrincipal principal, AccessLevel access);
    }
}

namespace EPiServer.SpecializedProperties
{
    /// <summary>
    /// The add-on's admin controller imports this namespace; nothing in it is called.
    /// </summary>
    public static class SpecializedProperties
    {
    }
}

namespace EPiServer.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ContentTypeAttribute : Attribute
    {
        public string DisplayName { get; set; }
        public string GUID { get; set; }
        public string Description { get; set; }
        public string GroupName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class CultureSpecificAttribute : Attribute
    {
    }
}

namespace EPiServer.Filters
{
    public enum CompareCondition
    {
        Equal
    }

    /// <summary>Removes the items that the signed-in user may not read.</summary>
    public class FilterAccess
    {
        public void Filter(List<IContent> contents)
        {
            var evaluator = ServiceLocator.Current.GetInstance<IContentAccessEvaluator>();
            var user = new HttpContextAccessor().HttpContext?.User ?? new ClaimsPrincipal();
            contents.RemoveAll(content => !evaluator.HasAccess(content, user, AccessLevel.Read));
        }
    }

    /// <summary>Removes the items whose version is not published.</summary>
    public class FilterPublished
    {
        public void Filter(List<IContent> contents)
        {
            var assessor = ServiceLocator.Current.GetInstance<IPublishedStateAssessor>();
            contents.RemoveAll(content => !assessor.IsPublished(content));
        }
    }
}
