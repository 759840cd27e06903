namespace com.dalreTia.utils
{
	/// <summary>
	/// Destination prefixes of the snapshot and full-quote image replies.
	/// </summary>
	public sealed class Constants
	{
		public const string SNAPSHOT_DESTINATION_PREFIX = ConstsMessage.TOPIC_API_REQUESTIMAGE;
		public const string FULLQUOTE_DESTINATION_PREFIX = ConstsMessage.TOPIC_ACS_REQUESTIMAGE;
	}
}
