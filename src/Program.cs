/*
 * Starts the web host with default configuration, lets Startup register services and build the
 * request pipeline, and serves static content from wwwroot; Run blocks until shutdown.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;

namespace WebApplication8
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Host.CreateDefaultBuilder(args)
                .ConfigureWebHostDefaults(webBuilder => webBuilder.UseStartup<Startup>().UseWebRoot("wwwroot"))
                .Build()
                .Run();
        }
    }
}
