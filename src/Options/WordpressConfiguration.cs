namespace Mivolin.Application.Common.Options;
public class WordpressConfiguration
{
    public string HeaderUrl { get; set; } = string.Empty;
    public string FooterUrl { get; set; } = string.Empty;
    public string Schema { get; set; } = string.Empty;
    public string Host { get; set; } = string.Empty;
}
