/*
 * Wraps one user property as a single value string.
 */
namespace GlobalAutoCorrect.Core.Logging
{
    public interface IUserPropertyValue
    {
        string value { get; set; }
    }
}
