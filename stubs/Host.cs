/*
 * Stand-in for the CMS host (not the real CMS): the service locator, logging handed on to
 * Microsoft.Extensions.Logging, the signed-in user taken from the site's settings (sign-in is not
 * rebuilt), and AddCms, which registers all of the stand-in and adds to the site's pipeline the
 * request culture, the modules' client resources and an admin menu page at "/".
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using System.Text;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using EPiServer.Authorization;
using EPiServer.Cms.TinyMce.Core;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using EPiServer.Shell;
using EPiServer.Shell.Modules;
using EPiServer.Shell.Navigation;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace EPiServer.ServiceLocation
{
    public delegate T ServiceAccessor<out T>();

    public static class ServiceLocator
    {
        private static IServiceProvider root;

        /// <summary>
        /// The services of the current request, else those of the site started last.
        /// </summary>
        public static IServiceProvider Current => new HttpContextAccessor().HttpContext?.RequestServices ?? root;

        public static T GetInstance<T>(this IServiceProvider services) => services.GetRequiredService<T>();

        internal static void SetServiceProvider(IServiceProvider services) => root = services;
    }
}

namespace EPiServer.Logging
{
    public interface ILogger
    {
        void Debug(string message);
        void Information(string message);
        void Warning(string message);
        void Error(string message);
    }

    public static class LogManager
    {
        /// <summary>
        /// Messages go to a console logger built here on its own, apart from the site's logging
        /// settings, unlike the CMS, which hands its log messages to the site's configured logging.
        /// </summary>
        private static readonly ILoggerFactory Factory = LoggerFactory.Create(builder => builder.AddConsole());

        /// <summary>
        /// A logger named after the calling class.
        /// </summary>
        public static ILogger GetLogger() =>
            new Logger(Factory.CreateLogger(new StackFrame(1).GetMethod()?.DeclaringType?.FullName ?? nameof(EPiServer)));

        private class Logger : ILogger
        {
            private readonly Microsoft.Extensions.Logging.ILogger logger;

            public Logger(Microsoft.Extensions.Logging.ILogger logger) => this.logger = logger;

            public void Debug(string message) => Log(LogLevel.Debug, message);
            public void Information(string message) => Log(LogLevel.Information, message);
            public void Warning(string message) => Log(LogLevel.Warning, message);
            public void Error(string message) => Log(LogLevel.Error, message);

            private void Log(LogLevel level, string message) => logger.Log(level, 0, message, null, (text, _) => text);
        }
    }
}

namespace EPiServer.Authorization
{
    /// <summary>
    /// Signs in the user that the settings name under Cms:User (Name and Roles); no name, no user.
    /// </summary>
    public class SettingsUserAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        public const string SchemeName = "CmsSettingsUser";
        private readonly IConfiguration configuration;

        public SettingsUserAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IConfiguration configuration)
            : base(options, logger, encoder) => this.configuration = configuration;

        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            var name = configuration["Cms:User:Name"];
            if (string.IsNullOrEmpty(name))
                return Task.FromResult(AuthenticateResult.NoResult());
            var claims = configuration.GetSection("Cms:User:Roles").GetChildren()
                .Select(role => new Claim(ClaimTypes.Role, role.Value))
                .Prepend(new Claim(ClaimTypes.Name, name));
            var principal = new ClaimsPrincipal(new ClaimsIdentity(claims, SchemeName));
            return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(principal, SchemeName)));
        }
    }
}

namespace EPiServer
{
    public static class CmsServiceCollectionExtensions
    {
        public static IServiceCollection AddCms(this IServiceCollection services)
        {
            services.AddHttpContextAccessor();
            services.AddAuthentication(SettingsUserAuthenticationHandler.SchemeName)
                .AddScheme<AuthenticationSchemeOptions, SettingsUserAuthenticationHandler>(SettingsUserAuthenticationHandler.SchemeName, null);
            services.AddAuthorization(options => options.AddPolicy("episerver:cmsadmin", policy => policy.RequireRole("CmsAdmins", "Administrators")));
            services.AddSingleton<ILanguageBranchRepository, LanguageBranchRepository>();
            services.AddSingleton<ContentTypeRepository>();
            services.AddSingleton<IContentTypeRepository>(x => x.GetRequiredService<ContentTypeRepository>());
            services.AddSingleton<InMemoryContentStore>();
            services.AddSingleton<IContentLoader>(x => x.GetRequiredService<InMemoryContentStore>());
            services.AddSingleton<IContentRepository>(x => x.GetRequiredService<InMemoryContentStore>());
            services.AddSingleton<IContentModelUsage>(x => x.GetRequiredService<InMemoryContentStore>());
            services.AddSingleton<IPublishedStateAssessor>(x => x.GetRequiredService<InMemoryContentStore>());
            services.AddSingleton<IContentAccessEvaluator>(x => x.GetRequiredService<InMemoryContentStore>());
            services.AddSingleton<ServiceAccessor<TinyMceConfiguration>>(x => () => x.GetRequiredService<IOptions<TinyMceConfiguration>>().Value);
            return services.AddTransient<IStartupFilter, CmsStartupFilter>();
        }
    }

    internal class CmsStartupFilter : IStartupFilter
    {
        public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
        {
            var services = app.ApplicationServices;
            ServiceLocator.SetServiceProvider(services);

            var languages = services.GetRequiredService<ILanguageBranchRepository>().ListEnabled().Select(x => x.LanguageID).ToArray();
            app.UseRequestLocalization(options => options.AddSupportedCultures(languages).AddSupportedUICultures(languages).SetDefaultCulture(languages[0]));

            foreach (var module in services.GetRequiredService<IOptions<ProtectedModuleOptions>>().Value.Items)
            {
                var assembly = Assembly.Load(module.Name);
                app.UseStaticFiles(new StaticFileOptions
                {
                    RequestPath = Paths.ProtectedRootPath + Paths.ModuleRoot(assembly),
                    FileProvider = new EmbeddedFileProvider(assembly, module.Name)
                });
            }

            app.Use((context, nextMiddleware) => context.Request.Path == "/" ? WriteMenu(context) : nextMiddleware());
            next(app);
        };

        /// <summary>
        /// Links every item of the [MenuProvider] classes that the signed-in user may see.
        /// </summary>
        private static async Task WriteMenu(HttpContext context)
        {
            var signIn = await context.AuthenticateAsync();
            if (signIn.Succeeded)
                context.User = signIn.Principal;

            var authorization = context.RequestServices.GetRequiredService<IAuthorizationService>();
            var items = context.RequestServices.GetRequiredService<ApplicationPartManager>().ApplicationParts
                .OfType<AssemblyPart>().SelectMany(part => part.Types)
                .Where(type => type.IsDefined(typeof(MenuProviderAttribute)))
                .SelectMany(type => ((IMenuProvider)ActivatorUtilities.CreateInstance(context.RequestServices, type)).GetMenuItems())
                .OrderBy(item => item.SortIndex);

            var html = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Admin</title></head><body><ul>");
            foreach (var item in items)
            {
                if ((item.IsAvailable?.Invoke(context) ?? true)
                    && (item.AuthorizationPolicy == null || (await authorization.AuthorizeAsync(context.User, item.AuthorizationPolicy)).Succeeded))
                    html.Append($"<li><a href=\"{HtmlEncoder.Default.Encode(item.Url)}\">{HtmlEncoder.Default.Encode(item.Text)}</a></li>");
            }

            context.Response.ContentType = "text/html; charset=utf-8";
            await context.Response.WriteAsync(html.Append("</ul></body></html>").ToString());
        }
    }
}
