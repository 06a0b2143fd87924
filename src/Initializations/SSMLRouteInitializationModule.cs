using System.Web.Mvc;
using System.Web.Routing;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;
using EPiServer.Web;

namespace Ralmevan.SSMLEditor.Initializations
{
    /// <summary>
    /// The MVC controller and JS route
    /// </summary>
    [InitializableModule]
    [ModuleDependency(typeof(InitializationModule))]
    public class SSMLRouteInitializationModule : IInitializableModule
    {
        #region Fields/Properties

        private const string _pluginName = "SSMLContent";

        #endregion

        /// <summary>
        /// Running at app initialization
        /// </summary>
        /// <param name="context"></param>
        public void Initialize(InitializationEngine context)
        {
            // The route has no name and is fixed at modules/SSMLContent, which sends requests to
            // the Index action of the SSMLContent controller.
            RouteTable.Routes.MapRoute(null, $"modules/{_pluginName}", new { controller = _pluginName, action = "Index", language = UrlParameter.Optional });
        }

        /// <summary>
        /// Running at app shutdown
        /// </summary>
        /// <param name="context"></param>
        public void Uninitialize(InitializationEngine context) { }
    }
}
