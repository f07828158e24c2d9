/*
 * Sets up Entity Framework Core access to the slides table, with options such as the database
 * provider passed in through dependency injection.
 */
using Microsoft.EntityFrameworkCore;
using WebApplication8.Models;

namespace WebApplication8.Data
{
    public class ApplicationDbContext : DbContext
    {
        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : base(options)
        {
        }

        public DbSet<Slides> slides { get; set; }
    }
}
