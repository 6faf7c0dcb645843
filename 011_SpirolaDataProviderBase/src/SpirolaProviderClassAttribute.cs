using System;

namespace SpirolaDataProviderBase
{
    /// <summary>
    /// Names, in a provider assembly, the class that implements ISpirolaDataProvider.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class SpirolaProviderClassAttribute : Attribute
    {
        public SpirolaProviderClassAttribute(string providerClassName)
        {
            ProviderClassName = providerClassName;
        }

        public string ProviderClassName { get; private set; }
    }
}
