// Stand-in for the add-in framework SsOutlook (ExternallyProduct: another product the running one works with): plain code.
namespace SsOutlook
{
    public class ExternallyProduct
    {
    }
}
