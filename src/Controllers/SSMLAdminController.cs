/*
 * Admin-menu MVC controller that lists, creates, renames and deletes SSML project records kept in
 * the Dynamic Data Store through DdsReaderFactory.Instance. It keeps the ProjectFlowName of SSML
 * blocks in step with those records through ContentHelper. Validation errors survive redirects
 * because ViewData is placed in TempData["ViewData"], and Index, Create and Update restore it
 * before rendering. A project cannot be deleted while DoesExistBlocks finds a block in any enabled
 * language that still names it. Views are resolved from a fixed path under the protected module
 * root.
 */
using EPiServer.Data;
using EPiServer.PlugIn;
using EPiServer.Shell;
using System;
using System.Linq;
using System.Web.Mvc;
using Ralmevan.SSMLEditor.Helpers;
using Ralmevan.SSMLEditor.Models;
using Ralmevan.SSMLEditor.Repositories.Factories;
using Ralmevan.SSMLEditor.ViewModels;

namespace Ralmevan.SSMLEditor.Controllers
{
    /// <summary>
    /// Only the WebAdmins and CmsAdmins roles reach these actions, and GuiPlugIn adds the page to
    /// the CMS admin menu.
    /// </summary>
    [Authorize(Roles = "WebAdmins,CmsAdmins")]
    [GuiPlugIn(
        Area = PlugInArea.AdminMenu,
        UrlFromModuleFolder = "SSMLAdmin",
        DisplayName = "SSML Admin")]
    public class SSMLAdminController : Controller
    {
        public ActionResult Index()
        {
            LogHelper.Information("Index()");
            // Restores ModelState errors that Delete or Save stored before redirecting here, so
            // they appear on this render.
            if (TempData["ViewData"] != null)
            {
                ViewData = (ViewDataDictionary)TempData["ViewData"];
            }

            var model = CreateViewModel();
            return View(GetViewLocation("Index"), model);
        }

        public ActionResult Create(bool duplicate = false)
        {
            LogHelper.Information($"Create({duplicate})");
            if (TempData["ViewData"] != null)
            {
                ViewData = (ViewDataDictionary)TempData["ViewData"];
            }
            // PreviousUrl names the action that Save redirects back to when it rejects the name.
            var model = new SSMLEditViewModel
            {
                PreviousUrl = "Create",
                Duplicate = duplicate
            };

            return View(GetViewLocation("Create"), model);
        }

        /// <summary>
        /// Request validation is switched off, so values containing markup are not rejected before
        /// the action runs.
        /// </summary>
        [ValidateInput(false)]
        public ActionResult Update(string identity, bool duplicate = false)
        {
            LogHelper.Information($"Update({identity}, {duplicate})");
            // A missing or unparseable identity falls back to the empty Create form instead of
            // failing.
            if (string.IsNullOrEmpty(identity))
            {
                return RedirectToAction("Create");
            }
            Identity dynamicDataId;
            if (!Identity.TryParse(identity, out dynamicDataId))
            {
                return RedirectToAction("Create");
            }

            if (TempData["ViewData"] != null)
            {
                ViewData = (ViewDataDictionary)TempData["ViewData"];
            }
            var item = DdsReaderFactory.Instance.GetItem<DdsSSMLModel>(dynamicDataId);

            // StringId, StoreId and ExternalId go back to Save with the form, which uses them to
            // tell an edit from a new record.
            var model = new SSMLEditViewModel
            {
                StringId = item.Id.ToString(),
                StoreId = item.Id.StoreId,
                ExternalId = item.Id.ExternalId,
                SSMLProjectFlowName = item.SSMLProjectFlowName,
                PreviousUrl = "Update",
                Duplicate = duplicate,
            };

            return View(GetViewLocation("Update"), model);
        }

        public ActionResult Delete(string identity)
        {
            LogHelper.Information($"Delete({identity})");
            Identity dynamicDataId;
            Identity.TryParse(identity, out dynamicDataId);
            var project = DdsReaderFactory.Instance.GetItem<DdsSSMLModel>(dynamicDataId);

            var exists = DoesExistBlocks(project.SSMLProjectFlowName);

            // The error reaches Index through TempData, because the redirect would otherwise
            // discard ModelState.
            if (exists)
            {
                ModelState.AddModelError(string.Empty, "The project " + project.SSMLProjectFlowName + " cannot be deleted because there are blocks associated to it.");
                TempData["ViewData"] = ViewData;
                return RedirectToAction("Index");
            }

            ContentHelper.UpdateProjectFlowName(project.SSMLProjectFlowName, "");
            DdsReaderFactory.Instance.DeleteItem<DdsSSMLModel>(project);

            return RedirectToAction("Index");
        }

