using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// Error raised for a failed API call, carrying the server's error code, any error body and the
    /// operation's parameters.
    /// </summary>
    public class HttpApiException : Exception
    {
        /// <summary>
        /// Error code from server
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Content in error response
        /// </summary>
        public dynamic ErrorContent { get; private set; }

        /// <summary>
        /// Parameters passed to the operation
        /// </summary>
        public IDictionary<string, object> OperationParameters { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpApiException"/> class.
        /// </summary>
        public HttpApiException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpApiException"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="message">The error message</param>
        public HttpApiException(int errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Leaves ErrorContent null.
        /// </summary>
        public HttpApiException(int errorCode, string message, IDictionary<string, object> operationParameters) : this(errorCode, message)
        {
            OperationParameters = operationParameters;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpApiException"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="message">The error message</param>
        /// <param name="errorContent">The error content.</param>
        public HttpApiException(int errorCode, string message, dynamic errorContent = null)
            : base(message)
        {
            ErrorCode = errorCode;
            ErrorContent = errorContent;
        }

        public HttpApiException(int errorCode, string message, IDictionary<string, object> operationParameters,
            dynamic errorContent = null) : base(message)
        {
            ErrorCode = errorCode;
            ErrorContent = errorContent;
            OperationParameters = operationParameters;
        }

        /// <summary>
        /// Object string representation
        /// </summary>
        /// <returns>Object string representation</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("ErrorCode: ");
            sb.Append(ErrorCode);

            if (ErrorContent != null)
            {
                sb.AppendLine();
                sb.Append("ErrorContent: ");
                sb.Append(ErrorContent.ToString());
            }

            // The null-conditional makes a null dictionary compare false, so the section is
            // skipped for both null and empty.
            if (OperationParameters?.Count > 0)
            {
                sb.AppendLine();
                sb.Append("OperationParameters: ");
                // Aggregate is used only to append each pair to the same builder, one pair per
                // line.
                OperationParameters.Aggregate(sb, (sbInner, kvp) =>
                {

                    sbInner.AppendLine();
                    sbInner.Append("Key: ");
                    // Key and value are written with no separator between them.
                    sbInner.Append(kvp.Key.ToString());
                    sbInner.Append("Value: ");
                    sbInner.Append(kvp.Value);
                    return sbInner;
                });
            }
            sb.AppendLine();
            sb.Append("Exception message: ");
            sb.Append(base.ToString());
            return sb.ToString();
        }
    }
}
