/*
 * Pairs a local file path with the name sent for it in a multipart upload; GetStream opens the
 * path for reading.
 */
namespace CydeZo.Utils.Http
{
    class HttpUploadFile
    {
        public string Path;
        public string Name;

        public HttpUploadFile(string NameLocal, string PathLocal)
        {
            this.Path = PathLocal;
            this.Name = NameLocal;
        }

        public System.IO.FileStream GetStream()
        {
            return System.IO.File.OpenRead(Path);
        }
    }
}
