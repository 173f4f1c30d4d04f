/*
 * Gives command types a ToString that renders the instance as compact JSON.
 */
using Newtonsoft.Json;

namespace Mivolin.Application.Common;

public abstract class BaseCommand
{
    public override string ToString()
    {
        return JsonConvert.SerializeObject(this, Formatting.None);
    }
}
