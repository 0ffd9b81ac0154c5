// Stand-in for the Lobi SDK's recording bridge (Kayac.Lobi.SDK.LobiRecBridge). It records nothing: IsSupported
// and HasMovie answer false, nothing is captured, posted or shown, and no notification is ever sent.
namespace Kayac.Lobi.SDK
{
	public static class LobiRecBridge
	{
		public static bool IsSupported() { return false; }

		public static bool IsCapturing() { return false; }

		public static bool HasMovie() { return false; }

		public static void SetCapturePerFrame(int capturePerFrame) { }

		public static void SetMicEnable(bool enabled) { }

		public static void SetMicVolume(float volume) { }

		public static void SetGameSoundVolume(float volume) { }

		public static void StartCapturing() { }

		public static void StopCapturing() { }

		public static void PresentLobiPlay(string userExid, string category, bool letsplay, string metaJson) { }

		public static void PresentLobiPost(string title, string postDescription, long postScore, string postCategory, string postMetaData) { }

		public static void RegisterMovieUploadedNotification(string gameObjectName, string callbackMethodName) { }

		public static void RegisterMovieUploadedErrorNotification(string gameObjectName, string callbackMethodName) { }

		public static void RegisterDismissingPostVideoViewNotification(string gameObjectName, string callbackMethodName) { }
	}
}
