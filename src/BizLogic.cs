/*
 * Adds helpers to the licensed add-in logic: one creates a 7-Zip compressor for a working path,
 * and one shows a mail item after a delay.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using Outlook = Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace EvriLio
{
    public partial class BizLogic : SsOutlook.LicensedAddinLogic
    {
        /// <summary>
        /// Returns null when the compressor cannot be built, so callers must check for null.
        /// </summary>
        private SevenZip.SevenZipCompressor CreateCompressor(String work_path)
        {
            SevenZip.SevenZipCompressor zipper = null;
            try
            {
                zipper = new SevenZip.SevenZipCompressor(work_path);
            }
            catch (Exception e)
            {
                ErrorLog("Cannot create 7zip composer! : " + e.Message, "CreateCompressor");
            }

            return zipper;
        }

        /// <summary>
        /// Hands next_mail to a DelayEvent created with 200. DelayEvent_OnDelay later shows it.
        /// </summary>
        internal void DelayedDisplay(MailItem next_mail)
        {
            Seal.General.DelayEvent delayEvent = new Seal.General.DelayEvent(200);
            delayEvent.OnDelay += new Seal.General.DelayEventHandler(DelayEvent_OnDelay);
            delayEvent.Delay(next_mail);
        }

        void DelayEvent_OnDelay(object sender, EventArgs e)
        {
            // The mail is taken from sender, and any sender that is not a MailItem is ignored.
            Outlook.MailItem mail = sender as Outlook.MailItem;
            if (mail != null)
            {
                mail.Display();
            }
        }
    }
}
