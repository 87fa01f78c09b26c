/*
 * Sends one plain-text mail over SMTP after a regular expression checks the sender address. Host
 * and port come from environment variables with defaults, and the password comes from another
 * variable. The result is false only for a rejected sender; a failed send surfaces as an
 * exception.
 */
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

public static class MailSender
{
    public static bool SendMail(string toEmail, string fromEmail, string subject, string message)
    {
        if (!IsValidEmail(fromEmail))
        {
            return false;
        }

        using MailMessage mail = new MailMessage();
        mail.From = new MailAddress(fromEmail, fromEmail);
        mail.Sender = new MailAddress(fromEmail, fromEmail);

        // Only the sender is validated; the recipient goes in unchecked.
        mail.To.Add(toEmail);

        mail.Subject = subject;
        mail.Body = message;

        using SmtpClient smtpServer = new SmtpClient(System.Environment.GetEnvironmentVariable("GAME_SMTP_HOST") ?? "smtp.gmail.com");
        // A non-numeric port value makes int.Parse throw.
        smtpServer.Port = int.Parse(System.Environment.GetEnvironmentVariable("GAME_SMTP_PORT") ?? "587");
        // The account's password is a setting, kept out of the build.
        smtpServer.Credentials = new NetworkCredential("feedback-sender@mail.example", System.Environment.GetEnvironmentVariable("GAME_SMTP_PASSWORD"));
        smtpServer.EnableSsl = true;
        // The callback is set on the static ServicePointManager, so it stays in place after this
        // call. It accepts a certificate only when there are no policy errors.
        ServicePointManager.ServerCertificateValidationCallback = (System.Object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };

        // Отправляем письмо
        smtpServer.Send(mail);

        return true;
    }

    private static bool IsValidEmail(string email)
    {
        // Для проверки используем здесь регулярное выражение. 

        string strRegex = @"^([-a-zA-Z0-9][-.a-zA-Z0-9]*@[-.a-zA-Z0-9]+(\.[-.a-zA-Z0-9]+)*\.(com|edu|info|gov|int|mil|net|org|biz|name|museum|coop|aero|pro|tv|[a-zA-Z]{2}))$";

        Regex re = new Regex(strRegex, RegexOptions.IgnorePatternWhitespace);

        bool isEmail = false;

        // если у нас пустая строка, то сразу возвращаем false 
        // в противном случае проверяем на совпадение 
        if (string.IsNullOrEmpty(email))
        {
            isEmail = false;
        }
        else
        {
            isEmail = re.IsMatch(email);
        }

        return isEmail;
    }
}
