// Stand-in for the licence library (Sealed.ELicenseType): the licensed products and features.
namespace Sealed
{
    public enum ELicenseType { etNone, Attache, Attach, etAddrbook, etExtendTemplate }
}
