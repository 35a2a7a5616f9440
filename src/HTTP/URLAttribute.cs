using System;

namespace HTTP
{
	/// <summary>
	/// A URL value's path (Value), global-server flag and fixed-key flag; HttpManager reads it with
	/// CALRERO_Util.GetAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class URLAttribute : Attribute
	{
		public string Value { get; private set; }
		public bool GlobalFlag { get; set; }
		public bool FixKey { get; set; }

		public URLAttribute(string value)
		{
			Value = value;
		}
	}
}
