/// <summary>
/// Immutable pair of a fade direction, In or Out, and a fade time.
/// </summary>
public class FadeResavation
{
	public enum Pattern{
		In,Out
	}

	Pattern mPattern;
	float mFadeTime;

	public FadeResavation(Pattern pattern, float fadeTime) {
		
		mPattern = pattern;
		mFadeTime = fadeTime;
	}

	public Pattern MPattern {
		get {
			return mPattern;
		}
	}

	public float MFadeTime {
		get {
			return mFadeTime;
		}
	}
}
