using System;
using System.IO;
using System.Net.Mail;

namespace TriviaEngine.Coms
{
    public static class Email
    {
        /// <summary>
        /// Sends through the mail settings of the program's config file (system.net/mailSettings).
        /// A relative pickup folder lies in the program's folder.
        /// </summary>
        public static void SendMail(MailMessage message)
        {
            using (SmtpClient client = new SmtpClient())
            {
                if (client.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory && !Path.IsPathRooted(client.PickupDirectoryLocation))
                    client.PickupDirectoryLocation = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, client.PickupDirectoryLocation)).FullName;
                client.Send(message);
            }
        }
    }
}
