/*
 * Runs the app in memory through WebApplicationFactory, posts multipart uploads to the Uploader
 * controller, and checks the files written to disk, the Liste page and the Progress endpoint. Each
 * test gets its own temporary content root, which is deleted in Dispose. Uploaded names carry a
 * fresh Guid, so the assertions match only rows from the same test.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace WebApplication8.Tests
{
    // Every test that touches the static Startup.Progress stays in this class, so that they don't run at once.
    public class UploaderControllerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own empty directory.
        /// </summary>
        private readonly string root = Directory.CreateTempSubdirectory().FullName;
        private readonly WebApplicationFactory<Startup> factory = new WebApplicationFactory<Startup>();
        private readonly HttpClient client;

        public UploaderControllerTests()
        {
            // With the content root set here, the app's wwwroot web root resolves under this
            // directory, which is where the tests read uploads from.
            client = factory.WithWebHostBuilder(builder => builder.UseContentRoot(root)).CreateClient();
        }

        public void Dispose()
        {
            factory.Dispose();
            // The factory is disposed first, so the host has stopped before its content root is
            // removed.
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Every file goes under the form field "files" with its name as the file name; the body is
        /// returned without checking the status code.
        /// </summary>
        private async Task<string> Upload(params (string name, byte[] bytes)[] files)
        {
            var form = new MultipartFormDataContent();
            foreach (var (name, bytes) in files)
                form.Add(new ByteArrayContent(bytes), "files", name);
            var response = await client.PostAsync("/Uploader/Index", form);
            return await response.Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task Upload_WritesEachFileUnderWebRootUploads()
        {
            var text = new byte[] { 1, 2, 3 };
            var image = new byte[40000];
            // The fixed seed gives the same 40000 bytes on every run.
            new Random(1).NextBytes(image);

            Assert.Equal("success", await Upload(("a.txt", text), ("b.png", image)));

            Assert.Equal(text, File.ReadAllBytes(Path.Combine(root, "wwwroot", "uploads", "a.txt")));
            Assert.Equal(image, File.ReadAllBytes(Path.Combine(root, "wwwroot", "uploads", "b.png")));

            // Uploading an existing name must fail, with the server-side exception reaching the
            // caller through the test server, and the first file must stay unchanged.
            await Assert.ThrowsAsync<IOException>(() => Upload(("a.txt", image)));
            Assert.Equal(text, File.ReadAllBytes(Path.Combine(root, "wwwroot", "uploads", "a.txt")));
        }

        [Fact]
        public async Task Liste_ShowsEachUploadWithItsBareNameAndTypeFromTheExtension()
        {
            var id = Guid.NewGuid().ToString("N");
            // The backslash and slash prefixes check that only the bare file name reaches the
            // list.
            await Upload(("dir\\" + id + "a.txt", new byte[1]), ("dir/" + id + "b.png", new byte[1]),
                (id + "c.mp4", new byte[1]), (id + "d.zip", new byte[1]));

            var page = await client.GetStringAsync("/Uploader/Liste");

            // The number after the extension depends on it: .txt gives 3, .png 2, .mp4 1 and any
            // other extension 0.
            Assert.Contains("<td>" + id + "a.txt</td><td>.txt</td><td>3</td><td>1</td>", page);
            Assert.Contains("<td>" + id + "b.png</td><td>.png</td><td>2</td>", page);
            Assert.Contains("<td>" + id + "c.mp4</td><td>.mp4</td><td>1</td>", page);
            Assert.Contains("<td>" + id + "d.zip</td><td>.zip</td><td>0</td>", page);
        }

        [Fact]
        public async Task Progress_Reaches100AndSlidesAreNumberedInOrder()
        {
            var id = Guid.NewGuid().ToString("N");
            await Upload((id + "big.png", new byte[50000]), (id + "small.txt", new byte[10]));

            // Once the upload has finished, Progress must report 100.
            Assert.Equal("100", await (await client.PostAsync("/Uploader/Progress", null)).Content.ReadAsStringAsync());
            var page = await client.GetStringAsync("/Uploader/Liste");
            // Slides are numbered in upload order, so the first file gets 1 and the second gets 2.
            Assert.Contains("<td>1</td><td>" + id + "big.png</td>", page);
            Assert.Contains("<td>2</td><td>" + id + "small.txt</td>", page);
        }
    }
}
