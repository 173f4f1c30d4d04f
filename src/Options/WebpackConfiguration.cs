/*
 * Holds the base URI that entrypoint manifest names resolve against; it must be configured.
 */
namespace Mivolin.Application.Common.Options;

public sealed class WebpackConfiguration
{
    public Uri EntrypointRootUri { get; set; } = null!;
}
