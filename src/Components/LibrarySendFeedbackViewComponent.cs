/*
 * Renders the send-feedback form for a portal module. It runs the serialized module settings
 * through the base component's Process, chooses the view path, and looks up the signed-in user by
 * id. It then hands the view a SendFeedbackViewModel that already holds that user's id and name,
 * plus the module data mapped onto it.
 */
using Microsoft.AspNetCore.Mvc;
using SERP.Framework.Common;
using SERP.Framework.MvcModules;
using SERP.Identity.Business;
using SERP.OPACModules.LibrarySendFeedback.Models;
using SERP.PortalModules.Base.Business;
using Weikio.PluginFramework.Abstractions;

namespace SERP.OPACModules.LibrarySendFeedback.Components
{
    public class LibrarySendFeedbackViewComponent : BaseModuleComponent
    {
        private readonly IUserService _userService;
        private readonly TenantSettings _tenantSetting;

        public LibrarySendFeedbackViewComponent(IUserService userService, IServiceProvider serviceProvider,
            IPluginCatalog pluginCatalog, IPortalSettingService portalSettingService, TenantSettings tenantSetting)
            : base(serviceProvider, pluginCatalog, portalSettingService, tenantSetting)
        {
            _userService = userService;
            _tenantSetting = tenantSetting;
        }

        public override async Task<IViewComponentResult> InvokeAsync(string moduleViewModel)
        {
            ModuleViewModel viewModel = await Process(moduleViewModel);

            string viewPath = GetViewPath(viewModel, "LibrarySendFeedback", "LibrarySendFeedback.cshtml");

            //get user info
            Guid? userId = GetUserId();
            // Anonymous visitors keep this empty user object, so the model is still built from it
            // when no user id is present.
            var user = new SERP.Identity.DB.Entities.IdmUser();
            if (userId.HasValue)
            {
                // The lookup uses the tenant's root application id, not an id taken from the
                // module.
                user = await _userService.FindAsync(_tenantSetting.RootAppId, userId.Value);
            }

            var sendFeedbackViewModel = new SendFeedbackViewModel()
            {
                UserId = user.Id,
                UserName = user.Name
            };
            // The processed module data is mapped onto the already-filled model, and the mapped
            // result replaces it.
            sendFeedbackViewModel = viewModel.AutoMap<ModuleViewModel, SendFeedbackViewModel>(sendFeedbackViewModel);

            return View(viewPath, sendFeedbackViewModel);
        }
    }
}
