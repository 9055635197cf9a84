/*
 * Posts text to an HTTP service at a caller-given host and port and returns the service's reply as
 * a string. Each public method first stores the address and a form-encoded body in the instance
 * fields, then calls the private sender, which reads those fields.
 */
namespace XSpinnerDll
{
	using System.Text;
	using System.Net;
	using System.Web;

	public class XSpinner
	{
		private string listenIP = "";
		private string listenPort = "";
		private string postData = "";

		public string XSpinContent3(string ip, string port, string xstext)
		{
			this.listenIP = ip;
			this.listenPort = port;
			// Only the text field is sent. UrlEncode stops any '&' or '=' inside the text from
			// being read as extra fields.
			this.postData = string.Format( "xstext={0}", HttpUtility.UrlEncode( xstext ) );
			return xspinner();
		}

		public string XSpinContent8(string ip, string port, string xstext, string spintype, string removeold, string protectw, string spinway, string thesaurus)
		{
			this.listenIP = ip;
			this.listenPort = port;
			postData = string.Format( "xstext={0}", HttpUtility.UrlEncode( xstext ) );
			//判断spintype参数
			if( spintype != "0" && spintype != "1" )
			{
				// Any other value, including null, becomes "1".
				spintype = "1";
			}
			postData += string.Format( "&spintype={0}", spintype );
			//判断removeold参数
			if( removeold != "0" && removeold != "1" )
			{
				// An invalid value falls back to "0" here, whereas spintype falls back to "1".
				removeold = "0";
			}
			postData += string.Format( "&removeold={0}", removeold );
			//判断protectw参数
			if( string.IsNullOrEmpty( protectw ) )
			{
				// A null or empty value is sent as the literal word "null" rather than being left
				// out.
				protectw = "null";
			}
			postData += string.Format( "&protectw={0}", HttpUtility.UrlEncode( protectw ) );
			//判断spinway参数
			if( spinway != "0" && spinway != "1" && spinway != "2" )
			{
				// For example, "3" or null becomes "0".
				spinway = "0";
			}
			postData += string.Format( "&spinway={0}", spinway );
			//判断thesaurus参数
			if( !string.IsNullOrEmpty(thesaurus) )
			{
				// When thesaurus is null or empty, the field is left out of the body entirely.
				postData += string.Format( "&thesaurus={0}", HttpUtility.UrlEncode( thesaurus ) );
			}
			return xspinner();
		}


		private string xspinner()
		{
			try
			{
				//构造webclient对象
				WebClient client = new WebClient();
				string url = string.Format( "http://{0}:{1}", listenIP, listenPort );
				byte[] bytes = Encoding.UTF8.GetBytes( postData );
				//请求文章洗稿
				byte[] rets = client.UploadData( url, "POST", bytes );
				string strRet = Encoding.UTF8.GetString( rets );
				return strRet;
			}
			catch
			{
			}

			// Any exception, such as a refused connection or an HTTP error status, returns the
			// same empty string as an empty reply.
			return "";
		}

	}
}
