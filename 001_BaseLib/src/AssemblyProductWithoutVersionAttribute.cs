/*
 * Custom attribute that holds one product-name string, set only by its constructor and exposed
 * through a getter-only property.
 */
using System;

namespace Base_Lib
{
    public class AssemblyProductWithoutVersionAttribute : Attribute
    {
        protected string _productWithoutVersion;

        public AssemblyProductWithoutVersionAttribute(string productWithoutVersion)
        {
            // No null check, so a null argument is stored and later returned as null.
            _productWithoutVersion = productWithoutVersion;
        }
        public string ProductWithoutVersion
        {
            get { return _productWithoutVersion; }
        }
    }
}
