/*
 * An exception that groups validation failures by property name into Failures and keeps a text
 * rendering of them in FormattedMessage. The list constructor chains to the parameterless one,
 * which starts an empty dictionary. It then fills the dictionary and builds the text again,
 * because the first rendering saw no failures. ToString places the formatted text between the
 * message and the stack trace.
 */
using FluentValidation.Results;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mivolin.Application.Common.Exceptions;

public class ValidationException : Exception
{
    public IDictionary<string, string[]> Failures { get; }

    public string FormattedMessage { get; }

    public ValidationException()
        : base("One or more validation failures have occurred.")
    {
        Failures = new Dictionary<string, string[]>();
        FormattedMessage = GetFormattedMessage();
    }

    public ValidationException(List<ValidationFailure> failures)
        : this()
    {
        // Distinct prevents duplicate property names
        foreach (var propertyName in failures.Select(e => e.PropertyName).Distinct())
        {
            var propertyFailures = failures
                .Where(e => e.PropertyName == propertyName)
                .Select(e => e.ErrorMessage)
                .ToArray();

            Failures.Add(propertyName, propertyFailures);
        }

        FormattedMessage = GetFormattedMessage();
    }

    private string GetFormattedMessage()
    {
        StringBuilder sb = new StringBuilder();

        foreach (var key in Failures.Keys)
        {
            if (!string.IsNullOrEmpty(key))
            {
                sb.Append(key + ":");
            }

            bool first = true;
            foreach (var error in Failures[key])
            {
                // The first error follows "Name:" after a space, or with nothing when the key is
                // empty, and later errors follow ", ". For example, Age with two errors gives
                // "Age: too low, required".
                sb.Append(first 
                    ? string.IsNullOrEmpty(key) ? "" : " "
                    : ", ");
                sb.Append(error);
                first = false;
            }

            sb.AppendLine();
        }

        return sb.ToString().TrimEnd('\r', '\n');
    }

    public override string ToString() => 
        $"{GetType().Name}: {Message}\r\n'{FormattedMessage}'\r\n{StackTrace}";
}
