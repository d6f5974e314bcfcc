using UnityEngine;

/// <summary>
/// On the HUD's money label: shows the player's money from the start of the scene on, and again
/// whenever it changes.
/// </summary>
public class MoneyLabelControl : MonoBehaviour
{
	public static MoneyLabelControl Instance;

	public int curMoney;

	private void Awake()
	{
		MoneyLabelControl.Instance = this;
	}

	private void Start()
	{
		this.UpdateFromPrefs();
	}

	public void UpdateFromPrefs()
	{
		this.curMoney = SPlayerPrefs.GetInt("SMoney");
		base.GetComponent<UILabel>().text = this.curMoney.ToString();
	}
}
