/*
 * Answers questions about caught exceptions from the generated HTTP clients and from networking
 * and cancellation code, so callers can branch on an error without unwrapping it by hand. Most
 * checks look at the exception itself and, when it is an AggregateException, at its inner
 * exceptions; a few also walk the InnerException chain. Each per-service HasErrorCode overload
 * pairs with a private IsErrorCode that matches that service's own Error model inside
 * HttpApiException.ErrorContent, optionally requiring a substring of its message text.
 * HasSequelizeError builds on the FTMCloud overload and falls back to parsing the raw error
 * content.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using FTMCloudServiceModel = Sync.JALTALOR.FTMCloud.Model;
using AlbumWalkGalleryModel = Sync.JALTALOR.AlbumWalkGallery.Model;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.SSO.Model;
using FTMWeatherModel = Sync.JALTALOR.FTMWeather.Model;
using Sync.JALTALOR.FTMCloud.Model;

namespace Sync.JALTALOR.Utils
{
	public static class HttpApiExceptionExtension
	{
		/// <summary>
		/// True when the exception, or any direct HttpApiException child of an AggregateException,
		/// carries an FTMCloud error with this code; nested aggregates are not searched, which is
		/// what HasErrorCodeRecursive adds.
		/// </summary>
		public static bool HasErrorCode(this Exception exception, FTMCloudServiceModel.Error.CodeEnum errorCode, string contains = null)
		{
			if (!(exception is HttpApiException httpApiException) || !IsErrorCode(httpApiException, errorCode, contains))
			{
				return exception is AggregateException aggregateException && aggregateException.InnerExceptions.OfType<HttpApiException>().Any((HttpApiException x) => IsErrorCode(x, errorCode, contains));
			}
			return true;
		}
		/// <summary>
		/// Same match as HasErrorCode, but recursing into every inner exception of an
		/// AggregateException reaches aggregates nested at any depth; exceptions reachable only
		/// through InnerException are not examined.
		/// </summary>
		public static bool HasErrorCodeRecursive(this Exception exception, FTMCloudServiceModel.Error.CodeEnum errorCode, string contains = null)
		{
			if (!(exception is HttpApiException httpApiException) || !IsErrorCode(httpApiException, errorCode, contains))
			{
				return exception is AggregateException aggregateException && aggregateException.InnerExceptions.Any((Exception x) => x.HasErrorCodeRecursive(errorCode, contains));
			}
			return true;
		}

		public static bool HasErrorCode(this Exception exception, AlbumWalkGalleryModel.Error.CodeEnum errorCode, string contains = null)
		{
			if (!(exception is HttpApiException httpApiException) || !IsErrorCode(httpApiException, errorCode, contains))
			{
				return exception is AggregateException aggregateException && aggregateException.InnerExceptions.OfType<HttpApiException>().Any((HttpApiException x) => IsErrorCode(x, errorCode, contains));
			}
			return true;
		}

		public static bool HasErrorCode(this Exception exception, SSO.Model.Error.CodeEnum errorCode, string contains = null)
		{
			if (!(exception is HttpApiException httpApiException) || !IsErrorCode(httpApiException, errorCode, contains))
			{
				return exception is AggregateException aggregateException && aggregateException.InnerExceptions.OfType<HttpApiException>().Any((HttpApiException x) => IsErrorCode(x, errorCode, contains));
			}
			return true;
		}

		public static bool HasErrorCode(this Exception exception, FTMWeatherModel.Error.CodeEnum errorCode, string contains = null)
		{
			if (!(exception is HttpApiException httpApiException) || !IsErrorCode(httpApiException, errorCode, contains))
			{
				return exception is AggregateException aggregateException && aggregateException.InnerExceptions.OfType<HttpApiException>().Any((HttpApiException x) => IsErrorCode(x, errorCode, contains));
			}
			return true;
		}

		/// <summary>
		/// Matches only when ErrorContent is an FTMCloud Error with the same code; a null contains
		/// accepts any message, otherwise the message must contain it (ordinal, case-sensitive) and
		/// a null message fails. Example: matching code, contains "quota", message "storage quota
		/// exceeded" gives true.
		/// </summary>
		private static bool IsErrorCode(this HttpApiException httpApiException, FTMCloudServiceModel.Error.CodeEnum errorCode, string contains)
		{
			if (httpApiException.ErrorContent is FTMCloudServiceModel.Error error)
			{
				if (error.Code == errorCode)
				{
					if (contains != null)
					{
						return error._Error?.Contains(contains) == true;
					}
					return true;
				}
			}
			return false;
		}

		private static bool IsErrorCode(this HttpApiException httpApiException, AlbumWalkGalleryModel.Error.CodeEnum errorCode, string contains)
		{
			if (httpApiException.ErrorContent is AlbumWalkGalleryModel.Error error)
			{
				if (error.Code == errorCode)
				{
					if (contains != null)
					{
						return error._Error?.Contains(contains) == true;
					}
					return true;
				}
			}
			return false;
		}
		private static bool IsErrorCode(this HttpApiException httpApiException, SSO.Model.Error.CodeEnum errorCode, string contains)
		{
			if (httpApiException.ErrorContent is SSO.Model.Error error && error.Code == errorCode)
			{
				if (contains != null)
				{
					return error._Error?.Contains(contains) == true;
				}
				return true;
			}
			return false;
		}

		private static bool IsErrorCode(this HttpApiException httpApiException, FTMWeatherModel.Error.CodeEnum errorCode, string contains)
		{
			if (httpApiException.ErrorContent is FTMWeatherModel.Error error)
			{
				if (error.Code == errorCode)
				{
					if (contains != null)
					{
						return error._Error?.Contains(contains) == true;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True for a WebException with TrustFailure status, or an AggregateException with such a
		/// direct WebException child; otherwise the InnerException chain is followed (for an
		/// AggregateException that is its first inner exception) until it ends with false.
		/// </summary>
		public static bool HasCertificateTrustFailure(this Exception exception)
		{
			if ((!(exception is WebException webException) || webException.Status != WebExceptionStatus.TrustFailure) && (!(exception is AggregateException aggregateException) || !aggregateException.InnerExceptions.OfType<WebException>().Any((WebException x) => x.Status == WebExceptionStatus.TrustFailure)))
			{
				Exception innerException = exception.InnerException;
				if (innerException == null)
				{
					return false;
				}
				return innerException.HasCertificateTrustFailure();
			}
			return true;
		}

		/// <summary>
		/// Walks the InnerException chain looking for a T; on reaching an AggregateException that
		/// is not itself a T, the search branches into all of its inner exceptions and returns that
		/// result. Example: an IOException wrapping an aggregate of [TimeoutException] gives true
		/// for T = TimeoutException.
		/// </summary>
		public static bool Contains<T>(this Exception exception)
		{
			while (exception != null)
			{
				if (!(exception is T))
				{
					if (exception is AggregateException aggregateException)
					{
						return aggregateException.InnerExceptions.Any((Exception x) => x.Contains<T>());
					}
					exception = exception.InnerException;
					continue;
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// A cancellation counts only when its token equals cancelToken, so cancellations from
		/// other tokens are ignored; aggregates are searched recursively, but InnerException is not
		/// followed.
		/// </summary>
		public static bool HasCancellationToken(this Exception exception, CancellationToken cancelToken)
		{
			if (!(exception is OperationCanceledException operationCancelledException) || !(operationCancelledException.CancellationToken == cancelToken))
			{
				return exception is AggregateException aggregateException && aggregateException.InnerExceptions.Any((Exception x) => x.HasCancellationToken(cancelToken));
			}
			return true;
		}

		/// <summary>
		/// Depth-first search that returns the first matching OperationCanceledException, or null.
		/// A cancellation exception with a different token ends its branch with null, and the first
		/// match inside an aggregate stops the loop.
		/// </summary>
		public static OperationCanceledException FindOperationCanceledException(this Exception exception, CancellationToken cancelToken)
		{
			OperationCanceledException result = null;
			if (exception is OperationCanceledException operationCancelledException)
			{
				if (operationCancelledException.CancellationToken == cancelToken)
				{
					result = operationCancelledException;
				}
			}
			else
			{
				if (exception is AggregateException aggregateException)
				{
					foreach (Exception innerException in aggregateException.InnerExceptions)
					{
						OperationCanceledException operationCanceledException = innerException.FindOperationCanceledException(cancelToken);
						if (operationCanceledException != null)
						{
							result = operationCanceledException;
							break;
						}
					}
				}
			}
			return result;
		}


		/// <summary>
		/// Example: ErrorCode 404 gives true, while 399 and 500 give false.
		/// </summary>
		public static bool IsClientError(this HttpApiException exception)
		{
			if (exception.ErrorCode >= 400)
			{
				return exception.ErrorCode < 500;
			}
			return false;
		}

		/// <summary>
		/// Any code from 500 upward counts, including the 502 to 504 range that
		/// IsServerUnavailableError also reports.
		/// </summary>
		public static bool IsServerError(this HttpApiException exception)
		{
			return exception.ErrorCode >= 500;
		}

		/// <summary>
		/// Finds a non-empty "jobID" string in the operation parameters of the exception itself, or
		/// else of the first direct HttpApiException child of an AggregateException that has one;
		/// nested aggregates are not searched.
		/// </summary>
		public static bool TryGetJobId(this Exception exception, out string jobID)
		{
			jobID = null;
			if (!(exception is HttpApiException httpApiException) || !httpApiException.TryGetJobId(out jobID))
			{
				return exception is AggregateException exception2 && exception2.TryGetJobId(out jobID);
			}
			return true;
		}
		/// <summary>
		/// A value that is not a string gives null; an empty string returns false with jobID left
		/// as that empty string.
		/// </summary>
		private static bool TryGetJobId(this HttpApiException httpApiException, out string jobID)
		{
			if (httpApiException.OperationParameters != null && httpApiException.OperationParameters.TryGetValue("jobID", out var value))
			{
				jobID = value as string;
				return !string.IsNullOrEmpty(jobID);
			}
			jobID = null;
			return false;
		}
		private static bool TryGetJobId(this AggregateException exception, out string jobID)
		{
			foreach (HttpApiException item in exception.InnerExceptions.OfType<HttpApiException>())
			{
				if (item.TryGetJobId(out jobID))
				{
					return true;
				}
			}
			jobID = null;
			return false;
		}

		public static bool HasSequelizeError(this Exception exception)
		{
			if (!(exception is HttpApiException httpApiException) || !httpApiException.HasSequelizeError())
			{
				return exception is AggregateException exception2 && exception2.HasSequelizeError();
			}
			return true;
		}

		private static bool HasSequelizeError(this AggregateException exception)
		{
			return exception.InnerExceptions.OfType<HttpApiException>().Any((HttpApiException e) => e.HasSequelizeError());
		}

		/// <summary>
		/// True for any of the four FTMCloud Sequelize error codes; if none matches, the raw error
		/// content is checked for a Sequelize error name.
		/// </summary>
		public static bool HasSequelizeError(this HttpApiException exception)
		{
			if (!exception.HasErrorCode(FTMCloudServiceModel.Error.CodeEnum.SEQUELIZEDBERROR) && !exception.HasErrorCode(FTMCloudServiceModel.Error.CodeEnum.SEQUELIZEVALIDATIONERROR) && !exception.HasErrorCode(FTMCloudServiceModel.Error.CodeEnum.SEQUELIZEUNIQUECONSTRAINTERROR) && !exception.HasErrorCode(FTMCloudServiceModel.Error.CodeEnum.SEQUELIZEFOREIGNKEYERROR))
			{
				return IsContainsSequelizeText(exception);
			}
			return true;
		}

		/// <summary>
		/// Passes ErrorContent through dynamic dispatch to JsonConvert.DeserializeObject and reads
		/// its "name" property. Any exception while deserializing or reading it is swallowed, and a
		/// missing or empty name also yields false.
		/// </summary>
		private static bool IsContainsSequelizeText(Exception e)
		{
			if (!(e is HttpApiException httpApiException))
			{
				return false;
			}

			try
			{
				string value = Newtonsoft.Json.JsonConvert.DeserializeObject((dynamic)httpApiException?.ErrorContent)["name"];
				if (!string.IsNullOrEmpty(value))
				{
					if (value.Contains("SequelizeDbError") || value.Contains("SequelizeValidationError") || value.Contains("SequelizeUniqueConstraintError") || value.Contains("SequelizeForeignKeyConstraintError"))
					{
						return true;
					}
				}
			}
			catch
			{
			}

			return false;
		}
		/// <summary>
		/// HTTP statuses 502, 503 and 504, the gateway and service-unavailable responses.
		/// </summary>
		private static readonly int[] ServerUnavailbleErrors = new int[3] { 502, 503, 504 };

		public static bool IsServerUnavailableError(this HttpApiException ex)
		{
			if (ex != null)
			{
				return ServerUnavailbleErrors.Contains(ex.ErrorCode);
			}
			return false;
		}

		/// <summary>
		/// A null exception yields false here and in the neighbouring checks, so they can take the
		/// result of an "as" cast directly.
		/// </summary>
		public static bool IsUnauthorized(this HttpApiException ex)
		{
			if (ex != null)
			{
				return ex.ErrorCode == 401;
			}
			return false;
		}
		public static bool IsClientOutOfDateError(this HttpApiException ex)
		{
			if (ex != null)
			{
				return ex.IsErrorCode(FTMCloudServiceModel.Error.CodeEnum.CLIENTOUTOFDATE, null);
			}
			return false;
		}

		/// <summary>
		/// A WebException with a name or proxy-name resolution failure matches. An
		/// AggregateException matches when a direct WebException child does, and each child is
		/// checked with this method, so its own chain is walked too. Otherwise the InnerException
		/// chain is followed.
		/// </summary>
		public static bool IsDnsError(this Exception exception)
		{
			if ((!(exception is WebException webException) || (webException.Status != WebExceptionStatus.NameResolutionFailure && webException.Status != WebExceptionStatus.ProxyNameResolutionFailure)) && (!(exception is AggregateException aggregateException) || !aggregateException.InnerExceptions.OfType<WebException>().Any((WebException x) => x.IsDnsError())))
			{
				Exception innerException = exception.InnerException;
				if (innerException == null)
				{
					return false;
				}
				return innerException.IsDnsError();
			}
			return true;
		}
		public static bool HasDeadLimit(this Exception exception)
		{
			if (!(exception is HttpApiException exception2) || !exception2.HasDeadLimit())
			{
				if (exception is AggregateException aggregateException)
				{
					return aggregateException.InnerExceptions.OfType<HttpApiException>().Any((HttpApiException x) => x.HasDeadLimit());
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Requires the SIZELIMITEXCEEDED code together with DeadLimit equal to true; the code
		/// alone is not enough.
		/// </summary>
		private static bool HasDeadLimit(this HttpApiException exception)
		{
			if (exception.ErrorContent is FTMCloudServiceModel.Error error && error.Code == FTMCloudServiceModel.Error.CodeEnum.SIZELIMITEXCEEDED && error.DeadLimit == true)
			{
				return true;
			}
			return false;
		}
	}
}
