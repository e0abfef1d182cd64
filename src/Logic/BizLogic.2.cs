namespace EvriLio.Logic
{
	public partial class SettingsVersionChecker
	{
		private SsOutlook.AddinLogic Logic;
	}

	public partial class MailItemInfoHeader
	{
		private BizLogic Logic;
	}

	public partial class PasswordInfoHeader
	{
		private BizLogic Logic;
	}

	public partial class MailerAddinHeader
	{
		private BizLogic Logic;
	}
}
