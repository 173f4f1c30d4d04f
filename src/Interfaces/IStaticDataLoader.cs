/*
 * Contract for fetching a resource's text by URI.
 */
using System;
using System.Threading.Tasks;

namespace Mivolin.Application.Common.Interfaces
{
    public interface IStaticDataLoader
    {
        Task<string> GetAsync(Uri uri);
    }
}
