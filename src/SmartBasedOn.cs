/*
 * Each frame sets the NGUI target widget to keep its aspect ratio based on height in landscape,
 * meaning width greater than height, and to free aspect otherwise. It writes only when the value
 * changes.
 */
using UnityEngine;

public class SmartBasedOn : MonoBehaviour
{
    public UIWidget targetWidget;

	void Start () 
    {
        SetBasedOn();
	}
	
	void Update () 
    {
        SetBasedOn();
	}

    private void SetBasedOn()
    {
        if (targetWidget)
        {
            UIWidget.AspectRatioSource basedOn = Screen.width > Screen.height ? UIWidget.AspectRatioSource.BasedOnHeight : UIWidget.AspectRatioSource.Free;
            if (targetWidget.keepAspectRatio != basedOn)
            {
                targetWidget.keepAspectRatio = basedOn;
            }
        }
    }
}
