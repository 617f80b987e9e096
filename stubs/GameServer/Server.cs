// Stand-in for the game server (the real one is not here): an HTTP server on 127.0.0.1 that decodes each
// request's "ato" field with the project's own GalroVo.ElneZa and answers from the seeded World.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using GalroVo;

namespace GameServer
{
	public class Server
	{
		readonly HttpListener listener = new HttpListener();

		public readonly World World = new World();

		public int Port { get; private set; }

		/// <summary>Listens on http://127.0.0.1:port/ and serves in the background; returns at once.</summary>
		public static Server Start(int port)
		{
			var server = new Server { Port = port };
			server.listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
			server.listener.Start();
			Task.Run(server.Serve);
			return server;
		}

		public void Stop()
		{
			listener.Close();
		}

		async Task Serve()
		{
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = await listener.GetContextAsync();
				} catch (Exception) {
					return;   // stopped
				}
				Handle(context);
			}
		}

		void Handle(HttpListenerContext context)
		{
			int status = 200;
			string text;
			try {
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				// The base64 is sent unescaped, so '+' stays '+': the field is cut out by hand.
				string ato = string.Empty;
				foreach (string part in body.Split('&'))
					if (part.StartsWith("ato="))
						ato = part.Substring(4);
				string[] fields = Regex.Split(ElneZa.Decode(ato), "` ");
				string[] path = context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
				string endpoint = path.Length >= 2 ? path[path.Length - 2] + "/" + path[path.Length - 1] : string.Empty;
				lock (World)
					text = World.Answer(endpoint, fields);
				if (text == null) {
					status = 404;
					text = "no such page: " + endpoint;
				}
			} catch (Exception e) {
				status = 500;
				text = e.Message;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8286;
			World world = Start(port).World;
			// The turn length in seconds and the turns to the game's end: after the port, else TURN_SECONDS and END_TURNS.
			string seconds = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("TURN_SECONDS");
			string turns = args.Length > 2 ? args[2] : Environment.GetEnvironmentVariable("END_TURNS");
			if (!string.IsNullOrEmpty(seconds))
				world.TurnSeconds = int.Parse(seconds);
			if (!string.IsNullOrEmpty(turns))
				world.EndTurn = world.StartTurn + int.Parse(turns);
			Console.WriteLine("listening on http://127.0.0.1:{0}/", port);
			// Runs until killed; stdin is not read, so it also runs in the background with none.
			new ManualResetEvent(false).WaitOne();
		}
	}
}
