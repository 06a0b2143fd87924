/*
 * Looks up SSML blocks and language branches through the CMS service locator. FindByType lists
 * every item of one content type in one language branch, loads each once, then keeps only items
 * the current user may read that are published, before casting. GetAllSSMLBlocks wraps it for
 * SSMLEditorBlock. UpdateProjectFlowName walks each enabled language and republishes the blocks
 * whose flow name equals the old name. GetCurrentLanguage and GetLanguage resolve a branch from
 * the preferred culture or from a given name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Filters;
using EPiServer.Globalization;
using EPiServer.ServiceLocation;
using Ralmevan.SSMLEditor.Models;

namespace Ralmevan.SSMLEditor.Helpers
{
    internal class ContentHelper
    {
        public static List<T> FindByType<T>(string language) where T : IContentData
        {
            // Initialize language with current culture if nothing is selected on edit page
            if (string.IsNullOrEmpty(language))
            {
                // Relies on the preferred culture matching an enabled branch, since
                // GetCurrentLanguage returns null when none matches.
                language = GetCurrentLanguage().LanguageID;
            }

            var contentLoader = ServiceLocator.Current.GetInstance<IContentLoader>();
            var contentTypeRepository = ServiceLocator.Current.GetInstance<IContentTypeRepository>();
            var contentModelUsage = ServiceLocator.Current.GetInstance<IContentModelUsage>();
            var contentType = contentTypeRepository.Load<T>();
            // The language match ignores case. Dropping the version makes references to the same
            // item equal, so Distinct loads each item once: three versions of one block in "en"
            // give one entry.
            var contents = contentModelUsage.ListContentOfContentType(contentType).Where(x => x.LanguageBranch.Equals(language, StringComparison.InvariantCultureIgnoreCase))
                                   .Select(x => x.ContentLink.ToReferenceWithoutVersion())
                                   .Distinct()
                                   .Select(contentReference => contentLoader.Get<IContent>(contentReference, new System.Globalization.CultureInfo(language)))
                                   .ToList();

            // Both filters remove items from the list in place: first those the current user may
            // not read, then those not published, so only the survivors are cast and returned.
            new FilterAccess().Filter(contents);
            new FilterPublished().Filter(contents);

            return contents.Select(x => (T)x).ToList();
        }

        /// <summary>
        /// Searches the whole page tree from the root for pages whose page type ID equals the ID of
        /// the content type loaded by the given name, passed as a string.
        /// </summary>
        public static PageDataCollection FindPagesByType(string type)
        {
            var contentTypeRepository = ServiceLocator.Current.GetInstance<IContentTypeRepository>();
            var pageCriteriaCollection = new PropertyCriteriaCollection();

            // Create the criteria for the search
            var criteria = new PropertyCriteria
            {
                Name = "PageTypeID",
                Type = EPiServer.Core.PropertyDataType.PageType,
                Condition = EPiServer.Filters.CompareCondition.Equal,
                Value = contentTypeRepository.Load(type).ID.ToString()
            };
            pageCriteriaCollection.Add(criteria);

            var pageCriteriaQueryService = ServiceLocator.Current.GetInstance<IPageCriteriaQueryService>();

            return pageCriteriaQueryService.FindPagesWithCriteria(
            PageReference.RootPage,
                pageCriteriaCollection);
        }

        public static IEnumerable<SSMLEditorBlock> GetAllSSMLBlocks(string language)
        {
            return FindByType<SSMLEditorBlock>(language);
        }

        public static List<LanguageBranch> GetAvailableLanguages()
        {
            var languageBranchRepository = ServiceLocator.Current.GetInstance<ILanguageBranchRepository>();
            return languageBranchRepository.ListEnabled().ToList();
        }

        public static LanguageBranch GetCurrentLanguage()
        {
            var preferredCulture = ContentLanguage.PreferredCulture;
            var name = preferredCulture.Name;

            // Exact, case-sensitive match on the culture name; the result is null when no enabled
            // branch matches.
            return ContentHelper.GetAvailableLanguages().Find(x => x.LanguageID == name);
        }

        public static LanguageBranch GetLanguage(string name)
        {
            // Matches ignoring case, so "EN" finds "en". An unknown name falls back to the current
            // language instead of returning null.
            return ContentHelper.GetAvailableLanguages()
                .Find(x => x.LanguageID.Equals(name, StringComparison.InvariantCultureIgnoreCase)) ?? ContentHelper.GetCurrentLanguage();
        }

        /// <summary>
        /// The flow name is compared with ==, so case must match exactly, unlike the
        /// case-insensitive flow filter in the JSON endpoint.
        /// </summary>
        public static void UpdateProjectFlowName(string oldName, string newName)
        {
            LogHelper.Warning($"{oldName} - {newName}");

            var contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
            var languages = ContentHelper.GetAvailableLanguages();

            foreach (var language in languages)
            {
                var blocks = ContentHelper.GetAllSSMLBlocks(language.LanguageID);
                LogHelper.Warning("Total: " + blocks.Count().ToString());

                foreach (var block in blocks)
                {
                    if (block != null && block.ProjectFlowName == oldName)
                    {
                        LogHelper.Warning(block.ProjectFlowName);
                        // Loaded content is read-only; a writable clone is needed before the
                        // property can be set.
                        var clone = (IContent)block.CreateWritableClone();
                        clone.Property["ProjectFlowName"].Value = newName;
                        // Saves and publishes the clone at once and requires Publish access for
                        // the current user.
                        contentRepository.Save(clone, EPiServer.DataAccess.SaveAction.Publish, EPiServer.Security.AccessLevel.Publish);
                    }
                }
            }
        }
    }
}
