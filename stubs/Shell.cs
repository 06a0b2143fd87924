/*
 * Stand-in for the CMS host (not the real CMS): the edit and admin UI's contracts that the add-on
 * plugs into (paths, modules, menu items, descriptors, selection factories) and the TinyMCE
 * configuration with the rich-text editor descriptor's base.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using EPiServer.Cms.TinyMce.Core;
using EPiServer.ServiceLocation;
using EPiServer.Shell.ObjectEditing;
using Microsoft.AspNetCore.Http;

namespace EPiServer.Shell
{
    public static class Paths
    {
        /// <summary>
        /// The value is fixed in this stub, where the CMS takes it from its protected modules root
        /// path setting.
        /// </summary>
        public static string ProtectedRootPath => "/EPiServer/";

        /// <summary>
        /// The address of a file in a module's client resources: /EPiServer/name/version/path.
        /// </summary>
        public static string ToClientResource(Assembly moduleAssembly, string resourcePath) =>
            ProtectedRootPath + ModuleRoot(moduleAssembly) + "/" + resourcePath;

        internal static string ModuleRoot(Assembly moduleAssembly) =>
            moduleAssembly.GetName().Name + "/" + moduleAssembly.GetName().Version.ToString(3);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class UIDescriptorRegistrationAttribute : Attribute
    {
    }

    public abstract class UIDescriptor<T>
    {
        protected UIDescriptor(string iconClass) => IconClass = iconClass;

        public string IconClass { get; }
        public string DefaultView { get; set; }
    }
}

namespace EPiServer.Shell.Modules
{
    public class ModuleDetails
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// The site serves each listed module's client resources under Paths.ProtectedRootPath.
    /// </summary>
    public class ProtectedModuleOptions
    {
        public IList<ModuleDetails> Items { get; } = new List<ModuleDetails>();
    }
}

namespace EPiServer.Shell.Navigation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MenuProviderAttribute : Attribute
    {
    }

    public interface IMenuProvider
    {
        IEnumerable<MenuItem> GetMenuItems();
    }

    public abstract class MenuItem
    {
        protected MenuItem(string text, string url)
        {
            Text = text;
            Url = url;
        }

        public string Text { get; }
        public string Url { get; }
        public Func<HttpContext, bool> IsAvailable { get; set; }
        public int SortIndex { get; set; }
        public string AuthorizationPolicy { get; set; }
    }

    public class UrlMenuItem : MenuItem
    {
        /// <summary>
        /// The menu path places the item in the real admin menu; the stand-in's page lists items flat.
        /// </summary>
        public UrlMenuItem(string text, string path, string url) : base(text, url)
        {
        }
    }
}

namespace EPiServer.Shell.ObjectEditing
{
    public class ExtendedMetadata
    {
        public Type ContainerType { get; set; }
        public string PropertyName { get; set; }
        public IDictionary<string, object> EditorConfiguration { get; } = new Dictionary<string, object>();
    }

    public interface ISelectItem
    {
        string Text { get; }
        object Value { get; }
    }

    public class SelectItem : ISelectItem
    {
        public string Text { get; set; }
        public object Value { get; set; }
    }

    public interface ISelectionFactory
    {
        IEnumerable<ISelectItem> GetSelections(ExtendedMetadata metadata);
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SelectOneAttribute : Attribute
    {
        public Type SelectionFactoryType { get; set; }
    }
}

namespace EPiServer.Shell.ObjectEditing.EditorDescriptors
{
    [AttributeUsage(AttributeTargets.Class)]
    public class EditorDescriptorRegistrationAttribute : Attribute
    {
        public Type TargetType { get; set; }
        public string UIHint { get; set; }
    }
}

namespace EPiServer.Cms.TinyMce.Core
{
    /// <summary>
    /// A TinyMCE settings object, as the editor reads it.
    /// </summary>
    public class TinyMceSettings : Dictionary<string, object>
    {
        public TinyMceSettings DisableMenubar() => AddSetting("menubar", false);
        public TinyMceSettings DisableToolbar() => AddSetting("toolbar", false);
        public TinyMceSettings Width(int width) => AddSetting("width", width);
        public TinyMceSettings Height(int height) => AddSetting("height", height);
        public TinyMceSettings Toolbar(string toolbar) => AddSetting("toolbar", toolbar);

        public TinyMceSettings AddPlugin(string plugin) =>
            AddSetting("plugins", TryGetValue("plugins", out var plugins) ? plugins + " " + plugin : plugin);

        public TinyMceSettings AddExternalPlugin(string name, string url)
        {
            if (!(TryGetValue("external_plugins", out var value) && value is Dictionary<string, string> plugins))
                this["external_plugins"] = plugins = new Dictionary<string, string>();
            plugins[name] = url;
            return this;
        }

        public TinyMceSettings AddSetting(string key, object value)
        {
            this[key] = value;
            return this;
        }
    }

    /// <summary>
    /// Keeps TinyMCE settings per content type property.
    /// </summary>
    public class TinyMceConfiguration
    {
        private readonly Dictionary<(Type, string), TinyMceSettings> properties = new Dictionary<(Type, string), TinyMceSettings>();

        public TinyMceSettings Empty() => new TinyMceSettings();

        public void For<T>(Expression<Func<T, object>> property, TinyMceSettings settings) =>
            properties[(typeof(T), ((MemberExpression)property.Body).Member.Name)] = settings;

        internal TinyMceSettings Get(Type containerType, string propertyName) => properties.GetValueOrDefault((containerType, propertyName));
    }

    /// <summary>
    /// Hands the settings kept for the edited property to the editor as EditorConfiguration["settings"].
    /// </summary>
    public class XhtmlStringEditorDescriptor
    {
        private readonly ServiceAccessor<TinyMceConfiguration> configuration;

        public XhtmlStringEditorDescriptor(ServiceAccessor<TinyMceConfiguration> configuration) => this.configuration = configuration;

        /// <summary>
        /// A property with no settings kept leaves the metadata untouched in this stub, where the
        /// CMS falls back to its default TinyMCE settings. The attributes argument is ignored here.
        /// </summary>
        public virtual void ModifyMetadata(ExtendedMetadata metadata, IEnumerable<Attribute> attributes)
        {
            var settings = configuration().Get(metadata.ContainerType, metadata.PropertyName);
            if (settings != null)
                metadata.EditorConfiguration["settings"] = new Dictionary<string, object>(settings);
        }
    }
}
