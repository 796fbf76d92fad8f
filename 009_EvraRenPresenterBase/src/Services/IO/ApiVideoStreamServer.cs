/*
 * Serves live camera images over plain HTTP as a multipart/x-mixed-replace JPEG stream. Start
 * registers the object as a project lifetime listener. Opening a project starts a background
 * accept thread, and closing the project stops it. Each accepted socket is handed to a thread-pool
 * worker. The worker parses the scene and camera from the request path, then writes the camera's
 * DisplayedImage in a loop, paced by the frame rate limit. The client list and the run flag are
 * shared by the accept thread, the workers and ServerStop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Text;
using System.Text.RegularExpressions;
using log4net;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;

namespace EvraRen.Presenter.Base.Services.IO {

  public class ApiVideoStreamServer : IUiProjectLifetimeEventListener {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private readonly UiProjectLifetimeManagerBase _projectManager;
    private ProjectRegistrationDisposableHelper _projectHelper;
    private ProjectUiServices _projectUiServices;
    /// <summary>
    /// Open client sockets; every access locks the list, because workers add and remove entries
    /// while ServerStop closes them.
    /// </summary>
    private List<Socket> _clients;
    private Thread _thread;
    private int _fps;
    private int _port;
    /// <summary>
    /// Polled by the accept loop and by every client loop; clearing it ends both after their
    /// current iteration.
    /// </summary>
    private bool _canThreadRun;
    private Socket _server;

    public ApiVideoStreamServer(UiProjectLifetimeManagerBase projectManager, int StreamPortNumber, int fps) {
      _projectManager = projectManager ?? throw new ArgumentNullException(nameof(projectManager));
      _clients = new List<Socket>();
      _thread = null;
      _fps = fps;
      _port = StreamPortNumber;
      _canThreadRun = true;
      _server = null;
    }

    public bool IsRunning => _thread != null && _thread.IsAlive;

    /// <summary>
    /// Only registers for project events. Listening begins in OnProjectOpened through ServerStart.
    /// </summary>
    public void Start() {
      if (!IsRunning) {
        _projectHelper = new ProjectRegistrationDisposableHelper(_projectManager, this);
      }
    }

    /// <summary>
    /// Does nothing unless Start registered a helper. It stops the thread first, then disposes the
    /// registration.
    /// </summary>
    public void Stop() {
      if (_projectHelper != null) {
        ServerStop();
        _projectHelper.Dispose();
        _projectHelper = null;
      }
    }

    private void ServerStart() {
      _canThreadRun = true;
      _thread = new Thread(ServerThread);
      _thread.IsBackground = true;
      _thread.Start();
    }

    /// <summary>
    /// Closing the listening socket makes the blocking Accept throw, so ServerThread leaves its
    /// loop and Join can return. Closing each client socket makes the pending writes in client
    /// loops fail, so those workers end.
    /// </summary>
    private void ServerStop() {
      if (IsRunning) {
        try {
          _canThreadRun = false;
          if (_server != null) {
            _server.Close();
          }
          _thread.Join();
          _thread.Abort();
        } finally {
          lock (_clients) {
            foreach (Socket client in _clients) {
              try {
                client.Close();
              } catch {
                // Do not handle this exception.
              }
            }
            _clients.Clear();
          }
          _thread = null;
        }
      }
    }

    /// <summary>
    /// Binds to every IPv4 address on the configured port with a backlog of 10. The loop ends when
    /// the flag is cleared or when Accept throws; the exception is logged as a warning and then
    /// _server is cleared.
    /// </summary>
    public void ServerThread(object state) {
      try {
        _server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        _server.Bind(new IPEndPoint(IPAddress.Any, _port));
        _server.Listen(10);
        Log.Info($"Video stream server started on port {_port}.");
        while (_canThreadRun) {
          ThreadPool.QueueUserWorkItem(new WaitCallback(ClientThread), _server.Accept());
        }
      } catch (Exception ex) {
        Log.Warn("Video stream server unknown server error.", ex);
      }
      Log.Info("Video stream server closed.");
      _server = null;
    }

    /// <summary>
    /// Expects a request line such as "GET /s1-c0 HTTP/1.1", which selects scene 1, camera 0. A
    /// non-matching request, or an index past the scene or camera count, gets a 404 and the
    /// connection is closed.
    /// </summary>
    private void ClientThread(object client) {
      Socket socket = (Socket)client;
      Log.Info("Video stream server new client from " + socket.RemoteEndPoint.ToString() + ".");
      lock (_clients) {
        _clients.Add(socket);
      }
      try {
        string boundary = "--boundary-" + Guid.NewGuid().ToString();
        // The stream owns the socket, so closing ns also closes the socket.
        NetworkStream ns = new NetworkStream(socket, true);
        int scene = 0;
        int camera = 0;
        byte[] bufferHTTP = null;
        try {
          // leaveOpen is true so that disposing the reader after the request line keeps the
          // network stream usable for the response.
          using (StreamReader sr = new StreamReader(ns, System.Text.Encoding.ASCII, false, 200, true)) {
            string request = sr.ReadLine();
            var match = System.Text.RegularExpressions.Regex.Match(request, @"GET /s([0-9]+)-c([0-9]+) .*");
            if (!match.Success) {
              Log.Warn($"Video stream server unknown request {request}.");
              WriteResult404(ns);
              ns.Close();
              return;
            }
            scene = int.Parse(match.Groups[1].Value);
            camera = int.Parse(match.Groups[2].Value);
            // Only upper bounds are checked, because the regex admits digits only. A number too
            // large for int makes int.Parse throw, and the catch below logs it.
            if (scene >= _projectUiServices.ProjectStorage.SceneStorages.Count || camera >= _projectUiServices.ProjectStorage.SceneStorages[scene].CameraStorages.Count) {
              Log.Warn($"Video stream server unknown scene {scene} and camera {camera}.");
              WriteResult404(ns);
              ns.Close();
              return;
            }
          }
          Log.Info($"Video stream server new connect to scene {scene} and camera {camera}.");

          // The header block ends with a single CRLF; the leading CRLF of the first part written
          // below supplies the blank line that ends it.
          bufferHTTP = System.Text.Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: multipart/x-mixed-replace; boundary={boundary}\r\n");
          ns.Write(bufferHTTP, 0, bufferHTTP.Length);
          ns.Flush();

          while (_canThreadRun) {
            Bitmap image = _projectUiServices.ProjectStorage.SceneStorages[scene].CameraStorages[camera].DisplayedImage;
            // Until the camera has an image, the loop waits one frame interval and retries. With
            // _fps at zero or below, it retries without sleeping.
            if (image == null) {
              if (_fps > 0) {
                // Integer division gives the delay, for example 25 fps gives 40 ms; any rate above
                // 1000 gives 0.
                Thread.Sleep(1000 / _fps);
              }
              continue;
            }

            MemoryStream imageStream = new MemoryStream();
            image.Save(imageStream, ImageFormat.Jpeg);
            // Each part is a boundary line plus JPEG headers, with Content-Length set to the
            // encoded byte count.
            bufferHTTP = System.Text.Encoding.ASCII.GetBytes($"\r\n{boundary}\r\nContent-Type: image/jpeg\r\nContent-Length: {imageStream.Length}\r\n\r\n");
            ns.Write(bufferHTTP, 0, bufferHTTP.Length);
            imageStream.WriteTo(ns);
            bufferHTTP = System.Text.Encoding.ASCII.GetBytes($"\r\n");
            ns.Write(bufferHTTP, 0, bufferHTTP.Length);
            ns.Flush();

            if (_fps > 0) {
              Thread.Sleep(1000 / _fps);
            }
          }
        } finally {
          ns.Close();
        }
      } catch (Exception ex) {
        Log.Warn("Video stream server unknown client error.", ex);
      } finally {
        lock (_clients) {
          _clients.Remove(socket);
        }
      }
    }

    /// <summary>
    /// Content-Length is the message's character count, which equals its byte count because the
    /// text is ASCII.
    /// </summary>
    private void WriteResult404(NetworkStream ns) {
      string message = "Stream not found.";
      string response = $"HTTP/1.1 404 Not found\r\nContent-Type: txt\r\nContent-Length: {message.Length}\r\n\r\n{message}";
      byte[] buffer = System.Text.Encoding.ASCII.GetBytes(response);
      ns.Write(buffer, 0, buffer.Length);
      ns.Flush();
    }

    /// <summary>
    /// The services are stored before the thread starts, because client workers read the project
    /// storage through them.
    /// </summary>
    void IUiProjectLifetimeEventListener.OnProjectOpened(ProjectUiServices services) {
      _projectUiServices = services;
      ServerStart();
    }

    /// <summary>
    /// The thread and clients are stopped before the services are cleared, so no worker reads a
    /// null storage.
    /// </summary>
    void IUiProjectLifetimeEventListener.OnProjectClosing() {
      ServerStop();
      _projectUiServices = null;
    }

    public void Dispose() {
      Stop();
    }
  }
}
