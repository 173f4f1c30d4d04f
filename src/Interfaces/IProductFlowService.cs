/*
 * Publishes an entity action for an account, with a success flag and optional extra data.
 */
namespace Mivolin.Application.Common.Interfaces
{
    public interface IProductFlowService
    {
        void Publish(
            string id,
            Guid accountId,
            string entity,
            string action,
            bool sucessed,
            IDictionary<string, object>? extraData = null);
    }
}
