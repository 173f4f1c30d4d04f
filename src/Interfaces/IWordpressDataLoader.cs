/*
 * Contract for loading per-host WordPress header and footer HTML.
 */
using System.Threading.Tasks;

namespace Mivolin.Application.Common.Interfaces;
public interface IWordpressDataLoader
{
    Task<string> LoadHeaderAsync();
    Task<string> LoadFooterAsync();
}
