// Stand-in for the portal framework that hands this module its base classes and settings.
using Mapster;
using Microsoft.AspNetCore.Mvc;
using SERP.Framework.Common;
using SERP.PortalModules.Base.Business;
using System.Security.Claims;
using System.Text.Json;
using Weikio.PluginFramework.Abstractions;

namespace SERP.Framework.Common
{
    public class TenantSettings
    {
        public Guid RootAppId { set; get; }

        public Guid AppId { set; get; }
    }

    public static class MappingExtensions
    {
        public static TDestination AutoMap<TSource, TDestination>(this TSource source, TDestination destination)
        {
            return TypeAdapter.Adapt(source, destination);
        }
    }
}

namespace SERP.Framework.MvcModules
{
    public class ModuleViewModel
    {
        public string? Title { set; get; }
    }

    public abstract class BaseModuleComponent : ViewComponent
    {
        protected BaseModuleComponent(IServiceProvider serviceProvider, IPluginCatalog pluginCatalog,
            IPortalSettingService portalSettingService, TenantSettings tenantSetting)
        {
        }

        public abstract Task<IViewComponentResult> InvokeAsync(string moduleViewModel);

        protected Task<ModuleViewModel> Process(string moduleViewModel)
        {
            return Task.FromResult(JsonSerializer.Deserialize<ModuleViewModel>(moduleViewModel)!);
        }

        protected string GetViewPath(ModuleViewModel viewModel, string moduleName, string viewName)
        {
            return $"~/Views/{moduleName}/{viewName}";
        }

        protected Guid? GetUserId()
        {
            return Guid.TryParse(UserClaimsPrincipal.FindFirstValue(ClaimTypes.NameIdentifier), out var id) ? id : null;
        }
    }
}

namespace SERP.PortalMVC.Controller
{
    public class BaseMvcController : Microsoft.AspNetCore.Mvc.Controller
    {
        private readonly TenantSettings _tenantSetting;

        public BaseMvcController(TenantSettings tenantSetting)
        {
            _tenantSetting = tenantSetting;
        }

        protected Guid GetApplicationId()
        {
            return _tenantSetting.AppId;
        }

        protected Guid? GetUserId()
        {
            return Guid.TryParse(User.FindFirstValue(ClaimTypes.NameIdentifier), out var id) ? id : null;
        }
    }
}

namespace SERP.Framework.Entities.Enums
{
    public enum StatusEnum
    {
        Draft
    }
}

namespace SERP.Framework.Entities.Metadata
{
    public class MetadataValue
    {
        public string? FieldName { set; get; }

        public string? FieldValues { set; get; }
    }
}

namespace SERP.PortalModules.Base.Business
{
    public interface IPortalSettingService
    {
    }
}

namespace Weikio.PluginFramework.Abstractions
{
    public interface IPluginCatalog
    {
    }
}
