/*
 * Maps each MimeType value to its content-type text, and throws for any value the table lacks.
 */
using System;
using System.Collections.Generic;

namespace Core.Network
{
	public static class MimeTypeHelper
	{
		private static readonly Dictionary<MimeType, string> MimeTypeStrings = new Dictionary<MimeType, string>
		{
			{ MimeType.NotSpecified, string.Empty },
			{ MimeType.Json, "application/json" },
			{ MimeType.Xml, "application/xml" },
			{ MimeType.Html, "text/html" },
			{ MimeType.XmlApplicationOctetStream, "application/xml, application/octet-stream" }
		};

		public static string GetStringRepresentation(MimeType mimeType)
		{
			// An enum variable can hold any integer through a cast, so values outside the table
			// reach this check and raise ArgumentException.
			if(!MimeTypeStrings.ContainsKey(mimeType))
			{
				throw new ArgumentException($"Unknown mime type {mimeType}");
			}
			return MimeTypeStrings[mimeType];
		}
	}
}
