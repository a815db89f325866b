/*
 * Stores an uploaded media file for signed-in users who pass the access filter. The
 * client-supplied name is checked against the media extension list, cut down to its bare file
 * name, and written under wwwroot/uploads/media in the content root.
 */
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using System.IO;

namespace Customer.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = CookieAuthenticationDefaults.AuthenticationScheme)]
    [AccessControlFilter]
    public class FileController : ControllerBase
    {
        // The media that the media pages offer: documents and videos.
        private static readonly string[] MediaExtensions = { ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".mp4", ".webm" };

        private readonly IWebHostEnvironment _webHostEnvironment;

        public FileController(IWebHostEnvironment webHostEnvironment)
        {
            _webHostEnvironment = webHostEnvironment;
        }

        [HttpPost("upload")]
        public async Task<IActionResult> UploadFile(IFormFile file, [FromForm] string fileName)
        {
            var contentRootPath = _webHostEnvironment.ContentRootPath;
            var folderPath = Path.Combine(contentRootPath, "wwwroot", "uploads/media/");
            // When the content root is an absolute path, Path.Combine returns folderPath
            // unchanged, so the current directory has no effect.
            var path = Path.Combine(Directory.GetCurrentDirectory(), folderPath);

            // The check ignores case: "Report.PDF" yields ".pdf" and passes, while "clip.avi" gets
            // a 400 response.
            if (!MediaExtensions.Contains(Path.GetExtension(fileName).ToLowerInvariant()))
            {
                return BadRequest();
            }

            // Combine path and file name
            var filePath = Path.Combine(path, Path.GetFileName(fileName));

            // Create a new file stream and copy the file content to it
            await using (var stream = new FileStream(filePath, FileMode.Create))
            {
                // Because the stream was opened with FileMode.Create, an existing file with the
                // same name is overwritten.
                await file.CopyToAsync(stream);
            }

            return Ok("OK");
        }
    }
}
