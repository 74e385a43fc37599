/*
 * Carries the feedback form's data: the view component fills UserId and UserName, and the
 * controller reads the name, contact and question fields from the posted form.
 */
using SERP.Framework.MvcModules;

namespace SERP.OPACModules.LibrarySendFeedback.Models
{
    public class SendFeedbackViewModel : ModuleViewModel
    {
        public Guid UserId { set; get; }

        public string? UserName { set; get; }

        public string? UserFullName { set; get; }

        public string? Email { set; get; }

        public string? PhoneNumber { set; get; }

        public string? QuestionTitle { set; get; }

        public string? QuestionContent { set; get; }
    }
}
