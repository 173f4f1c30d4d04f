/*
 * Contract for resolving an app's webpack chunk files by type and entrypoint.
 */
namespace Mivolin.Application.Common.Interfaces
{
    public interface IWebpackDataLoader
    {
        Task<string[]> GetChunksAsync(string name, string type, string entrypoint);
    }
}
