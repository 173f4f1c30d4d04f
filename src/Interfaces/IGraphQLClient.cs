/*
 * Sends GraphQL queries and mutations asynchronously, each typed by its request's response type,
 * with a cancellation token that defaults to none.
 */
namespace Mivolin.Application.Common.Interfaces
{
    public interface IGraphQLClient
    {
        Task<TResponse> SendQueryAsync<TResponse>(
            IGraphQLRequest<TResponse> request,
            CancellationToken token = default(CancellationToken));

        Task<TResponse> SendMutationAsync<TResponse>(
            IGraphQLRequest<TResponse> request,
            CancellationToken token = default(CancellationToken));
    }
}
