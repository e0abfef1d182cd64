// Stand-in for the Seal utility library (Seal.General.IsEMail): the mail address checker the add-in
// keeps in BizLogic.MailChecker. The add-in only creates it, so it has no members yet.
namespace Seal.General
{
    public class IsEMail
    {
    }
}
