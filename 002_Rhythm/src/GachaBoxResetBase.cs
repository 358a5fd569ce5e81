/// <summary>
/// Stores the gacha data given to Init and has no other behavior.
/// </summary>
public class GachaBoxResetBase : GachaBase
{
	public GachaMainController controller;

	void Awake()
	{
	}
	void Start()
	{
	}

	void OnEnable()
	{
	}

	public void Init(GachaData _gachaData)
	{
		mGachaData = _gachaData;
	}

	void Update()
	{
	}
}