        public ActionResult DeleteAll()
        {
            LogHelper.Information("DeleteAll()");
            var projects = DdsReaderFactory.Instance.GetAllItems<DdsSSMLModel>();

            // Projects that still have blocks are skipped without any error, unlike in Delete.
            foreach (var project in projects)
            {
                var exists = DoesExistBlocks(project.SSMLProjectFlowName);

                if (!exists)
                {
                    ContentHelper.UpdateProjectFlowName(project.SSMLProjectFlowName, "");
                    DdsReaderFactory.Instance.DeleteItem<DdsSSMLModel>(project);
                }
            }
            return RedirectToAction("Index");
        }

        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Save(SSMLEditViewModel viewItem)
        {
            LogHelper.Information("Save()");
            // The name is trimmed. A null or blank name renders the Create form again.
            var ssmlProjectFlowName = viewItem.SSMLProjectFlowName?.Trim();

            if (string.IsNullOrEmpty(ssmlProjectFlowName))
            {
                return Create();
            }

            // Names are compared in lower case, so "Weather" is rejected when "weather" is already
            // stored.
            var existingNames = DdsReaderFactory.Instance.GetAllItems<DdsSSMLModel>().Select(x => x.SSMLProjectFlowName.ToLower()).ToList();

            if (existingNames.Contains(ssmlProjectFlowName.ToLower()))
            {
                ModelState.AddModelError("Key", "Key must be unique.");
                TempData["ViewData"] = ViewData;
                // Sends the user back to Create or Update with duplicate=true, passing the
                // identity so that Update reloads the same record.
                return RedirectToAction(viewItem.PreviousUrl, new { identity = viewItem.StringId, duplicate = true });
            }

            DdsSSMLModel existingData = null;

            // If any part of the identity is missing, a new record is built rather than an
            // existing one loaded.
            if (string.IsNullOrEmpty(viewItem.StringId) || viewItem.StoreId == 0 || viewItem.ExternalId == Guid.Empty)
            {
                existingData = new DdsSSMLModel()
                {
                    SSMLProjectFlowName = ssmlProjectFlowName
                };
            }
            else
            {
                // Blocks are renamed before the record changes, because they are matched by the
                // old name that existingData still holds at this point.
                if (Identity.TryParse(viewItem.StringId, out Identity identity))
                {
                    existingData = DdsReaderFactory.Instance.GetItem<DdsSSMLModel>(identity);
                    ContentHelper.UpdateProjectFlowName(existingData.SSMLProjectFlowName, ssmlProjectFlowName);
                    existingData.SSMLProjectFlowName = ssmlProjectFlowName;
                }
            }

            // existingData stays null when StringId does not parse, and nothing is saved.
            if (existingData != null)
            {
                DdsReaderFactory.Instance.SaveItem<DdsSSMLModel>(existingData);
            }

            return RedirectToAction("Index");
        }

        /// <summary>
        /// Returns true at the first enabled language holding a block whose ProjectFlowName equals
        /// projectName exactly, with case-sensitive comparison, and queries no further languages.
        /// It only counts blocks returned by FindByType, which are published and readable by the
        /// current user.
        /// </summary>
        public bool DoesExistBlocks(string projectName)
        {
            var availableLanguages = ContentHelper.GetAvailableLanguages();

            foreach (var availableLanguage in availableLanguages)
            {
                var existingBlocks = ContentHelper.GetAllSSMLBlocks(availableLanguage.LanguageID).Where(p => p.ProjectFlowName == projectName);
                if (existingBlocks.Any())
                {
                    return true;
                }
            }

            return false;
        }

        private SSMLViewModel CreateViewModel()
        {
            var model = new SSMLViewModel()
            {
                Items = DdsReaderFactory.Instance.GetSSMLAllEntries()
            };

            return model;
        }

        /// <summary>
        /// For example, "Index" becomes
        /// {ProtectedRootPath}Ralmevan.SSMLEditor/Views/SSML/Index.cshtml.
        /// </summary>
        private static string GetViewLocation(string viewName)
        {
            return $"{Paths.ProtectedRootPath}Ralmevan.SSMLEditor/Views/SSML/{viewName}.cshtml";
        }
    }
}
