/*
 * Handles the form's POST at route "feedback". It builds a draft feedback record from the posted
 * fields and links it to the category found by alias "thuvien" under "organization-type". The
 * record is saved through the feedback service. On success it redirects locally to returnUrl,
 * which defaults to the feedback list page. If the save returns null or any step throws, it
 * redirects to the list page with returnUrl and an error message in the query string.
 */
using Microsoft.AspNetCore.Mvc;
using SERP.BaseCategory.Business;
using SERP.BaseFeedback.Business;
using SERP.BaseService.Entities;
using SERP.Framework.Business;
using SERP.Framework.Common;
using SERP.Framework.Entities.Enums;
using SERP.Framework.Entities.Metadata;
using SERP.Framework.MvcModules;
using SERP.Identity.Business;
using SERP.Identity.Common;
using SERP.Identity.DB.Entities;
using SERP.Identity.Entities;
using SERP.OPACModules.LibrarySendFeedback.Models;
using SERP.PortalModules.Base.Business;
using SERP.PortalMVC.Controller;
using System.Threading.Tasks;
using System.Web;

namespace SERP.OPACModules.LibrarySendFeedback.Controller
{
    public class LibrarySendFeedbackController : BaseMvcController
    {
        private readonly IFeedbackService _feedbackService;
        private readonly IBaseCategoryService _baseCategoryService;
        private readonly ILogger<LibrarySendFeedbackController> _logger;

        public LibrarySendFeedbackController(IFeedbackService feedbackService, IBaseCategoryService baseCategoryService,
            TenantSettings tenantSetting, ILogger<LibrarySendFeedbackController> logger) : base(tenantSetting)
        {
            _feedbackService = feedbackService;
            _baseCategoryService = baseCategoryService;
            _logger = logger;
        }

        [Route("feedback")]
        [HttpPost]
        public async Task<IActionResult> SendingFeedback(SendFeedbackViewModel sendFeedbackModel, string? returnUrl = null)
        {
            Guid appId = GetApplicationId();
            Guid? userId = GetUserId();

            // Anonymous posts get Guid.Empty as the actor's user id, and actor.UserId is what
            // SaveAsync receives as the acting user.
            var actor = RequestUserUtils.CreateRequestUser(appId, userId ?? Guid.Empty);
            string listFeedbackUrlPage = "phan-hoi-gop-y.html";
            try
            {
                // The default is set before the lookups, so the error redirects in the catch block
                // also carry a returnUrl.
                if (string.IsNullOrEmpty(returnUrl)) {
                    returnUrl = Url.Content(listFeedbackUrlPage);
                }
                var library = await _baseCategoryService.FindByAliasAsync(appId, "organization-type", "thuvien");          

                // Username is filled only when a user id exists; the record starts as Draft, with
                // DueDate set to the server's local time.
                var result = await _feedbackService.SaveAsync(appId, new FeedbackEntity()
                {
                    Username = userId.HasValue ? User.Identity?.Name : null,
                    FeedbackType = "feedback",
                    Subject = sendFeedbackModel.QuestionTitle,
                    Content = sendFeedbackModel.QuestionContent,
                    UserFullname = sendFeedbackModel.UserFullName,
                    StatusObj = StatusEnum.Draft,
                    CreatedByUserId = userId,
                    DueDate = DateTime.Now,
                    ObjectCode = "thuvien",
                    ObjectId = library.Id.ToString(),
                    MetadataContentObjs = new List<MetadataValue>()
                    {
                        new MetadataValue()
                        {
                            // Email and phone are attached as metadata values keyed by field name.
                            FieldName = "Email",
                            FieldValues = sendFeedbackModel.Email
                        },
                        new MetadataValue()
                        {
                            FieldName = "PhoneNumber",
                            FieldValues = sendFeedbackModel.PhoneNumber
                        }
                    }
                }, actor.UserId);
                if (result != null)
                {
                    if (string.IsNullOrEmpty(returnUrl))
                    {
                        returnUrl = "/";
                    }
                    // The returnUrl gets a single leading "/", whether or not it already has one.
                    return LocalRedirect("/" + returnUrl.TrimStart('/'));
                }
                else
                {
                    // Both values are URL-encoded so each stays one query parameter; for example,
                    // a returnUrl of "/a?b=1" becomes "%2fa%3fb%3d1".
                    var urlErrorTo = $"/{listFeedbackUrlPage}?returnUrl={HttpUtility.UrlEncode(returnUrl)}&error={HttpUtility.UrlEncode("Gửi phản hồi - góp ý thất bại")}";
                    return LocalRedirect(urlErrorTo);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with an empty message, and the visitor sees only the
                // generic error carried by the redirect.
                _logger.LogError(ex, "");
                var urlErrorTo = $"/{listFeedbackUrlPage}?returnUrl={HttpUtility.UrlEncode(returnUrl)}&error={HttpUtility.UrlEncode("Lỗi không xác định")}";
                return LocalRedirect(urlErrorTo);
            }
        }
    }
}
