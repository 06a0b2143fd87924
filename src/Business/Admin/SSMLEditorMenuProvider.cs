/*
 * Adds one "SSML Editor" entry to the CMS admin menu, pointing at /SSMLEditor/Index. IsAvailable
 * is always true, so the cmsadmin authorization policy alone decides who sees it.
 */
using EPiServer.Authorization;
using EPiServer.Shell.Navigation;
using System;
using System.Collections.Generic;

namespace Ralmevan.SSMLEditor.Business.Admin
{
    [MenuProvider]
    public class SSMLEditorMenuProvider : IMenuProvider
    {
        public IEnumerable<MenuItem> GetMenuItems()
        {
            var ssmlMenuItem = new UrlMenuItem("SSML Editor", "/global/cms/admin/ssmlEditor", "/SSMLEditor/Index")
            {
                IsAvailable = context => true,
                SortIndex = 1000,
                AuthorizationPolicy = "episerver:cmsadmin"
            };

            var menuItems = new List<MenuItem>(3)
            {
                ssmlMenuItem
            };

            return menuItems;
        }
    }
}
