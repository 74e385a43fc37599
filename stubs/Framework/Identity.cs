// Stand-in for the portal framework's identity services.
using SERP.Identity.DB.Entities;
using SERP.Identity.Entities;

namespace SERP.Identity.DB.Entities
{
    public class IdmUser
    {
        public Guid Id { set; get; }

        public string? Name { set; get; }
    }
}

namespace SERP.Identity.Entities
{
    public class RequestUser
    {
        public Guid AppId { set; get; }

        public Guid UserId { set; get; }
    }
}

namespace SERP.Identity.Common
{
    public static class RequestUserUtils
    {
        public static RequestUser CreateRequestUser(Guid appId, Guid userId)
        {
            return new RequestUser() { AppId = appId, UserId = userId };
        }
    }
}

namespace SERP.Identity.Business
{
    public interface IUserService
    {
        Task<IdmUser> FindAsync(Guid appId, Guid userId);
    }

    public class UserService : IUserService
    {
        public List<IdmUser> Users { set; get; } = new();

        public Task<IdmUser> FindAsync(Guid appId, Guid userId)
        {
            return Task.FromResult(Users.First(u => u.Id == userId));
        }
    }
}
