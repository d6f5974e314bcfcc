/*
 * Holds the per-scene game state that other scripts reach through the static Instance. It chooses
 * the active route and its map from the saved route index, sets Russian or English label text,
 * derives the ticket fare and salary for the chosen bus, and tracks the current stop, passengers
 * carried and money stored under SMoney. BusAI drives each stop through goOpenDoor, timerStopping
 * and endTimer, calling back for the open-door button. Fines accumulate in minusShtraf and are
 * charged when the fine panel finishes fading. Rewarded videos from Unity Ads, or GoogleMobileAd
 * as fallback, grant fuel, repair or a salary bonus according to typeBonus.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class BusController : MonoBehaviour
{
	/// <summary>
	/// Assigned only in Start, so it stays unset for any code that runs before this component's
	/// Start.
	/// </summary>
	public static BusController Instance;

	/// <summary>
	/// One-based route number, the saved numberRoute plus one.
	/// </summary>
	private int marsrut = 1;

	public AdMobBannerInterstitial admobInterst;

	/// <summary>
	/// Counts door openings; the interstitial banner is shown on every third click.
	/// </summary>
	private int showInters;

	private SystemLanguage lang;

	public UILabel labMarsrut;

	public UILabel labPerevez;

	public UILabel labZarab;

	public UILabel labPerevezValue;

	public UILabel labZarabValue;

	public int sumTransported = 0;

	public GameObject butOpenDoor;

	public bool goOpenDoor = false;

	private Transform[] curMarsrut;

	public Transform[] marsrut1;

	public Transform[] marsrut2;

	public Transform[] marsrut3;

	public Transform[] marsrut4;

	public GameObject mapMarshr1;

	public GameObject mapMarshr2;

	public GameObject mapMarshr3;

	public GameObject mapMarshr4;

	/// <summary>
	/// Index into curMarsrut; CheckNextBusStop wraps it back to 0 after the last stop.
	/// </summary>
	public int curBusStop = 0;

	public MapController mapContr;

	public Transform mapTargetPoint;

	public Transform arrow;

	public GameObject redArrows;

	private bool firstPosadka = true;

	public int[] ticketPrices;

	public GameObject sprShtrafi;

	public UISprite uisprShtrafi;

	public UILabel labTypeShtraf;

	public UILabel labShtrafValue;

	private string shtr1;

	private string shtr2;

	private string shtr3;

	private string shtr4;

	private bool showShtrafflag = false;

	private float timerShow2;

	private Color curColorPlus2;

	private bool goUp2 = true;

	/// <summary>
	/// Sum of fines waiting to be charged; several fines during one fade are charged together.
	/// </summary>
	private int minusShtraf;

	public GameObject sprGasolinePlus;

	public GameObject sprGiveFullBak;

	public GameObject butGasolinePlus;

	public UILabel labText1;

	public UILabel labText2;

	public UILabel labWatch;

	public bool clickingToWatch = false;

	private bool isUpBak = false;

	public GameObject sprRemontPlus;

	public GameObject sprFullRemont;

	public GameObject butRemontPlus;

	public UILabel labText11;

	public UILabel labText12;

	public UILabel labWatch1;

	public bool clickingToWatch1 = false;

	private ShowOptions options;

	public GameObject sprPlusZP;

	public UILabel labNachislenie;

	public UILabel labZpValue;

	public UILabel labPlusPremia;

	public UILabel labSmotret;

	private bool clickingToWatch2 = false;

	/// <summary>
	/// Fare credited for each passenger after the first stop, computed in Start.
	/// </summary>
	private int plusCash = 20;

	private string zoneID = "rewardedVideo";

	private bool hasInterstitialCB = false;

	public bool saveRaschodniki = false;

	public AudioSource openDoorSource;

	public AudioClip openDoorClip;

	private bool soundEnable = false;

	public Vector3 targetForNavigation;

	public CarPath carPathControl;

	private Vector3 targetPosition;

	private NavMeshHit navHit;

	private Vector3 newArrowTarget;

	private int pathPointCount;

	private int numBus;

	[HideInInspector]
	public bool firstGivenMoney = true;

	/// <summary>
	/// 0 means fuel, 1 repair and 2 salary bonus; it tells the ad callbacks which reward to grant.
	/// </summary>
	private int typeBonus = -1;

	private int salary;

	public bool itsBigCity;

	public bool itsVillage;

	/// <summary>
	/// Seconds since the door opened; BusAI closes the door once it reaches 7.
	/// </summary>
	public float timerStopping;

	public bool endTimer = true;

	public GameObject mainSittingsPers;

	private void Awake()
	{
		// Saved index 0 to 3 selects routes 1 to 4; village scenes only use routes 1 and 2 and
		// never touch the third and fourth maps.
		int routeIndex = PlayerPrefs.GetInt("numberRoute");
		this.marsrut = routeIndex + 1;
		if (this.marsrut == 1)
		{
			this.curMarsrut = this.marsrut1;
			this.mapMarshr1.SetActive(true);
			this.mapMarshr2.SetActive(false);
			if (!this.itsVillage)
			{
				this.mapMarshr3.SetActive(false);
				this.mapMarshr4.SetActive(false);
			}
		}
		if (this.marsrut == 2)
		{
			this.curMarsrut = this.marsrut2;
			this.mapMarshr1.SetActive(false);
			this.mapMarshr2.SetActive(true);
			if (!this.itsVillage)
			{
				this.mapMarshr3.SetActive(false);
				this.mapMarshr4.SetActive(false);
			}
		}
		if (!this.itsVillage)
		{
			if (this.marsrut == 3)
			{
				this.curMarsrut = this.marsrut3;
				this.mapMarshr1.SetActive(false);
				this.mapMarshr2.SetActive(false);
				this.mapMarshr3.SetActive(true);
				this.mapMarshr4.SetActive(false);
			}
			if (this.marsrut == 4)
			{
				this.curMarsrut = this.marsrut4;
				this.mapMarshr1.SetActive(false);
				this.mapMarshr2.SetActive(false);
				this.mapMarshr3.SetActive(false);
				this.mapMarshr4.SetActive(true);
			}
		}
	}

	private void Start()
	{
		BusController.Instance = this;
		this.lang = Application.systemLanguage;
		if (this.lang == SystemLanguage.Russian)
		{
			this.labMarsrut.text = "Маршрут №" + this.marsrut;
			this.labPerevez.text = "Перевезено: ";
			this.labZarab.text = "Заработано: ";
			this.labNachislenie.text = "НАЧИСЛЕНИЕ ЗАРПЛАТЫ В РАЗМЕРЕ:";
			this.labPlusPremia.text = "ПРЕМИЯ + 25% ЗА ПРОСМОТР ВИДЕО:";
			this.labSmotret.text = "СМОТРЕТЬ";
			this.shtr1 = "НАЕЗД НА ПЕШЕХОДА:";
			this.shtr2 = "СТОЛКНОВЕНИЕ С АВТО:";
			this.shtr3 = "НАЕЗД НА ПРЕПЯТСТВИЕ:";
			this.shtr4 = "ПРОЕЗД НА КРАСНЫЙ СВЕТ:";
			this.labText1.text = "Низкий уровень топлива, Необходимо заправиться. Быстрая заправка за просмотр видео.";
			this.labText2.text = "Максимальный уровень топлива.";
			this.labWatch.text = "СМОТРЕТЬ";
			this.labWatch1.text = "СМОТРЕТЬ";
			this.labText11.text = "Критическое состояние автомобиля, необходим ремонт на СТО. Быстрый ремонт за просмотр видео.";
			this.labText12.text = "Ремонт выполнен на 100%";
		}
		else
		{
			this.labMarsrut.text = "Route #" + this.marsrut;
			this.labPerevez.text = "Transported: ";
			this.labZarab.text = "Earned: ";
			this.labNachislenie.text = "ACCOUNTING SALARY IN SIZE:";
			this.labPlusPremia.text = "BONUS + 25% FOR WATCHING VIDEO:";
			this.labSmotret.text = "WATCH";
			this.shtr1 = "Collision with pedestrian:";
			this.shtr2 = "Collision with vehicle:";
			this.shtr3 = "Collision with obstruction:";
			this.shtr4 = "Red-light running:";
			this.labText1.text = "Low fuel level, is necessary to refuel. Rapid charging for watching video ads.";
			this.labText2.text = "Maximum fuel level.";
			this.labWatch.text = "WATCH";
			this.labWatch1.text = "WATCH";
			this.labText11.text = "The critical state of the vehicle, need of repair in the service station. Fast repair for watching video ads";
			this.labText12.text = "Repairs carried out on 100%";
		}
		this.sumTransported = 0;
		this.numBus = PlayerPrefs.GetInt("ChoosenBus");
		this.ticketPrices = GameInfo.Instance.pricesPosadka;
		// Example with a base price of 40: a big city gives 40 + 40 / 4 = 50 with integer
		// division, and a village gives 40 + (int)26.0 = 66; if both flags are set the village
		// value wins because it is assigned last.
		this.plusCash = this.ticketPrices[this.numBus];
		if (this.itsBigCity)
		{
			this.plusCash = this.ticketPrices[this.numBus] + this.ticketPrices[this.numBus] / 4;
		}
		if (this.itsVillage)
		{
			this.plusCash = this.ticketPrices[this.numBus] + (int)(this.ticketPrices[this.numBus] * 0.65f);
		}
		Debug.Log("Real ticket price = " + this.plusCash.ToString());
		this.salary = GameInfo.Instance.zarplats[this.numBus];
		this.goUp2 = true;
		this.curColorPlus2 = this.uisprShtrafi.color;
		this.ShowMessage1();
		this.soundEnable = UserSettings.SoundEnabled;
		if (this.soundEnable)
		{
			// The audio source is built only with sound enabled; BusAI likewise plays it only
			// under that setting.
			this.openDoorSource = RCC_CreateAudioSource.NewAudioSource(base.gameObject, "OpenDoor Sound AudioSource", 5f, 10f, 1f, this.openDoorClip, false, false, false);
			this.openDoorSource.spatialBlend = 0f;
		}
		this.targetPosition = Vector3.zero;
		this.newArrowTarget = Vector3.zero;
		// These handlers are removed again in OnDisable.
		GoogleMobileAd.OnRewardedVideoLoaded += this.HandleOnRewardedVideoLoaded;
		GoogleMobileAd.OnRewardedVideoAdClosed += this.HandleOnRewardedVideoAdClosed;
		GoogleMobileAd.LoadRewardedVideo();
	}

	private void OnDisable()
	{
		GoogleMobileAd.OnRewardedVideoLoaded -= this.HandleOnRewardedVideoLoaded;
		GoogleMobileAd.OnRewardedVideoAdClosed -= this.HandleOnRewardedVideoAdClosed;
	}

	private void FixedUpdate()
	{
		this.labPerevezValue.text = this.sumTransported.ToString();
		// With at least two path points the arrow eases toward point 1, the next point ahead, at a
		// rate of 8 per second; newArrowTarget keeps the last point.
		this.pathPointCount = this.carPathControl.linePositions.Length;
		if (this.pathPointCount > 1)
		{
			this.newArrowTarget = this.carPathControl.linePositions[this.pathPointCount - 1];
			this.arrow.rotation = Quaternion.Lerp(this.arrow.rotation, Quaternion.LookRotation(this.carPathControl.linePositions[1] - this.arrow.position), 8f * Time.deltaTime);
		}
		// The fine panel's alpha rises 0.2 per second until timerShow2 reaches 1, about 5 seconds,
		// then falls 0.1 per second back to 0, about 10 seconds; only then is money charged and
		// the state reset for the next fine.
		if (this.showShtrafflag)
		{
			this.sprShtrafi.SetActive(true);
			if (this.timerShow2 < 1f && this.goUp2)
			{
				this.timerShow2 += 0.2f * Time.deltaTime;
				this.curColorPlus2.a += 0.2f * Time.deltaTime;
			}
			else
			{
				this.goUp2 = false;
			}
			if (!this.goUp2)
			{
				if (this.timerShow2 > 0f)
				{
					this.timerShow2 -= 0.1f * Time.deltaTime;
					this.curColorPlus2.a -= 0.1f * Time.deltaTime;
				}
				else
				{
					this.showShtrafflag = false;
					int money = SPlayerPrefs.GetInt("SMoney");
					// Money is clamped at 0: with 100 and a 150 fine, or an exact 100 fine, the
					// balance becomes 0.
					if (money - this.minusShtraf > 0)
					{
						money -= this.minusShtraf;
						SPlayerPrefs.SetInt("SMoney", money);
						MoneyLabelControl.Instance.UpdateFromPrefs();
					}
					else
					{
						SPlayerPrefs.SetInt("SMoney", 0);
						MoneyLabelControl.Instance.UpdateFromPrefs();
					}
					this.minusShtraf = 0;
					this.goUp2 = true;
				}
			}
			this.uisprShtrafi.color = this.curColorPlus2;
		}
		else
		{
			this.sprShtrafi.SetActive(false);
		}
		if (this.clickingToWatch2)
		{
			this.clickingToWatch2 = false;
			// The video bonus is a quarter of the salary in integer division, so 1000 gives 250.
			int bonus = GameInfo.Instance.zarplats[this.numBus] / 4;
			int money2 = SPlayerPrefs.GetInt("SMoney");
			money2 += bonus;
			SPlayerPrefs.SetInt("SMoney", money2);
			MoneyLabelControl.Instance.UpdateFromPrefs();
		}
	}

	public void ShowMessage1()
	{
	}

	/// <summary>
	/// The red arrows show only until the door is opened the first time.
	/// </summary>
	public void ShowButtonOpenDoor()
	{
		this.butOpenDoor.SetActive(true);
		if (this.firstPosadka)
		{
			this.redArrows.SetActive(true);
		}
		else
		{
			this.redArrows.SetActive(false);
		}
	}

	public void HideButtonOpenDoor()
	{
		this.butOpenDoor.SetActive(false);
	}

	public void OpenBusDoor_Click()
	{
		this.goOpenDoor = true;
		this.timerStopping = 0f;
		this.endTimer = false;
		this.HideButtonOpenDoor();
		this.firstPosadka = false;
		// showInters goes 0, 1, 2 on the first two clicks and resets with a banner on the third.
		if (this.showInters < 2)
		{
			this.showInters++;
		}
		else
		{
			this.showInters = 0;
			this.admobInterst.ShowBanner();
		}
		if (this.soundEnable)
		{
			this.openDoorSource.pitch = UnityEngine.Random.Range(1f, 1.2f);
			if (!this.openDoorSource.isPlaying)
			{
				this.openDoorSource.Play();
			}
		}
	}

	/// <summary>
	/// Every passenger is counted, but fares are credited only after the first stop.
	/// </summary>
	public void PlusSumTranspoted()
	{
		this.sumTransported++;
		if (!this.firstGivenMoney)
		{
			int money = SPlayerPrefs.GetInt("SMoney");
			money += this.plusCash;
			SPlayerPrefs.SetInt("SMoney", money);
			MoneyLabelControl.Instance.UpdateFromPrefs();
		}
	}

	public void CheckNextBusStop()
	{
		// With five stops the index runs 0 to 4 and then returns to 0.
		if (this.curBusStop < this.curMarsrut.Length - 1)
		{
			this.curBusStop++;
		}
		else
		{
			this.curBusStop = 0;
		}
		this.firstGivenMoney = false;
	}

	public void ActiveCurBusStop()
	{
		this.curMarsrut[this.curBusStop].gameObject.GetComponent<BusStopPasControl>().ActivePassengers();
		this.mapContr.busStopTform = this.curMarsrut[this.curBusStop];
		// Searches the navmesh within 20 units of the stop; if nothing is found, the path target
		// keeps its previous value.
		if (NavMesh.SamplePosition(this.curMarsrut[this.curBusStop].position, out this.navHit, 20f, NavMesh.AllAreas))
		{
			this.targetPosition = this.navHit.position;
			this.carPathControl.target = this.targetPosition;
		}
		this.mapContr.ChangeTargetPoint();
		if (!this.firstGivenMoney)
		{
			// The counter persists in PlayerPrefs across sessions; with needZayavokForZP of 3 it
			// goes 0, 1, 2, 3 and the fourth qualifying call pays the salary and resets it.
			int checkCount = PlayerPrefs.GetInt("CheckZP");
			if (checkCount < GameInfo.Instance.needZayavokForZP)
			{
				checkCount++;
				PlayerPrefs.SetInt("CheckZP", checkCount);
			}
			else
			{
				checkCount = 0;
				PlayerPrefs.SetInt("CheckZP", checkCount);
				this.labZpValue.text = this.salary + " $";
				this.sprPlusZP.SetActive(true);
				int money = SPlayerPrefs.GetInt("SMoney");
				money += this.salary;
				SPlayerPrefs.SetInt("SMoney", money);
				MoneyLabelControl.Instance.UpdateFromPrefs();
			}
		}
	}

	public void showShtraf(int type)
	{
		// Type 0 is a pedestrian (150), 1 a vehicle (100), 2 an obstacle (50), 3 a red light (25);
		// other values do nothing.
		switch (type)
		{
		case 0:
			this.ShowShtraf1();
			break;
		case 1:
			this.ShowShtraf2();
			break;
		case 2:
			this.ShowShtraf3();
			break;
		case 3:
			this.ShowShtraf4();
			break;
		}
	}

	public void CloseSprZP_Click()
	{
		this.sprPlusZP.SetActive(false);
	}

	private void ShowShtraf1()
	{
		this.labTypeShtraf.text = this.shtr1;
		this.labShtrafValue.text = "-150$";
		// Amounts add up, but the label shows only the most recent fine.
		this.minusShtraf += 150;
		this.showShtrafflag = true;
	}

	private void ShowShtraf2()
	{
		this.labTypeShtraf.text = this.shtr2;
		this.labShtrafValue.text = "-100$";
		this.minusShtraf += 100;
		this.showShtrafflag = true;
	}

	private void ShowShtraf3()
	{
		this.labTypeShtraf.text = this.shtr3;
		this.labShtrafValue.text = "-50$";
		this.minusShtraf += 50;
		this.showShtrafflag = true;
	}

	private void ShowShtraf4()
	{
		this.labTypeShtraf.text = this.shtr4;
		this.labShtrafValue.text = "-25$";
		this.minusShtraf += 25;
		this.showShtrafflag = true;
	}

	public void ButGasPlus_Click()
	{
		this.sprGasolinePlus.SetActive(true);
	}

	public void GasolinePlusClose_Click()
	{
		this.sprGasolinePlus.SetActive(false);
	}

	/// <summary>
	/// Unity Ads is used when ready, with an empty zone id turned into null; otherwise the
	/// GoogleMobileAd video is shown, and the reward arrives through HandleShowResult or
	/// HandleOnRewardedVideoAdClosed.
	/// </summary>
	public void GasolinePlusWatchVideo_Click()
	{
		this.sprGasolinePlus.SetActive(false);
		this.typeBonus = 0;
		this.isUpBak = true;
		if (Advertisement.IsReady())
		{
			if (string.IsNullOrEmpty(this.zoneID))
			{
				this.zoneID = null;
			}
			this.options = new ShowOptions();
			this.options.resultCallback = new Action<ShowResult>(this.HandleShowResult);
			Advertisement.Show(this.zoneID, this.options);
		}
		else
		{
			GoogleMobileAd.ShowRewardedVideo();
		}
		// The game menu, if present, is paused while the video plays.
		if (NGameMenu.Instance)
		{
			NGameMenu.Instance.OnPauseButton_Click();
		}
	}

	public void GiveFullBakOK_Click()
	{
		this.sprGiveFullBak.SetActive(false);
	}

	public void ButRemontPlus_Click()
	{
		this.sprRemontPlus.SetActive(true);
	}

	public void RemontPlusClose_Click()
	{
		this.sprRemontPlus.SetActive(false);
	}

	public void RemontPlusWatchVideo_Click()
	{
		this.sprRemontPlus.SetActive(false);
		this.typeBonus = 1;
		this.isUpBak = false;
		if (Advertisement.IsReady())
		{
			if (string.IsNullOrEmpty(this.zoneID))
			{
				this.zoneID = null;
			}
			this.options = new ShowOptions();
			this.options.resultCallback = new Action<ShowResult>(this.HandleShowResult);
			Advertisement.Show(this.zoneID, this.options);
		}
		else
		{
			GoogleMobileAd.ShowRewardedVideo();
		}
		if (NGameMenu.Instance)
		{
			NGameMenu.Instance.OnPauseButton_Click();
		}
	}

	public void ZpPlusWatchVideo_Click()
	{
		this.sprPlusZP.SetActive(false);
		this.typeBonus = 2;
		if (Advertisement.IsReady())
		{
			if (string.IsNullOrEmpty(this.zoneID))
			{
				this.zoneID = null;
			}
			this.options = new ShowOptions();
			this.options.resultCallback = new Action<ShowResult>(this.HandleShowResult);
			Advertisement.Show(this.zoneID, this.options);
		}
		else
		{
			GoogleMobileAd.ShowRewardedVideo();
		}
		if (NGameMenu.Instance)
		{
			NGameMenu.Instance.OnPauseButton_Click();
		}
	}

	public void GiveFullRemontOK_Click()
	{
		this.sprFullRemont.SetActive(false);
	}

	/// <summary>
	/// Only raises the flag; nothing here reads it.
	/// </summary>
	public void SaveLFuelLevelAndCrashMesh()
	{
		this.saveRaschodniki = true;
	}

	/// <summary>
	/// Only Finished grants the reward for the current typeBonus; Skipped and Failed clear it, and
	/// the salary bonus is paid in the next FixedUpdate.
	/// </summary>
	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			if (this.typeBonus == 0)
			{
				this.clickingToWatch = true;
				this.sprGiveFullBak.SetActive(true);
			}
			if (this.typeBonus == 1)
			{
				this.clickingToWatch1 = true;
				this.sprFullRemont.SetActive(true);
			}
			if (this.typeBonus == 2)
			{
				this.clickingToWatch2 = true;
			}
			break;
		case ShowResult.Skipped:
			if (this.typeBonus == 0)
			{
				this.clickingToWatch = false;
				this.sprGiveFullBak.SetActive(false);
			}
			if (this.typeBonus == 1)
			{
				this.clickingToWatch1 = false;
				this.sprFullRemont.SetActive(false);
			}
			if (this.typeBonus == 2)
			{
				this.clickingToWatch2 = false;
			}
			break;
		case ShowResult.Failed:
			if (this.typeBonus == 0)
			{
				this.clickingToWatch = false;
				this.sprGiveFullBak.SetActive(false);
			}
			if (this.typeBonus == 1)
			{
				this.clickingToWatch1 = false;
				this.sprFullRemont.SetActive(false);
			}
			if (this.typeBonus == 2)
			{
				this.clickingToWatch2 = false;
			}
			break;
		}
	}

	private void HandleOnRewardedVideoLoaded()
	{
	}

	/// <summary>
	/// Grants the reward whenever the GoogleMobileAd video closes, without checking completion,
	/// then loads the next video.
	/// </summary>
	private void HandleOnRewardedVideoAdClosed()
	{
		if (this.typeBonus == 0)
		{
			this.clickingToWatch = true;
			this.sprGiveFullBak.SetActive(true);
		}
		if (this.typeBonus == 1)
		{
			this.clickingToWatch1 = true;
			this.sprFullRemont.SetActive(true);
		}
		if (this.typeBonus == 2)
		{
			this.clickingToWatch2 = true;
		}
		GoogleMobileAd.LoadRewardedVideo();
	}
}
