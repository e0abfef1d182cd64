// Stand-in for the add-in framework SsOutlook (ThisProduct: the description of the running product): plain code.
using System.Collections.Generic;

namespace SsOutlook
{
    /// <summary>The running product, with the other products it works with.</summary>
    public abstract class ThisProduct
    {
        protected readonly List<ExternallyProduct> ExternallyProducts;

        protected ThisProduct(List<ExternallyProduct> externally_products)
        {
            ExternallyProducts = externally_products ?? new List<ExternallyProduct>();
        }
    }
}
