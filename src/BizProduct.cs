/*
 * Defines an abstract product base over ThisProduct that passes the product list to its base
 * constructor and exposes two names that each subclass must supply.
 */
using System.Collections.Generic;
using SsOutlook;

namespace EvriLio
{
    public abstract class BizProduct : ThisProduct
    {
        public string ResourceNamespaceName { get { return getResourceNamespaceName(); } }
        public string AddinDll { get { return getAddinDll(); } }

        public BizProduct(List<ExternallyProduct> externally_products)
                : base(externally_products)
        {
        }

        protected abstract string getResourceNamespaceName();
        protected abstract string getAddinDll();
    }
}
