/*
 * Logs every HTTP exchange that passes through the handler: the request is written before it is
 * sent, then either the response or the exception, and each entry is tagged with the same random
 * id so the two can be paired. Text is gathered in a StringBuilder taken from the owning factory
 * and passed to its WriteAsync, with a fresh builder taken for each entry. With onlyHeaders set,
 * bodies are left out.
 */
using System;
using static System.Convert;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Utils
{
	public class HttpClientLoggingHandler : DelegatingHandler
	{
		private HttpClientLoggingHandlerFactory _owner;
		private readonly bool _onlyHeaders;

		public HttpClientLoggingHandler(HttpClientLoggingHandlerFactory owner, bool onlyHeaders)

		{
			_owner = owner;
			_onlyHeaders = onlyHeaders;
		}

		#region Overrides of DelegatingHandler
		
		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			// The "N" format gives 32 hex digits without hyphens.
			var id = Guid.NewGuid().ToString("N");
			var sb = _owner.GetFreeStringBuilder();
			sb.Append(DateTime.UtcNow.ToString("HH:mm:ss.f"));
			sb.AppendLine( " Request ("+id+"):");
			sb.AppendLine(request.ToString());
			if (!_onlyHeaders && request.Content != null)
			{
				// Gzip-encoded bodies are binary, so they are logged as base64 rather than as
				// decoded text; only this request read guards against OutOfMemoryException.
				if (!IsGZippedContent(request.Content))
					try
					{
						sb.AppendLine(await request.Content.ReadAsStringAsync().ConfigureAwait(false));
					}
					catch ( OutOfMemoryException )
					{
						sb.AppendLine("<OutOfMemoryException/>");
					}
				else
				{
					sb.Append("<base64>");
					var content = ToBase64String(await request.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
					sb.Append(content);
					sb.AppendLine("</base64>");
				}
			}
			sb.AppendLine();
			_owner.WriteAsync(sb);
			try
			{
				var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
				sb = _owner.GetFreeStringBuilder();
				sb.Append(DateTime.UtcNow.ToString("HH:mm:ss.f"));
				sb.AppendLine( " Response ("+id+"):");
				sb.AppendLine(response.ToString());
				if (!_onlyHeaders && response.Content != null)
				{
					if (!IsGZippedContent(response.Content))
						sb.AppendLine(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
					else
					{
						sb.Append("<base64>");
						var content = ToBase64String(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
						sb.Append(content);
						sb.AppendLine("</base64>");
					}
				}
				sb.AppendLine();
				_owner.WriteAsync(sb);
				return response;
			}
			catch (Exception exc)
			{
				sb = _owner.GetFreeStringBuilder();
				sb.Append(DateTime.UtcNow.ToString("HH:mm:ss.f"));
				sb.AppendLine( " Exception ("+id+"):");
				sb.AppendLine(exc.ToString());
				sb.AppendLine();
				sb.AppendLine("-------- Expanded start ("+id+")-----------------------------------");
				HttpClientLoggingHandlerFactory.ExpandAndWriteExcpetion(sb, exc);
				sb.AppendLine("-------- END -----------------------------------");
				sb.AppendLine();
				_owner.WriteAsync(sb);
				// A bare throw rethrows the exception with its original stack trace once the
				// failure has been logged.
				throw;
			}
		}
		#endregion //Overrides of DelegatingHandler
		
		#region Implementation

		/// <summary>
		/// Scans the content headers for Content-Encoding and splits each value on ';'. A token
		/// equal to "gzip" after trimming, in any case, sets the flag. Example: "GZip" gives true,
		/// "br" gives false.
		/// </summary>
		private bool IsGZippedContent(HttpContent content)
		{
			bool flag = false;
			foreach (var item in content.Headers)
			{
				if ("Content-Encoding".Equals(item.Key, StringComparison.OrdinalIgnoreCase))
				{
					flag = item.Value.SelectMany(item2 => item2.Split(';')).Any((string encoding) => encoding.Trim().Equals("gzip", StringComparison.OrdinalIgnoreCase));
				}
			}
			return flag;
		}
		#endregion //Implementation
	}
}
