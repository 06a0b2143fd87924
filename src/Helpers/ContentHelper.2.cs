/*
 * Static content queries made through the CMS service locator. They load published,
 * access-filtered content of a given type in one language, find pages by type, resolve enabled
 * languages and rename the ProjectFlowName on SSML blocks. FindByType is the core query, and
 * GetAllSSMLBlocks and UpdateProjectFlowName build on it for each enabled language.
 */
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Filters;
using EPiServer.Globalization;
using EPiServer.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Linq;
using Ralmevan.SSMLEditor.Models;

namespace Ralmevan.SSMLEditor.Helpers
{
    internal class ContentHelper
    {
        public static List<T> FindByType<T>(string language)
            where T : IContentData
        {
            // An empty language means the current preferred culture.
            if (string.IsNullOrEmpty(language))
            {
                language = GetCurrentLanguage().LanguageID;
            }

            var contentLoader = ServiceLocator.Current.GetInstance<IContentLoader>();
            var contentTypeRepository = ServiceLocator.Current.GetInstance<IContentTypeRepository>();
            var contentModelUsage = ServiceLocator.Current.GetInstance<IContentModelUsage>();

            ContentType contentType = contentTypeRepository.Load<T>();
            // Usage rows are listed per version, so stripping the version and applying Distinct
            // loads each content item only once.
            List<IContent> blocks = contentModelUsage.ListContentOfContentType(contentType)
                .Where(x => x.LanguageBranch.Equals(language, StringComparison.InvariantCultureIgnoreCase))
                .Select(x => x.ContentLink.ToReferenceWithoutVersion())
                .Distinct()
                .Select(contentReference => contentLoader.Get<IContent>(contentReference))
                .ToList();

            // FilterAccess drops items the current user cannot read, and FilterPublished then
            // drops unpublished ones. Both remove entries from the list in place.
            var filterAccess = new FilterAccess();
            filterAccess.Filter(blocks);

            var filterPublishedStatus = new FilterPublished();
            filterPublishedStatus.Filter(blocks);

            // The cast throws InvalidCastException if any loaded item is not a T.
            return blocks.Select(x => (T)x).ToList();
        }

        public static PageDataCollection FindPagesByType(string type)
        {
            var contentTypeRepository = ServiceLocator.Current.GetInstance<IContentTypeRepository>();
            // Matches pages whose PageTypeID equals the ID of the named content type, searching
            // below the root page.
            var criteriaCollection = new PropertyCriteriaCollection
            {
                new PropertyCriteria()
                {
                    Name = "PageTypeID",
                    Type = PropertyDataType.PageType,
                    Condition = EPiServer.Filters.CompareCondition.Equal,
                    Value = contentTypeRepository.Load(type).ID.ToString()
                }
            };

            return ServiceLocator.Current.GetInstance<IPageCriteriaQueryService>()
                .FindPagesWithCriteria(ContentReference.RootPage, criteriaCollection);
        }

        public static IEnumerable<SSMLEditorBlock> GetAllSSMLBlocks(string language)
        {
            return FindByType<SSMLEditorBlock>(language);
        }

        public static List<LanguageBranch> GetAvailableLanguages()
        {
            var repositories = ServiceLocator.Current.GetInstance<ILanguageBranchRepository>();
            return repositories.ListEnabled().ToList();
        }

        /// <summary>
        /// Returns null when the preferred culture's name is not among the enabled languages. The
        /// match here is case-sensitive, unlike in GetLanguage.
        /// </summary>
        public static LanguageBranch GetCurrentLanguage()
        {
            var pageSetting = ContentLanguage.PreferredCulture;

            var languageBranch = pageSetting.Name;

            return GetAvailableLanguages().Find(x => x.LanguageID == languageBranch);
        }

        public static LanguageBranch GetLanguage(string name)
        {
            // Matches without regard to case. An unknown name yields the current language instead
            // of null.
            return GetAvailableLanguages().Find(x => x.LanguageID.Equals(name, StringComparison.InvariantCultureIgnoreCase)) ?? GetCurrentLanguage();
        }

        /// <summary>
        /// In every enabled language, republishes each visible published block whose
        /// ProjectFlowName equals oldName exactly, with newName in its place. A writable clone is
        /// needed because loaded content is read-only. Each save publishes immediately and checks
        /// Publish access for the current user.
        /// </summary>
        public static void UpdateProjectFlowName(string oldName, string newName)
        {
            LogHelper.Warning(oldName + " - " + newName);
            var repository = ServiceLocator.Current.GetInstance<IContentRepository>();

            var availableLanguages = GetAvailableLanguages();

            foreach (var availableLanguage in availableLanguages)
            {
                var allSsmlBlocks = GetAllSSMLBlocks(availableLanguage.LanguageID);
                LogHelper.Warning("Total: " + allSsmlBlocks.Count());
                foreach (var item in allSsmlBlocks)
                {
                    if (item != null && item.ProjectFlowName == oldName)
                    {
                        LogHelper.Warning(item.ProjectFlowName);
                        IContent writableBlock = (IContent)item.CreateWritableClone();

                        writableBlock.Property["ProjectFlowName"].Value = newName;

                        repository.Save(writableBlock, EPiServer.DataAccess.SaveAction.Publish, EPiServer.Security.AccessLevel.Publish);
                    }
                }
            }
        }
    }
}
