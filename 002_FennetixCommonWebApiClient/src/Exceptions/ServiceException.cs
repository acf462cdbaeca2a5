/*
 * Carries a service Error out of a failed HTTP call as an exception, together with the response
 * status code and headers; Message and ErrorMessage both hold the error's ToString() text, or null
 * when no error is given.
 */
using Fennetix.Common.Core.Http;
using System;
using System.Net;
using System.Net.Http.Headers;
using System.Runtime.Serialization;

namespace Fennetix.Common.WebApi.Client.Exceptions
{
	[Serializable]
	public class ServiceException : Exception
	{
		public HttpStatusCode StatusCode { get; }
		public HttpResponseHeaders ResponseHeaders { get; }
		public string ErrorMessage { get; }

		public Error Error { get; }

		/// <summary>
		/// For failures without an HTTP response: ResponseHeaders stays null and StatusCode is the
		/// default value 0.
		/// </summary>
		public ServiceException(Error error, Exception innerException = null)
			: this(error, null, default(HttpStatusCode), innerException)
		{ }

		public ServiceException(Error error, HttpResponseHeaders responseHeaders, HttpStatusCode statusCode, Exception innerException = null)
			: base(error?.ToString(), innerException)
		{
			Error = error;
			ErrorMessage = error?.ToString();
			ResponseHeaders = responseHeaders;
			StatusCode = statusCode;
		}

		protected ServiceException(SerializationInfo serializationInfo, StreamingContext streamingContext)
			: base(serializationInfo, streamingContext)
		{ }

	}

}
