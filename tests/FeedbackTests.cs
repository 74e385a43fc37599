/*
 * Runs the portal in memory through WebApplicationFactory and checks the feedback page and the
 * /feedback post end to end over HTTP. Each test builds its own host with Start, so singletons
 * such as the stored feedback list start empty, and a test may swap services before the host is
 * built. Signing in goes through the /signin route, and the client keeps its cookie for later
 * requests in the same test. Results are read from decoded HTML, from redirect Location headers
 * and from the FeedbackService list that posts write to.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using SERP.BaseCategory.Business;
using SERP.BaseFeedback.Business;
using SERP.BaseService.Entities;
using SERP.Framework.Entities.Enums;
using System.Net;
using System.Web;

namespace Tests
{
    public class FeedbackTests
    {
        /// <summary>
        /// Must be the id of a user in the Users configuration section whose name is UserName.
        /// </summary>
        private const string UserId = "00000000-0000-0000-0000-000000000001";
        private const string UserName = "Nguyễn Thị Hoa";

        private static (WebApplicationFactory<Program>, HttpClient) Start(Action<IServiceCollection>? services = null)
        {
            // ConfigureTestServices runs after Program's registrations, so a singleton added here
            // is the one resolved for its interface.
            var factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b.ConfigureTestServices(services ?? (_ => { })));
            // Redirects are not followed so tests can read the Location header.
            return (factory, factory.CreateClient(new() { AllowAutoRedirect = false }));
        }

        private static async Task<string> Page(HttpClient client, string url = "/phan-hoi-gop-y.html")
        {
            // Razor writes non-ASCII characters as numeric entities by default, so decoding lets
            // the Vietnamese text be compared literally.
            return WebUtility.HtmlDecode(await client.GetStringAsync(url));
        }

        private static Task<HttpResponseMessage> Post(HttpClient client, string query = "")
        {
            // Form encoding turns each plus into a space, so the handler receives Ngô Lan and Giờ
            // mở.
            return client.PostAsync("/feedback" + query, new StringContent(
                "UserFullName=Ngô+Lan&Email=a@b.vn&PhoneNumber=0900&QuestionTitle=Giờ+mở&QuestionContent=Mấy+giờ?",
                null, "application/x-www-form-urlencoded"));
        }

        [Fact]
        public async Task FormIsPrefilledForSignedInUser()
        {
            var (_, client) = Start();
            var html = await Page(client);
            // Anonymous visitors get Guid.Empty in the hidden UserId field and no name.
            Assert.Contains($"name=\"UserId\" value=\"{Guid.Empty}\"", html);
            Assert.DoesNotContain(UserName, html);

            await client.GetAsync("/signin/" + UserId);
            html = await Page(client);
            Assert.Contains($"name=\"UserId\" value=\"{UserId}\"", html);
            Assert.Contains($"name=\"UserFullName\" value=\"{UserName}\"", html);
            Assert.Contains("<h2>Gửi phản hồi - góp ý</h2>", html);
        }

        [Fact]
        public async Task PostedFeedbackIsSavedAndRedirects()
        {
            var (factory, client) = Start();
            // Program forwards IFeedbackService to this singleton, so this is the live list the
            // controller saves into.
            var saved = factory.Services.GetRequiredService<FeedbackService>().Items;
            // An anonymous post without returnUrl returns to the feedback page and stores no user
            // name or creator id.
            Assert.Equal("/phan-hoi-gop-y.html", (await Post(client)).Headers.Location!.OriginalString);
            Assert.Null(saved[0].Username);
            Assert.Null(saved[0].CreatedByUserId);

            await client.GetAsync("/signin/" + UserId);
            // A returnUrl without a leading slash gets one; the last post shows an existing slash
            // is not doubled.
            Assert.Equal("/trang-chu.html", (await Post(client, "?returnUrl=trang-chu.html")).Headers.Location!.OriginalString);
            var item = saved[1];
            Assert.Equal(("Giờ mở", "Mấy giờ?", "Ngô Lan"), (item.Subject, item.Content, item.UserFullname));
            Assert.Equal((StatusEnum.Draft, "feedback", UserName), (item.StatusObj, item.FeedbackType, item.Username));
            // Neither value is in the posted form, so both are set by the handler.
            Assert.Equal((Guid.Parse(UserId), "thuvien", "00000000-0000-0000-0000-0000000000c1"),
                (item.CreatedByUserId, item.ObjectCode, item.ObjectId));
            // Email and PhoneNumber, which have no entity property, are stored as metadata pairs
            // in this order.
            Assert.Equal("Email=a@b.vn PhoneNumber=0900",
                string.Join(" ", item.MetadataContentObjs!.Select(m => $"{m.FieldName}={m.FieldValues}")));
            Assert.Contains("<li>Giờ mở - Ngô Lan</li>", await Page(client));
            Assert.Equal("/trang-chu.html", (await Post(client, "?returnUrl=/trang-chu.html")).Headers.Location!.OriginalString);
        }

        [Fact]
        public async Task FailuresRedirectToListPageWithError()
        {
            // Uses a fresh host with the given replacement, posts anonymously and checks both the
            // redirect and the message the page shows for it.
            async Task AssertError(Action<IServiceCollection> services, string error)
            {
                var (_, client) = Start(services);
                var location = (await Post(client)).Headers.Location!.OriginalString;
                // HttpUtility.UrlEncode writes spaces as plus and non-ASCII as UTF-8 percent
                // escapes, so the handler must encode the error the same way.
                Assert.Equal($"/phan-hoi-gop-y.html?returnUrl=phan-hoi-gop-y.html&error={HttpUtility.UrlEncode(error)}", location);
                Assert.Contains($"<p>{error}</p>", await Page(client, location));
            }
            // A category service with no categories makes the lookup return null, which is
            // reported as the generic error.
            await AssertError(s => s.AddSingleton<IBaseCategoryService>(new BaseCategoryService()), "Lỗi không xác định");
            await AssertError(s => s.AddSingleton<IFeedbackService>(new FailingFeedbackService()), "Gửi phản hồi - góp ý thất bại");
        }

        private class FailingFeedbackService : IFeedbackService
        {
            public Task<FeedbackEntity?> SaveAsync(Guid appId, FeedbackEntity entity, Guid userId)
            {
                return Task.FromResult<FeedbackEntity?>(null);
            }
        }
    }
}
