// Stand-in for UnityEngine.WWW: a request for a file by URL; its movie is a MovieTexture named after the URL (no video is
// decoded here).
namespace UnityEngine
{
    public class WWW
    {
        private readonly string _url;
        private MovieTexture _movie;

        public WWW(string url)
        {
            _url = url;
        }

        public MovieTexture movie
        {
            get
            {
                if (_movie == null)
                    _movie = new MovieTexture { name = _url };
                return _movie;
            }
        }
    }
}
