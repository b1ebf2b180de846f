// Stand-in for the Amazon search web service, which can't be reached from here. It answers the
// SOAP KeywordSearchRequest that src/AmazonSearchService.cs sends by searching catalog.txt beside
// this file (a line a product: artist, product name, large, medium and small image file, tab
// separated), and serves those images from images/ over HTTP. It listens on 127.0.0.1 only.
// Run: mono SearchService.exe [http://127.0.0.1:8731/] [folder of catalog.txt]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

class SearchService
{
	const string Ns = "http://soap.amazon.com";
	const int PageSize = 20;

	static string prefix, folder;

	static void Main(string[] args)
	{
		prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8731/";
		folder = args.Length > 1 ? args[1] : ".";

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		Console.WriteLine("search service stand-in on " + prefix);

		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			try
			{
				if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath.StartsWith("/images/"))
					ServeImage(context);
				else
					Search(context);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				context.Response.StatusCode = 500;
			}
			context.Response.Close();
		}
	}

	static void ServeImage(HttpListenerContext context)
	{
		string file = Path.Combine(folder, "images", Path.GetFileName(context.Request.Url.AbsolutePath));
		if (!File.Exists(file))
		{
			context.Response.StatusCode = 404;
			return;
		}
		byte[] bytes = File.ReadAllBytes(file);
		context.Response.ContentType = "image/png";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
	}

	static string Field(XmlDocument request, string name)
	{
		XmlNode node = request.SelectSingleNode("//*[local-name()='KeywordSearchRequest']/*[local-name()='" + name + "']");
		return node == null ? "" : node.InnerText;
	}

	// Every word of the keyword must be in the product's artist or its name, case ignored.
	static List<string[]> Matches(string keyword)
	{
		string[] words = keyword.ToLowerInvariant().Split(new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
		List<string[]> found = new List<string[]>();
		foreach (string line in File.ReadAllLines(Path.Combine(folder, "catalog.txt")))
		{
			string[] product = line.Split('\t');
			if (product.Length < 5)
				continue;
			string artist = product[0].ToLowerInvariant(), name = product[1].ToLowerInvariant();
			bool all = true;
			foreach (string word in words)
				all = all && (artist.Contains(word) || name.Contains(word));
			if (all)
				found.Add(product);
		}
		return found;
	}

	static void Search(HttpListenerContext context)
	{
		XmlDocument request = new XmlDocument();
		request.Load(context.Request.InputStream);

		List<string[]> found = Matches(Field(request, "keyword"));
		string pageText = Field(request, "page");
		int page = pageText == "" ? 1 : int.Parse(pageText);
		int totalPages = (found.Count + PageSize - 1) / PageSize;

		context.Response.ContentType = "text/xml; charset=utf-8";
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = new UTF8Encoding(false);
		XmlWriter w = XmlWriter.Create(context.Response.OutputStream, settings);
		w.WriteStartElement("soap", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
		w.WriteStartElement("soap", "Body", "http://schemas.xmlsoap.org/soap/envelope/");
		w.WriteStartElement("KeywordSearchRequestResponse", Ns);
		w.WriteStartElement("KeywordSearchRequestResult", Ns);
		w.WriteElementString("TotalPages", Ns, totalPages.ToString());
		if (found.Count > 0)
		{
			w.WriteStartElement("Details", Ns);
			for (int i = (page - 1) * PageSize; i < found.Count && i < page * PageSize; i++)
			{
				string[] product = found[i];
				w.WriteStartElement("Details", Ns);
				w.WriteElementString("ProductName", Ns, product[1]);
				w.WriteStartElement("Artists", Ns);
				w.WriteElementString("string", Ns, product[0]);
				w.WriteEndElement();
				w.WriteElementString("ImageUrlSmall", Ns, prefix + "images/" + product[4]);
				w.WriteElementString("ImageUrlMedium", Ns, prefix + "images/" + product[3]);
				w.WriteElementString("ImageUrlLarge", Ns, prefix + "images/" + product[2]);
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}
		w.WriteEndDocument();
		w.Close();
	}
}
