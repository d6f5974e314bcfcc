using UnityEngine;

/// <summary>
/// The game's data, one entry per bus; the chosen bus is PlayerPrefs "ChoosenBus". Instance is set in
/// Awake for BusController.Start.
/// </summary>
public class GameInfo : MonoBehaviour
{
	public static GameInfo Instance;

	public int[] pricesPosadka = new int[] { 30, 40, 50 };

	public int[] zarplats = new int[] { 250, 350, 500 };

	// Stops counted before a salary is paid; it is paid on the stop after that.
	public int needZayavokForZP = 3;

	private void Awake()
	{
		GameInfo.Instance = this;
	}
}
