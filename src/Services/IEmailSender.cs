/*
 * Defines the contract for sending an email with a subject and a message body.
 */
using System.Threading.Tasks;

namespace WebApplication8.Services
{
    public interface IEmailSender
    {
        Task SendEmailAsync(string email, string subject, string message);
    }
}
