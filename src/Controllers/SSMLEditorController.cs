/*
 * Admin endpoints that manage flow records in the dynamic data store through
 * DdsReaderFactory.Instance. Index renders every entry. Save creates or renames a flow and rejects
 * empty or duplicate names. Delete and DeleteAll remove a flow only when DoesExistBlocks finds no
 * block using it in any enabled language. The write actions return JSON with a success flag and
 * turn exceptions into messages.
 */
using EPiServer.DataAbstraction;
using EPiServer.Security;
using EPiServer.SpecializedProperties;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using Ralmevan.SSMLEditor.Helpers;
using Ralmevan.SSMLEditor.Models;
using Ralmevan.SSMLEditor.Repositories.Factories;
using Ralmevan.SSMLEditor.ViewModels;

namespace Ralmevan.SSMLEditor.Controllers
{
    /// <summary>
    /// A user needs any one of the listed roles.
    /// </summary>
    [Authorize(Roles = "CmsAdmins,WebAdmins,Administrators")]
    [Route("[controller]")]
    public class SSMLEditorController : Controller
    {
        [Route("[action]")]
        public IActionResult Index(string q, int? page)
        {
            var viewModel = CreateViewModel();

            return View("/Ralmevan.SSMLEditor.Views/Views/SSMLEditor/Index.cshtml", viewModel);
        }

        private SSMLViewModel CreateViewModel()
        {
            var viewModel = new SSMLViewModel();
            viewModel.Items = DdsReaderFactory.Instance.GetSSMLAllEntries();
            return viewModel;
        }

        [HttpPost]
        [Route("[action]")]
        public IActionResult Save(SSMLEditViewModel token)
        {
            if (string.IsNullOrEmpty(token.SSMLProjectFlowName))
                return Json(new
                {
                    success = false,
                    message = "Project can't be empty"
                });

            try
            {
                // The duplicate check ignores case. Renaming record 5 to "Main" while record 7 is
                // "main" is rejected, but saving record 5 under its own name passes, because the
                // StoreIds match.
                var model = DdsReaderFactory.Instance.GetAllItems<DdsSSMLModel>()
                                                    .FirstOrDefault(x => x.SSMLProjectFlowName.Equals(token.SSMLProjectFlowName, StringComparison.InvariantCultureIgnoreCase));
                //Validate if item is duplicated
                if (model != null && model.Id.StoreId != token.StoreId)
                {
                    return Json(new
                    {
                        success = false,
                        message = "The Project is duplicated."
                    });
                }

                DdsSSMLModel projectFlowModel;

                // A positive StoreId edits an existing record; zero or less creates a new one.
                if (token.StoreId > 0)
                {
                    projectFlowModel = DdsReaderFactory.Instance.GetItem<DdsSSMLModel>(token.StoreId);
                    if (projectFlowModel != null)
                    {
                        ContentHelper.UpdateProjectFlowName(projectFlowModel.SSMLProjectFlowName, token.SSMLProjectFlowName);
                        projectFlowModel.SSMLProjectFlowName = token.SSMLProjectFlowName;
                    }
                }
                else
                {
                    projectFlowModel = new DdsSSMLModel()
                    {
                        SSMLProjectFlowName = token.SSMLProjectFlowName
                    };
                }
                DdsReaderFactory.Instance.SaveItem<DdsSSMLModel>(projectFlowModel);
            }
            catch (Exception e)
            {
                return Json(new
                {
                    success = false,
                    message = e.Message
                });
            }

            return Json(new
            {
                success = true,
            });
        }

        [HttpPost]
        [Route("[action]")]
        public ActionResult Delete(int id)
        {
            try
            {
                var item = DdsReaderFactory.Instance.GetItem<DdsSSMLModel>(id);
                // A flow still referenced by a block is kept, and the reply names it.
                var verifyExistence = DoesExistBlocks(item.SSMLProjectFlowName);
                if (verifyExistence)
                {
                    return Json(new
                    {
                        success = false,
                        message = "The project " + item.SSMLProjectFlowName + " cannot be deleted because there are blocks associated to it."
                    });
                }
                // The reply's success value is whatever DeleteItem reports.
                var response = DdsReaderFactory.Instance.DeleteItem(item);

                return Json(new
                {
                    success = response
                });
            }
            catch (Exception e)
            {
                return Json(new
                {
                    success = false,
                    message = e.Message
                });
            }
        }

        [HttpPost]
        [Route("[action]")]
        public ActionResult DeleteAll()
        {
            try
            {
                var items = DdsReaderFactory.Instance.GetAllItems<DdsSSMLModel>();
                // Flows that still have blocks are skipped silently, and the reply still reports
                // success.
                foreach (var item in items)
                {
                    var verifyExistence = DoesExistBlocks(item.SSMLProjectFlowName);
                    if (!verifyExistence)
                        DdsReaderFactory.Instance.DeleteItem(item);
                }

                return Json(new
                {
                    success = true
                });
            }
            catch (Exception e)
            {
                return Json(new
                {
                    success = false,
                    message = e.Message
                });
            }
        }

        /// <summary>
        /// Counts only blocks that FindByType returns, so only published blocks the current user
        /// can read, compared case-sensitively. It stops at the first language with a match.
        /// </summary>
        public bool DoesExistBlocks(string projectName)
        {
            var availableLanguages = ContentHelper.GetAvailableLanguages();
            foreach (var language in availableLanguages)
            {
                if (ContentHelper.GetAllSSMLBlocks(language.LanguageID)
                .Where(p => p.ProjectFlowName == projectName)
                .Any())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
