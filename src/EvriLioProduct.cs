using System.Collections.Generic;
using SsOutlook;

namespace EvriLio
{
    /// <summary>
    /// This add-in as a product: its resources live under the EvriLio namespace of EvriLio.dll.
    /// </summary>
    public class EvriLioProduct : BizProduct
    {
        public EvriLioProduct() : base(new List<ExternallyProduct>())
        {
        }

        protected override string getResourceNamespaceName()
        {
            return "EvriLio";
        }

        protected override string getAddinDll()
        {
            return "EvriLio.dll";
        }
    }
}
