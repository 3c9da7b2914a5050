// Stand-in for the .NET Micro Framework's System.Net.HttpListener and the classes that come with it,
// the members DemoWebServer calls. The work is handed on to the framework's own HttpListener,
// reached under the extern alias "desktop" (DesktopHttpListener.targets).
extern alias desktop;

using System.IO;

namespace System.Net
{
    public class HttpListener
    {
        private readonly desktop::System.Net.HttpListener _listener = new desktop::System.Net.HttpListener();

        public HttpListener(string prefix, int port)
        {
            _listener.Prefixes.Add(prefix + "://+:" + port + "/");
        }

        public void Start()
        {
            _listener.Start();
        }

        public HttpListenerContext GetContext()
        {
            return new HttpListenerContext(_listener.GetContext());
        }
    }

    public class HttpListenerContext
    {
        private readonly desktop::System.Net.HttpListenerContext _context;

        internal HttpListenerContext(desktop::System.Net.HttpListenerContext context)
        {
            _context = context;
            Request = new HttpListenerRequest(context.Request);
            Response = new HttpListenerResponse(context.Response);
        }

        public HttpListenerRequest Request { get; }

        public HttpListenerResponse Response { get; }

        public void Close()
        {
            _context.Response.Close();
        }
    }

    public class HttpListenerRequest
    {
        private readonly desktop::System.Net.HttpListenerRequest _request;

        internal HttpListenerRequest(desktop::System.Net.HttpListenerRequest request)
        {
            _request = request;
        }

        public string RawUrl
        {
            get { return _request.RawUrl; }
        }
    }

    public class HttpListenerResponse
    {
        private readonly desktop::System.Net.HttpListenerResponse _response;

        internal HttpListenerResponse(desktop::System.Net.HttpListenerResponse response)
        {
            _response = response;
        }

        public int StatusCode
        {
            get { return _response.StatusCode; }
            set { _response.StatusCode = value; }
        }

        public string ContentType
        {
            get { return _response.ContentType; }
            set { _response.ContentType = value; }
        }

        public Stream OutputStream
        {
            get { return _response.OutputStream; }
        }
    }
}
