// Stand-in for the ad plug-in: it shows no ad and keeps only whether ads are enabled and shown.
public static class AdvertisementHandler {
	public enum AdvSize {
		BANNER,
	}

	public enum AdvOrientation {
		HORIZONTAL,
	}

	public enum Position {
		BOTTOM,
		CENTER_HORIZONTAL,
	}

	public enum AnimationInType {
		SLIDE_IN_LEFT,
	}

	public enum AnimationOutType {
		FADE_OUT,
	}

	public enum LevelOfDebug {
		NONE,
	}

	public static bool IsEnabled { get; private set; }
	public static bool IsShown { get; private set; }

	public static void Instantiate (string publisherId, AdvSize size, AdvOrientation orientation, Position vertical, Position horizontal, bool option, AnimationInType animationIn, AnimationOutType animationOut, LevelOfDebug levelOfDebug) {
	}

	public static void EnableAds () {
		IsEnabled = true;
	}

	public static void ShowAds () {
		IsShown = true;
	}

	public static void HideAds () {
		IsShown = false;
	}
}
