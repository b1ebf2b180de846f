using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace tordeRio.com.amazon.soap
{
	/// <summary>
	/// Client of the Amazon search web service (web reference), with only the search the program
	/// calls. The appSettings entry "tordeRio.com.amazon.soap.AmazonSearchService" sets its Url.
	/// </summary>
	[WebServiceBinding(Name = "AmazonSearchBinding", Namespace = "http://soap.amazon.com")]
	public class AmazonSearchService : SoapHttpClientProtocol
	{
		// Read once, before the first client is made: under Mono, making one puts in System.Web's
		// configuration system, which in a host such as the test host no longer finds this setting.
		private static readonly string urlSetting = ConfigurationManager.AppSettings["tordeRio.com.amazon.soap.AmazonSearchService"];

		public AmazonSearchService()
		{
			if (urlSetting != null)
			{
				this.Url = urlSetting;
			}
			else
			{
				this.Url = "http://soap.amazon.com/onca/soap3";
			}
		}

		[SoapDocumentMethod("http://soap.amazon.com", RequestNamespace = "http://soap.amazon.com", ResponseNamespace = "http://soap.amazon.com")]
		public ProductInfo KeywordSearchRequest(KeywordRequest KeywordSearchRequest)
		{
			object[] results = this.Invoke("KeywordSearchRequest", new object[] {KeywordSearchRequest});

			return (ProductInfo) results[0];
		}
	}

	[XmlType(Namespace = "http://soap.amazon.com")]
	public class KeywordRequest
	{
		public string keyword;
		public string page;
		public string mode;
		public string type;
		public string devtag;
	}

	[XmlType(Namespace = "http://soap.amazon.com")]
	public class ProductInfo
	{
		public string TotalPages;
		public Details[] Details;
	}

	[XmlType(Namespace = "http://soap.amazon.com")]
	public class Details
	{
		public string ProductName;
		public string[] Artists;
		public string ImageUrlSmall;
		public string ImageUrlMedium;
		public string ImageUrlLarge;
	}
}
