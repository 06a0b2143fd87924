/*
 * Serves published SSML blocks as JSON. Index takes one language, resolved with a fallback to the
 * current one, or all enabled languages, then loads the readable published blocks for each. It can
 * narrow them by flow name and adds only languages that still have blocks. An empty result returns
 * status 500 with success false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using Microsoft.AspNetCore.Mvc;
using Ralmevan.SSMLEditor.Helpers;
using Ralmevan.SSMLEditor.Models.Service;

namespace Ralmevan.SSMLEditor.Controllers
{
    public class SSMLContentController : Controller
    {
        public ActionResult Index(string id, string language)
        {
            List<EPiServer.DataAbstraction.LanguageBranch> availableLanguages;
            // A given language always yields exactly one branch, because GetLanguage falls back to
            // the current language for unknown names.
            if (!string.IsNullOrEmpty(language))
            {
                availableLanguages = new List<EPiServer.DataAbstraction.LanguageBranch>
                {
                    ContentHelper.GetLanguage(language)
                };
            }
            else
            {
                availableLanguages = ContentHelper.GetAvailableLanguages();
            }

            List<JsonServiceLanguageModel> response = new List<JsonServiceLanguageModel>();

            foreach (var languageBranch in availableLanguages ?? new List<EPiServer.DataAbstraction.LanguageBranch>())
            {
                var blocks = ContentHelper.FindByType<Models.SSMLEditorBlock>(languageBranch.LanguageID);

                //Filter by Flow Name
                if (!string.IsNullOrEmpty(id?.Trim()))
                {
                    // The comparison ignores case, so id "main" keeps blocks whose flow name is
                    // "Main".
                    blocks = blocks.Where(x => string.Equals(x.ProjectFlowName, id, StringComparison.InvariantCultureIgnoreCase)).ToList();
                }

                if (blocks != null && blocks.Any())
                {
                    response.Add(new JsonServiceLanguageModel()
                    {
                        Language = languageBranch.LanguageID,
                        Blocks = blocks.Select(x => new JsonServiceBlockModel()
                        {
                            Name = ((IContent)x).Name,
                            ProjectFlowName = x.ProjectFlowName,
                            Content = x.Content?.ToHtmlString(),
                        }).ToList(),
                    });
                }
            }

            // Success needs at least one block in at least one language; otherwise the fallback
            // below sends status 500.
            if (response.Any())
            {
                HttpContext.Response.StatusCode = 200;
                return Json(new JsonServiceResponseModel
                {
                    Success = true,
                    Response = response
                });
            }

            HttpContext.Response.StatusCode = 500;
            return Json(new
            {
                success = false,
                response = "Content not found"
            });
        }
    }
}
