// Stand-in for the game's ad-config server: GET /ads.php?appname=NAME answers the ids in ads.json (it serves this one game).
// Plain HTTP/1.1 on a TcpListener, so that proxy-form requests (an absolute URL, through http_proxy) are taken too.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

static class AdServer {
	static string config = Path.Combine(AppContext.BaseDirectory, "ads.json");

	static void Main(string[] args) {
		int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("Ad server on http://127.0.0.1:" + port + "/ads.php?appname=NAME");
		while (true) {
			TcpClient client = listener.AcceptTcpClient();
			Task.Run(() => Serve(client));
		}
	}

	static void Serve(TcpClient client) {
		using (client) {
			NetworkStream stream = client.GetStream();
			var reader = new StreamReader(stream, Encoding.ASCII);
			string[] request = (reader.ReadLine() ?? "").Split(' ');
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }   // headers: not needed
			int status = 404;
			string body = "{}";
			if (request.Length == 3 && request[0] == "GET") {
				// "/ads.php?..." or, through a proxy, "http://host/ads.php?..."
				Uri uri = new Uri(new Uri("http://localhost/"), request[1]);
				string name = null;
				foreach (string pair in uri.Query.TrimStart('?').Split('&'))
					if (pair.StartsWith("appname=")) name = Uri.UnescapeDataString(pair.Substring(8).Replace('+', ' '));
				if (uri.AbsolutePath == "/ads.php" && !string.IsNullOrEmpty(name)) {
					status = 200;
					body = File.ReadAllText(config);
				}
			}
			else status = 400;
			Console.WriteLine(string.Join(" ", request) + " -> " + status);
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : " Bad Request") +
				"\r\nContent-Type: application/json\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
			stream.Write(Encoding.ASCII.GetBytes(head));
			stream.Write(bytes);
		}
	}
}
