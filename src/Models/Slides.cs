/*
 * Entity whose properties map to the columns of the slides table through ApplicationDbContext,
 * with Id as the key by EF Core convention.
 */
namespace WebApplication8.Models
{
    public class Slides
    {
        public int Id { get; set; }
        public string Path { get; set; }
        public string DosyaAdi { get; set; }
        public int Goster { get; set; }
        public int Sira { get; set; }
        public int Turu { get; set; }
    }
}
