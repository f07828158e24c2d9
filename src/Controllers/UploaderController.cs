/*
 * Accepts uploaded files, writes each into the web root's uploads folder, and stores one Slides
 * row per file with its extension, name, order and a type code taken from the extension. Index
 * copies each file in 16 KB chunks and updates the static Startup.Progress percentage after every
 * chunk. Progress returns that value as text, so a client can poll it while an upload runs. Liste
 * renders all stored slides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using WebApplication8.Data;
using Microsoft.Net.Http.Headers;
using WebApplication8.Models;
using Microsoft.EntityFrameworkCore;

namespace WebApplication8.Controllers
{
    public class UploaderController : Controller
    {
        private IHostingEnvironment hostingEnvironment;

        private readonly ApplicationDbContext _context;

        public UploaderController(IHostingEnvironment hostingEnvironment, ApplicationDbContext context)
        {
            this.hostingEnvironment = hostingEnvironment;
            _context = context;
        }

        [HttpPost]
        public async Task<IActionResult> Index(IList<IFormFile> files)
        {
            // The progress value lives in a static field, so it is reset per request and shared by
            // concurrent uploads.
            Startup.Progress = 0;
            // If every file is empty, no chunk is read, so the division below never runs with a
            // zero total.
            var totalbyte = files.Sum(f => f.Length);
            long totalread = 0;
            int sira = 0;
            foreach (var f in files)
            {
                var filename = ContentDispositionHeaderValue.Parse(f.ContentDisposition).FileName;
                var safefilename = filename.ToString().Trim('"');
                safefilename = EnsureCorrectFilename(safefilename);
                byte[] buffer = new byte[16 * 1024];
                int read;
                // CreateNew throws if a file with this name already exists in uploads, which ends
                // the request before this file's row is saved.
                using (FileStream output = new FileStream(GetPathAndFilename(safefilename), FileMode.CreateNew))
                using (var cs = f.OpenReadStream())
                {
                    while ((read = cs.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        await output.WriteAsync(buffer, 0, read);
                        totalread += read;
                        // This is a percentage across all files; for example, 16384 of 65536 bytes
                        // gives 25. The float cast avoids integer division.
                        Startup.Progress = (int)((float)totalread / totalbyte * 100.0);
                        // Each chunk adds a 10 ms pause, so a 1 MB file (64 chunks) takes at least
                        // 640 ms.
                        await Task.Delay(10);
                    }
                    // This counts the files written so far in this request, so the first file gets
                    // Sira 1 and the second gets 2.
                    sira++;
                }

                var slides = new Slides();
                // Path holds only the extension, for example ".png" for "photo.png".
                slides.Path = GetExtension(safefilename);
                slides.DosyaAdi = safefilename;
                slides.Goster = 1;
                slides.Sira = sira;
                slides.Turu = GetTur(slides.Path);
                _context.Add(slides);
                // Changes are saved per file, so earlier files keep their rows if a later file
                // fails.
                await _context.SaveChangesAsync();
            }

            return Content("success");
        }

        public async Task<IActionResult> Liste()
        {
            return View(await _context.slides.ToListAsync());
        }

        [HttpPost]
        public ActionResult Progress()
        {
            return Content(Startup.Progress.ToString());
        }

        private string EnsureCorrectFilename(string filename)
        {
            // This strips any directory part sent with the name, so "C:\docs\a.png" becomes
            // "a.png".
            if (filename.Contains("\\"))
                filename = filename.Substring(filename.LastIndexOf("\\") + 1);

            if (filename.Contains("/"))
                filename = filename.Substring(filename.LastIndexOf("/") + 1);

            return filename;
        }

        private string GetPathAndFilename(string filename)
        {
            string path = this.hostingEnvironment.WebRootPath + "/uploads/";

            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            return path + filename;
        }

        private string GetExtension(string filename)
        {
            return Path.GetExtension(filename);
        }

        /// <summary>
        /// Extensions map to 3 for text documents, 1 for video, 2 for images and 0 otherwise. The
        /// comparison is case-sensitive, so ".JPG" gives 0.
        /// </summary>
        private int GetTur(string Ext)
        {
            int tur = 0;
            if(Ext == ".txt" || Ext == ".doc" || Ext == ".docx" || Ext == ".rtf")
            {
                tur = 3;
            }
            else if(Ext == ".mp4" || Ext == ".ogv" || Ext == ".webm")
            {
                tur = 1;
            }
            else if(Ext == ".jpg" || Ext == ".jpeg"|| Ext == ".png" || Ext == ".bmp" || Ext == ".gif"|| Ext == ".img" || Ext == ".tga" || Ext == ".wmf" || Ext == ".tiff" || Ext == ".pct" || Ext == ".jpe" || Ext == ".pbg" )
            {
                tur = 2;
            }
            return tur;
        }
    }
}
