/*
 * Stand-in for the CMS host (not the real CMS): language branches from the site's settings,
 * content types, and an in-memory content store. The store keeps every version of each block per
 * language, with its publish state and the roles that may read it, and starts from the blocks
 * that the site's settings list under Cms:Blocks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.DataAccess;
using EPiServer.Globalization;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization;
using Microsoft.Extensions.Configuration;

namespace EPiServer.DataAbstraction
{
    public class LanguageBranch
    {
        public string LanguageID { get; set; }
    }

    public interface ILanguageBranchRepository
    {
        IList<LanguageBranch> ListEnabled();
    }

    public class ContentType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public Type ModelType { get; set; }
    }

    public interface IContentTypeRepository
    {
        ContentType Load<T>();
        ContentType Load(string name);
    }

    public class ContentUsage
    {
        public ContentReference ContentLink { get; set; }
        public string LanguageBranch { get; set; }
    }

    public interface IContentModelUsage
    {
        IList<ContentUsage> ListContentOfContentType(ContentType contentType);
    }
}

namespace EPiServer.Globalization
{
    public static class ContentLanguage
    {
        /// <summary>
        /// The request's UI culture, else the site's first enabled language.
        /// </summary>
        public static CultureInfo PreferredCulture =>
            new HttpContextAccessor().HttpContext?.Features.Get<IRequestCultureFeature>()?.RequestCulture.UICulture
            ?? new CultureInfo(ServiceLocator.Current.GetInstance<ILanguageBranchRepository>().ListEnabled().First().LanguageID);
    }
}

namespace EPiServer
{
    internal class LanguageBranchRepository : ILanguageBranchRepository
    {
        private readonly IConfiguration configuration;

        public LanguageBranchRepository(IConfiguration configuration) => this.configuration = configuration;

        public IList<LanguageBranch> ListEnabled() =>
            configuration.GetSection("Cms:Languages").GetChildren().Select(x => new LanguageBranch { LanguageID = x.Value }).ToList();
    }

    internal class ContentTypeRepository : IContentTypeRepository
    {
        private readonly ConcurrentDictionary<Type, ContentType> contentTypes = new ConcurrentDictionary<Type, ContentType>();
        private int lastId;

        public ContentType Load<T>() => Load(typeof(T));

        public ContentType Load(string name) => contentTypes.Values.FirstOrDefault(x => x.Name == name);

        public ContentType Load(Type modelType) =>
            contentTypes.GetOrAdd(modelType, type => new ContentType { ID = Interlocked.Increment(ref lastId), Name = type.Name, ModelType = type });
    }

    internal class InMemoryContentStore : IContentRepository, IContentModelUsage, IPublishedStateAssessor, IContentAccessEvaluator
    {
        private record Version(ContentReference Link, string Language, IContent Content, bool Published);

        private readonly List<Version> versions = new List<Version>();
        private readonly Dictionary<int, string[]> readRoles = new Dictionary<int, string[]>();
        private int lastWorkId;

        public InMemoryContentStore(IConfiguration configuration, ContentTypeRepository contentTypes)
        {
            foreach (var block in configuration.GetSection("Cms:Blocks").GetChildren())
            {
                var modelType = Type.GetType(block["Type"], true);
                contentTypes.Load(modelType);
                var content = (IContent)Activator.CreateInstance(modelType);
                content.Name = block["Name"];
                content.ContentLink = new ContentReference(int.Parse(block["Id"]));
                foreach (var property in block.GetSection("Properties").GetChildren())
                    content.Property[property.Key].Value = property.Value;
                var roles = block.GetSection("ReadRoles").GetChildren().Select(x => x.Value).ToArray();
                if (roles.Length > 0)
                    readRoles[content.ContentLink.ID] = roles;
                AddVersion(content, block["Language"], block.GetValue("Published", true));
            }
        }

        /// <summary>
        /// Any WorkID on the link is ignored here, so the newest version is always returned, where
        /// the CMS loads the exact version that a versioned link names. An unknown ID throws
        /// InvalidOperationException from First, where the CMS throws ContentNotFoundException. A
        /// type that does not match T fails the cast with InvalidCastException.
        /// </summary>
        public T Get<T>(ContentReference contentLink) where T : IContentData
        {
            lock (versions)
            {
                var ofItem = versions.Where(x => x.Link.ID == contentLink.ID).ToList();
                var language = ContentLanguage.PreferredCulture.Name;
                if (!ofItem.Any(x => SameLanguage(x.Language, language)))
                    language = ofItem.First().Language;
                return (T)ofItem.Last(x => SameLanguage(x.Language, language)).Content;
            }
        }

        public T Get<T>(ContentReference contentLink, CultureInfo language) where T : IContentData
        {
            lock (versions)
                return (T)versions.Last(x => x.Link.ID == contentLink.ID && SameLanguage(x.Language, language.Name)).Content;
        }

        /// <summary>
        /// The access argument is ignored in this stub, so saving never checks the user's rights,
        /// unlike the CMS, which denies the save when the user lacks the given access level.
        /// Publishing here also leaves earlier published versions marked as published.
        /// </summary>
        public ContentReference Save(IContent content, SaveAction action, AccessLevel access)
        {
            lock (versions)
            {
                var language = versions.Single(x => x.Link.Equals(content.ContentLink)).Language;
                return AddVersion(content, language, action == SaveAction.Publish);
            }
        }

        public IList<ContentUsage> ListContentOfContentType(ContentType contentType)
        {
            lock (versions)
                return versions.Where(x => x.Content.GetType() == contentType.ModelType)
                    .Select(x => new ContentUsage { ContentLink = x.Link, LanguageBranch = x.Language })
                    .ToList();
        }

        public bool IsPublished(IContent content)
        {
            lock (versions)
                return versions.Any(x => x.Link.Equals(content.ContentLink) && x.Published);
        }

        /// <summary>
        /// An item that names no roles may be read by everyone.
        /// </summary>
        public bool HasAccess(IContent content, IPrincipal principal, AccessLevel access)
        {
            // The access level is ignored here, and only read roles from the settings count,
            // unlike the CMS, which evaluates the item's access list for the requested level.
            lock (versions)
                return !readRoles.TryGetValue(content.ContentLink.ID, out var roles) || roles.Any(principal.IsInRole);
        }

        private ContentReference AddVersion(IContent content, string language, bool published)
        {
            lock (versions)
            {
                content.ContentLink = new ContentReference(content.ContentLink.ID, ++lastWorkId);
                versions.Add(new Version(content.ContentLink, language, content, published));
                return content.ContentLink;
            }
        }

        private static bool SameLanguage(string one, string other) => string.Equals(one, other, StringComparison.OrdinalIgnoreCase);
    }
}
