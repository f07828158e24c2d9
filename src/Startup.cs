/*
 * Registers a SQLite-backed ApplicationDbContext and MVC controllers, makes sure the database
 * schema exists, then routes requests to controller actions by URL.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using WebApplication8.Data;

namespace WebApplication8
{
    public class Startup
    {
        /// <summary>
        /// Static, so one value is shared by every request and by every host running in the same
        /// process.
        /// </summary>
        public static int Progress { get; set; }

        public void ConfigureServices(IServiceCollection services)
        {
            services.AddDbContext<ApplicationDbContext>(options => options.UseSqlite("Data Source=app.db"));
            services.AddControllersWithViews();
        }

        public void Configure(IApplicationBuilder app)
        {
            // AddDbContext registers the context as scoped, so it is resolved from a created scope
            // and disposed with it.
            using (var scope = app.ApplicationServices.CreateScope())
            {
                // Creates the database and schema only if they don't exist yet; an existing
                // database is left as it is.
                scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Database.EnsureCreated();
            }

            app.UseRouting();
            // The pattern has no defaults, so both parts must appear in the URL, as in
            // /Uploader/Liste.
            app.UseEndpoints(endpoints => endpoints.MapControllerRoute("default", "{controller}/{action}"));
        }
    }
}
