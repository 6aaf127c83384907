/*
 * Kinds of serialized file: servers, settings, messages and last frames.
 */
namespace Brirarel.Storage
{
	public enum SerializationFileType
	{
		Servers,

		Settings,

		Messages,

		LastFrames
	}
}
