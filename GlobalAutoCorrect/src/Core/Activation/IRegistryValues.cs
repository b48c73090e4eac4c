/*
 * Reads and writes values keyed by RegistryValue, either as a string, through a typed try-get, or
 * set from any object.
 */
namespace GlobalAutoCorrect.Core.Activation
{
    public interface IRegistryValues
    {
        string GetValue(RegistryValue key);

        bool TryGet<T>(RegistryValue key, out T value);

        void SetValue(RegistryValue key, object value);
    }
}
