// Stand-in for the NGUI widgets (a UI kit): only the members the game's scripts use. Nothing is drawn;
// the start prints the active widgets and the labels' text.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public Color color = Color.white;
	public AspectRatioSource keepAspectRatio;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UIProgressBar : MonoBehaviour
{
	public float value;
}
