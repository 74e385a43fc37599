using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using System.Net;

namespace Tests
{
    public class FeedbackTests
    {
        private const string UserId = "00000000-0000-0000-0000-000000000001";
        private const string UserName = "Nguyễn Thị Hoa";

        private static (WebApplicationFactory<Program>, HttpClient) Start(Action<IServiceCollection>? services = null)
        {
            var factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b.ConfigureTestServices(services ?? (_ => { })));
            return (factory, factory.CreateClient(new() { AllowAutoRedirect = false }));
        }

        private static async Task<string> Page(HttpClient client, string url = "/phan-hoi-gop-y.html")
        {
            return WebUtility.HtmlDecode(await client.GetStringAsync(url));
        }

        [Fact]
        public async Task FormIsPrefilledForSignedInUser()
        {
            var (_, client) = Start();
            var html = await Page(client);
            Assert.Contains($"name=\"UserId\" value=\"{Guid.Empty}\"", html);
            Assert.DoesNotContain(UserName, html);

            await client.GetAsync("/signin/" + UserId);
            html = await Page(client);
            Assert.Contains($"name=\"UserId\" value=\"{UserId}\"", html);
            Assert.Contains($"name=\"UserFullName\" value=\"{UserName}\"", html);
            Assert.Contains("<h2>Gửi phản hồi - góp ý</h2>", html);
        }
    }
}
