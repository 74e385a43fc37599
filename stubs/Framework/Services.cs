// Stand-in for the portal framework's category and feedback services.
using SERP.BaseService.Entities;
using SERP.Framework.Business;
using SERP.Framework.Entities.Enums;
using SERP.Framework.Entities.Metadata;

namespace SERP.Framework.Business
{
    public class BaseCategoryModel
    {
        public Guid Id { set; get; }

        public string? Type { set; get; }

        public string? Alias { set; get; }
    }
}

namespace SERP.BaseCategory.Business
{
    public interface IBaseCategoryService
    {
        Task<BaseCategoryModel?> FindByAliasAsync(Guid appId, string type, string alias);
    }

    public class BaseCategoryService : IBaseCategoryService
    {
        public List<BaseCategoryModel> Categories { set; get; } = new();

        public Task<BaseCategoryModel?> FindByAliasAsync(Guid appId, string type, string alias)
        {
            return Task.FromResult(Categories.FirstOrDefault(c => c.Type == type && c.Alias == alias));
        }
    }
}

namespace SERP.BaseService.Entities
{
    public class FeedbackEntity
    {
        public Guid Id { set; get; }

        public string? Username { set; get; }

        public string? FeedbackType { set; get; }

        public string? Subject { set; get; }

        public string? Content { set; get; }

        public string? UserFullname { set; get; }

        public StatusEnum StatusObj { set; get; }

        public Guid? CreatedByUserId { set; get; }

        public DateTime DueDate { set; get; }

        public string? ObjectCode { set; get; }

        public string? ObjectId { set; get; }

        public List<MetadataValue>? MetadataContentObjs { set; get; }
    }
}

namespace SERP.BaseFeedback.Business
{
    public interface IFeedbackService
    {
        Task<FeedbackEntity?> SaveAsync(Guid appId, FeedbackEntity entity, Guid userId);
    }

    public class FeedbackService : IFeedbackService
    {
        public List<FeedbackEntity> Items { set; get; } = new();

        public Task<FeedbackEntity?> SaveAsync(Guid appId, FeedbackEntity entity, Guid userId)
        {
            entity.Id = Guid.NewGuid();
            Items.Add(entity);
            return Task.FromResult<FeedbackEntity?>(entity);
        }
    }
}
