// Stand-in for the portal that loads the module: settings, in-memory services, a sign-in and one page.
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using SERP.BaseCategory.Business;
using SERP.BaseFeedback.Business;
using SERP.Framework.Business;
using SERP.Framework.Common;
using SERP.Identity.Business;
using SERP.Identity.DB.Entities;
using SERP.PortalModules.Base.Business;
using System.Security.Claims;
using Weikio.PluginFramework.Abstractions;

// Boots a host with cookie sign-in, singletons read from the TenantSettings, Users and Categories
// configuration sections, in-memory feedback storage reachable as both FeedbackService and
// IFeedbackService, and a /signin/{id} route.
var builder = WebApplication.CreateBuilder(args);
var config = builder.Configuration;
var portal = new PortalStub();
builder.Services.AddControllers();
builder.Services.AddRazorPages();
builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie();
builder.Services.AddSingleton(config.GetSection("TenantSettings").Get<TenantSettings>()!);
builder.Services.AddSingleton<IUserService>(new UserService() { Users = config.GetSection("Users").Get<List<IdmUser>>()! });
builder.Services.AddSingleton<IBaseCategoryService>(new BaseCategoryService()
{
    Categories = config.GetSection("Categories").Get<List<BaseCategoryModel>>()!
});
builder.Services.AddSingleton<FeedbackService>();
builder.Services.AddSingleton<IFeedbackService>(s => s.GetRequiredService<FeedbackService>());
builder.Services.AddSingleton<IPortalSettingService>(portal).AddSingleton<IPluginCatalog>(portal);

var app = builder.Build();
app.UseAuthentication();
app.MapControllers();
app.MapRazorPages();
// Sign-in stand-in: signs in the configured user with this id.
app.MapGet("/signin/{id}", async (HttpContext context, Guid id, IUserService users, TenantSettings tenant) =>
{
    var user = await users.FindAsync(tenant.RootAppId, id);
    var identity = new ClaimsIdentity(new[]
    {
        new Claim(ClaimTypes.NameIdentifier, id.ToString()),
        new Claim(ClaimTypes.Name, user.Name ?? "")
    }, CookieAuthenticationDefaults.AuthenticationScheme);
    await context.SignInAsync(new ClaimsPrincipal(identity));
    return Results.Redirect("/phan-hoi-gop-y.html");
});
app.Run();

class PortalStub : IPortalSettingService, IPluginCatalog
{
}
