/*
 * Describes one GraphQL operation through its query text, operation name and variables, typed by
 * its response.
 */
namespace Mivolin.Application.Common.Interfaces
{
    public interface IGraphQLRequest<TResponse>
    {
        string Query { get; }

        string OperationName { get; }

        object Variables { get; }
    }
}
