/*
 * JSON endpoint that returns the SSML blocks of one enabled language, or of all of them,
 * optionally narrowed to one project flow name. Results are grouped by language, and each block
 * gives its name, project and content as HTML. Languages with no matching block are left out. When
 * no language has any, the endpoint answers with status 500 and a failure object instead of 200.
 */
using EPiServer.DataAbstraction;
using System;
using System.Linq;
using System.Web.Mvc;
using Ralmevan.SSMLEditor.Helpers;
using Ralmevan.SSMLEditor.Models;
using Ralmevan.SSMLEditor.Models.Service;

namespace Ralmevan.SSMLEditor.Controllers
{
    public class SSMLContentController : Controller
    {
        /// <summary>
        /// Get all SSML Blocks from the selected language (if any).
        /// If no language is provided, get all SSML Blocks for all languages.
        /// </summary>
        public ActionResult Index(string id, string language)
        {
            // An unknown language name does not fail here, because GetLanguage falls back to the
            // current language.
            var availableLanguages = string.IsNullOrEmpty(language) ?
                ContentHelper.GetAvailableLanguages() :
                new System.Collections.Generic.List<LanguageBranch>
                {
                    ContentHelper.GetLanguage(language)
                };

            var responses = new System.Collections.Generic.List<JsonServiceLanguageModel>();

            foreach (var availableLanguage in availableLanguages)
            {
                var allSsmlBlocks = ContentHelper.FindByType<SSMLEditorBlock>(availableLanguage.LanguageID);

                // A whitespace-only id means no filter. Matching ignores case, so id "News" also
                // matches "news".
                if (!string.IsNullOrEmpty(id?.Trim()))
                {
                    allSsmlBlocks = allSsmlBlocks.Where(x => string.Equals(x.ProjectFlowName, id, StringComparison.InvariantCultureIgnoreCase)).ToList();
                }
                if (allSsmlBlocks != null && allSsmlBlocks.Any())
                {
                    responses.Add(new JsonServiceLanguageModel
                    {
                        Language = availableLanguage.LanguageID,
                        Blocks = allSsmlBlocks.Select(x => new JsonServiceBlockModel
                        {
                            Name = x.Name,
                            ProjectFlowName = x.ProjectFlowName,
                            Content = x.Content?.ToHtmlString()
                        }).ToList()
                    });
                }
            }

            if (responses.Any())
            {
                HttpContext.Response.StatusCode = 200;
                // AllowGet is required because MVC blocks JSON results for GET requests by
                // default.
                return Json(new JsonServiceResponseModel { Success = true, Response = responses }, JsonRequestBehavior.AllowGet);
            }

            HttpContext.Response.StatusCode = 500;
            return Json(new { Success = false, Response = "Content not found" }, JsonRequestBehavior.AllowGet);
        }
    }
}
